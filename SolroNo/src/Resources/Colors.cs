using Xamarin.Forms;

namespace SolroNo.Resources
{
    /// <summary>
    ///     This class maps colors defined in the app colors resource dictionary to allow direct access to resources in
    ///     markup code at compile-time instead of relying on slow runtime resources lookups.
    /// </summary>
    public static class Colors
    {
        /// <summary>
        /// The cast throws if the key is missing or holds something other than a Color.
        /// </summary>
        private static Color GetColor(string colorName)
        {
            return (Color) Application.Current.Resources[colorName];
        }

        public static readonly Color BackgroundColor;
        public static readonly Color Navy;
        public static readonly Color LightGray;
        public static readonly Color Green;
        public static readonly Color Red;
        public static readonly Color DarkGray;

        /// <summary>
        /// Runs on first use of the class, so Application.Current and its resources must already be
        /// loaded; a failure here makes every later access to Colors throw
        /// TypeInitializationException.
        /// </summary>
        static Colors()
        {
            BackgroundColor = GetColor("BackgroundColor");
            Navy = GetColor("Navy");
            LightGray = GetColor("LightGray");
            Green = GetColor("Green");
            Red = GetColor("Red");
            DarkGray = GetColor("DarkGray");
        }
    }
}
