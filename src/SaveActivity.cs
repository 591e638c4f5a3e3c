using Android.App;

namespace MelraRen
{
    [Activity(Label = "SaveActivity")]
    public class SaveActivity : Activity
    {
    }
}
