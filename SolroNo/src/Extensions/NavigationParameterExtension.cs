/*
 * Typed read of a Prism navigation parameter by key. A stored value of another type throws
 * InvalidCastException.
 */
using Prism.Navigation;

namespace SolroNo.Extensions
{
    public static class NavigationParameterExtension
    {
        public static T Get<T>(this INavigationParameters parameter, string key)
        {
            return (T)parameter[key];
        }
    }
}
