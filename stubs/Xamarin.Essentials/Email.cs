// Stand-in for Xamarin.Essentials' Email: the package's netstandard build throws for it off a
// phone. Instead of opening a mail composer, ComposeAsync shows on the console what the phone
// would open and raises Composed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Format of an e-mail body.
    /// </summary>
    public enum EmailBodyFormat
    {
        PlainText,
        Html
    }

    /// <summary>
    /// An e-mail to open in the mail composer.
    /// </summary>
    public class EmailMessage
    {
        public List<string> To { get; set; } = new List<string>();

        public string Subject { get; set; }

        public string Body { get; set; }

        public EmailBodyFormat BodyFormat { get; set; }
    }

    /// <summary>
    /// Opens the mail composer.
    /// </summary>
    public static class Email
    {
        /// <summary>
        /// Raised (sender null) with each message handed to the composer.
        /// </summary>
        public static event EventHandler<EmailMessage> Composed;

        /// <summary>
        /// Shows the message on the console as the composer would open it.
        /// </summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.Out.WriteLine($"E-mail to {string.Join(", ", message.To ?? new List<string>())}, subject \"{message.Subject}\" ({message.BodyFormat}):");
            Console.Out.WriteLine(message.Body);
            Composed?.Invoke(null, message);
            return Task.CompletedTask;
        }
    }
}
