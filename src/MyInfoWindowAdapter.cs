using Android.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;

namespace MelraRen
{
    /// <summary>
    /// Info window of the route points: the default frame, with the title and the multi-line,
    /// space-padded snippet in a monospace text, so the columns of the snippet stay aligned.
    /// </summary>
    public class MyInfoWindowAdapter : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
    {
        private Activity context;

        public MyInfoWindowAdapter(Activity context)
        {
            this.context = context;
        }

        public View GetInfoWindow(Marker marker)
        {
            return null;
        }

        public View GetInfoContents(Marker marker)
        {
            TextView infoText = new TextView(context);
            infoText.SetTypeface(Android.Graphics.Typeface.Monospace, Android.Graphics.TypefaceStyle.Normal);
            infoText.Text = marker.Title + (string.IsNullOrEmpty(marker.Snippet) ? "" : "\n" + marker.Snippet);
            return infoText;
        }
    }
}
