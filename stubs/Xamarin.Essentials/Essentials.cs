// Stand-in for the device part of Xamarin.Essentials: NuGet serves only a reference assembly whose
// device calls throw. The location comes from the device stand-in's setting DEVICE_LOCATION
// ("latitude,longitude"); without it, location is off. SecureStorage stands in for the phone's
// keystore-backed store: values live in memory for the app's run and are never written out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        /// <summary>
        /// The version of the running app's assembly.
        /// </summary>
        public static string CurrentVersion
        {
            get
            {
                var app = global::Xamarin.Forms.Application.Current;
                return (app == null ? Assembly.GetEntryAssembly() : app.GetType().Assembly).GetName().Version.ToString();
            }
        }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync()
        {
            string setting = Environment.GetEnvironmentVariable("DEVICE_LOCATION");
            if (string.IsNullOrWhiteSpace(setting))
                return Task.FromResult<Location>(null);
            string[] parts = setting.Split(',');
            return Task.FromResult(new Location
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture),
                Timestamp = DateTimeOffset.Now
            });
        }
    }

    public static class SecureStorage
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(values.TryGetValue(key, out string value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            values[key] = value;
            return Task.CompletedTask;
        }
    }

    public static class Platform
    {
        public static void Init(object activity, object bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Array grantResults)
        {
        }
    }
}
