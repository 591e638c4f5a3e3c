/*
 * Shows one day of hourly forecasts per fragment page. NewInstance stores the page index and a
 * title in the fragment arguments. OnCreateView inflates the card, fills the location line, and
 * loads the day at that index in ModMain.savedWeathersOpen into a list through
 * WeatherPageCurrentAdapter. Update refreshes a page only when ModMain.hoursnrFrame equals its own
 * index.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

namespace MelraRen
{
    /// <summary>
    /// Holds one page of hourly forecasts in its own views.
    /// </summary>
    internal class WeatherHourFragment : Fragment, IUpdateable
    {
        static string position = "position";
        static string titletxt = "title";
        private TextView DataLocation;
        private TextView PageTitle;
        private ListView myListView;
        private View myView;
        private List<OpenForecastPeriod> tableItems;
        // ------------------------------------------------------------
        // Create Fragment
        // ------------------------------------------------------------
        public static WeatherHourFragment NewInstance(int frame, string[] data)
        {
            var frag = new WeatherHourFragment();

            // Index and title travel in the argument bundle because Android hands the same
            // arguments to a recreated fragment; data needs an element at index frame, or the
            // lookup below throws.
            var args = new Bundle();
            args.PutInt(position, frame);
            args.PutString(titletxt, data[frame]);
            frag.Arguments = args;
            return frag;
        }
        // ------------------------------------------------------------
        // On Create View
        // ------------------------------------------------------------
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,Bundle savedInstanceState)
        {
            // Falls back to 1 when the arguments carry no position.
            var position = Arguments.GetInt(WeatherHourFragment.position, 1); 
            myView = inflater.Inflate(Resource.Layout.weather_hour_card, container, false);
            LoadControls(position, ref myView);
            LoadData(position);
            return myView;
        }
        // ------------------------------------------------------------
        // Resume
        // ------------------------------------------------------------
        public override void OnResume()
        {
            base.OnResume();
        }
        // ------------------------------------------------------------
        // ADD CONTROLS
        // ------------------------------------------------------------
        private void LoadControls(int frame, ref View myView)
        {
            var title = Arguments.GetString(titletxt, "");
            DataLocation = myView.FindViewById<TextView>(Resource.Id.dtvl_gps);
            // Location text is read from ModMain once at creation; Update does not refresh it.
            DataLocation.Text = ModMain.loc_Name + ", " + ModMain.loc_Coor;
            PageTitle = myView.FindViewById<TextView>(Resource.Id.dtvl_name);
            myListView = myView.FindViewById<ListView>(Resource.Id.list);
        }
        // ------------------------------------------------------------
        // LOAD DATA
        // ------------------------------------------------------------
        private void LoadData(int frame)
        {
            try
            {
                if (ModMain.savedWeathersOpen.Count > 0)
                {
                    int day = 0;
                    tableItems = new List<OpenForecastPeriod>();
                    // Counts collections until day equals frame, so frame 2 selects the third day;
                    // an index past the end leaves the list and title unchanged.
                    foreach (OpenHoursCollection ohr in ModMain.savedWeathersOpen)
                    {
                        if (frame == day)
                        {
                            PageTitle.Text = ohr.dateofday;

                            // Only the first period keeps its date, so the date shows once at the
                            // top; the blanking changes the period objects held in
                            // ModMain.savedWeathersOpen, so later readers see the cleared dates.
                            bool found = false;
                            foreach (OpenForecastPeriod wfp in ohr.HoursWeathr)
                            {
                                if (found)
                                {
                                    wfp.forecDate = "";
                                }
                                found = true;
                                tableItems.Add(wfp);
                            }
                            // A new adapter per load replaces all old rows in one step.
                            myListView.Adapter = new WeatherPageCurrentAdapter(this, tableItems);
                            return;
                        }
                        day = day + 1;
                    }
                }
            }
            catch (System.Exception ex)
            {
                string error = ex.Message;
            }
        }
        // ------------------------------------------------------------
        // Update
        // ------------------------------------------------------------
        public void Update()
        {
            // Reloads the page stored in ModMain.hoursnrFrame; only the fragment at that position
            // reloads, into its own views.
            if (Arguments.GetInt(position, 1) == ModMain.hoursnrFrame)
                LoadData(ModMain.hoursnrFrame);
        }
    }
}
