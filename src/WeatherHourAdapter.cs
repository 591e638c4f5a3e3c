using Android.Support.V4.App;

namespace MelraRen
{
    /// <summary>
    /// One page of 3-hourly forecasts per day of ModMain.savedWeathersOpen, for WeatherHours.
    /// </summary>
    class WeatherHourAdapter : FragmentPagerAdapter
    {//For hourly weather pages
        public string[] myTitles;
        public WeatherHourAdapter(Android.Support.V4.App.FragmentManager fm, string[] titles) : base(fm)
        {
            myTitles = titles;
        }
        public override int Count
        {
            get { return myTitles.Length; }
        }
        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            return WeatherHourFragment.NewInstance(position, myTitles);
        }

        /// <summary>
        /// The page of the day in ModMain.hoursnrFrame reloads its own views before the base result
        /// keeps it in place.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object @object)
        {
            WeatherHourFragment myFragment = (WeatherHourFragment)@object;
            if (myFragment != null)
            {
                myFragment.Update();
            }
            return base.GetItemPosition(@object);
        }
    }
}
