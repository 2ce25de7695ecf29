using Prism;
using Prism.Mvvm;

namespace SolroNo.Resources
{
    /// <summary>
    ///     This class maps fonts defined in the app fonts resource dictionary to allow direct access to resources in markup
    ///     code at compile-time instead of relying on slow runtime resources lookups.
    ///     As fonts are OnPlatform resources, they are still resolved at runtime, but more quickly and efficiently than if
    ///     consumed as a BindingExtension instance.
    /// </summary>
    public static class Fonts
    {
        /// <summary>
        /// Static fields read this during type initialisation, so the Prism application and its
        /// resource dictionaries must exist before Fonts is first touched.
        /// </summary>
        private static PrismApplicationBase App => PrismApplicationBase.Current;

        /// <summary>
        /// A missing key or a resource that is not OnPlatform&lt;string&gt; makes the cast fail,
        /// and every field of the class then becomes unusable.
        /// </summary>
        public static readonly Xamarin.Forms.OnPlatform<string>
            GiorgioSans_Medium = (Xamarin.Forms.OnPlatform<string>)App.Resources["GiorgioSans-Medium"];

        public static readonly Xamarin.Forms.OnPlatform<string>
            GiorgioSans_Bold = (Xamarin.Forms.OnPlatform<string>)App.Resources["GiorgioSans-Bold"];

        public static readonly Xamarin.Forms.OnPlatform<string>
            NeuzeitBook = (Xamarin.Forms.OnPlatform<string>)App.Resources["Neuzeit-Book"];
    }
}
