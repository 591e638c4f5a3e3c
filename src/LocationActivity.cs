/*
 * Looks up the place name held in ModMain, with its country added when one is set, using the
 * Android Geocoder on a background thread, and lists each match that has coordinates. When the
 * geocoder finds nothing usable or throws, a SearchLocation object takes over and a 300 ms timer
 * polls it until it reports success or failure. Tapping an entry copies its name, description and
 * coordinates into ModMain static fields, sets flags that depend on ModMain.VirtRoutBtnON, and
 * closes the activity. The geocoder path, the timer callback and the selection handler share
 * tableItems and locationGPS, and every view update goes through RunOnUiThread.
 */
using Android.App;
using Android.Locations;
using Android.OS;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content.PM;
using System.Timers;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Java.Lang;

namespace MelraRen
{
    /// <summary>
    /// NoHistory keeps the activity off the back stack once the user leaves it.
    /// </summary>
    [Activity(Label = "LocationActivity",NoHistory = true)]
    public class LocationActivity : Activity
    {
        ProgressBar BarSearch;
        ListView mylistView;
    List<TableItem> tableItems;
    int listPosition;
    TableItem selectedItem;
    string titleOfItem;
    string subItemText;

    /// <summary>
    /// Created only on the fallback path; the timer callback reads its Location_Ok and Location_Ko
    /// flags.
    /// </summary>
    SearchLocation searchloc;

    /// <summary>
    /// Reused as scratch while items are built, then holds the selected item's point for
    /// LoadLocation.
    /// </summary>
    PointLocation locationGPS;

    /// <summary>
    /// Stays null unless the fallback path runs, which is why Close_App checks for null.
    /// </summary>
    System.Timers.Timer timerSearch;

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        try
        {
            SetContentView(Resource.Layout.layout_locationview);
            mylistView = FindViewById<ListView>(Resource.Id.View_scrollView);
            BarSearch = FindViewById<ProgressBar>(Resource.Id.searchBar);
                // The spinner stays indeterminate until a result list is shown or the search gives
                // up.
                BarSearch.Indeterminate = true;
            tableItems = new List<TableItem>();
        }
        catch (System.Exception e)
        {
            var error = e.Message;
        }
        // The search runs once, here, so a stop and start again does not repeat it.
        Location_Geocode();
    }
    protected override void OnStart()
    {
        base.OnStart();

    }

    protected override void OnResume()
    {
        base.OnResume();
    }

    /// <summary>
    /// Elapsed fires on a thread-pool thread, so all view work is marshalled to the UI thread. When
    /// neither flag is set the tick does nothing and the next one 300 ms later checks again.
    /// </summary>
    void TimerSearch_Elapsed(object sender, ElapsedEventArgs e)
    {
            RunOnUiThread(
                () =>
                {
                    if (searchloc.Location_Ok)
                    {
                        try
                        {
                            // Clearing drops any earlier items so the list holds only
                            // SearchLocation results.
                            tableItems.Clear();
                            foreach (var locresult in searchloc.LocationList)
                            {
                                // A value that cannot be converted throws, and the catch below
                                // then closes the activity.
                                var loclat = System.Convert.ToDouble(locresult.LocLatitude);
                                var loclon = System.Convert.ToDouble(locresult.LocLongitud);
                                locationGPS = new PointLocation(loclat, loclon, 0);

                                // The subheading reads as name, region and country, followed by
                                // both coordinates in parentheses, separated by "|".
                                string txt = locresult.LocName + ", " + locresult.LocRegion + ", " + locresult.LocCountry + ", ("
                                            + ModUtil.DegreeConvert(loclat, "0.000") + "|"
                                            + ModUtil.DegreeConvert(loclon, "0.000") + ")";

                                tableItems.Add(new TableItem()
                                {
                                    Heading = locresult.LocName,
                                    SubHeading = txt,
                                    GPSData = locationGPS,
                                    ImageResourceId = ModUtil.DrawableIdLoader("PushpinRoute")
                                });

                            }

                            mylistView.Adapter = new ViewScreenAdapter(this, tableItems);
                            mylistView.ChoiceMode = ChoiceMode.Single;
                            mylistView.ItemClick += MylistView_ItemClick;
                            BarSearch.Indeterminate = false;
                            BarSearch.Visibility = ViewStates.Gone;
                            // Stopping here keeps later ticks from rebuilding the list and
                            // subscribing ItemClick a second time.
                            timerSearch.Stop();
                        }
                        catch (System.Exception er)
                        {
                            var error = er.Message;
                            BarSearch.Indeterminate = false;
                            BarSearch.Visibility = ViewStates.Gone;
                            timerSearch.Stop();
                            // The failure path sets viewList before closing, the same as the
                            // Location_Ko branch.
                            ModMain.viewList = true;
                            Finish();
                        }
                    }
                    else if (searchloc.Location_Ko)
                    {
                        BarSearch.Indeterminate = false;
                        BarSearch.Visibility = ViewStates.Gone;
                        timerSearch.Stop();
                        ModMain.viewList = true;
                        Finish();
                    }

                }
            );
        }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        Close_App();
        Finish();
    }

    private void Close_App()
    {
            if (timerSearch != null)
            {
            // Only a timer that is still enabled is unsubscribed and disposed.
            if (timerSearch.Enabled == true)
            {
                    timerSearch.Stop();
                    timerSearch.Elapsed -= TimerSearch_Elapsed;
                    timerSearch.Dispose();
            }
        }
    }

    private void MylistView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
    {
        LocSelected(e.Position);
    }
    /// <summary>
    /// pos comes from ItemClick and indexes tableItems, the same list the adapter was given, so the
    /// positions line up.
    /// </summary>
    private void LocSelected(int pos)
    {
        if (tableItems.Count > 0)
        {
            selectedItem = new TableItem();
            listPosition = pos;

            selectedItem = tableItems[pos];
            titleOfItem = selectedItem.Heading;
            subItemText = selectedItem.SubHeading;
            locationGPS = selectedItem.GPSData;

            LoadLocation(titleOfItem);

        }
    }


    private void LoadLocation(string header)
    {
            ModMain.loc_Type = "location";
            ModMain.loc_Name = titleOfItem;
        ModMain.loc_Desc = subItemText;
        // The Replace makes the decimal separator a dot whatever the culture, so 41.3851 formatted
        // as "41,3851" becomes "41.3851".
        ModMain.loc_Latitude = locationGPS.Latitude.ToString("0.0000").Replace(",", ".");
        ModMain.loc_Longitud = locationGPS.Longitude.ToString("0.0000").Replace(",", ".");
        ModMain.loc_Coor = ModUtil.DegreeConvert(locationGPS.Latitude, "0.000").Replace(",", ".") + "|" +
                                       ModUtil.DegreeConvert(locationGPS.Longitude, "0.000").Replace(",", ".");
        ModMain.geoWeathr = new PointLocation(locationGPS.Latitude, locationGPS.Longitude, 0);

        // When VirtRoutBtnON is off, the point is flagged for weather and list display; otherwise
        // only tryManual is set.
        if (!ModMain.VirtRoutBtnON)
        {
            ModMain.WeatherBoatPoint = true;
            ModMain.viewList = true;
        }
        else ModMain.tryManual = true;

        Finish();

    }


    private void Location_Geocode()
    {
        // GetFromLocationName blocks, so it runs off the UI thread, and its results are handed
        // back through RunOnUiThread.
        new System.Threading.Thread(() =>
        {
            int cnt = 0;
            Geocoder geocoder = new Geocoder(this);
            // For example, loc_Name "Porto" with loc_Ctry "Portugal" gives the query
            // "Porto,Portugal".
            var loc = ModMain.loc_Name;
                if (ModMain.loc_Ctry != null)
                {
                    loc = loc + "," + ModMain.loc_Ctry;
                }

            // The action runs inside RunOnUiThread, so cnt and tableItems change on the UI thread.
            // Only addresses that have both latitude and longitude are counted and listed. It
            // reuses loc for the subheading, because the query has already been sent.
            var Check_Locaddress = new Action<Address>(addr =>
            {
                if (addr.HasLatitude && addr.HasLongitude)
                {
                    cnt++;
                    locationGPS = new PointLocation(addr.Latitude, addr.Longitude, 0);
                    loc = addr.CountryName + ", " + ModUtil.DegreeConvert(addr.Latitude, "0.000").Replace(",", ".") + "|" +
                                          ModUtil.DegreeConvert(addr.Longitude, "0.000").Replace(",", ".");

                    tableItems.Add(new TableItem()
                    {
                        Heading = addr.Locality,
                        SubHeading = loc,
                        GPSData = locationGPS,
                        ImageResourceId = ModUtil.DrawableIdLoader("PushpinRoute")
                    });
                }
            });

                try
            {
                // Asks for at most 20 matches.
                var addresses = geocoder.GetFromLocationName(loc, 20);
                RunOnUiThread(() =>
                {
                    if (addresses.Count > 0)
                    {
                        var addr = addresses.ToList();
                        addr.ForEach(Check_Locaddress);
                    }
                    // The decision uses cnt, not addresses.Count, so matches that all lack
                    // coordinates still lead to the fallback search.
                    if (cnt  > 0)
                    {
                        BarSearch.Indeterminate = false;
                        BarSearch.Visibility = ViewStates.Gone;
                        mylistView.Adapter = new ViewScreenAdapter(this, tableItems);
                            mylistView.ChoiceMode = ChoiceMode.Single;
                        mylistView.ItemClick += MylistView_ItemClick;
                    }
                    else
                    {
                        // The timer repeats every 300 ms until the callback stops it on success or
                        // failure.
                        timerSearch = new System.Timers.Timer
                        {
                            Enabled = true,
                            Interval = 300
                        };
                        timerSearch.Elapsed += TimerSearch_Elapsed;
                        searchloc = new SearchLocation();
                        searchloc.GetLocations();
                    }

                });

            }
            catch (System.Exception er)
            {
                var error = er.Message;
                // This catch runs on the background thread, so the fallback timer is started
                // there, but its callback still marshals to the UI thread.
                timerSearch = new System.Timers.Timer
                {
                    Enabled = true,
                    Interval = 300
                };
                timerSearch.Elapsed += TimerSearch_Elapsed;
                searchloc = new SearchLocation();
                searchloc.GetLocations();
            }
        }).Start();
    }



}//End class
}
