using System;
using System.Net.Mail;

namespace SolroNo.Helpers
{
    public static class EmailValidator
    {
        /// <summary>
        /// Null or empty gives false. Otherwise the address is valid exactly when MailAddress
        /// parses it.
        /// </summary>
        public static bool IsEmailValid(string email)
        {
            try
            {
                if (string.IsNullOrEmpty(email))
                    return false;

                MailAddress address = new MailAddress(email);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
