/*
 * Shows one of four weather pages per fragment instance, chosen by the page index in its
 * arguments. Index 0 lists the first day's hourly forecasts from ModMain.savedWeathersOpen, with
 * buttons that open WeatherHours and ChartActivity. Index 1 lists ModMain.savedForecastOpen. Index
 * 2 shows sun times, and any other index shows moon times and a phase icon, both from
 * ModMain.astroTime. OnCreateView inflates the page's layout, then LoadControls finds its views
 * and LoadData fills them, which is why LoadControls must run first. Update reloads a page when
 * ModMain.actDataFrame names its index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

using Android.Content;
using Android.Views.Animations;
using Android.Graphics.Drawables;
using Android.Support.V4.Widget;
using Android.Content.PM;

namespace MelraRen
{
    internal class WeatherPageFragment : Fragment, IUpdateable
    {
        /// <summary>
        /// Bundle keys shared by NewInstance and every Arguments read; a key changed on one side
        /// only makes the read fall back to its default.
        /// </summary>
        static string position = "position";
        static string titletxt = "title";
        private TextView DataLocation;
        private TextView PageTitle;
        private ListView myListView;
        /// <summary>
        /// Each page holds its own views, so a page's controls are filled in on that page.
        /// </summary>
        private View myView0;
        private View myView1;
        private View myView2;
        private View myView3;

        /// <summary>
        /// Only the views of this instance's page type are looked up, so fields for other pages
        /// stay null in that instance.
        /// </summary>
        private TextView sun_rise;
        private TextView sun_sets;
        private TextView moonrise;
        private TextView moonsets;
        private ImageView imageMoon;

        private ImageButton BtnHours;
        private ImageButton BtnChart;

        private List<OpenForecastPeriod> tableItems;

        // ------------------------------------------------------------
        // Create Fragment
        // ------------------------------------------------------------
        public static WeatherPageFragment NewInstance(int frame, string[] data)
        {
            var frag = new WeatherPageFragment();

            // The index fixes the page type for the fragment's whole life; data needs an element
            // at index frame.
            var args = new Bundle();
            args.PutInt(position, frame);
            args.PutString(titletxt, data[frame]);
            frag.Arguments = args;
            return frag;
        }
        // ------------------------------------------------------------
        // On Create View
        // ------------------------------------------------------------
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // A missing position falls back to 1, the forecast list page.
            var position = Arguments.GetInt(WeatherPageFragment.position, 1);
            if (position == 0) {
                myView0 = inflater.Inflate(Resource.Layout.weather_page_cardview, container, false);
                LoadControls(position, ref myView0);
                LoadData(position);
            return myView0;
            }
            else if (position == 1) {
                myView1 = inflater.Inflate(Resource.Layout.weather_day_card, container, false);
                LoadControls(position, ref myView1);
                LoadData(position);
                return myView1;
            }
            else if (position == 2) {
                myView2 = inflater.Inflate(Resource.Layout.weather_sunphas_card, container, false);
                LoadControls(position, ref myView2);
                LoadData(position);
                return myView2;
            }
            else {
                // Every index other than 0, 1 and 2, such as 3 or 7, gets the moon page.
                myView3 = inflater.Inflate(Resource.Layout.weather_moonphas_card, container, false);
                LoadControls(position, ref myView3);
                LoadData(position);
                return myView3;
            }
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
            DataLocation.Text = ModMain.loc_Name + ", " + ModMain.loc_Coor;
            PageTitle = myView.FindViewById<TextView>(Resource.Id.dtvl_name);
            // The title comes from the array given to NewInstance and stays fixed while the page's
            // data reloads.
            PageTitle.Text = title;

            if (frame == 0)
            {
                myListView = myView.FindViewById<ListView>(Resource.Id.list);
                BtnHours = myView.FindViewById<ImageButton>(Resource.Id.btnHrc);
                // Handlers attach to the buttons of the view just inflated, so each created view
                // carries one handler per button.
                BtnHours.Click += BtnHour_Click;
                BtnChart = myView.FindViewById<ImageButton>(Resource.Id.btnShwCh);
                BtnChart.Click += BtnChart_Click;
            }
            else if (frame == 1)
            {
                myListView = myView.FindViewById<ListView>(Resource.Id.list);
            }
            else if (frame == 2)
            {
                sun_rise = myView.FindViewById<TextView>(Resource.Id.Text_10);
                sun_sets = myView.FindViewById<TextView>(Resource.Id.Text_11);
            }
            else
            {
                moonrise = myView.FindViewById<TextView>(Resource.Id.Text_62);
                moonsets = myView.FindViewById<TextView>(Resource.Id.Text_63);
                imageMoon = myView.FindViewById<ImageView>(Resource.Id.imgcmoon);
            }
        }
        // ------------------------------------------------------------
        // Chart Button Click
        // ------------------------------------------------------------
        private void BtnChart_Click(object sender, EventArgs e)
        {
            // StartActivity on the fragment launches the intent through the host activity.
            Intent ActChart = new Intent(Android.App.Application.Context, typeof(ChartActivity));
            StartActivity(ActChart);
        }
        // ------------------------------------------------------------
        // Hours Button Click
        // ------------------------------------------------------------
        private void BtnHour_Click(object sender, EventArgs e)
        {
            Intent ActHours = new Intent(Android.App.Application.Context, typeof(WeatherHours));
            StartActivity(ActHours);
        }
        // ------------------------------------------------------------
        // LOAD DATA
        // ------------------------------------------------------------
        private void LoadData(int frame)
        {
            try
            {
                // frame is the index OnCreateView used, so each branch writes only to views
                // LoadControls bound for it.
                if (frame == 0)
                {
                    if (ModMain.savedWeathersOpen.Count > 0)
                    {
                        tableItems = new List<OpenForecastPeriod>();
                        OpenHoursCollection ohc = new OpenHoursCollection();
                        // Only the first collection is shown; the Count check above keeps First
                        // from throwing on an empty list.
                        ohc = ModMain.savedWeathersOpen.First();
                        bool found = false;
                        foreach (OpenForecastPeriod wfp in ohc.HoursWeathr)
                        {
                            // As on the hourly page, only the first period keeps its date, and the
                            // change is made on the shared period objects.
                            if (found)
                            {
                                wfp.forecDate = "";
                            }
                            found = true;
                            tableItems.Add(wfp); 
                        }
                        myListView.Adapter = new WeatherPageCurrentAdapter(this, tableItems);
                    }
                    else
                    {
                        // With no saved data the adapter is removed, so the list empties instead
                        // of showing old rows.
                        myListView.Adapter = null;
                    }
                }
                else if (frame == 1)
                {
                    if (ModMain.savedForecastOpen.Count > 0)
                    {
                        tableItems = new List<OpenForecastPeriod>();
                        // Periods are added unchanged, so each forecast row keeps its own date.
                        foreach (OpenForecastPeriod wfl in ModMain.savedForecastOpen)
                        {
                            tableItems.Add(wfl);
                        }
                        myListView.Adapter = new WeatherPageCurrentAdapter(this, tableItems);
                    }
                    else
                    {
                        myListView.Adapter = null;
                    }
                }
                else if (frame == 2)
                {
                    if (ModMain.astroTime != null) {
                        sun_rise.Text = ModMain.astroTime.sunriseHour;
                        sun_sets.Text = ModMain.astroTime.sunsetsHour;
                    }
                    else {
                        // Without astronomy data the times are blanked rather than left from an
                        // earlier load.
                        sun_rise.Text = "";
                        sun_sets.Text = "";
                    }
                }
                else
                {
                    if (ModMain.astroTime != null) {
                        moonrise.Text = ModMain.astroTime.moonrisHour;
                        moonsets.Text = ModMain.astroTime.moonsetHour;

                        imageMoon.SetImageResource(ModUtil.DrawableIdLoader(ModMain.astroTime.moonphsIcon));
                        imageMoon.Visibility = ViewStates.Visible;
                    }
                    else {
                        moonrise.Text = "";
                        moonsets.Text = "";
                        // Gone rather than hidden, so the missing icon takes no space on the card.
                        imageMoon.Visibility = ViewStates.Gone;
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
            // Which page gets reloaded comes from ModMain.actDataFrame; only the fragment at that
            // position reloads, into its own views.
            if (Arguments.GetInt(position, 1) == ModMain.actDataFrame)
                LoadData(ModMain.actDataFrame);
        }

    }
}
