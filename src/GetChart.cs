using Android.Content;
using Android.Views;

namespace MelraRen
{
    public class GetChart : View
    {
        public GetChart(Context context, string attrs) : base(context)
        {
        }
    }
}
