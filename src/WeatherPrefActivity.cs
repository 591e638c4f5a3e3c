using System;
using System.Collections.Generic;
using System.Globalization;
using System.Timers;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;

namespace MelraRen
{
    /// <summary>
    /// The weather screen. It shows the forecast of the point in ModMain.geoWeathr (the boat, a
    /// place picked in LocationActivity, or a saved place) on four pages, and the list of saved
    /// places with the search by name. Not NoHistory: LocationActivity comes back here.
    /// </summary>
    [Activity(Label = "WeatherPrefActivity")]
    public class WeatherPrefActivity : FragmentActivity
    {
        LinearLayout pnlPlaces;
        EditText TxtLocName, TxtLocCtry;
        ImageButton BtnSearch, BtnPlaces;
        ListView listPrefs;
        TextView TxtMessage;
        ProgressBar BarWait;
        ViewPager weatherPager;
        WeatherPagerAdapter weatherAdapter;
        OpenForecast openForecast;
        WeatherClass myPreferits;
        StorageHelper storageHelp;
        List<TableItem> tableItems;
        /// <summary>
        /// True while the list holds only the placeholder row, which opens nothing.
        /// </summary>
        bool emptyList;
        System.Timers.Timer timerWeather = null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.weather_pref);
                Load_Controls();
                LoadPreferits();
                // MainActivity hands the boat's position in geoWeathr; without a fix yet there is
                // no point, and only the places are shown.
                if (ModMain.WeatherBoatPoint && ModMain.geoWeathr != null)
                {
                    ModMain.WeatherBoatPoint = false;
                    SetBoatLocation();
                    LoadWeather();
                }
                else
                {
                    ModMain.WeatherBoatPoint = false;
                    ShowPlaces();
                }
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }

        /// <summary>
        /// Back from LocationActivity: viewList with WeatherBoatPoint means a place was picked
        /// (loc_* and geoWeathr are set); viewList alone means the search found nothing.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (ModMain.viewList)
            {
                ModMain.viewList = false;
                if (ModMain.WeatherBoatPoint)
                {
                    ModMain.WeatherBoatPoint = false;
                    SavePreferit();
                    LoadWeather();
                }
                else
                {
                    ShowPlaces();
                    ShowMessage(Resources.GetString(Resource.String.weatherNoPlace));
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (timerWeather != null)
            {
                timerWeather.Stop();
                timerWeather.Elapsed -= OnTimeEvent;
                timerWeather.Dispose();
            }
        }

        private void Load_Controls()
        {
            try
            {
                pnlPlaces = FindViewById<LinearLayout>(Resource.Id.pnlPlaces);
                TxtLocName = FindViewById<EditText>(Resource.Id.txtLocName);
                TxtLocCtry = FindViewById<EditText>(Resource.Id.txtLocCtry);
                BtnSearch = FindViewById<ImageButton>(Resource.Id.btnSearch);
                BtnSearch.Click += BtnSearch_Click;
                listPrefs = FindViewById<ListView>(Resource.Id.listPrefs);
                listPrefs.ItemClick += ListPrefs_ItemClick;
                BtnPlaces = FindViewById<ImageButton>(Resource.Id.btnPlaces);
                BtnPlaces.Click += BtnPlaces_Click;
                TxtMessage = FindViewById<TextView>(Resource.Id.txtMessage);
                TxtMessage.Visibility = ViewStates.Gone;
                BarWait = FindViewById<ProgressBar>(Resource.Id.pbarWait);
                BarWait.Visibility = ViewStates.Gone;
                weatherPager = FindViewById<ViewPager>(Resource.Id.weatherPager);
                weatherPager.PageSelected += WeatherPager_PageSelected;

                storageHelp = new StorageHelper();
                // Created disabled; it polls only while a forecast is being fetched.
                timerWeather = new System.Timers.Timer() { Enabled = false, Interval = 300 };
                timerWeather.Elapsed += OnTimeEvent;
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }

        /// <summary>
        /// The boat's position as the place: OpenForecast reads loc_Latitude and loc_Longitud,
        /// written with a dot whatever the culture, as LocationActivity writes them.
        /// </summary>
        private void SetBoatLocation()
        {
            ModMain.loc_Type = "boat";
            ModMain.loc_Name = Resources.GetString(Resource.String.weatherBoat);
            ModMain.loc_Desc = "";
            ModMain.loc_Latitude = ModMain.geoWeathr.Latitude.ToString("0.0000").Replace(",", ".");
            ModMain.loc_Longitud = ModMain.geoWeathr.Longitude.ToString("0.0000").Replace(",", ".");
            ModMain.loc_Coor = ModUtil.DegreeConvert(ModMain.geoWeathr.Latitude, "0.000").Replace(",", ".") + "|" +
                               ModUtil.DegreeConvert(ModMain.geoWeathr.Longitude, "0.000").Replace(",", ".");
        }

        /// <summary>
        /// Sun and moon for the place and today, then both forecasts; the timer waits for them.
        /// astroTime comes first: OpenForecast reads its sunrise and sunset for the night icons.
        /// </summary>
        private void LoadWeather()
        {
            try
            {
                TxtMessage.Visibility = ViewStates.Gone;
                BarWait.Visibility = ViewStates.Visible;
                // The cache file names end with the place, e.g. "20250101HoursWeatherList44.4000_8.9300".
                ModMain.loc_Save = ModMain.loc_Latitude + "_" + ModMain.loc_Longitud;
                ModMain.astroTime = new AstroTime(ModMain.geoWeathr.Latitude, ModMain.geoWeathr.Longitude, DateTime.Today);
                ModMain.openWeather = false;
                ModMain.openHours = false;
                openForecast = new OpenForecast();
                openForecast.GetForecastWeather();
                openForecast.GetOpenHourWeather();
                timerWeather.Enabled = true;
                timerWeather.Start();
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }

        /// <summary>
        /// Runs on a timer thread; the views are touched through RunOnUiThread.
        /// </summary>
        private void OnTimeEvent(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (ModMain.openWeather && ModMain.openHours)
                {
                    timerWeather.Stop();
                    timerWeather.Enabled = false;
                    RunOnUiThread(() =>
                    {
                        ShowWeather();
                    });
                }
                else if (openForecast.openWeatherKo || openForecast.hourWeatherKo)
                {
                    timerWeather.Stop();
                    timerWeather.Enabled = false;
                    RunOnUiThread(() =>
                    {
                        BarWait.Visibility = ViewStates.Gone;
                        ShowPlaces();
                        ShowMessage(Resources.GetString(Resource.String.weatherErrLoad));
                    });
                }
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }

        /// <summary>
        /// A new adapter for each forecast, so every page is built again for the new place.
        /// </summary>
        private void ShowWeather()
        {
            try
            {
                BarWait.Visibility = ViewStates.Gone;
                string[] titles = new string[] { Resources.GetString(Resource.String.weatherPage0),
                                                 Resources.GetString(Resource.String.weatherPage1),
                                                 Resources.GetString(Resource.String.weatherPage2),
                                                 Resources.GetString(Resource.String.weatherPage3) };
                ModMain.actDataFrame = 0;
                pnlPlaces.Visibility = ViewStates.Gone;
                weatherPager.Visibility = ViewStates.Visible;
                BtnPlaces.Visibility = ViewStates.Visible;
                weatherAdapter = new WeatherPagerAdapter(SupportFragmentManager, titles);
                weatherPager.Adapter = weatherAdapter;
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }

        /// <summary>
        /// As DataActivity: the selected page is the frame that WeatherPageFragment.Update reloads.
        /// </summary>
        private void WeatherPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            ModMain.actDataFrame = e.Position;
            if (weatherAdapter != null)
            {
                weatherAdapter.NotifyDataSetChanged();
            }
        }

        private void ShowPlaces()
        {
            pnlPlaces.Visibility = ViewStates.Visible;
            weatherPager.Visibility = ViewStates.Gone;
            BtnPlaces.Visibility = ViewStates.Gone;
        }

        private void ShowMessage(string msg)
        {
            TxtMessage.Visibility = ViewStates.Visible;
            TxtMessage.Text = msg;
        }

        private void BtnPlaces_Click(object sender, EventArgs e)
        {
            TxtMessage.Visibility = ViewStates.Gone;
            ShowPlaces();
        }

        /// <summary>
        /// Name, and country if given, go to LocationActivity through loc_Name and loc_Ctry.
        /// </summary>
        private void BtnSearch_Click(object sender, EventArgs e)
        {
            string name = TxtLocName.Text.Trim();
            if (name.Length == 0)
            {
                ShowMessage(Resources.GetString(Resource.String.weatherNoName));
                return;
            }
            TxtMessage.Visibility = ViewStates.Gone;
            ModMain.loc_Name = name;
            ModMain.loc_Ctry = TxtLocCtry.Text.Trim();
            ModMain.viewList = false;
            ModMain.WeatherBoatPoint = false;
            Intent intent = new Intent(this, typeof(LocationActivity));
            StartActivity(intent);
        }

        // ------------------------------------------------------------
        // Saved places
        // ------------------------------------------------------------
        /// <summary>
        /// Reads the saved places and lists them; the file is in the app's own folder, not in
        /// BoatPilotMeteo, which MainActivity deletes with the forecasts.
        /// </summary>
        private void LoadPreferits()
        {
            try
            {
                myPreferits = new WeatherClass();
                if (storageHelp.GetFileObject<WeatherClass>("BoatPilot", "WeatherPrefs"))
                {
                    myPreferits = (WeatherClass)storageHelp.Data;
                    myPreferits.IsDataLoaded = true;
                }
                tableItems = new List<TableItem>();
                foreach (WeatherData wd in myPreferits.PreferitsList)
                {
                    tableItems.Add(new TableItem { Heading = wd.LocName, SubHeading = wd.LocDesc, ImageResourceId = ModUtil.DrawableIdLoader("PushpinRoute") });
                }
                emptyList = tableItems.Count == 0;
                if (emptyList)
                {
                    tableItems.Add(new TableItem { Heading = Resources.GetString(Resource.String.weatherNoPrefs), SubHeading = "", ImageResourceId = Resource.Drawable.MemoIcon });
                }
                listPrefs.Adapter = new ViewScreenAdapter(this, tableItems);
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }

        /// <summary>
        /// Keeps the place just picked, once: a place already saved at the same coordinates is not
        /// added again.
        /// </summary>
        private void SavePreferit()
        {
            try
            {
                foreach (WeatherData wd in myPreferits.PreferitsList)
                {
                    if (wd.LocLatitude == ModMain.loc_Latitude && wd.LocLongitude == ModMain.loc_Longitud)
                        return;
                }
                myPreferits.PreferitsList.Add(new WeatherData
                {
                    LocName = ModMain.loc_Name,
                    LocDesc = ModMain.loc_Desc,
                    LocType = ModMain.loc_Type,
                    LocCoor = ModMain.loc_Coor,
                    LocLatitude = ModMain.loc_Latitude,
                    LocLongitude = ModMain.loc_Longitud
                });
                storageHelp.SaveFileObject<WeatherClass>("BoatPilot", "WeatherPrefs", myPreferits);
                LoadPreferits();
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }

        /// <summary>
        /// A saved place becomes the weather point, as a pick in LocationActivity does.
        /// </summary>
        private void ListPrefs_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (emptyList) return;
            try
            {
                WeatherData wd = myPreferits.PreferitsList[e.Position];
                ModMain.loc_Type = wd.LocType;
                ModMain.loc_Name = wd.LocName;
                ModMain.loc_Desc = wd.LocDesc;
                ModMain.loc_Coor = wd.LocCoor;
                ModMain.loc_Latitude = wd.LocLatitude;
                ModMain.loc_Longitud = wd.LocLongitude;
                ModMain.geoWeathr = new PointLocation(Convert.ToDouble(wd.LocLatitude, CultureInfo.InvariantCulture),
                                                      Convert.ToDouble(wd.LocLongitude, CultureInfo.InvariantCulture), 0);
                LoadWeather();
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }
    }
}
