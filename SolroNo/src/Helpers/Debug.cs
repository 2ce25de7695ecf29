/*
 * Static Log helper taking a message plus params arguments. Its body is empty, so calls have no
 * effect.
 */
namespace SolroNo.Helpers
{
    public static class Debug
    {
        public static void Log(string message, params object[] args)
        {
        }

    }
}
