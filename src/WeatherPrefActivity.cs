using Android.App;

namespace MelraRen
{
    [Activity(Label = "WeatherPrefActivity")]
    public class WeatherPrefActivity : Activity
    {
    }
}
