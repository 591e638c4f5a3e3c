// Stand-in for Xamarin.GooglePlayServices.Maps (Android.Gms.Maps.Model): the map's value types.
namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }
}
