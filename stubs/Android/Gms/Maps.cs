// Stand-in for Xamarin.GooglePlayServices.Maps (Android.Gms.Maps): a plain map that keeps its
// markers, polylines, circles, map type and camera; no tiles are drawn. Map taps, marker taps,
// drags and zoom gestures come from the Launcher or a test through the driver members below, and
// the map's events are raised on the UI thread, as on a device.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1;
        public const int MapTypeSatellite = 2;
        public const int MapTypeTerrain = 3;
        public const int MapTypeHybrid = 4;

        public const float MinZoom = 2f;
        public const float MaxZoom = 21f;

        /// <summary>The last map created (by a SupportMapFragment): where the Launcher finds the map.</summary>
        public static GoogleMap Current { get; private set; }

        readonly object sync = new object();
        readonly List<Java.Lang.Object> shapes = new List<Java.Lang.Object>();
        int nextMarker, nextLine, nextCircle;
        CameraPosition camera;
        int mapType;
        IInfoWindowAdapter adapter;

        internal GoogleMap(GoogleMapOptions options)
        {
            mapType = options?.mapType ?? MapTypeNormal;
            camera = new CameraPosition(new LatLng(0, 0), MinZoom, 0, 0);
            Current = this;
        }

        /// <summary>As on a device, the map may be used from the UI thread only.</summary>
        internal static void CheckMainThread()
        {
            if (!Android.OS.Looper.MainLooper.IsCurrentThread) throw new InvalidOperationException("Not on the main thread");
        }

        static void Post(Action action) { Android.OS.Looper.MainLooper.Post(action); }

        // ---------------- what the app calls ----------------

        public int MapType { get { return mapType; } set { CheckMainThread(); mapType = value; } }

        /// <summary>A copy of the camera, as the real one hands out.</summary>
        public CameraPosition CameraPosition { get { lock (sync) return camera.Copy(); } }

        public Projection Projection { get { return new Projection(CameraPosition); } }

        public Marker AddMarker(MarkerOptions options)
        {
            CheckMainThread();
            lock (sync)
            {
                var m = new Marker(this, "m" + nextMarker++, options);
                shapes.Add(m);
                return m;
            }
        }

        public Polyline AddPolyline(PolylineOptions options)
        {
            CheckMainThread();
            lock (sync)
            {
                var p = new Polyline(this, "pl" + nextLine++, options);
                shapes.Add(p);
                return p;
            }
        }

        public Circle AddCircle(CircleOptions options)
        {
            CheckMainThread();
            lock (sync)
            {
                var c = new Circle(this, "c" + nextCircle++, options);
                shapes.Add(c);
                return c;
            }
        }

        /// <summary>Removes every marker, line and circle.</summary>
        public void Clear()
        {
            CheckMainThread();
            lock (sync)
            {
                foreach (var s in shapes) SetRemoved(s);
                shapes.Clear();
                InfoWindowMarker = null;
                InfoWindowContents = null;
            }
        }

        /// <summary>Moves the camera (at once: no animation frames) and then raises CameraChange.</summary>
        public void AnimateCamera(CameraUpdate update) { MoveCamera(update); }

        public void MoveCamera(CameraUpdate update)
        {
            CheckMainThread();
            if (update == null) throw new ArgumentNullException(nameof(update));
            CameraPosition now;
            lock (sync)
            {
                var next = update.Apply(camera);
                next.Zoom = Math.Max(MinZoom, Math.Min(MaxZoom, next.Zoom));
                camera = next;
                now = camera.Copy();
            }
            Post(() => CameraChange?.Invoke(this, new CameraChangeEventArgs(now)));
        }

        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) { CheckMainThread(); this.adapter = adapter; }

        public event EventHandler<MapClickEventArgs> MapClick;
        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public event EventHandler<MarkerDragStartEventArgs> MarkerDragStart;
        public event EventHandler<MarkerDragEndEventArgs> MarkerDragEnd;
        public event EventHandler<CameraChangeEventArgs> CameraChange;

        public interface IInfoWindowAdapter
        {
            Android.Views.View GetInfoWindow(Marker marker);
            Android.Views.View GetInfoContents(Marker marker);
        }

        public class MapClickEventArgs : EventArgs
        {
            public MapClickEventArgs(LatLng point) { Point = point; }
            public LatLng Point { get; }
        }

        /// <summary>Handled starts true, as Xamarin's binding makes it; false lets the map show the info window.</summary>
        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(bool handled, Marker marker) { Handled = handled; Marker = marker; }
            public bool Handled { get; set; }
            public Marker Marker { get; }
        }

        public class MarkerDragStartEventArgs : EventArgs
        {
            public MarkerDragStartEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }

        public class MarkerDragEndEventArgs : EventArgs
        {
            public MarkerDragEndEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }

        public class CameraChangeEventArgs : EventArgs
        {
            public CameraChangeEventArgs(CameraPosition position) { Position = position; }
            public CameraPosition Position { get; }
        }

        // ---------------- kept for the markers, lines and circles ----------------

        internal void RemoveShape(Java.Lang.Object shape)
        {
            lock (sync)
            {
                if (!shapes.Remove(shape)) return;
                SetRemoved(shape);
                if (shape == InfoWindowMarker) { InfoWindowMarker = null; InfoWindowContents = null; }
            }
        }

        static void SetRemoved(Java.Lang.Object shape)
        {
            if (shape is Marker m) m.IsRemoved = true;
            else if (shape is Polyline p) p.IsRemoved = true;
            else if (shape is Circle c) c.IsRemoved = true;
        }

        /// <summary>Shows a marker's info window (one at a time). Like the real map, the adapter is
        /// asked for the contents now, and the window keeps them until it is shown again.</summary>
        internal void ShowInfoWindowOf(Marker marker)
        {
            if (marker.IsRemoved || !marker.Visible) return;
            var a = adapter;
            Android.Views.View contents = null;
            if (a != null) contents = a.GetInfoWindow(marker) ?? a.GetInfoContents(marker);
            else if (marker.Title == null) return;   // the default window needs a title
            lock (sync)
            {
                InfoWindowMarker = marker;
                InfoWindowContents = contents;
                infoWindowText = contents != null ? TextOf(contents)
                    : marker.Title + (string.IsNullOrEmpty(marker.Snippet) ? "" : "\n" + marker.Snippet);
            }
        }

        internal void HideInfoWindowOf(Marker marker)
        {
            lock (sync)
                if (InfoWindowMarker == marker) { InfoWindowMarker = null; InfoWindowContents = null; infoWindowText = null; }
        }

        static string TextOf(Android.Views.View view)
        {
            var texts = view.Descendants().OfType<Android.Widget.TextView>()
                .Where(t => t.Visibility == Android.Views.ViewStates.Visible && t.Text.Length > 0).Select(t => t.Text);
            return string.Join("\n", texts);
        }

        // ---------------- drivers: the Launcher and tests play the user ----------------

        /// <summary>The markers on the map, in the order added.</summary>
        public IReadOnlyList<Marker> Markers { get { lock (sync) return shapes.OfType<Marker>().ToList(); } }
        public IReadOnlyList<Polyline> Polylines { get { lock (sync) return shapes.OfType<Polyline>().ToList(); } }
        public IReadOnlyList<Circle> Circles { get { lock (sync) return shapes.OfType<Circle>().ToList(); } }

        /// <summary>The marker whose info window is open, or null.</summary>
        public Marker InfoWindowMarker { get; private set; }
        /// <summary>The view the adapter gave when the window was shown (null for the default window).</summary>
        public Android.Views.View InfoWindowContents { get; private set; }
        string infoWindowText;
        /// <summary>The open info window as text: its text views, or title and snippet for the default window.</summary>
        public string InfoWindowText { get { lock (sync) return InfoWindowMarker == null ? null : infoWindowText; } }

        /// <summary>The first visible marker with this title (or id, e.g. "m3"), or null.</summary>
        public Marker FindMarker(string titleOrId)
        {
            lock (sync)
                return shapes.OfType<Marker>().Where(m => m.Visible).FirstOrDefault(m => m.Title == titleOrId)
                    ?? shapes.OfType<Marker>().FirstOrDefault(m => m.Id == titleOrId);
        }

        /// <summary>The user taps the map at a point (not on a marker): the open info window closes, then MapClick.</summary>
        public void Click(LatLng point)
        {
            if (point == null) throw new ArgumentNullException(nameof(point));
            Post(() =>
            {
                lock (sync) { InfoWindowMarker = null; InfoWindowContents = null; infoWindowText = null; }
                MapClick?.Invoke(this, new MapClickEventArgs(point));
            });
        }

        /// <summary>The user taps a marker (by title or id). MarkerClick is raised; when no handler took it
        /// (no handler, or Handled set false) the map does its default: it centres the camera on the marker
        /// and shows its info window. False if no such visible marker.</summary>
        public bool ClickMarker(string titleOrId)
        {
            var m = FindMarker(titleOrId);
            return m != null && ClickMarker(m);
        }

        public bool ClickMarker(Marker marker)
        {
            if (marker == null || marker.IsRemoved || !marker.Visible) return false;
            Post(() =>
            {
                if (marker.IsRemoved) return;
                var handler = MarkerClick;
                bool handled = false;
                if (handler != null)
                {
                    var e = new MarkerClickEventArgs(true, marker);
                    handler(this, e);
                    handled = e.Handled;
                }
                if (handled || marker.IsRemoved) return;
                MoveCamera(new CameraUpdate(c => new CameraPosition(marker.Position, c.Zoom, c.Tilt, c.Bearing)));
                ShowInfoWindowOf(marker);
            });
            return true;
        }

        /// <summary>The user long-presses a draggable marker and drops it at a point: MarkerDragStart,
        /// then the marker moves, then MarkerDragEnd, each on the UI thread. False if no such visible
        /// marker or it is not draggable (the real map does not drag it then).</summary>
        public bool Drag(string titleOrId, LatLng to)
        {
            var m = FindMarker(titleOrId);
            return m != null && Drag(m, to);
        }

        public bool Drag(Marker marker, LatLng to)
        {
            if (to == null) throw new ArgumentNullException(nameof(to));
            if (marker == null || marker.IsRemoved || !marker.Visible || !marker.Draggable) return false;
            Post(() => { if (!marker.IsRemoved) MarkerDragStart?.Invoke(this, new MarkerDragStartEventArgs(marker)); });
            Post(() =>
            {
                if (marker.IsRemoved) return;
                marker.Position = to;
                MarkerDragEnd?.Invoke(this, new MarkerDragEndEventArgs(marker));
            });
            return true;
        }

        /// <summary>The user pinches to a zoom level (clamped to 2..21): the camera changes and CameraChange follows.</summary>
        public void ZoomTo(float zoom)
        {
            Post(() => MoveCamera(new CameraUpdate(c => new CameraPosition(c.Target, zoom, c.Tilt, c.Bearing))));
        }

        /// <summary>The map in a few lines: type, camera, visible box, markers, lines, circles, info window.</summary>
        public string Describe()
        {
            var c = CameraPosition;
            var b = Projection.VisibleRegion.LatLngBounds;
            var lines = new List<string>
            {
                string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "map {0} camera {1:0.00000},{2:0.00000} zoom {3:0.##} bearing {4:0.#} tilt {5:0.#}",
                    TypeName(mapType), c.Target.Latitude, c.Target.Longitude, c.Zoom, c.Bearing, c.Tilt),
                string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "visible {0:0.00000},{1:0.00000} .. {2:0.00000},{3:0.00000}",
                    b.Southwest.Latitude, b.Southwest.Longitude, b.Northeast.Latitude, b.Northeast.Longitude),
            };
            lock (sync) lines.AddRange(shapes.Select(s => s.ToString()));
            var w = InfoWindowText;
            if (w != null) lines.Add("info window " + InfoWindowMarker.Id + ": " + w.Replace("\n", " | "));
            return string.Join(Environment.NewLine, lines);
        }

        static string TypeName(int type)
        {
            switch (type)
            {
                case MapTypeNormal: return "normal";
                case MapTypeSatellite: return "satellite";
                case MapTypeTerrain: return "terrain";
                case MapTypeHybrid: return "hybrid";
                default: return type.ToString();
            }
        }
    }

    public sealed class GoogleMapOptions : Java.Lang.Object
    {
        internal int mapType = GoogleMap.MapTypeNormal;

        public GoogleMapOptions InvokeMapType(int mapType) { this.mapType = mapType; return this; }
        public GoogleMapOptions InvokeRotateGesturesEnabled(bool enabled) { return this; }
        public GoogleMapOptions InvokeScrollGesturesEnabled(bool enabled) { return this; }
        public GoogleMapOptions InvokeCompassEnabled(bool enabled) { return this; }
        public GoogleMapOptions InvokeAmbientEnabled(bool enabled) { return this; }
        public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled) { return this; }
    }

    /// <summary>The view a SupportMapFragment shows: where the map would be drawn.</summary>
    public class MapView : Android.Widget.FrameLayout
    {
        public MapView(Android.Content.Context context) : base(context) { }
        internal GoogleMap Map;
    }

    /// <summary>A support fragment holding one map: the map is made when the fragment builds its view;
    /// GetMapAsync hands it over on the UI thread once it exists.</summary>
    public class SupportMapFragment : Android.Support.V4.App.Fragment
    {
        GoogleMapOptions options;
        GoogleMap map;
        readonly List<IOnMapReadyCallback> waiting = new List<IOnMapReadyCallback>();

        public SupportMapFragment() { }

        public static SupportMapFragment NewInstance() { return new SupportMapFragment(); }
        public static SupportMapFragment NewInstance(GoogleMapOptions options) { return new SupportMapFragment { options = options }; }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            if (map == null) map = new GoogleMap(options);
            var callbacks = waiting.ToList();
            waiting.Clear();
            foreach (var cb in callbacks) Android.OS.Looper.MainLooper.Post(() => cb.OnMapReady(map));
            return new MapView(Activity) { Map = map };
        }

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            GoogleMap.CheckMainThread();
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            if (map == null) { waiting.Add(callback); return; }
            var m = map;
            Android.OS.Looper.MainLooper.Post(() => callback.OnMapReady(m));
        }
    }

    /// <summary>A change of camera, applied by AnimateCamera or MoveCamera.</summary>
    public sealed class CameraUpdate : Java.Lang.Object
    {
        readonly Func<CameraPosition, CameraPosition> apply;
        internal CameraUpdate(Func<CameraPosition, CameraPosition> apply) { this.apply = apply; }
        internal CameraPosition Apply(CameraPosition current) { return apply(current).Copy(); }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition)
        {
            if (cameraPosition == null) throw new ArgumentNullException(nameof(cameraPosition));
            var c = cameraPosition.Copy();
            return new CameraUpdate(_ => c);
        }
    }

    /// <summary>Screen to map for one fixed phone: the map fills the DisplayMetrics screen (1080 x 1920 px at
    /// density 2.625 = 411 x 731 dp); Web Mercator with 256-dp tiles, so at zoom z the screen spans
    /// 360 * widthDp / (256 * 2^z) degrees of longitude. Bearing turns the screen; tilt is taken as 0.</summary>
    public sealed class Projection : Java.Lang.Object
    {
        readonly CameraPosition camera;
        internal Projection(CameraPosition camera) { this.camera = camera; }

        public VisibleRegion VisibleRegion
        {
            get
            {
                var dm = new Android.Util.DisplayMetrics();
                double w = dm.WidthPixels / dm.Density, h = dm.HeightPixels / dm.Density;
                double scale = 256 * Math.Pow(2, camera.Zoom);   // dp per world width
                double cx = (camera.Target.Longitude + 180) / 360;
                double sinLat = Math.Sin(camera.Target.Latitude * Math.PI / 180);
                double cy = 0.5 - Math.Log((1 + sinLat) / (1 - sinLat)) / (4 * Math.PI);
                double b = camera.Bearing * Math.PI / 180;

                // A screen offset (dx right, dy up, in dp) turned by the bearing, as world x (east) and y (south).
                double[] Corner(double dx, double dy)
                {
                    double toEast = dx * Math.Cos(b) + dy * Math.Sin(b);
                    double toNorth = -dx * Math.Sin(b) + dy * Math.Cos(b);
                    return new[] { cx + toEast / scale, Math.Max(0, Math.Min(1, cy - toNorth / scale)) };
                }
                var nl = Corner(-w / 2, -h / 2);
                var nr = Corner(w / 2, -h / 2);
                var fl = Corner(-w / 2, h / 2);
                var fr = Corner(w / 2, h / 2);
                var corners = new[] { nl, nr, fl, fr };

                double minX = corners.Min(c => c[0]), maxX = corners.Max(c => c[0]);
                double minY = corners.Min(c => c[1]), maxY = corners.Max(c => c[1]);
                // Longitudes wrap (LatLng normalizes them): a box across 180 has its west side east of its east side.
                double west = -180, east = 180 - 1e-9;
                if (maxX - minX < 1) { west = minX * 360 - 180; east = maxX * 360 - 180; }
                var bounds = new LatLngBounds(new LatLng(Lat(maxY), west), new LatLng(Lat(minY), east));
                return new VisibleRegion(bounds);
            }
        }

        static double Lat(double y) { return Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y))) * 180 / Math.PI; }
    }
}
