/*
 * Holds small shared helpers: property names from lambdas, localized strings from embedded
 * resources, email format checks and random strings from a cryptographic generator. CulturedString
 * uses Converter.GetCulture to turn the language into a culture name before the lookup.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Mail;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Text;
using SolroNo.Core.Constants;

namespace SolroNo.Core.Extensions
{
    public static class Helpers
    {
        /// <summary>
        /// Gets the name of the specified property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="property">The property to get the name of.</param>
        /// <returns>The name of the given property.</returns>
        public static string GetNameOf<T>(Expression<Func<T>> property)
        {
            // Works only when the lambda body is a member access, so () => user.Name gives "Name";
            // any other body makes the cast null and the member access throw.
            return (property.Body as MemberExpression).Member.Name;

        }

        public static string CulturedString<T>(LanguageType Userlanguage, string Value, string ResourceName) where T : class
        {
            // ResourceName must be the full resource name inside the assembly of T, e.g.
            // "SolroNo.Core.Resources.Errors". A new manager is built on every call.
            var resManager = new ResourceManager(ResourceName, typeof(T).GetTypeInfo().Assembly);

            // The enum is cast to its number so GetCulture can map it, for example English to
            // "en-US".
            CultureInfo culture = new CultureInfo(((int)Userlanguage).GetCulture());
            // A key missing from that culture and its fallbacks comes back as null.
            return resManager.GetString(Value, culture);
        }

        public static bool IsValidEmail(this string givenEmail)
        {
            try
            {
                if (String.IsNullOrEmpty(givenEmail))
                {
                    return false;
                }
                // The address is built only for its check: the constructor throws FormatException
                // on a malformed value, which the catch turns into false.
                var mailAddress = new MailAddress(givenEmail);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Ready candidate sets to pass to Randoms.Generate.
        /// </summary>
        public sealed class RandomCandidates
        {
            public const string ALPHA = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            public const string NUM = "0123456789";
            public const string ALPHANUM = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        }
    }
   
    public class Randoms
    {
        public static string Generate(string candidates, int length)
        {
            // Fewer than two candidates or a length below one gives an empty string.
            if (candidates == null || candidates.Length <= 1 || length < 1) return String.Empty;
            StringBuilder result = new StringBuilder();
            using (RNGCryptoServiceProvider generator = new RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[4];
                while (length-- > 0)
                {
                    generator.GetBytes(buffer);
                    var nextRandom = BitConverter.ToUInt32(buffer, 0);
                    // Four random bytes become an unsigned number, and its remainder picks the
                    // index: with NUM, 4294967295 % 10 = 5 selects '5'.
                    result.Append(candidates[(int)(nextRandom % candidates.Length)]);
                }
            }

            return result.ToString();
        }
    }
}
