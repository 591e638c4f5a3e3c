using Android.App;

namespace MelraRen
{
    [Activity(Label = "PointActivity")]
    public class PointActivity : Activity
    {
    }
}
