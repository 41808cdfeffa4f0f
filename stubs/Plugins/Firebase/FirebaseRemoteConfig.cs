// Stand-in for Firebase Remote Config (Firebase.RemoteConfig.FirebaseRemoteConfig, ConfigValue):
// keeps defaults; a fetch runs on a worker thread and takes the published values from the flat
// JSON object file named by the environment variable FIREBASE_REMOTE_CONFIG (none when unset);
// ActivateFetched makes them active. Values are kept as strings, as the service sends them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        private readonly string value;

        internal ConfigValue(string value)
        {
            this.value = value;
        }

        public long LongValue
        {
            get
            {
                if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) return l;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return (long)d;
                return 0;
            }
        }

        public double DoubleValue =>
            double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
    }

    public static class FirebaseRemoteConfig
    {
        private const string PublishedFileVariable = "FIREBASE_REMOTE_CONFIG";

        private static readonly object gate = new object();
        private static Dictionary<string, string> defaults = new Dictionary<string, string>();
        private static Dictionary<string, string> active = new Dictionary<string, string>();
        private static Dictionary<string, string> fetched;

        public static void SetDefaults(IDictionary<string, object> values)
        {
            var copy = new Dictionary<string, string>();
            foreach (var pair in values)
            {
                copy[pair.Key] = ToConfigString(pair.Value);
            }
            lock (gate)
            {
                defaults = copy;
            }
            Debug.Log("Firebase RemoteConfig: SetDefaults " + Describe(copy));
        }

        /// <summary>
        /// The cache expiration only goes into the log here, and every call reads the published
        /// file again, unlike Firebase, which skips the server fetch while its cached values are
        /// younger than this age.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            string path = Environment.GetEnvironmentVariable(PublishedFileVariable);
            Debug.Log("Firebase RemoteConfig: FetchAsync (cache expiration " + cacheExpiration + ") from "
                + (string.IsNullOrEmpty(path) ? "no published config" : path));
            return Task.Run(() =>
            {
                var values = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(path))
                {
                    using (var document = JsonDocument.Parse(File.ReadAllText(path)))
                    {
                        if (document.RootElement.ValueKind != JsonValueKind.Object)
                        {
                            throw new FormatException("Remote config file " + path + " is not a JSON object");
                        }
                        foreach (var property in document.RootElement.EnumerateObject())
                        {
                            var element = property.Value;
                            values[property.Name] = element.ValueKind == JsonValueKind.String
                                ? element.GetString()
                                : element.GetRawText();
                        }
                    }
                }
                lock (gate)
                {
                    fetched = values;
                }
                Debug.Log("Firebase RemoteConfig: fetched " + Describe(values));
            });
        }

        public static bool ActivateFetched()
        {
            lock (gate)
            {
                if (fetched == null)
                {
                    Debug.Log("Firebase RemoteConfig: ActivateFetched: nothing fetched to activate");
                    return false;
                }
                active = fetched;
                fetched = null;
                Debug.Log("Firebase RemoteConfig: ActivateFetched " + Describe(active));
                return true;
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (gate)
            {
                if (active.TryGetValue(key, out string value) || defaults.TryGetValue(key, out value))
                {
                    return new ConfigValue(value);
                }
                return new ConfigValue(null);
            }
        }

        private static string ToConfigString(object value)
        {
            if (value == null) return string.Empty;
            if (value is bool b) return b ? "true" : "false";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string Describe(Dictionary<string, string> values)
        {
            var parts = new List<string>();
            foreach (var pair in values) parts.Add(pair.Key + "=" + pair.Value);
            return "{" + string.Join(", ", parts) + "}";
        }
    }
}
