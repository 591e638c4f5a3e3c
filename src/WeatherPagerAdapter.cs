using Android.Support.V4.App;

namespace MelraRen
{
    /// <summary>
    /// The four weather pages of WeatherPrefActivity: current hours, days, sun and moon.
    /// </summary>
    class WeatherPagerAdapter : FragmentPagerAdapter
    {//For weather pages
        public string[] myTitles;
        public WeatherPagerAdapter(Android.Support.V4.App.FragmentManager fm, string[] titles) : base(fm)
        {
            myTitles = titles;
        }
        public override int Count
        {
            get { return myTitles.Length; }
        }
        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            return WeatherPageFragment.NewInstance(position, myTitles);
        }

        /// <summary>
        /// The page at ModMain.actDataFrame reloads its own views before the base result keeps it
        /// in place.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object @object)
        {
            WeatherPageFragment myFragment = (WeatherPageFragment)@object;
            if (myFragment != null)
            {
                myFragment.Update();
            }
            return base.GetItemPosition(@object);
        }
    }
}
