using Android.App;

namespace MelraRen
{
    [Activity(Label = "CompassActivity")]
    public class CompassActivity : Activity
    {
    }
}
