// Stand-in for Xamarin.GooglePlayServices.Maps (Android.Gms.Maps.Model): the map's value types and
// the shapes drawn on it (markers, polylines, circles), kept as plain state on their GoogleMap.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Android.Gms.Maps.Model
{
    /// <summary>A point: latitude clamped to [-90, 90], longitude wrapped to [-180, 180), as the real one.</summary>
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = Math.Max(-90.0, Math.Min(90.0, latitude));
            Longitude = -180.0 <= longitude && longitude < 180.0 ? longitude : ((longitude - 180.0) % 360.0 + 360.0) % 360.0 - 180.0;
        }
        public double Latitude { get; }
        public double Longitude { get; }

        public override bool Equals(object obj) { return obj is LatLng o && o.Latitude == Latitude && o.Longitude == Longitude; }
        public override int GetHashCode() { return Latitude.GetHashCode() * 31 + Longitude.GetHashCode(); }
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "lat/lng: ({0},{1})", Latitude, Longitude);
        }
    }

    /// <summary>A south-west / north-east box; the south-west longitude is greater when it crosses 180.</summary>
    public class LatLngBounds : Java.Lang.Object
    {
        public LatLngBounds(LatLng southwest, LatLng northeast)
        {
            if (southwest == null || northeast == null) throw new ArgumentNullException(southwest == null ? nameof(southwest) : nameof(northeast));
            if (northeast.Latitude < southwest.Latitude)
                throw new ArgumentException("southern latitude exceeds northern latitude (" + southwest.Latitude + " > " + northeast.Latitude + ")");
            Southwest = southwest;
            Northeast = northeast;
        }
        public LatLng Southwest { get; }
        public LatLng Northeast { get; }

        public LatLng Center
        {
            get
            {
                double east = Northeast.Longitude < Southwest.Longitude ? Northeast.Longitude + 360 : Northeast.Longitude;
                return new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + east) / 2);
            }
        }

        public bool Contains(LatLng point)
        {
            if (point.Latitude < Southwest.Latitude || point.Latitude > Northeast.Latitude) return false;
            if (Southwest.Longitude <= Northeast.Longitude)
                return Southwest.Longitude <= point.Longitude && point.Longitude <= Northeast.Longitude;
            return Southwest.Longitude <= point.Longitude || point.Longitude <= Northeast.Longitude;
        }

        public override string ToString() { return "LatLngBounds{southwest=" + Southwest + ", northeast=" + Northeast + "}"; }
    }

    /// <summary>The box around the four corners of the screen on the map.</summary>
    public class VisibleRegion : Java.Lang.Object
    {
        /// <summary>
        /// Takes only the bounds, where the real VisibleRegion also carries the four corner points
        /// NearLeft, NearRight, FarLeft and FarRight.
        /// </summary>
        public VisibleRegion(LatLngBounds latLngBounds)
        {
            LatLngBounds = latLngBounds;
        }
        public LatLngBounds LatLngBounds { get; }
    }

    /// <summary>Where the camera looks: target, zoom, tilt and bearing (bearing kept within [0, 360)).</summary>
    public class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing)
        {
            // As the real constructor: a camera needs a target, and a tilt within [0, 90].
            if (target == null) throw new ArgumentNullException(nameof(target), "camera target must not be null.");
            if (tilt < 0 || tilt > 90) throw new ArgumentException("Tilt needs to be between 0 and 90 inclusive: " + tilt);
            Target = target;
            Zoom = zoom;
            Tilt = tilt;
            Bearing = NormalizeBearing(bearing);
        }

        public LatLng Target { get; set; }
        public float Zoom { get; set; }
        public float Tilt { get; set; }
        public float Bearing { get; set; }

        internal static float NormalizeBearing(float bearing)
        {
            if (bearing <= 0) bearing = bearing % 360 + 360;
            return bearing % 360;
        }

        public static Builder InvokeBuilder() { return new Builder(); }
        public static Builder InvokeBuilder(CameraPosition camera) { return new Builder(camera); }

        internal CameraPosition Copy() { return new CameraPosition(Target, Zoom, Tilt, Bearing); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "CameraPosition{{target={0}, zoom={1}, tilt={2}, bearing={3}}}", Target, Zoom, Tilt, Bearing);
        }

        public sealed class Builder : Java.Lang.Object
        {
            LatLng target;
            float zoom, tilt, bearing;
            public Builder() { }
            public Builder(CameraPosition previous)
            {
                target = previous.Target; zoom = previous.Zoom; tilt = previous.Tilt; bearing = previous.Bearing;
            }
            public Builder Target(LatLng location) { target = location; return this; }
            public Builder Zoom(float zoom) { this.zoom = zoom; return this; }
            public Builder Tilt(float tilt) { this.tilt = tilt; return this; }
            public Builder Bearing(float bearing) { this.bearing = bearing; return this; }
            /// <summary>Throws, as the real one, when no target was given.</summary>
            public CameraPosition Build() { return new CameraPosition(target, zoom, tilt, bearing); }
        }
    }

    /// <summary>A marker image; the stand-in draws nothing, so it only says where it came from and what text was drawn on it.</summary>
    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(string source, string text = null) { Source = source; Text = text; }
        /// <summary>E.g. "drawable/Anchor", "bitmap 96x96" or "default".</summary>
        public string Source { get; }
        /// <summary>The texts drawn on a bitmap icon (e.g. a depth), or null.</summary>
        public string Text { get; }
        public override string ToString() { return Source; }
    }

    public static class BitmapDescriptorFactory
    {
        /// <summary>An image of the app's drawables; an unknown id throws, as on a device.</summary>
        public static BitmapDescriptor FromResource(int resourceId)
        {
            return new BitmapDescriptor(Android.Content.Res.Resources.NameOf(resourceId));
        }

        public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap image)
        {
            if (image == null) return new BitmapDescriptor("bitmap null");
            var texts = image.Drawn.Where(d => d.StartsWith("text ")).Select(d => d.Substring(d.IndexOf('"') + 1).TrimEnd('"')).ToList();
            return new BitmapDescriptor("bitmap " + image.Width + "x" + image.Height, texts.Count == 0 ? null : string.Join(" ", texts));
        }

    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        internal LatLng position;
        internal string title, snippet;
        internal BitmapDescriptor icon;
        internal float anchorU = 0.5f, anchorV = 1f;
        internal bool visible = true, draggable, flat;

        public MarkerOptions SetPosition(LatLng latlng) { position = latlng; return this; }
        public MarkerOptions SetTitle(string title) { this.title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { this.snippet = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { this.icon = icon; return this; }
        public MarkerOptions Anchor(float u, float v) { anchorU = u; anchorV = v; return this; }
        public MarkerOptions Visible(bool visible) { this.visible = visible; return this; }
        public MarkerOptions Draggable(bool draggable) { this.draggable = draggable; return this; }
        public MarkerOptions Flat(bool flat) { this.flat = flat; return this; }
    }

    /// <summary>A marker on a GoogleMap. Setters run on the UI thread only, as on a device.</summary>
    public sealed class Marker : Java.Lang.Object
    {
        readonly GoogleMap map;
        LatLng position;
        string title, snippet;
        Java.Lang.Object tag;
        bool draggable, visible, flat;

        internal Marker(GoogleMap map, string id, MarkerOptions o)
        {
            if (o.position == null) throw new ArgumentException("no position is specified");
            this.map = map;
            Id = id;
            position = o.position;
            title = o.title;
            snippet = o.snippet;
            Icon = o.icon;
            draggable = o.draggable;
            visible = o.visible;
            flat = o.flat;
        }

        public string Id { get; }
        public LatLng Position { get { return position; } set { Check(); position = value ?? throw new ArgumentNullException("latlng cannot be null - a position is required."); } }
        public string Title { get { return title; } set { Check(); title = value; } }
        public string Snippet { get { return snippet; } set { Check(); snippet = value; } }
        public Java.Lang.Object Tag { get { return tag; } set { Check(); tag = value; } }
        public bool Draggable { get { return draggable; } set { Check(); draggable = value; } }
        public bool Visible { get { return visible; } set { Check(); visible = value; if (!value) map.HideInfoWindowOf(this); } }
        public bool Flat { get { return flat; } set { Check(); flat = value; } }
        /// <summary>The icon set last (not drawn).</summary>
        public BitmapDescriptor Icon { get; private set; }
        /// <summary>True once removed from its map (directly or by Clear).</summary>
        public bool IsRemoved { get; internal set; }

        public void SetIcon(BitmapDescriptor iconDescriptor) { Check(); Icon = iconDescriptor; }
        /// <summary>
        /// Ignores the anchor, where the real marker moves the point its info window opens from.
        /// </summary>
        public void SetInfoWindowAnchor(float anchorU, float anchorV) { Check(); }
        public void ShowInfoWindow() { Check(); map.ShowInfoWindowOf(this); }
        public void HideInfoWindow() { Check(); map.HideInfoWindowOf(this); }
        public void Remove() { Check(); map.RemoveShape(this); }

        void Check() { GoogleMap.CheckMainThread(); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "marker {0} \"{1}\" at {2:0.00000},{3:0.00000}{4}{5}{6}{7}",
                Id, title, position.Latitude, position.Longitude, visible ? "" : " hidden", draggable ? " draggable" : "",
                string.IsNullOrEmpty(snippet) ? "" : " snippet \"" + snippet.Replace("\n", "\\n") + "\"",
                Icon?.Text == null ? "" : " label \"" + Icon.Text + "\"");
        }
    }

    public sealed class PolylineOptions : Java.Lang.Object { }

    /// <summary>A line on a GoogleMap: its points round-trip as a copy, as the real one.</summary>
    public sealed class Polyline : Java.Lang.Object
    {
        readonly GoogleMap map;
        List<LatLng> points = new List<LatLng>();
        int color = unchecked((int)0xff000000);
        float width = 10;
        bool visible = true;

        /// <summary>
        /// The options are never read, so every line starts empty, black and 10 wide, as the real
        /// defaults are. This PolylineOptions has no setters, unlike the real one.
        /// </summary>
        internal Polyline(GoogleMap map, string id, PolylineOptions o) { this.map = map; Id = id; }

        public string Id { get; }
        public IList<LatLng> Points
        {
            get { lock (this) return new List<LatLng>(points); }
            set { GoogleMap.CheckMainThread(); var copy = new List<LatLng>(value); lock (this) points = copy; }
        }
        public int Color { get { return color; } set { GoogleMap.CheckMainThread(); color = value; } }
        public float Width { get { return width; } set { GoogleMap.CheckMainThread(); width = value; } }
        public bool Visible { get { return visible; } set { GoogleMap.CheckMainThread(); visible = value; } }
        public bool IsRemoved { get; internal set; }
        public void Remove() { GoogleMap.CheckMainThread(); map.RemoveShape(this); }

        public override string ToString()
        {
            var p = Points;
            return string.Format(CultureInfo.InvariantCulture, "line {0} #{1:X8} width {2} {3} points{4}", Id, color, width, p.Count,
                p.Count == 0 ? "" : string.Format(CultureInfo.InvariantCulture, " from {0:0.00000},{1:0.00000} to {2:0.00000},{3:0.00000}",
                    p[0].Latitude, p[0].Longitude, p[p.Count - 1].Latitude, p[p.Count - 1].Longitude));
        }
    }

    public sealed class CircleOptions : Java.Lang.Object
    {
        internal LatLng center;
        internal double radius;
        internal int fillColor, strokeColor = unchecked((int)0xff000000);
        internal float strokeWidth = 10;
        internal bool visible = true;

        public CircleOptions InvokeCenter(LatLng center) { this.center = center; return this; }
        public CircleOptions InvokeRadius(double radius) { this.radius = radius; return this; }
        public CircleOptions InvokeFillColor(int color) { fillColor = color; return this; }
        public CircleOptions InvokeStrokeColor(int color) { strokeColor = color; return this; }
        public CircleOptions InvokeStrokeWidth(float width) { strokeWidth = width; return this; }
        public CircleOptions Visible(bool visible) { this.visible = visible; return this; }
    }

    /// <summary>A circle on a GoogleMap, radius in metres.</summary>
    public sealed class Circle : Java.Lang.Object
    {
        readonly GoogleMap map;
        LatLng center;
        double radius;
        int fillColor, strokeColor;
        float strokeWidth;
        bool visible;

        internal Circle(GoogleMap map, string id, CircleOptions o)
        {
            if (o.center == null) throw new ArgumentException("center must not be null.");
            if (o.radius < 0) throw new ArgumentException("radius is negative");
            this.map = map; Id = id;
            center = o.center; radius = o.radius; fillColor = o.fillColor; strokeColor = o.strokeColor;
            strokeWidth = o.strokeWidth; visible = o.visible;
        }

        public string Id { get; }
        public LatLng Center { get { return center; } set { GoogleMap.CheckMainThread(); center = value ?? throw new ArgumentNullException("center must not be null."); } }
        public double Radius { get { return radius; } set { GoogleMap.CheckMainThread(); if (value < 0) throw new ArgumentException("radius is negative"); radius = value; } }
        /// <summary>
        /// No setter here, where the real Circle lets its fill colour change after it is added.
        /// </summary>
        public int FillColor { get { return fillColor; } }
        /// <summary>
        /// No setter here either, unlike the real StrokeColor.
        /// </summary>
        public int StrokeColor { get { return strokeColor; } }
        public float StrokeWidth { get { return strokeWidth; } set { GoogleMap.CheckMainThread(); strokeWidth = value; } }
        public bool Visible { get { return visible; } set { GoogleMap.CheckMainThread(); visible = value; } }
        public bool IsRemoved { get; internal set; }
        public void Remove() { GoogleMap.CheckMainThread(); map.RemoveShape(this); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "circle {0} at {1:0.00000},{2:0.00000} radius {3:0} m{4}",
                Id, center.Latitude, center.Longitude, radius, visible ? "" : " hidden");
        }
    }
}
