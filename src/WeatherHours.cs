using Android.App;

namespace MelraRen
{
    [Activity(Label = "WeatherHours")]
    public class WeatherHours : Activity
    {
    }
}
