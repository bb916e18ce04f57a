// Stand-in for Xamarin.Essentials' Preferences and SecureStorage: the values live in JSON files in the phone's
// data folder (SYSADEX_PHONE_DATA, default ./phone-data), read and written on each call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private const string File = "preferences.json";

        public static bool ContainsKey(string key)
        {
            return PhoneStore.Read(File).ContainsKey(key);
        }

        public static void Remove(string key)
        {
            PhoneStore.Change(File, values => values.Remove(key));
        }

        public static string Get(string key, string defaultValue)
        {
            return PhoneStore.Read(File).TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static int Get(string key, int defaultValue)
        {
            var value = Get(key, (string)null);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static bool Get(string key, bool defaultValue)
        {
            var value = Get(key, (string)null);
            return value == null ? defaultValue : bool.Parse(value);
        }

        public static DateTime Get(string key, DateTime defaultValue)
        {
            var value = Get(key, (string)null);
            return value == null ? defaultValue : DateTime.FromBinary(long.Parse(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// A null value removes the key.
        /// </summary>
        public static void Set(string key, string value)
        {
            PhoneStore.Change(File, values =>
            {
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
            });
        }

        public static void Set(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Set(string key, bool value)
        {
            Set(key, value.ToString());
        }

        public static void Set(string key, DateTime value)
        {
            Set(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
        }
    }

    public static class SecureStorage
    {
        private const string File = "secure-storage.json";

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(PhoneStore.Read(File).TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            // The value is kept as plain text in secure-storage.json, unlike Xamarin.Essentials,
            // which encrypts it with the platform's key store before saving it.
            PhoneStore.Change(File, values => values[key] = value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            var removed = false;
            PhoneStore.Change(File, values => removed = values.Remove(key));
            return removed;
        }
    }

    internal static class PhoneStore
    {
        private static readonly object Gate = new object();

        public static string Folder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("SYSADEX_PHONE_DATA");
                return Path.GetFullPath(string.IsNullOrEmpty(folder) ? "phone-data" : folder);
            }
        }

        public static Dictionary<string, string> Read(string file)
        {
            lock (Gate)
            {
                var path = Path.Combine(Folder, file);
                if (!System.IO.File.Exists(path))
                    return new Dictionary<string, string>();
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(path))
                    ?? new Dictionary<string, string>();
            }
        }

        public static void Change(string file, Action<Dictionary<string, string>> change)
        {
            lock (Gate)
            {
                var values = Read(file);
                change(values);
                Directory.CreateDirectory(Folder);
                System.IO.File.WriteAllText(Path.Combine(Folder, file), JsonConvert.SerializeObject(values, Formatting.Indented));
            }
        }
    }
}
