/*
 * Shows one of three pages of live navigation data inside a view pager. Page 0 holds the start and
 * current position, altitude and distances; page 1 holds elapsed time, speeds and courses; page 2
 * holds temperature, pressure and humidity. OnCreateView inflates the page's layout, LoadControls
 * binds its text views into static fields, and LoadData fills them from values held in ModMain.
 * Because the view references are static, every instance shares them, and the last page created
 * for each layout owns them. Update refreshes the page chosen by ModMain.actDataFrame, so the
 * controls for that page must already be bound.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Java.Lang;
using Android.Support.V4.Graphics;
using Android.Graphics;

namespace MelraRen
{
    /// <summary>
    /// Implements IUpdateable so the pager adapter can ask an existing page to redraw with current
    /// data.
    /// </summary>
    class DataFragment : Android.Support.V4.App.Fragment, IUpdateable
    {
        /// <summary>
        /// Keys for the arguments bundle; the same strings are used when writing and when reading
        /// the page index and title.
        /// </summary>
        static string position = "position", titletxt = "title";
        /// <summary>
        /// Controls of page 0, set by LoadControls and written by LoadData; they stay null until a
        /// page 0 view has been inflated.
        /// </summary>
        static TextView DataPointTitle, TxtLatStart, TxtLongStart, TxtLatitudes, TxtLongitude, LblActAltitude, TxtActAltitude, TxtActUnits, TxtTotDist, UniTotDist, TxtActDist, UniActDist;
        static TextView BarometerTitle;
        /// <summary>
        /// Page 2 panels, each hidden or shown by LoadData according to which sensors ModMain
        /// reports.
        /// </summary>
        static LinearLayout PnlTemperature, PnlPressure, PnlHumidity, PnlAbsHumidity;
        static TextView TxtTemperature, TxtPressure, TxtHumidity, TxtAbsHumidity, LblHumidity, LblAbsHumidity;
        /// <summary>
        /// Controls of page 1, bound from the route layout, which is also used by page 2 when no
        /// sensor exists.
        /// </summary>
        static TextView DataRouteTitle, TxtActTime, UniActTime, TxtActSpeed, UniActSpeed, TxtAvgSpeed, UniAvgSpeed, TxtTrueRoute, TxtTrueWind, UniTrueRoute, TxtAvgRoute, TxtAvgWind, UniAvgRoute;
        /// <summary>
        /// Last inflated root view for each page; the fallback for page 2 without sensors
        /// overwrites myView1.
        /// </summary>
        static Android.Views.View myView0, myView1, myView2;

        /// <summary>
        /// Parameterless constructor so the framework can recreate the fragment; the page settings
        /// then come back from Arguments.
        /// </summary>
        public DataFragment()
        {
        }
        /// <summary>
        /// Stores the page index and that page's title in the arguments bundle, so both are
        /// restored when the fragment is recreated. The titles array must have an entry at index
        /// frame.
        /// </summary>
        public static DataFragment NewInstance(int frame, string[] titles)
        {
            var f = new DataFragment();
            //get the input parameters...
            Bundle args = new Bundle();
            args.PutInt(position, frame);
            args.PutString(titletxt, titles[frame]);
            f.Arguments = args;
            return f;
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        { //Manage the content of each frame...
            // Reads the page index; if the bundle lacks it, the fragment shows page 1.
            int frame = Arguments.GetInt(position, 1);
            // Each branch inflates without attaching, since the pager adds the returned view
            // itself; binding must come before LoadData because LoadData writes into the static
            // fields.
            if (frame == 0)
            {
                myView0 = inflater.Inflate(Resource.Layout.DataPage0, container, false);
                LoadControls(frame, ref myView0);
                LoadData(frame);
                return myView0;
            }
            else if (frame == 1)
            {
                myView1 = inflater.Inflate(Resource.Layout.DataPage1, container, false);
                LoadControls(frame, ref myView1);
                LoadData(frame);
                return myView1;
            }
            else 
            {
                //Frame 2, is for additional sensor data:
                if (ModMain.sensorHumidity || ModMain.sensorTemperature || ModMain.sensorPressure)
                {
                    myView2 = inflater.Inflate(Resource.Layout.DataPage2, container, false);
                    LoadControls(frame, ref myView2);
                    LoadData(frame);
                    return myView2;
                }
                else 
                { //Used to reset position in the count...
                    // With no humidity, temperature or pressure sensor, page 2 reuses the route
                    // layout and shows the route page.
                    myView1 = inflater.Inflate(Resource.Layout.DataPage1, container, false);
                    LoadControls(1, ref myView1);
                    LoadData(1);
                    return myView1;
                }
            }
        }

        /// <summary>
        /// Looks up each control of the given page in myView and stores it in the static fields,
        /// then sets the page heading from the title argument, which is empty if none was stored. A
        /// frame outside 0 to 2 binds nothing. The view is passed by ref but not reassigned here.
        /// </summary>
        void LoadControls(int frame, ref Android.Views.View myView)
        {
            string title = Arguments.GetString(titletxt, "");
            if (frame == 0)
            {
                DataPointTitle = (TextView)myView.FindViewById(Resource.Id.DataPointTitle);
                DataPointTitle.Text = title; // effective title of the page...
                TxtLatStart = (TextView)myView.FindViewById(Resource.Id.TxtLatStart);
                TxtLongStart = (TextView)myView.FindViewById(Resource.Id.TxtLongStart);
                TxtLatitudes = (TextView)myView.FindViewById(Resource.Id.TxtLatitudes);
                TxtLongitude = (TextView)myView.FindViewById(Resource.Id.TxtLongitude);
                LblActAltitude = (TextView)myView.FindViewById(Resource.Id.LblActAltitude);
                TxtActAltitude = (TextView)myView.FindViewById(Resource.Id.TxtActAltitude);
                TxtActUnits = (TextView)myView.FindViewById(Resource.Id.TxtActUnits);
                TxtTotDist = (TextView)myView.FindViewById(Resource.Id.TxtTotDist);
                UniTotDist = (TextView)myView.FindViewById(Resource.Id.UniTotDist);
                TxtActDist = (TextView)myView.FindViewById(Resource.Id.TxtActDist);
                UniActDist = (TextView)myView.FindViewById(Resource.Id.UniActDist);
            }
            else if (frame == 1)
            {
                DataRouteTitle = (TextView)myView.FindViewById(Resource.Id.DataRouteTitle);
                DataRouteTitle.Text = title; // effective title of the page...
                TxtActTime = (TextView)myView.FindViewById(Resource.Id.TxtActTime);
                UniActTime = (TextView)myView.FindViewById(Resource.Id.UniActTime);
                TxtActSpeed = (TextView)myView.FindViewById(Resource.Id.TxtActSpeed);
                UniActSpeed = (TextView)myView.FindViewById(Resource.Id.UniActSpeed);
                TxtAvgSpeed = (TextView)myView.FindViewById(Resource.Id.TxtAvgSpeed);
                UniAvgSpeed = (TextView)myView.FindViewById(Resource.Id.UniAvgSpeed);
                TxtTrueRoute = (TextView)myView.FindViewById(Resource.Id.TxtTrueRoute);
                TxtTrueWind = (TextView)myView.FindViewById(Resource.Id.TxtTrueWind);
                UniTrueRoute = (TextView)myView.FindViewById(Resource.Id.UniTrueRoute);
                TxtAvgRoute = (TextView)myView.FindViewById(Resource.Id.TxtAvgRoute);
                TxtAvgWind = (TextView)myView.FindViewById(Resource.Id.TxtAvgWind);
                UniAvgRoute = (TextView)myView.FindViewById(Resource.Id.UniAvgRoute);
            }
            else if (frame == 2)
            {
                BarometerTitle = (TextView)myView.FindViewById(Resource.Id.BarometerTitle);
                BarometerTitle.Text = title; // effective title of the frame page...
                PnlTemperature = (LinearLayout)myView.FindViewById(Resource.Id.PnlTemperature);
                TxtTemperature = (TextView)myView.FindViewById(Resource.Id.TxtTemperature);
                PnlPressure = (LinearLayout)myView.FindViewById(Resource.Id.PnlPressure);
                TxtPressure = (TextView)myView.FindViewById(Resource.Id.TxtPressure);
                PnlHumidity = (LinearLayout)myView.FindViewById(Resource.Id.PnlHumidity);
                TxtHumidity = (TextView)myView.FindViewById(Resource.Id.TxtHumidity);
                PnlAbsHumidity = (LinearLayout)myView.FindViewById(Resource.Id.PnlAbsHumidity);
                TxtAbsHumidity = (TextView)myView.FindViewById(Resource.Id.TxtAbsHumidity);
                LblHumidity = (TextView)myView.FindViewById(Resource.Id.LblHumidity);
                LblAbsHumidity = (TextView)myView.FindViewById(Resource.Id.LblAbsHumidity);
            }
        }
        /// <summary>
        /// Writes current values from ModMain into the controls bound for frame. Any frame other
        /// than 0 or 1 is treated as the sensor page, so that page's controls must already be bound
        /// or the writes hit null references.
        /// </summary>
        public void LoadData(int frame)
        {
            TimeSpan contaTempo;
            int dd, hh, mm, ss;
            double bearing;

            if (frame == 0)
            {
                // Start point (geoPoint0) and current point (geoPointP) are shown with six
                // decimals through DegreeConvert.
                TxtLatStart.Text = ModUtil.DegreeConvert(ModMain.geoPoint0.Latitude, "0.000000");
                TxtLongStart.Text = ModUtil.DegreeConvert(ModMain.geoPoint0.Longitude, "0.000000");
                TxtLatitudes.Text = ModUtil.DegreeConvert(ModMain.geoPointP.Latitude, "0.000000");
                TxtLongitude.Text = ModUtil.DegreeConvert(ModMain.geoPointP.Longitude, "0.000000");
                // A NaN altitude means no value: both fields are cleared and the label keeps its
                // previous text. Otherwise a positive value is labelled altitude, and zero or
                // below is labelled depth.
                if (!double.IsNaN(ModMain.actAltitude))
                {
                    if (ModMain.actAltitude > 0)
                    {
                        LblActAltitude.Text = Resources.GetString(Resource.String.txtAltitude);
                    }
                    else if (ModMain.actAltitude <= 0)
                    {
                        LblActAltitude.Text = Resources.GetString(Resource.String.txtDepth);
                    }
                    TxtActAltitude.Text = ModUtil.Unit_Convert(ModMain.actAltitude, "0");
                    TxtActUnits.Text = ModUtil.UnitDisplay(ModMain.MinitUnit);
                }
                else
                {
                    TxtActAltitude.Text = "";
                    TxtActUnits.Text = "";
                }
                // Combines the horizontal distance and the height difference into a straight-line
                // distance stored in ModMain.ancDistance; for example, 300 and 400 give 500. A
                // horizontal distance of exactly 0 yields 0 even when the heights differ.
                ModMain.dist_reale = Geo3D.GeoDistance(ModMain.geoPointP, ModMain.geoPoint0);
                ModMain.dislivello = ModMain.geoPointP.Altitude - ModMain.geoPoint0.Altitude;
                if (ModMain.dist_reale == 0)
                {
                    ModMain.ancDistance = 0;
                }
                else
                {
                    ModMain.ancDistance = System.Math.Sqrt(System.Math.Pow(ModMain.dist_reale, 2) + System.Math.Pow(ModMain.dislivello, 2));
                }
                // Distances are converted to the chosen unit and shown with two decimals; each
                // unit label repeats the same ModMain.MinitUnit setting.
                TxtActDist.Text = ModUtil.Unit_Convert(ModMain.actDistance, "0.00");
                UniActDist.Text = ModUtil.UnitDisplay(ModMain.MinitUnit);
                TxtTotDist.Text = ModUtil.Unit_Convert(ModMain.totDistance, "0.00");
                UniTotDist.Text = ModUtil.UnitDisplay(ModMain.MinitUnit);
            }
            else if (frame == 1)
            {
                // Elapsed time since ModMain.datestart is split into days, hours, minutes and
                // seconds, each unit subtracting the whole larger units already counted; 90061
                // seconds shows as 1 01:01:01.
                contaTempo = DateTime.Now - ModMain.datestart;
                dd = ModUtil.ToIntero(contaTempo.TotalDays);
                hh = ModUtil.ToIntero(contaTempo.TotalHours - (dd * 24));
                mm = ModUtil.ToIntero(contaTempo.TotalMinutes - (dd * 1440) - (hh * 60));
                ss = ModUtil.ToIntero(contaTempo.TotalSeconds - (dd * 86400) - (hh * 3600) - (mm * 60));
                TxtActTime.Text = dd.ToString() + " " + hh.ToString("00") + ":" + mm.ToString("00") + ":" + ss.ToString("00");
                UniActTime.Text = "d hh:mm:ss";
                TxtActSpeed.Text = ModUtil.Speed_Convert(ModMain.actSpeed, "0.000");
                UniActSpeed.Text = ModUtil.SpeedDisplay(ModMain.MinitSpeed);
                TxtAvgSpeed.Text = ModUtil.Speed_Convert(ModMain.avgSpeed, "0.000");
                UniAvgSpeed.Text = ModUtil.SpeedDisplay(ModMain.MinitSpeed);
                // ModMain.truerout is converted from radians to degrees for the number, but passed
                // unconverted to WindDisplay.
                TxtTrueRoute.Text = ModUtil.DegreeConvert(ModUtil.Rad2deg(ModMain.truerout), "0.0000");
                TxtTrueWind.Text = ModUtil.WindDisplay(ModMain.truerout);
                UniTrueRoute.Text = ModUtil.DegrDisplay(ModMain.MInitDegree);
                // The average course is the azimuth from the start point straight to the current
                // point. It is converted from radians in the same way as the true course.
                bearing = Geo3D.GeoAzimut(ModMain.geoPoint0, ModMain.geoPointP);
                TxtAvgRoute.Text = ModUtil.DegreeConvert(ModUtil.Rad2deg(bearing), "0.0000");
                TxtAvgWind.Text = ModUtil.WindDisplay(bearing);
                UniAvgRoute.Text = ModUtil.DegrDisplay(ModMain.MInitDegree);
            }
            else 
            { //Frame 2 - all sensor data... HUMIDITYIZER data
                // Both panels start hidden on every refresh, so only the panels for sensors
                // currently reported end up visible.
                PnlTemperature.Visibility = ViewStates.Gone;
                PnlPressure.Visibility = ViewStates.Gone;

                // With both humidity and temperature, the temperature line also carries the dew
                // point. Fahrenheit is derived as C × 1.8 + 32, so 20 °C gives 68.0 °F.
                if (ModMain.sensorHumidity & ModMain.sensorTemperature)
                {
                    PnlTemperature.Visibility = ViewStates.Visible;
                    if(ModMain.MinitTemperBrit)
                    {
                        TxtTemperature.Text = ((ModMain.temperature * 1.8) + 32).ToString("0.0") + "°F";
                    } else
                    {
                        TxtTemperature.Text = ModMain.temperature.ToString("0.0") + "°C";
                    }
                    // Dew point in °C from relative humidity and temperature. At 50 % and 20 °C
                    // the repeated inner term is ln(0.5) + 17.62·20/263.12 ≈ 0.646, giving
                    // 243.12·0.646/(17.62 − 0.646) ≈ 9.3 °C. A humidity of 0 makes the logarithm
                    // negative infinity and the result NaN.
                    double DewPoint = 243.12 * (System.Math.Log(ModMain.humidity / 100) + 17.62 * ModMain.temperature / (243.12 + ModMain.temperature)) / (17.62 - (System.Math.Log(ModMain.humidity / 100) + 17.62 * ModMain.temperature / (243.12 + ModMain.temperature)));
                    {
                        if (ModMain.MinitTemperBrit)
                        {
                            DewPoint = (DewPoint * 1.8) + 32;
                            TxtTemperature.Text += " " + ModUtil.StringLoader("DewPoint") + ": " + DewPoint.ToString("0.0") + "°F";
                        } else
                        {
                            TxtTemperature.Text += " " + ModUtil.StringLoader("DewPoint") + ": " + DewPoint.ToString("0.0") + "°C";
                        }
                    }
                }
                else if (ModMain.sensorTemperature)
                {
                    PnlTemperature.Visibility = ViewStates.Visible;
                    if (ModMain.MinitTemperBrit)
                    {
                        TxtTemperature.Text = ((ModMain.temperature * 1.8) + 32).ToString("0.0") + "°F";
                    }
                    else
                    {
                        TxtTemperature.Text = ModMain.temperature.ToString("0.0") + "°C";
                    }
                }
                // Pressure is shown as read, with one decimal and the hPa suffix.
                if (ModMain.sensorPressure)
                {
                    PnlPressure.Visibility = ViewStates.Visible;
                    TxtPressure.Text = ModMain.pressure.ToString("0.0") + " hPa";
                }
                // Reset in the same way as the temperature and pressure panels, so each refresh
                // reflects the current sensor flags.
                PnlHumidity.Visibility = ViewStates.Gone;
                PnlAbsHumidity.Visibility = ViewStates.Gone;
                if (ModMain.sensorHumidity & ModMain.sensorTemperature)
                {
                    PnlHumidity.Visibility = ViewStates.Visible;
                    PnlAbsHumidity.Visibility = ViewStates.Visible;
                    // Both labels are assembled from localized strings on every refresh rather
                    // than taken from the layout.
                    LblHumidity.Text = ModUtil.StringLoader("vRel") + " " + ModUtil.StringLoader("Chart8"); //Umidità Relativa (%)
                    LblAbsHumidity.Text = ModUtil.StringLoader("vAbs") + " " + ModUtil.StringLoader("Chart8"); //Umidità Assoluta (%)
                    TxtHumidity.Text = ModMain.humidity.ToString("0.0") + " %";
                    //Abs. Humidity...
                    //AH = 216.7*(Humdity/100 * 6.112 * EXP(17.62 * Temp/(243.12 + Temp))/(273.15 + Temp))
                    double Ah = 216.7 * ((ModMain.humidity / 100) * 6.112 * System.Math.Exp(17.62 * ModMain.temperature / (243.12 + ModMain.temperature))) / (273.15 + ModMain.temperature);
                    // Absolute humidity from the formula above, in grams per cubic metre: at 50 %
                    // and 20 °C, 216.7·0.5·6.112·e^1.339/293.15 ≈ 8.6 g/m³.
                    TxtAbsHumidity.Text = Ah.ToString("0.0") + " g/m³";
                }
                else if (ModMain.sensorHumidity)
                {
                    PnlHumidity.Visibility = ViewStates.Visible;
                    TxtHumidity.Text = ModMain.humidity.ToString("0.0") + " %";
                }
            }
        }

        /// <summary>
        /// Refreshes the page named by ModMain.actDataFrame rather than this fragment's own index,
        /// writing through the shared static controls.
        /// </summary>
        public void Update()
        {
            LoadData(ModMain.actDataFrame);
        }
    }
}
