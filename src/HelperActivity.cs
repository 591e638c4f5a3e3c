using Android.App;

namespace MelraRen
{
    [Activity(Label = "HelperActivity")]
    public class HelperActivity : Activity
    {
    }
}
