using Android.App;
using Android.OS;
using Android.Support.V4.App;

namespace MelraRen
{
    [Activity(Label = "DataActivity")]
    public class DataActivity : FragmentActivity
    {
        public class MyHandler : Handler
        {
        }
    }
}
