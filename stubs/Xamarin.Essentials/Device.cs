// Stand-in for Xamarin.Essentials' Connectivity, AppInfo, DeviceInfo and DeviceDisplay: the
// package's netstandard build throws for them off a phone. This machine plays the phone: it is
// online, its app version comes from the entry assembly, its OS version from the running system,
// and its display is a phone-sized 1080 x 1920 pixels at density 2.75.
using System;
using System.Reflection;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The kind of network the device can reach.
    /// </summary>
    public enum NetworkAccess
    {
        None,
        Internet
    }

    /// <summary>
    /// The device's network state.
    /// </summary>
    public static class Connectivity
    {
        /// <summary>
        /// Always Internet: the app's backend is reached over the machine's own network stack.
        /// </summary>
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    /// <summary>
    /// The running app's version.
    /// </summary>
    public static class AppInfo
    {
        static Version Version => Assembly.GetEntryAssembly()?.GetName().Version;

        /// <summary>
        /// Major.minor of the entry assembly, or "1.0".
        /// </summary>
        public static string VersionString => Version?.ToString(2) ?? "1.0";

        /// <summary>
        /// The build number of the entry assembly, or "1".
        /// </summary>
        public static string BuildString => Version?.Build.ToString() ?? "1";
    }

    /// <summary>
    /// The device's operating system.
    /// </summary>
    public static class DeviceInfo
    {
        /// <summary>
        /// The OS version, e.g. "6.8.0.0".
        /// </summary>
        public static string VersionString => Environment.OSVersion.Version.ToString();
    }

    /// <summary>
    /// Size and pixel density of a display.
    /// </summary>
    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        /// <summary>
        /// Width in pixels.
        /// </summary>
        public double Width { get; }

        /// <summary>
        /// Height in pixels.
        /// </summary>
        public double Height { get; }

        /// <summary>
        /// Pixels per device-independent unit.
        /// </summary>
        public double Density { get; }
    }

    /// <summary>
    /// The device's screen.
    /// </summary>
    public static class DeviceDisplay
    {
        /// <summary>
        /// A phone-sized portrait screen: 1080 x 1920 pixels at density 2.75.
        /// </summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 1920, 2.75);
    }

    /// <summary>
    /// Thrown when the device lacks a feature.
    /// </summary>
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException()
        {
        }

        public FeatureNotSupportedException(string message)
            : base(message)
        {
        }
    }
}
