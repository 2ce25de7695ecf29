// Stand-in for Prism.Forms' navigation parameters, which are not available from the package
// registry here. Values are kept by reference; the navigation mode travels beside the entries, so
// the app's ContainsKey, Count and enumeration never see it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Navigation
{
    /// <summary>
    /// The direction of a navigation, as seen by the pages it reaches.
    /// </summary>
    public enum NavigationMode
    {
        New,
        Back
    }

    /// <summary>
    /// Values handed from one page's view model to another's. The app reads typed values through
    /// its own Get&lt;T&gt; extension, so there is no member named Get here.
    /// </summary>
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        int Count { get; }

        /// <summary>
        /// The value of the first entry with this key, or null when there is none.
        /// </summary>
        object this[string key] { get; }

        /// <summary>
        /// Adds an entry; a key may occur twice, and the first entry wins on lookup.
        /// </summary>
        void Add(string key, object value);

        bool ContainsKey(string key);
    }

    public class NavigationParameters : INavigationParameters
    {
        private readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

        public NavigationParameters()
        {
        }

        /// <summary>
        /// The copy one navigation hands to every page it calls: the caller's entries (if any)
        /// plus the mode.
        /// </summary>
        internal NavigationParameters(INavigationParameters source, NavigationMode mode)
        {
            if (source != null)
            {
                entries.AddRange(source);
            }
            Mode = mode;
        }

        internal NavigationMode Mode { get; }

        public int Count => entries.Count;

        public object this[string key] => entries.FirstOrDefault(e => e.Key == key).Value;

        public void Add(string key, object value)
        {
            entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public bool ContainsKey(string key)
        {
            return entries.Any(e => e.Key == key);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class NavigationParametersExtensions
    {
        /// <summary>
        /// The mode of the navigation that handed over these parameters; New for parameters that
        /// did not come through navigation.
        /// </summary>
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
        {
            return (parameters as NavigationParameters)?.Mode ?? NavigationMode.New;
        }
    }
}
