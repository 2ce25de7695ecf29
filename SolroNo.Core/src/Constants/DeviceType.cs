namespace SolroNo.Core.Constants
{
    /// <summary>
    /// A device/platform, where an application will either run as native/hybrid/mobile-web.
    /// </summary>
    public enum DeviceType: short
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// iOS
        /// </summary>
        iOS = 1,

        /// <summary>
        /// Android
        /// </summary>
        Android = 2,

        /// <summary>
        /// Windows
        /// </summary>
        Windows = 3,

        /// <summary>
        /// Windows Phone
        /// </summary>
        WindowsPhone = 4,
    }
}
