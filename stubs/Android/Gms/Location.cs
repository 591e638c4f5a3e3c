// Stand-in for Xamarin.GooglePlayServices.Location (Android.Gms.Location): the fused location
// provider. The app registers a LocationCallback; the fixes come from the Launcher or a test
// (LocationServices.DeliverFix), and are delivered to each registered callback on the UI thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Android.Gms.Location
{
    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;

        public LocationRequest() { }
        public static LocationRequest Create() { return new LocationRequest(); }

        public long Interval { get; private set; } = 3600000;

        public LocationRequest SetPriority(int priority) { return this; }
        public LocationRequest SetInterval(long millis) { Interval = millis; return this; }
        public LocationRequest SetFastestInterval(long millis) { return this; }
        public LocationRequest SetSmallestDisplacement(float meters)
        {
            if (meters < 0) throw new ArgumentException("invalid displacement: " + meters);
            return this;
        }
    }

    public class LocationCallback : Java.Lang.Object
    {
        public virtual void OnLocationAvailability(LocationAvailability locationAvailability) { }
        public virtual void OnLocationResult(LocationResult result) { }
    }

    public sealed class LocationResult : Java.Lang.Object
    {
        readonly List<Android.Locations.Location> locations;
        LocationResult(List<Android.Locations.Location> locations) { this.locations = locations; }

        public static LocationResult Create(IList<Android.Locations.Location> locations)
        {
            return new LocationResult(new List<Android.Locations.Location>(locations ?? new Android.Locations.Location[0]));
        }

        /// <summary>The fixes of this batch, oldest first.</summary>
        public IList<Android.Locations.Location> Locations { get { return locations; } }
    }

    public sealed class LocationAvailability : Java.Lang.Object
    {
        internal LocationAvailability(bool available) { IsLocationAvailable = available; }
        public bool IsLocationAvailable { get; }
    }

    public class FusedLocationProviderClient : Java.Lang.Object
    {
        internal FusedLocationProviderClient() { }

        /// <summary>Registers the callback (again: replaces its request). Fails, as on a device, when the
        /// app holds neither location permission. The current availability follows on the UI thread.</summary>
        public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Android.OS.Looper looper)
        {
            if (request == null) return Task.FromException(new ArgumentNullException(nameof(request)));
            if (callback == null) return Task.FromException(new ArgumentNullException(nameof(callback)));
            if (!Android.Phone.Granted.Contains(Android.Manifest.Permission.AccessFineLocation)
                && !Android.Phone.Granted.Contains(Android.Manifest.Permission.AccessCoarseLocation))
                return Task.FromException(new System.Security.SecurityException(
                    "Client must have ACCESS_COARSE_LOCATION or ACCESS_FINE_LOCATION permission to perform any location operations."));
            LocationServices.Register(callback, request);
            return Task.CompletedTask;
        }

        public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback)
        {
            return RequestLocationUpdatesAsync(request, callback, null);
        }

        public Task RemoveLocationUpdatesAsync(LocationCallback callback)
        {
            LocationServices.Unregister(callback);
            return Task.CompletedTask;
        }
    }

    public static class LocationServices
    {
        static readonly object sync = new object();
        static readonly List<KeyValuePair<LocationCallback, LocationRequest>> registered = new List<KeyValuePair<LocationCallback, LocationRequest>>();
        static bool available = true;

        public static FusedLocationProviderClient GetFusedLocationProviderClient(Android.Content.Context context)
        {
            return new FusedLocationProviderClient();
        }

        internal static void Register(LocationCallback callback, LocationRequest request)
        {
            bool now;
            lock (sync)
            {
                registered.RemoveAll(r => r.Key == callback);
                registered.Add(new KeyValuePair<LocationCallback, LocationRequest>(callback, request));
                now = available;
            }
            Android.OS.Looper.MainLooper.Post(() =>
            {
                if (IsRegistered(callback)) callback.OnLocationAvailability(new LocationAvailability(now));
            });
        }

        internal static void Unregister(LocationCallback callback)
        {
            lock (sync) registered.RemoveAll(r => r.Key == callback);
        }

        static bool IsRegistered(LocationCallback callback)
        {
            lock (sync) return registered.Any(r => r.Key == callback);
        }

        // ---------------- drivers: the Launcher and tests play the GPS ----------------

        /// <summary>Turns the phone's location on or off: each registered callback hears the change on the UI thread.</summary>
        public static void SetLocationAvailable(bool isAvailable)
        {
            LocationCallback[] targets;
            lock (sync)
            {
                if (available == isAvailable) return;
                available = isAvailable;
                targets = registered.Select(r => r.Key).ToArray();
            }
            foreach (var cb in targets)
                Android.OS.Looper.MainLooper.Post(() => { if (IsRegistered(cb)) cb.OnLocationAvailability(new LocationAvailability(isAvailable)); });
        }

        /// <summary>A GPS fix: one Location (provider "fused", altitude 0, the accuracy given, time now) in a
        /// LocationResult to each registered callback, on the UI thread. Returns how many callbacks get it
        /// (none while location is off or nothing is registered).</summary>
        public static int DeliverFix(double latitude, double longitude, float accuracy = 5f)
        {
            var fix = new Android.Locations.Location("fused") { Latitude = latitude, Longitude = longitude, Altitude = 0, Accuracy = accuracy };
            return Deliver(fix);
        }

        /// <summary>A batch of fixes in one LocationResult (the callback then chooses among them).
        /// Each callback gets its own copies of the locations.</summary>
        public static int Deliver(params Android.Locations.Location[] locations)
        {
            LocationCallback[] targets;
            lock (sync)
            {
                if (!available) return 0;
                targets = registered.Select(r => r.Key).ToArray();
            }
            foreach (var cb in targets)
            {
                var result = LocationResult.Create(locations.Select(l => new Android.Locations.Location(l)).ToList());
                Android.OS.Looper.MainLooper.Post(() => { if (IsRegistered(cb)) cb.OnLocationResult(result); });
            }
            return targets.Length;
        }

        /// <summary>Forgets every registration and turns location back on (between tests).</summary>
        public static void Reset()
        {
            lock (sync) { registered.Clear(); available = true; }
        }
    }
}
