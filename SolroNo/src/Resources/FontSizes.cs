using Prism;
using Prism.Mvvm;

namespace SolroNo.Resources
{
    /// <summary>
    ///     This class maps font sizes defined in the app font-sizes resource dictionary. This allows direct compile-time
    ///     access to markup code instead of relying on slow runtime resource lookups.
    /// </summary>
    public static class FontSizes
    {
        private static PrismApplicationBase App => PrismApplicationBase.Current;
        /// <summary>
        /// Read once at type initialisation; later changes to the resource are not picked up, and a
        /// missing or non-double entry throws.
        /// </summary>
        public static readonly double FontSizeMedium = (double) App.Resources["FontSizeMedium"];
    }
}
