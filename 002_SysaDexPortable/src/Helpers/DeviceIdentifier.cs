/*
 * Reads device details from Xamarin.Essentials DeviceInfo and keeps two persisted identifiers in
 * Preferences: a random GUID under "datauid" and an integer under "dataiddevice".
 * GetAPIRequestDevice gathers the descriptive properties and the GUID into one APIRequestDevice;
 * the first read of UniqueId also creates and stores the GUID, so that call can write to
 * preferences.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;
using SysaDex.Portable.Models;

namespace SysaDex.Portable.Helpers
{
    public static class DeviceIdentifier
    {
        public static string Device
        {
            get
            {
                return DeviceInfo.Model;
            }
        }
        /// <summary>
        /// Returns DeviceInfo.Manufacturer, the same value as Manufacturer below, not the device's
        /// name.
        /// </summary>
        public static string DeviceName
        {
            get
            {
                return DeviceInfo.Manufacturer;
            }
        }
        public static string DeviceType
        {
            // Name: The friendly name of the device.
            get
            {
                return DeviceInfo.Name;
            }
        }
        public static string Manufacturer
        {
            get
            {
                return DeviceInfo.Manufacturer;
            }
        }
        public static string Version
        {
            get
            {
                return DeviceInfo.VersionString;
            }
        }
        public static string Platform
        {
            get
            {
                return DeviceInfo.Platform.ToString();
            }
        }
        public static string Idiom
        {
            get
            {
                return DeviceInfo.Idiom.ToString();
            }
        }
        public static string UniqueId
        {
            get
            {
                return getUniqueId();
            }
        }
        /// <summary>
        /// In-memory copy of the stored id; 0 means not yet loaded, so while the stored value is
        /// also 0 every read goes back to Preferences.
        /// </summary>
        private static int _IdDevice = 0;
        public static int IdDevice
        {
            get
            {
                if (_IdDevice == 0)
                    _IdDevice = Preferences.Get("dataiddevice", 0);
                return _IdDevice;
            }
            set
            {
                // Field and preference are updated together, so later reads in this run and in
                // later runs see the same value.
                _IdDevice = value;
                Preferences.Set("dataiddevice", value);
            }
        }
        /// <summary>
        /// Not cached in memory: each call reads preferences, and only a missing or blank value
        /// leads to a new GUID being generated and saved.
        /// </summary>
        private static string getUniqueId()
        {
            string _UUID = Preferences.Get("datauid", string.Empty);
            if (string.IsNullOrWhiteSpace(_UUID))
            {
                _UUID = System.Guid.NewGuid().ToString();
                Preferences.Set("datauid", _UUID);
            }
            return _UUID;
        }

        public static APIRequestDevice GetAPIRequestDevice()
        {
            return new APIRequestDevice()
            {
                Device = DeviceIdentifier.Device,
                DeviceName = DeviceIdentifier.DeviceName,
                DeviceType = DeviceIdentifier.DeviceType,
                Idiom = DeviceIdentifier.Idiom,
                Manufacturer = DeviceIdentifier.Manufacturer,
                Platform = DeviceIdentifier.Platform,
                UniqueId = DeviceIdentifier.UniqueId,
                Version = DeviceIdentifier.Version
            };
        }
    }
}
