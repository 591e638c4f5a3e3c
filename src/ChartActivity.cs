using Android.App;

namespace MelraRen
{
    [Activity(Label = "ChartActivity")]
    public class ChartActivity : Activity
    {
    }
}
