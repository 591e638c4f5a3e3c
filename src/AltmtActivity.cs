/*
 * Shows an elevation profile along a straight bearing from a start point. OnCreate builds the
 * screen, and PageLoad takes the bearing held in ModMain, computes an end point and a row of
 * great-circle points, and asks MultiElevations for their elevations. Results arrive through
 * ModMain flags, which a System.Timers.Timer polls. On success ShowChart runs on the UI thread: it
 * copies the points, computes step distances, the altitude range and totals, serializes a
 * ChartAttrClass and adds a GetChart view. The new-route button toggles between removing the chart
 * so a bearing can be typed, and validating that bearing to fetch again; CloseAltimeter stops the
 * timer and sets the ModMain flags left for later readers.
 */
using System;
using System.Timers;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Content.Res;
using Android.Text;
using Android.Runtime;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views.Animations;
using Android.Graphics;
using Java.Lang;

namespace MelraRen
{
    [Activity(Label = "AltmtActivity", NoHistory = true)]
    public class AltmtActivity : Activity
    {
        RelativeLayout myChart;
        public static bool Elevations_Ok { get; set; } = true;
        ProgressBar BarWait;
        GetChart AltimeterChart;
        ChartAttrClass myAttributes;
        RelativeLayout pnlMessage;
        TextView TxtMessage;
        TextView TxtRouteView, lblIniz, lblFine, txtIniz, txtFine, altIniz, altFine;
        TextView lblGLbl, lblMLbl, lblSLbl;
        EditText TxtRoute, TxtRoutm, TxtRouts;
        ImageButton BtnNewRoute, BtnIndietro;
        /// <summary>
        /// Polls for the end of the elevation fetch; Elapsed fires off the UI thread, which is why
        /// OnTimeEvent passes its view work to RunOnUiThread.
        /// </summary>
        System.Timers.Timer timerChart = null;
        /// <summary>
        /// True while a GetChart view sits in myChart; it also picks the branch the new-route
        /// button takes and what CloseAltimeter reports.
        /// </summary>
        bool chart_loaded = false;
        /// <summary>
        /// Length of the sampled route, chosen from the map zoom in GetElevationPoints.
        /// </summary>
        double distanza = 0;
        /// <summary>
        /// Bearing of the route in radians, taken from ModMain.truerout or from the typed value.
        /// </summary>
        double alt_Route = 0;
        /// <summary>
        /// distanzaTotONG sums the horizontal step lengths; distanzaTotRLE sums lengths that also
        /// count each step's rise or fall.
        /// </summary>
        double distanzaTotONG = 0, distanzaTotRLE = 0, valdist = 0;
        /// <summary>
        /// Highest and lowest elevation of the charted span, and their difference.
        /// </summary>
        double maxDisl = 0, max_alt = 0, min_alt = 0;
        bool klm = false;
        /// <summary>
        /// Horizontal length of each step between neighbouring chart points, in display units;
        /// index k is the step from point k to k+1.
        /// </summary>
        double[] valstep;
        /// <summary>
        /// Elevation of each chart point in display units, one entry per point from inizChart to
        /// fineChart.
        /// </summary>
        double[] elvunit;
        /// <summary>
        /// Both stay empty in this screen and reach the chart as empty arrays.
        /// </summary>
        double[] trustep;
        double[] truunit;
        /// <summary>
        /// Unit label strings read from resources in Load_Controls and handed to the chart.
        /// </summary>
        string[] UnitM;

        bool AltmtActivity_started = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Controls and the first fetch are set up only when this instance has not done so yet.
            if (!AltmtActivity_started)
            {
                AltmtActivity_started = true;
                SetContentView(Resource.Layout.View_AltimeterChart);
                Load_Controls();
                PageLoad();
            }

        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        private void Load_Controls()
        {
            try
            {
                TxtRouteView = FindViewById<TextView>(Resource.Id.TxtRouteView);
                TxtRoute = FindViewById<EditText>(Resource.Id.TxtRoute);
                TxtRoutm = FindViewById<EditText>(Resource.Id.TxtRoutm);
                TxtRouts = FindViewById<EditText>(Resource.Id.TxtRouts);
                lblFine = FindViewById<TextView>(Resource.Id.lblFine);
                lblIniz = FindViewById<TextView>(Resource.Id.lblIniz);
                lblGLbl = FindViewById<TextView>(Resource.Id.lblGLbl);
                lblMLbl = FindViewById<TextView>(Resource.Id.lblMLbl);
                lblSLbl = FindViewById<TextView>(Resource.Id.lblSLbl);
                txtFine = FindViewById<TextView>(Resource.Id.txtFine);
                txtIniz = FindViewById<TextView>(Resource.Id.txtIniz);
                altFine = FindViewById<TextView>(Resource.Id.altFine);
                altIniz = FindViewById<TextView>(Resource.Id.altIniz);

                pnlMessage = FindViewById<RelativeLayout>(Resource.Id.pnlMessage);
                // The error panel stays hidden until OnTimeEvent sees a failed load.
                pnlMessage.Visibility = ViewStates.Gone;
                TxtMessage = FindViewById<TextView>(Resource.Id.txtMessage);
                TxtMessage.Visibility = ViewStates.Gone;
                TxtMessage.InputType = Android.Text.InputTypes.TextFlagNoSuggestions;
                TxtMessage.Clickable = false;

                myChart = FindViewById<RelativeLayout>(Resource.Id.myChart);

                BtnIndietro = FindViewById<ImageButton>(Resource.Id.btnIndietro);
                BtnIndietro.Click += BtnIndietro_Click;

                BtnNewRoute = FindViewById<ImageButton>(Resource.Id.btnNewRoute);
                BtnNewRoute.Click += BtnNewRoute_Click;

                BarWait = FindViewById<ProgressBar>(Resource.Id.pbarWait);
                BarWait.Indeterminate = true;

                // Created disabled; it starts only once a fetch is requested, from PageLoad,
                // GetGoogleElevations or the new-route button.
                timerChart = new System.Timers.Timer() { Enabled = false, Interval = 200 };
                timerChart.Elapsed += new ElapsedEventHandler(OnTimeEvent);
                // Clears both result flags so the poll cannot react to a result left over from an
                // earlier fetch.
                ModMain.ElevationsLoaded = false;
                ModMain.ElevationsLoadKo = false;

                pnlMessage.Visibility = ViewStates.Gone;
                TxtMessage.Visibility = ViewStates.Gone;
                UnitM =new string[] {Resources.GetString(Resource.String.LabelMt),
                                     Resources.GetString(Resource.String.LabelKlm),
                                     Resources.GetString(Resource.String.LabelKts),
                                     Resources.GetString(Resource.String.LabelMilesHours) };

            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }
        private void PageLoad()
        {
            try
            {
                ModMain.trueChart = false;

                // The screen opens in view mode: the bearing is shown read-only in TxtRouteView,
                // and the entry fields stay hidden until the new-route button is pressed.
                TxtRoute.Visibility = ViewStates.Invisible;
                TxtRoutm.Visibility = ViewStates.Invisible;
                TxtRouts.Visibility = ViewStates.Invisible;
                lblGLbl.Visibility = ViewStates.Invisible;
                lblMLbl.Visibility = ViewStates.Invisible;
                lblSLbl.Visibility = ViewStates.Invisible;

                TxtRouteView.Visibility = ViewStates.Visible;
                TxtRouteView.SetWidth(240);
                // ModMain.truerout is in radians and is converted to degrees before DegreeConvert
                // formats it, so π/2 gives 90.
                alt_Route = ModMain.truerout;
                TxtRouteView.Text = ModUtil.DegreeConvert((alt_Route * 180) / System.Math.PI, "0.00");

                ModMain.ElevationsRoutOk = false;
                ModMain.loadMemory = false;

                GetElevationPoints();

                // GetElevationPoints normally starts the timer itself at 100 ms through
                // GetGoogleElevations. This block runs, at 300 ms, only when that path threw
                // before starting it.
                if (!timerChart.Enabled)
                {
                    timerChart.Enabled = true;
                    timerChart.Interval = 300;
                    timerChart.Start();
                }
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }
        private void BtnNewRoute_Click(object sender, EventArgs e)
        {
            // With a chart showing, the button clears it and switches to entry mode; otherwise it
            // validates the entered bearing and starts a new fetch.
            if (chart_loaded)
            {
                Unloads_DatiChart();
                BarWait.Indeterminate = false;
                BarWait.Visibility = ViewStates.Invisible;
                BtnNewRoute.SetImageResource(ModUtil.DrawableIdLoader("appbar_chekOk"));
                
                TxtRouteView.Visibility = ViewStates.Gone;
                SetnewTxtRoute(); 
            }
            else
            {
                // Invalid input leaves the failing field red and changes nothing else.
                if (!Controllo_Route()) return;

                BarWait.Indeterminate = true;
                BarWait.Visibility = ViewStates.Visible;

                ModMain.ElevationsRoutOk = false;
                ModMain.loadMemory = false;

                TxtRoute.Enabled = false;
                TxtRoutm.Enabled = false;
                TxtRouts.Enabled = false;
              
                // The timer is enabled before the fetch, so GetGoogleElevations skips its own
                // start and the interval stays as it was last set.
                timerChart.Enabled = true;
                timerChart.Start();

                GetElevationPoints();
                BtnNewRoute.SetImageResource(ModUtil.DrawableIdLoader("appbar_newloc"));

            }
        }
        /// <summary>
        /// Validates the typed bearing and, on success, stores it in alt_Route as radians. Fields
        /// are reset to white first. Each failure paints the failing field red and returns false at
        /// once, so only the first bad field is marked. Empty minutes or seconds count as 0, but an
        /// empty degree field fails. Minute and second checks run only when MInitDegree matches the
        /// first letter of the UnitD3 string; otherwise appoM and appoS stay 0.
        /// </summary>
        private bool Controllo_Route()
        {
            double vAppoTrueRout = 0, appoM = 0, appoS = 0;

            TxtRoute.SetBackgroundColor(Android.Graphics.Color.White);
            TxtRoutm.SetBackgroundColor(Android.Graphics.Color.White);
            TxtRouts.SetBackgroundColor(Android.Graphics.Color.White);

            if (System.String.IsNullOrEmpty(TxtRoute.Text.Trim()))
            {
                TxtRoute.SetBackgroundColor(Android.Graphics.Color.Red);
                return false;
            }

            if (System.String.IsNullOrEmpty(TxtRoutm.Text.Trim()))
            {
                TxtRoutm.Text = "0";
            }
            if (System.String.IsNullOrEmpty(TxtRouts.Text.Trim()))
            {
                TxtRouts.Text = "0";
            }
            if (!ModUtil.Enumerico(TxtRoute.Text, ref vAppoTrueRout))
            {
                TxtRoute.SetBackgroundColor(Android.Graphics.Color.Red);
                return false;
            }
            if (ModMain.MInitDegree.Trim() == ModUtil.StringLoader("UnitD3").Substring(0, 1))
            {
                // Convert.ToInt32 rounds, so any fractional value differs from its rounded form:
                // 12.5 becomes 12 and is rejected.
                if (System.Convert.ToInt32(vAppoTrueRout) != vAppoTrueRout)
                {
                    TxtRoute.SetBackgroundColor(Android.Graphics.Color.Red);
                    return false;
                }
                if (!ModUtil.Enumerico(TxtRoutm.Text, ref appoM))
                {
                    TxtRoutm.SetBackgroundColor(Android.Graphics.Color.Red);
                    return false;
                }
                // Minutes must be whole and at most 60; seconds may carry a fraction but must also
                // be at most 60.
                if (System.Convert.ToInt32(appoM) != appoM || appoM > 60)
                {
                    TxtRoutm.SetBackgroundColor(Android.Graphics.Color.Red);
                    return false;
                }
                if (!ModUtil.Enumerico(TxtRouts.Text, ref appoS))
                {
                    TxtRouts.SetBackgroundColor(Android.Graphics.Color.Red);
                    return false;
                }
                if (appoS > 60)
                {
                    TxtRouts.SetBackgroundColor(Android.Graphics.Color.Red);
                    return false;
                }
            }

            // Combines the degree, minute and second values into one degree value, which must lie
            // from 0 to 360 inclusive.
            vAppoTrueRout = ModUtil.DegreeUnConvert(vAppoTrueRout, appoM, appoS);

            if (vAppoTrueRout >= 0 && vAppoTrueRout <= 360)
            {
                alt_Route = Geo3D.Deg2rad(vAppoTrueRout);
            }
            else
            {
                TxtRoute.SetBackgroundColor(Android.Graphics.Color.Red);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Switches to entry mode. When MInitDegree matches UnitD3 and ElevationsRoutOk is false,
        /// the degree field narrows to 80 and the minute and second fields appear. Otherwise one
        /// wide field takes the whole value. All three fields are emptied.
        /// </summary>
        private void SetnewTxtRoute() {

            if (ModMain.MInitDegree.Trim() == ModUtil.StringLoader("UnitD3").Substring(0, 1) && !ModMain.ElevationsRoutOk)
            {
                TxtRoute.SetWidth(80);
                TxtRoutm.Visibility = ViewStates.Visible;
                TxtRouts.Visibility = ViewStates.Visible;
                lblMLbl.Visibility = ViewStates.Visible;
                lblSLbl.Visibility = ViewStates.Visible;
                TxtRoutm.Enabled = true;
                TxtRouts.Enabled = true;
                TxtRoutm.InputType = Android.Text.InputTypes.ClassNumber;
                TxtRouts.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;
            }
            else
            {
                TxtRoute.SetWidth(240);
                TxtRoutm.Visibility = ViewStates.Invisible;
                TxtRouts.Visibility = ViewStates.Invisible;
                lblMLbl.Visibility = ViewStates.Invisible;
                lblSLbl.Visibility = ViewStates.Invisible;
            }
            TxtRoute.Visibility = ViewStates.Visible;
            lblGLbl.Visibility = ViewStates.Visible;
            TxtRoute.Enabled = true;
            // The degree field accepts a sign and a decimal point, while the minute field takes
            // digits only.
            TxtRoute.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal | Android.Text.InputTypes.NumberFlagSigned;
            TxtRoute.Text = string.Empty;
            TxtRoutm.Text = string.Empty;
            TxtRouts.Text = string.Empty;

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (timerChart.Enabled) timerChart.Stop();
            timerChart.Dispose();
        }

        public override void OnBackPressed()
        {
            // Base handling finishes the activity; CloseAltimeter then clears the chart and sets
            // the flags.
            base.OnBackPressed();
            CloseAltimeter();
        }
        /// <summary>
        /// Stops the poll and leaves flags in ModMain. With a chart loaded, newAltmeterLine is set
        /// and ElevationsLoaded is true only at map zoom 14 or more; without a chart, both are
        /// false. ElevationsAltimt is cleared either way, and the chart view is removed last.
        /// </summary>
        private void CloseAltimeter()
        {
            if (timerChart.Enabled) timerChart.Stop();
            timerChart.Dispose();
            if (chart_loaded)
            {
                ModMain.newAltmeterLine = true;
                if (ModMain.mapzoomvalue < 14)
                    ModMain.ElevationsLoaded = false;
                else
                    ModMain.ElevationsLoaded = true;
            }
            else
            {
                ModMain.ElevationsLoaded = false;
                ModMain.newAltmeterLine = false;
            }
            ModMain.ElevationsAltimt = false;
            Unloads_DatiChart();
        }

        private void BtnIndietro_Click(object sender, EventArgs e)
        {
            // Sets the flags before Finish, doing the same work as the back key.
            CloseAltimeter();
            this.Finish();
        }

        /// <summary>
        /// Copies the first ElevationNrPoints entries of ElevationPointG into a new Points_chart
        /// one slot longer, so its last slot stays null. It also records the step count and point
        /// total for the chart attributes.
        /// </summary>
        private void LoadChartPoints()
        {
            try
            {
                ModMain.StepvalPoint = ModMain.ElevationNrXpoint; 
                ModMain.TotalnrPoint = ModMain.ElevationNrPoints;
                ModMain.Points_chart = new PointLocation[ModMain.ElevationNrPoints + 1];
                for (int i = 0; i < ModMain.ElevationNrPoints; i++)
                {
                    ModMain.Points_chart[i] = ModMain.ElevationPointG[i];
                }
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }
        /// <summary>
        /// Each tick checks the result flags in ModMain. On success it clears ElevationsLoaded
        /// first, so a later tick cannot draw the same result twice, sets the span to the whole
        /// route, stops polling and draws on the UI thread. On failure it stops polling and shows
        /// the error message. With neither flag set, the timer keeps ticking.
        /// </summary>
        private void OnTimeEvent(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (ModMain.ElevationsLoaded)
                {
                    ModMain.ElevationsLoaded = false;
                    ModMain.inizChart = 0;
                    // With ElevationNrPoints 19, for example, the span runs from index 0 to 18.
                    ModMain.fineChart = ModMain.ElevationNrPoints-1;

                    timerChart.Stop();
                    timerChart.Enabled = false;

                    RunOnUiThread(() =>
                    {
                        ShowChart();
                    });
                }
                else if (ModMain.ElevationsLoadKo)
                {
                    timerChart.Stop();
                    timerChart.Enabled = false;

                    RunOnUiThread(() =>
                    {
                        BarWait.Indeterminate = false;
                        pnlMessage.Visibility = ViewStates.Visible;
                        TxtMessage.Visibility = ViewStates.Visible;
                        TxtMessage.Text = Resources.GetString(Resource.String.ErrorElevationLoad);
                    });
                }
            }
            catch (System.Exception ex)
            {
                string a = ex.Message; 
            }
        }
        /// <summary>
        /// Builds the sample points and starts the elevation request. The map zoom sets route
        /// length and step count: below 15 gives 1852 over 18 steps, below 17 gives 1000 over 15,
        /// and otherwise 300 over 10. At zoom 16, for example, 15 steps give 16 points, indexed 0
        /// to 15.
        /// </summary>
        private void GetElevationPoints()
        {
            int i = 0;
            try
            {
                if (ModMain.mapzoomvalue < 15)
                {
                    distanza = 1852;
                    i = 18;
                }
                else if (ModMain.mapzoomvalue < 17)
                {
                    distanza = 1000;
                    i = 15;
                } 
                else 
                {
                    distanza = 300;
                    i = 10;
                }
                ModMain.ElevationNrXpoint = i;
                // The end point lies distanza along bearing alt_Route from geopunto1.
                ModMain.geopunto2 = Geo3D.GetPositionPointOnRoute(ModMain.geopunto1, alt_Route, distanza);

                ModMain.ElevationPointNum = ModMain.ElevationNrXpoint + 1;
                ModMain.ElevationPointG = new PointLocation[ModMain.ElevationPointNum];
                // ElevationElvnum stays zero-filled, while ElevationPointG is replaced below by
                // the interpolated array.
                ModMain.ElevationElvnum = new double[ModMain.ElevationPointNum];

                for (i = 0; i < ModMain.ElevationPointNum; i++)
                {
                    ModMain.ElevationElvnum[i] = 0;
                    ModMain.ElevationPointG[i] = null;
                }
                ModMain.ElevationPointG = GetPolyLineCoordinates();

                // Distance between neighbouring samples; every step has this length because the
                // points are evenly spaced along the great circle.
                ModMain.ElevationDistance = Geo3D.GeoDistance(ModMain.ElevationPointG[0], ModMain.ElevationPointG[1]);

                // The end index is the upper bound minus two, which is the last interpolated point
                // (index ElevationNrXpoint), given the two trailing empty slots.
                GetGoogleElevations(0, ModMain.ElevationPointG.GetUpperBound(0)-2);
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }
        /// <summary>
        /// Returns N+3 slots, where N is ElevationNrXpoint. Slot 0 is geopunto1 itself, slots 1 to
        /// N are evenly spaced points on the great circle to geopunto2 with altitude 0, and the
        /// last two slots stay null. Any exception returns null, which makes the caller's indexing
        /// throw into its own catch.
        /// </summary>
        private PointLocation[] GetPolyLineCoordinates()
        {
			double lat = 0;
			double lon = 0;
            double lat1 = 0, lon1 = 0, lat2 = 0, lon2 = 0, f = 0, A = 0, B = 0, x = 0, y = 0, d = 0;
            try
            {
                var pointCoords = new PointLocation[ModMain.ElevationPointNum + 2];
                pointCoords[0] = ModMain.geopunto1;
                // 0.017453292519943295 is π/180, converting degrees to radians.
                lat1 = ModMain.geopunto1.Latitude * 0.017453292519943295;
                lon1 = ModMain.geopunto1.Longitude * 0.017453292519943295;
                lat2 = ModMain.geopunto2.Latitude * 0.017453292519943295;
                lon2 = ModMain.geopunto2.Longitude * 0.017453292519943295;
                // Haversine formula for the central angle d between the two ends.
                d = 2 * System.Math.Asin(System.Math.Sqrt(System.Math.Pow(
                    System.Math.Sin((lat1 - lat2) / 2), 2) + System.Math.Cos(lat1) *
                    System.Math.Cos(lat2) * System.Math.Pow(System.Math.Sin((lon1 - lon2) / 2), 2)));

                for (int i = 1; i <= ModMain.ElevationNrXpoint; i++)
                {
                    // Fraction f of the arc: with N 10 and i 5, f is 0.5 and the point is the
                    // midpoint, while i equal to N lands on geopunto2.
                    f = (double)i / (double)ModMain.ElevationNrXpoint;
                    A = System.Math.Sin((1 - f) * d) / System.Math.Sin(d);
                    B = System.Math.Sin(f * d) / System.Math.Sin(d);
                    // x, y and the z term in the Atan2 below form the interpolated point on the
                    // unit sphere; latitude and longitude are recovered from it with Atan2.
                    x = A * System.Math.Cos(lat1) * System.Math.Cos(lon1) + B *
                        System.Math.Cos(lat2) * System.Math.Cos(lon2);
                    y = A * System.Math.Cos(lat1) * System.Math.Sin(lon1) + B *
                        System.Math.Cos(lat2) * System.Math.Sin(lon2);

                    lat = System.Math.Atan2(A * System.Math.Sin(lat1) + B * System.Math.Sin(lat2),
                        System.Math.Sqrt(System.Math.Pow(x, 2) + System.Math.Pow(y, 2)));
                    lon = System.Math.Atan2(y, x);

                    lat = ModUtil.Rad2deg(lat);
                    lon = ModUtil.Rad2deg(lon);

                    pointCoords[i] = new PointLocation(lat, lon, 0);

                }
                return pointCoords;
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Records the first requested index in ElevationPointInd and asks MultiElevations for the
        /// elevations of points iniPoint to endPoint. It starts the poll at 100 ms only if nothing
        /// else has started it. If the request throws, the timer is not started here.
        /// </summary>
        private void GetGoogleElevations( int iniPoint, int endPoint )
        {
            MultiElevations google_elevation_data = new MultiElevations();
            ModMain.ElevationPointInd = iniPoint;
            try
            {
                google_elevation_data.GetPartOfElevations(ModMain.ElevationPointG, iniPoint, endPoint);
                if (!timerChart.Enabled)
                {
                    timerChart.Interval = 100;
                    timerChart.Enabled = true;
                    timerChart.Start();
                }
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }
        

        /// <summary>
        /// Draws the profile from inizChart to fineChart. Order matters: the old chart is removed,
        /// the points are copied, and Calcolo_DatiChart fills the arrays and extremes that
        /// SetChartAttributes packs. The attributes reach GetChart as a serialized string, also
        /// kept in ModMain.myAttrs.
        /// </summary>
        private void ShowChart()
        {
            int appoNr = 0;
            trustep = new double[0];
            truunit = new double[0];
            ModMain.depthWarn = false;
            try
            {
                // The start label is ▲ at index 0, otherwise the index divided by
                // ElevationNrXpoint with integer division; with fineChart 18 and 18 steps, the end
                // label is 1.
                if (ModMain.inizChart == 0)
                {
                    lblIniz.Text = "▲";
                }
                else
                {
                    appoNr = ModMain.inizChart / ModMain.ElevationNrXpoint;
                    lblIniz.Text = appoNr.ToString();
                }

                appoNr = ModMain.fineChart / ModMain.ElevationNrXpoint;
                lblFine.Text = appoNr.ToString();

                ModMain.ElevatnPoint = ModMain.geoPointP.Altitude;

                BarWait.Indeterminate = true;
                BarWait.Visibility = ViewStates.Visible;

                Unloads_DatiChart();
                LoadChartPoints();
                Calcolo_DatiChart();

                // Coordinates use a dot as decimal mark whatever the locale, and latitude and
                // longitude are joined by |.
                txtIniz.Text = ModUtil.DegreeConvert(ModMain.Points_chart[ModMain.inizChart].Latitude, "0.0000").Replace(",", ".") + "|" +
                               ModUtil.DegreeConvert(ModMain.Points_chart[ModMain.inizChart].Longitude, "0.0000").Replace(",", ".");

                txtFine.Text = ModUtil.DegreeConvert(ModMain.Points_chart[ModMain.fineChart].Latitude, "0.0000").Replace(",", ".") + "|" +
                               ModUtil.DegreeConvert(ModMain.Points_chart[ModMain.fineChart].Longitude, "0.0000").Replace(",", ".");

                string altLabel;
                // Values above 0 are labelled as altitude, values of 0 or below as depth.
                if (ModMain.Points_chart[ModMain.inizChart].Altitude > 0)
                    altLabel = Resources.GetString(Resource.String.AltimeterAltitude);
                else
                    altLabel = Resources.GetString(Resource.String.AltimeterDepth);

                // Shown in display units, with the first character of MinitUnit as suffix.
                altIniz.Text = altLabel + ": " + ModUtil.UnitUnConvert(ModMain.Points_chart[ModMain.inizChart].Altitude).ToString("0.0").Replace(",", ".") + ModMain.MinitUnit.Substring(0, 1);

                if (ModMain.Points_chart[ModMain.fineChart].Altitude > 0)
                    altLabel = Resources.GetString(Resource.String.AltimeterAltitude);
                else
                    altLabel = Resources.GetString(Resource.String.AltimeterDepth);
                   altFine.Text = altLabel + ": " + ModUtil.UnitUnConvert(ModMain.Points_chart[ModMain.fineChart].Altitude).ToString("0.0").Replace(",", ".") + ModMain.MinitUnit.Substring(0, 1);

                SetChartAttributes();
                StorageHelper mySerialize = new StorageHelper();
                ModMain.myAttrs = mySerialize.StringSerializeClass<ChartAttrClass>(myAttributes);
                AltimeterChart = new GetChart(this, ModMain.myAttrs);
                myChart.AddView(AltimeterChart);
                chart_loaded = true;
                BarWait.Indeterminate = false;
                BarWait.Visibility = ViewStates.Gone;
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }
        /// <summary>
        /// Removes and disposes the chart view only when one is loaded, clearing chart_loaded
        /// first; a second call does nothing because it sees the flag false.
        /// </summary>
        private void Unloads_DatiChart()
        {
            try
            {
                if (chart_loaded)
                {
                    chart_loaded = false;
                    myChart.RemoveView(AltimeterChart);
                    AltimeterChart.PostInvalidate();
                    AltimeterChart.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }
        /// <summary>
        /// Fills valstep and elvunit for the span and sets the totals and extremes; it returns
        /// false only if something throws. With nrPoint points there are nrPoint-1 steps, so the
        /// last valstep slot stays 0.
        /// </summary>
        private bool Calcolo_DatiChart()
        {
            int n = 0;
            int iAppo = 0;
            distanzaTotONG = 0;
            distanzaTotRLE = 0;

            try
            {
                int nrPoint = ModMain.fineChart - ModMain.inizChart + 1;
                valstep = new double[nrPoint];
                distanzaTotONG = 0;
                iAppo = 0;
                for (n = ModMain.inizChart; n < ModMain.fineChart; n++)
                {
                    valstep[iAppo] = ModUtil.UnitUnConvert(Geo3D.GeoDistance(ModMain.Points_chart[n], ModMain.Points_chart[n + 1]));
                    distanzaTotONG += valstep[iAppo];
                    iAppo += 1;
                }
                // A NaN or zero total becomes 1, so Distanza_tot and the chart's Disttot are never
                // zero.
                if (System.Double.IsNaN(distanzaTotONG) || distanzaTotONG == 0) distanzaTotONG = 1;
                
                
                ModMain.Distanza_tot = distanzaTotONG;
                
                elvunit = new double[nrPoint];

                iAppo = 0;
                for (n = ModMain.inizChart; n <= ModMain.fineChart; n++)
                {
                    elvunit[iAppo] = ModUtil.UnitUnConvert(ModMain.Points_chart[n].Altitude);
                    // depthWarn becomes true when any point's converted elevation is above 0.
                    if (elvunit[iAppo] > 0) ModMain.depthWarn = true;
                    iAppo += 1;
                }


                // Start values for the two scans; the first point below 50000, or above -50000,
                // replaces them.
                max_alt = -50000;
                min_alt = 50000;
                iAppo = 0;
                for (n = ModMain.inizChart; n <= ModMain.fineChart; n++)
                {
                    if (elvunit[iAppo] > max_alt)
                        max_alt = elvunit[iAppo];
                    iAppo += 1;
                }
                iAppo = 0;
                for (n = ModMain.inizChart; n <= ModMain.fineChart; n++)
                {
                    if (elvunit[iAppo] < min_alt)
                        min_alt = elvunit[iAppo];
                    iAppo += 1;
                }
                maxDisl = max_alt - min_alt;

                iAppo = 0;
                for (n = ModMain.inizChart; n < ModMain.fineChart; n++)
                {
                    // Length of a step counting its rise: a horizontal step of 300 with a rise of
                    // 40 gives sqrt(90000 + 1600) ≈ 302.65.
                    valdist = System.Math.Sqrt(System.Math.Pow(valstep[iAppo], 2) + System.Math.Pow((elvunit[iAppo + 1] - elvunit[iAppo]), 2));
                    distanzaTotRLE += valdist;
                    iAppo += 1;
                }
                return true;
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Packs the computed values into a ChartAttrClass. The chart area is square, its side the
        /// smaller of the screen dimensions held in ModMain, and Truechart, Dublchart and
        /// Point_True are left off.
        /// </summary>
        private void SetChartAttributes()
        {
            int MdimChart = System.Math.Min(ModMain.dimWidth, ModMain.dimHeight);
            myAttributes = new ChartAttrClass();
            myAttributes.InizChart = ModMain.inizChart;
            myAttributes.FineChart = ModMain.fineChart;
            myAttributes.XdimChart = MdimChart;
            myAttributes.YdimChart = MdimChart;
            myAttributes.Valstep = valstep;
            myAttributes.Elvunit = elvunit;
            myAttributes.PointChart = ModMain.ElevationPointG;
            myAttributes.Trustep = trustep;
            myAttributes.Truunit = truunit;
            myAttributes.Point_True = null;
            myAttributes.InitUnit = ModMain.MinitUnit;
            myAttributes.Truechart = false;
            myAttributes.Dublchart = false;
            myAttributes.TotalnrPoint = ModMain.TotalnrPoint;
            myAttributes.StepNrPoints = ModMain.StepvalPoint;
            myAttributes.ElevPoint = ModMain.ElevatnPoint;
            myAttributes.Disttot = distanzaTotONG;
            myAttributes.Max_alt = max_alt;
            myAttributes.Min_alt = min_alt;
            myAttributes.SetKlm = klm;
            myAttributes.UnitM = UnitM;

        }
    }
}
