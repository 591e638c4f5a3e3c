using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;

namespace MelraRen
{
    /// <summary>
    /// The 3-hourly forecast, one page per day of ModMain.savedWeathersOpen, each titled with its
    /// weekday. Opened by the hours button of the first weather page.
    /// </summary>
    [Activity(Label = "WeatherHours")]
    public class WeatherHours : FragmentActivity
    {
        ViewPager hoursPager;
        WeatherHourAdapter hoursAdapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.weather_hours);
                List<string> titles = new List<string>();
                foreach (OpenHoursCollection ohc in ModMain.savedWeathersOpen)
                {
                    titles.Add(ohc.dateofday);
                }
                ModMain.hoursnrFrame = 0;
                hoursPager = FindViewById<ViewPager>(Resource.Id.hoursPager);
                hoursPager.PageSelected += HoursPager_PageSelected;
                hoursAdapter = new WeatherHourAdapter(SupportFragmentManager, titles.ToArray());
                hoursPager.Adapter = hoursAdapter;
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }

        /// <summary>
        /// The selected page is the day that WeatherHourFragment.Update reloads.
        /// </summary>
        private void HoursPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            ModMain.hoursnrFrame = e.Position;
            if (hoursAdapter != null)
            {
                hoursAdapter.NotifyDataSetChanged();
            }
        }
    }
}
