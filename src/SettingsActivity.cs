using Android.App;

namespace MelraRen
{
    [Activity(Label = "SettingsActivity")]
    public class SettingsActivity : Activity
    {
    }
}
