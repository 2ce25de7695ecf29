/*
 * Holds an email pattern, which needs a dot after the @, and a base address.
 */
namespace SolroNo.Constants
{
    public static class Constants
    {
        public const string EmailRegex = @"^[a-zA-Z0-9_.+-]+@[a-zA-Z0-9-]+\.[a-zA-Z0-9-.]+$";
        public const string EmailUrl = @"https://goals-portal.example";
    }
}
