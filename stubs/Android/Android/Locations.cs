// Stand-in for Mono.Android (Android.Locations): a position fix, and a geocoder for a phone that
// has no geocoder backend (it finds no address, so the app searches places through its own web
// search).
using System;
using System.Collections.Generic;

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        float accuracy;

        public Location(string provider)
        {
            Provider = provider;
            Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>A copy of another fix.</summary>
        public Location(Location l)
        {
            Provider = l.Provider; Latitude = l.Latitude; Longitude = l.Longitude; Altitude = l.Altitude;
            accuracy = l.accuracy; HasAccuracy = l.HasAccuracy; Time = l.Time;
        }

        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        /// <summary>Metres (68% radius); setting it sets HasAccuracy.</summary>
        public float Accuracy { get { return accuracy; } set { accuracy = value; HasAccuracy = true; } }
        public bool HasAccuracy { get; private set; }
        /// <summary>UTC time of the fix, milliseconds since 1970.</summary>
        public long Time { get; set; }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Location[{0} {1:0.000000},{2:0.000000}{3}]",
                Provider, Latitude, Longitude, HasAccuracy ? " hAcc=" + accuracy : "");
        }
    }

    public class Address : Java.Lang.Object
    {
        double latitude, longitude;
        public Address(Java.Util.Locale locale) { Locale = locale; }
        public Java.Util.Locale Locale { get; }
        public double Latitude { get { if (!HasLatitude) throw new InvalidOperationException(); return latitude; } set { latitude = value; HasLatitude = true; } }
        public double Longitude { get { if (!HasLongitude) throw new InvalidOperationException(); return longitude; } set { longitude = value; HasLongitude = true; } }
        public bool HasLatitude { get; private set; }
        public bool HasLongitude { get; private set; }
        public string CountryName { get; set; }
        public string Locality { get; set; }
    }

    /// <summary>This phone has no geocoder backend: IsPresent is false and a search finds nothing.</summary>
    public class Geocoder : Java.Lang.Object
    {
        public Geocoder(Android.Content.Context context) { }
        public Geocoder(Android.Content.Context context, Java.Util.Locale locale) { }

        public static bool IsPresent { get { return false; } }

        public IList<Address> GetFromLocationName(string locationName, int maxResults)
        {
            if (locationName == null) throw new ArgumentNullException(nameof(locationName));
            return new List<Address>();
        }
    }
}
