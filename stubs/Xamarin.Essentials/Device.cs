// Stand-in for Xamarin.Essentials' Connectivity, DeviceInfo and VersionTracking: this machine playing an
// Android phone, online unless SYSADEX_OFFLINE is "1".
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None,
        Internet
    }

    public static class Connectivity
    {
        /// <summary>
        /// The phone counts as offline only while SYSADEX_OFFLINE is "1", read anew on each call,
        /// whereas Xamarin.Essentials reports the device's actual connection.
        /// </summary>
        public static NetworkAccess NetworkAccess =>
            Environment.GetEnvironmentVariable("SYSADEX_OFFLINE") == "1" ? NetworkAccess.None : NetworkAccess.Internet;
    }

    public readonly struct DevicePlatform
    {
        private readonly string name;

        private DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override string ToString()
        {
            return name ?? "";
        }
    }

    public readonly struct DeviceIdiom
    {
        private readonly string name;

        private DeviceIdiom(string name)
        {
            this.name = name;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public override string ToString()
        {
            return name ?? "";
        }
    }

    public static class DeviceInfo
    {
        public static string Model => RuntimeInformation.OSDescription;

        /// <summary>
        /// This stub gives the name of the OS platform enum here, while Xamarin.Essentials reports
        /// the device's maker.
        /// </summary>
        public static string Manufacturer => Environment.OSVersion.Platform.ToString();

        public static string Name => Environment.MachineName;

        public static string VersionString => Environment.OSVersion.Version.ToString();

        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
    }

    public static class VersionTracking
    {
        private static Assembly app;

        /// <summary>
        /// Remembers the calling assembly as the app whose version is reported.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Track()
        {
            app = Assembly.GetCallingAssembly();
        }

        public static string CurrentVersion => app?.GetName().Version.ToString();
    }
}
