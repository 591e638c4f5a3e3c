using Android.App;

namespace MelraRen
{
    [Activity(Label = "HelpActivity")]
    public class HelpActivity : Activity
    {
    }
}
