/*
 * Runs the app's main map screen. It shows the phone's position on a Google map, draws the
 * travelled track and a hand-built waypoint route, watches an anchor radius with a sound alarm,
 * lays grids of depth samples ("sonar") on the visible area and checks an in-app purchase and
 * trial period. OnCreate builds the controls and then checks the network, Play Services and
 * location permission. Start_GPSandMap prepares the fused location client and the map fragment,
 * and OnMapReady starts location updates. Every fix goes through HandleLocationResult: the first
 * one builds pins, map handlers and the 200 ms timer, and later ones update distances, the track
 * and the anchor check. State is shared with other screens through the static ModMain fields,
 * which this activity reads in OnResume and on each timer tick.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Threading.Tasks;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;

using Android.App;
using Android.Animation;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Locations;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using Java.Interop;

using Xamarin;
using Xamarin.InAppBilling;

using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Gms.Location;
using Android.Gms.Common.Apis;
using Android.Gms.Common;
using Android.Views.Accessibility;
using Org.Json;
using Android.Hardware;

namespace MelraRen
{
    /// <summary>
    /// Listing orientation, screen size, layout and locale under ConfigurationChanges means Android
    /// keeps this activity alive for those changes instead of recreating it, so the map, pins and
    /// timer survive a rotation; MainLauncher makes it the app's entry screen.
    /// </summary>
    [Activity(Theme = "@style/Theme.Splash", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Locale, MainLauncher = true)]
    public class MainActivity : FragmentActivity, IOnMapReadyCallback
    {
        /// <summary>
        /// Billing connection created in Verify_PlayStore; it stays open when no purchase is found
        /// because Ask_buyInAppPro and OnActivityResult need it later, and Close_App disconnects
        /// it.
        /// </summary>
        private InAppBillingServiceConnection _serviceConnection;
        /// <summary>
        /// Products returned by the inventory query in _serviceConnection_OnConnected; the code
        /// then searches them for the one in-app product it asked for.
        /// </summary>
        private IList<Product> _products;
        /// <summary>
        /// Purchases owned by the account; a match with inAppPro's id turns on the pro flag.
        /// </summary>
        private IList<Purchase> _purchases;
        /// <summary>
        /// Product that Ask_buyInAppPro buys; in debug mode Verify_PlayStore fills it with a stub
        /// that carries only a product id.
        /// </summary>
        private Product inAppPro;
        /// <summary>
        /// Set by any billing failure; the next press of the Start button then retries
        /// Verify_PlayStore instead of starting the GPS.
        /// </summary>
        private bool connectionError;

        /// <summary>
        /// Coordinates of the latest fix, copied from the location in HandleLocationResult before
        /// the UI-thread work runs.
        /// </summary>
        private double myLatitude;
        private double myLongitud;
        /// <summary>
        /// Always set to NaN in LocChanged_DataAndMap; depth or height arrives later through a
        /// separate elevation request.
        /// </summary>
        private double myAltitude;

        /// <summary>
        /// Map object assigned in OnMapReady; every marker, polyline and map event below works on
        /// it, so no location result is handled before it exists.
        /// </summary>
        private GoogleMap AnchorMap;
        private SupportMapFragment _mapFragment;
        
        /// <summary>
        /// Raw platform location of the latest fix.
        /// </summary>
        private Android.Locations.Location myPhonLoc;
        
        /// <summary>
        /// Status line shared by every feature: light gray background for information, red for
        /// errors, and most handlers overwrite it.
        /// </summary>
        private TextView TxtMessage;
        private ImageButton BtnAltimt;
        private ImageButton BtnPilote;
        private ImageButton BtnInizio;   
        private ImageButton BtnAnchor;
        private ImageButton BtnAISmar;
        private ImageButton BtnSonarM;
        private ImageButton BtnStarts;
        private ImageButton BtnModMap;
        private ImageButton BtnRoutes;
        private ImageButton BtnTraffc;
        private ImageButton BtnCompss;
        private ImageButton BtnSettin;
        private ImageButton BtnWeathr;
        private ImageButton BtnMoreBt;
        private ImageButton BtnUndock;
        private ImageButton BtnHelpAp;
        private ImageButton BtnSavRut;
        private ImageButton BtnBackRt;
        private ImageButton BtnPMoveR;
        private ImageButton BtnPMoveP;
        private ImageButton BtnPointF;
        private ImageButton BtnPointR;
        private ImageButton BtnPointS;
        private ImageButton BtnMemory;
        private ImageButton BtnMemSav;
        private ImageButton BtnDelete;
        private ImageButton BtnHelper;
        /// <summary>
        /// The normal button bar and the route-editing bar take turns being visible;
        /// SettingVirtualRoute and ClosingVirtualRoute swap them.
        /// </summary>
        private LinearLayout  pnlButtonsNormal;
        private LinearLayout  pnlButtonsRoutes;
        /// <summary>
        /// Compass images stay hidden until SetNorthCompass runs after the magnetic declination has
        /// arrived.
        /// </summary>
        private ImageView CompassLayr;
        private ImageView CompassMain;
        private ImageView NorthLancet;
        private ProgressBar BarWorking;
        /// <summary>
        /// Player for the anchor and sonar sounds, replaced on each AlarmStart and released by
        /// AlarmStop.
        /// </summary>
        private MediaPlayer AudioAlarm;

        /// <summary>
        /// Scratch distance reused for several different comparisons in LocChanged_DataPosition.
        /// </summary>
        private double mydistance = 0;
        /// <summary>
        /// False until the first fix has built pins, handlers and the timer; HandleLocationResult
        /// uses it to choose between first-fix setup and position updates, and BoatStop clears it
        /// so a restart sets everything up again.
        /// </summary>
        private bool locationAndMapSet;
        private string myerrdesc;
        /// <summary>
        /// Set only when the anchor sound starts, so repeated out-of-radius fixes don't restart it;
        /// AlarmStop clears it.
        /// </summary>
        private bool alarmedOn;
        /// <summary>
        /// While true, taps on the map add waypoints; BtnPointF sets it and ResetVirtRoute clears
        /// it.
        /// </summary>
        private bool pntsOnMap;
        private TimeSpan diff_times;
        private double difseconds;
        /// <summary>
        /// Set once the map is ready; the timer handles waypoint altitude results only after that.
        /// </summary>
        private bool mapResolved;
        /// <summary>
        /// Map layer cycle 1 to 4 (normal, satellite, hybrid, terrain); AddsonarPin also reads it
        /// to pick the label colour.
        /// </summary>
        private int typeOfLayer;

        /// <summary>
        /// Timer period in milliseconds; the tick count times this value gives elapsed time, so 25
        /// ticks equal 5 seconds.
        /// </summary>
        private const int timerPeriod = 200;
        /// <summary>
        /// A new track point is drawn only when at least 5 seconds and 5 distance units have passed
        /// since the last one.
        /// </summary>
        private const int times_MLine = 5;
        private const int metri_MLine = 5;
        private const int numSecSonar = 120;

        /// <summary>
        /// Main-menu gate: true after the first fix and false while the route editor is open, which
        /// blocks most main buttons and the timer's data work.
        /// </summary>
        private bool mainPage_menuEnabl;
        
        /// <summary>
        /// True once a location result or provider-enabled event has arrived; the anchor button
        /// needs it and StopLocationUpdate removes updates only when it is set.
        /// </summary>
        private bool GPStarted;
        
        /// <summary>
        /// Turned on by SetNorthCompass; after that, camera changes also rotate the compass images.
        /// </summary>
        private bool northCompassOn;
                /// <summary>
                /// Flipped on each drag start: one drag start shows the delete prompt and sets it,
                /// the next only clears it.
                /// </summary>
                private bool holding_yet;

        /// <summary>
        /// Number of waypoints kept during a rebuild in PilotPointsUpdate.
        /// </summary>
        private int newNumPoint;
       
        /// <summary>
        /// The start, boat and anchor markers have fixed titles that the click and drag handlers
        /// use to recognise them.
        /// </summary>
        private Marker StartsPin;
        private Marker PositionPin;
        private Marker AnchorPin;
        /// <summary>
        /// One marker per waypoint, indexed like ModMain.geopoints; its size of 100 is the waypoint
        /// limit checked in AnchorMap_MapClick.
        /// </summary>
        private Marker[] puntoPin;
        /// <summary>
        /// Depth label markers, sized to ModMain.numMaxSonar and indexed like
        /// ModMain.ElevationPointG.
        /// </summary>
        private Marker[] sonarPin;
        /// <summary>
        /// Marker whose drag started last; the drag-end handler moves it back.
        /// </summary>
        private Marker PinDragged;
        /// <summary>
        /// Whether each waypoint's info window is open, so a marker click can toggle it.
        /// </summary>
        private bool[] show_Pin;
        /// <summary>
        /// Set when the user confirms deletion during a drag; the waypoint is rebuilt away, so drag
        /// end must not touch it.
        /// </summary>
        private bool PinCancelled;

        /// <summary>
        /// Cyan polyline through the waypoints and its vertex list.
        /// </summary>
        private Polyline LinePilot;
        private List<LatLng> pilotCollection;
        /// <summary>
        /// Yellow polyline of the travelled track, started at the start point and extended by
        /// DrawRoute.
        /// </summary>
        private Polyline LineRoute;
        private List<LatLng> routeCollection;
        /// <summary>
        /// Red two-point line from the altimeter screen; only one exists at a time.
        /// </summary>
        private Polyline LineAltim;
        private List<LatLng> altimCollection;

        /// <summary>
        /// Leg information for the waypoint route and the recorded track; PilotPointsSetInfo builds
        /// both records.
        /// </summary>
        private RoutePointInfo PilotInfo;
        private RoutePointInfo RouteInfo;
        
        /// <summary>
        /// Counts DrawLineRoute calls.
        /// </summary>
        private int numMapLines;
        /// <summary>
        /// Index of the waypoint being moved or deleted, zero-based after the decrement in the drag
        /// handlers; for sonar pins it is their array index.
        /// </summary>
        private int indicePin;
        /// <summary>
        /// Camera bearing and magnetic declination in degrees; the previous values let the camera
        /// handler skip rotating the images when nothing changed.
        /// </summary>
        private float precHeading;
        private float precMagnetc;
        private float actlHeading;
        private float actlMagnetc;
        /// <summary>
        /// Zoom used for camera moves; starts at 15 and follows the user's zoom through the
        /// camera-change handler.
        /// </summary>
        private float mapZoomVal;
        /// <summary>
        /// True until the first automatic sonar scan, which the timer starts 5 seconds after the
        /// first fix.
        /// </summary>
        private bool sonarFirstset;
        private bool sonarPinsSet;
        /// <summary>
        /// Alternates the scan shape: GetSonarPoints lays a grid when this is false and a circle
        /// when it is true, flipping it each time.
        /// </summary>
        private bool sonarReticol;
        private int sonarPinsNum;
        private int numTotSonar;
        /// <summary>
        /// Radius in whole distance units used for the circle scan and the animated ring, 90% of
        /// the distance from the map centre to the nearer edge.
        /// </summary>
        private int circleWitdh;
        private int sonarradius;
        private CircleOptions sonaroptions;
        
        /// <summary>
        /// Latest fix as a map coordinate, reused for the boat marker, the track line and the
        /// anchor drop point.
        /// </summary>
        private LatLng BoatLanLng;
        private LatLng PinPosition;
        /// <summary>
        /// Map centre and visible corners captured at scan time; the grid and circle builders use
        /// them.
        /// </summary>
        private LatLng centroM;
        private LatLng latlngC;
        private LatLng latlnNE;
        private LatLng latlnSW;
        private LatLng latlnNW;

        /// <summary>
        /// myBoatLoc is replaced with a new object on every fix, so anchorLoc keeps the position
        /// from the moment the anchor was dropped.
        /// </summary>
        private PointLocation myBoatLoc;
        private PointLocation anchorLoc;

        /// <summary>
        /// Running total that PilotPointsSetInfo adds every leg to, whether the leg comes from the
        /// waypoint route or from the recorded track; only Initialize_PilotPoints and
        /// PilotPointsUpdate reset it.
        /// </summary>
        private double totalRoute;

        /// <summary>
        /// Move mode: with pin_MoveOn set, a marker click sets pin_Select and the next map tap
        /// moves that waypoint.
        /// </summary>
        private bool pin_Select;
        private bool pin_MoveOn;
        /// <summary>
        /// Counts timer ticks while the main menu is enabled; it times the first automatic scan.
        /// </summary>
        private int contaTime;
        /// <summary>
        /// Created on the first fix with the 200 ms period; its Elapsed handler runs on a pool
        /// thread and marshals to the UI thread.
        /// </summary>
        private System.Timers.Timer timerMain;

        private bool isGooglePlayServicesInstalled;
        private FusedLocationProviderClient fusedLocationProviderClient;
        private LocationCallback locationCallback;
        private LocationRequest locationRequest;
        /// <summary>
        /// Intervals in milliseconds for the location request.
        /// </summary>
        private const long ONE_SECONDS = 1000;
        private const long TRE_SECONDI = 3000;
        private const long FIVESECONDS = 5000;

        string permission;
        /// <summary>
        /// Requested together; OnRequestPermissionsResult checks only the first result, which
        /// belongs to the coarse permission listed first.
        /// </summary>
        private readonly string[] PermissionsLocation = { Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation };
        const int RequestLocationId = 0;

        // ************************ CREATE ON RESUME *******************************

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The rest runs only when ModMain.mainStart is false; that static flag outlives this
            // instance, is set once GPS and map start and is cleared on destroy or close.
            base.OnCreate(savedInstanceState);
            if (!ModMain.mainStart)
            {
                // imposta le variabili generali:
                ModUtil.SetGlobal();
                // imposta la scermata:
                SetContentView(Resource.Layout.Main);
                // Screen sizes must be known before Setup_Controls, because it decides from
                // ddpWidth whether to shrink the buttons.
                CheckScreen();
                // imposta i controlli:
                Setup_Controls();
                // recupera il file dati:
                ModUtil.Get_Data();

                // Both initializers write to TxtMessage, so they must run after Setup_Controls has
                // found the views.
                Initialize_BoatPilot();
                Initialize_PilotPoints();

                // Without internet the app shows a dialog whose only button closes the app.
                if (IsInternetOnline())
                {
                    // When Play Services is missing with a resolvable error, that check writes the
                    // error and the permission flow is not started.
                    if (Check_GooglePlayServicesInstalled())
                    {
                        Check_LocationPermission();
                    }
                }
                else
                { MsgToClose("errNetwork"); }
            }
        }

        /// <summary>
        /// Yes closes the app through Close_App; No only dismisses the dialog.
        /// </summary>
        private void AlertToClose(string alert_msg)
        {
            // A failure to build or show the dialog is swallowed and the app stays open.
            try
            {
                new AlertDialog.Builder(this)
                .SetPositiveButton(Resources.GetString(Resource.String.TxtYesAns), (msgsender, args) => { Close_App(); })
                .SetNegativeButton(Resources.GetString(Resource.String.TxtNoAns), (msgsender, args) => { })
                .SetMessage(ModUtil.StringLoader(alert_msg))
                .SetTitle(Resources.GetString(Resource.String.AppName))
                .Show();
            }
            catch (Exception ex)
            {
                string msg_err = ex.Message;
            }
        }
        
        protected override void OnPause()
        {
            base.OnPause();
            // Marks that the screen went to the background, so OnResume runs the trial check only
            // on a return and not on first start.
            ModMain.mainPause = true;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // stops the clock and the location updates; a new screen starts from the beginning
            if ((timerMain != null) && (timerMain.Enabled)) { timerMain.Stop(); timerMain.Dispose(); }
            // Location updates stop only if some were started, as StopLocationUpdate checks
            // GPStarted.
            StopLocationUpdate();
            // Clearing the static flag makes a new instance of this activity run the full OnCreate
            // setup.
            ModMain.mainStart = false;
        }
        
        protected override void OnResume()
        {
            // Other screens signal through ModMain flags; each block clears its flag before acting
            // so it runs once per signal.
            base.OnResume();
            // Every return to this screen starts with an empty, neutral status line.
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
            TxtMessage.Text = "";

            try
            {
                if (ModMain.mainPause)
                {
                    ModMain.mainPause = false;
                    // playStore is set by the first timer tick, so the check only runs after
                    // billing has started; Check_TrialDate returns false only for non-pro users
                    // past the trial, whose dialog offers to buy or closes the app.
                    if (ModMain.playStore && !Check_TrialDate())
                        Ask_buyInAppPro();
                }

                // The altimeter screen leaves its two end points in geopunto1 and geopunto2 and
                // raises this flag to have the red line drawn here.
                if (ModMain.newAltmeterLine)
                {
                    ModMain.newAltmeterLine = false;
                    DrawLineAltimeter();
                    if (ModMain.depthWarn)
                    {
                        ModMain.depthWarn = false;
                        TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                        TxtMessage.Text = Resources.GetString(Resource.String.TxtDepthLimit);
                    }
                }

                // After new parameters the anchor alarm is checked against the new radius at once,
                // for example a drift of 35 against a new limit of 30 starts the alarm.
                if (ModMain.newParams)
                {
                    if (ModMain.anchorStart)
                    {
                        if (ModMain.ancDistance > ModMain.MinitDistance)
                        { AlarmStart("uboat"); }
                        else { AlarmStop("uboat"); }

                    }
                    ModMain.newParams = false;
                    // Delete folder BoatPilotMeteo
                    StorageHelper delHelp = new StorageHelper();
                    // Deletes the named storage folder through StorageHelper whenever parameters
                    // change.
                    delHelp.DeleteFolder("BoatPilotMeteo", true);
                }

                // Set by PointActivity for a typed coordinate; the point is added only while the
                // route editor is open, and the return skips the memory block.
                if (ModMain.tryManual)      // geographic point
                {
                    ModMain.tryManual = false;
                    if (ModMain.VirtRoutBtnON)
                    {
                        LatLng puntoMap = new LatLng(ModMain.geoManual.Latitude, ModMain.geoManual.Longitude);
                        Route_getPoint(puntoMap);
                        return;
                    }
                }

                // Set by the memory screen; loadMemory means a saved route was chosen, so the
                // current waypoints are cleared and rebuilt from ModMain.VirtDataRoute.
                if (ModMain.fromMemory)
                {
                    ModMain.fromMemory = false;
                    if (ModMain.loadMemory)
                    {
                        Cancel_PilotPoints();
                        Initialize_PilotPoints();
                        LoadVirtRouteFromMemory();
                    }
                }        
            }
            catch (Exception ex)
            {
                string errmsg = ex.Message;
            }
        }

        //********************************************************************
        //           CLOSE APP
        //********************************************************************
        public override void OnBackPressed()
        {
            
            // The back button asks before closing instead of leaving the screen.
            AlertToClose("vToCloseApp");

        }

        /// <summary>
        /// Shuts the session down: timer first so no tick runs during teardown, then billing and
        /// location, then the shared lists and the start flag, so the next launch runs the full
        /// setup.
        /// </summary>
        private void Close_App()
        {
            // ferma l'orologio
            if ((timerMain != null) && (timerMain.Enabled)) { timerMain.Stop(); timerMain.Dispose(); }
            if (_serviceConnection != null) { _serviceConnection.Disconnect(); }
            StopLocationUpdate();
            ModMain.RouteInfoList = null;
            ModMain.PilotInfoList = null;
            ModMain.savedForecastOpen = null;
            ModMain.savedWeathersOpen = null;
            ModMain.mainStart = false;
            // Finishes the activity and removes its task from the recents list.
            this.FinishAndRemoveTask();
        }

        /// <summary>
        /// Stores screen size in pixels and dp and derives chartextscale, used for line widths and
        /// text sizes on map icons.
        /// </summary>
        private void CheckScreen()
        {
            DisplayMetrics displaymetrics = Resources.DisplayMetrics;
            ModMain.dimHeight = displaymetrics.HeightPixels;
            ModMain.dimWidth = displaymetrics.WidthPixels;
            ModMain.ddpWidth = ConvertPixelsToDp(displaymetrics.WidthPixels);
            ModMain.ddpHeight = ConvertPixelsToDp(displaymetrics.HeightPixels);
            ModMain.chartextscale = 1.0f;
            // Screens taller than 1000 pixels scale up in proportion: a 1920-pixel height gives
            // 1.92; shorter screens keep 1.0.
            if (ModMain.dimHeight > 1000)
            { ModMain.chartextscale = ModMain.dimHeight / 1000.0f; }
        }

        private int ConvertPixelsToDp(float pixelValue)
        {
            // Divides by the display density and truncates: 1080 pixels at density 2.625 give 411
            // dp.
            return (int)((pixelValue) / Resources.DisplayMetrics.Density);
        }

        //********************************************************************
        //           BUTTON SETTING
        //********************************************************************
        private void Setup_Controls()
        {
            // Any failure while binding views is kept in myerrdesc and the rest of the binding is
            // skipped.
            try
            {
                // imposta i findviewbyid
                CompassLayr = FindViewById<ImageView>(Resource.Id.CompassLayr);
                // Compass images stay hidden until a declination result arrives.
                CompassLayr.Visibility = ViewStates.Invisible;
                CompassMain = FindViewById<ImageView>(Resource.Id.CompassMain);
                CompassMain.Visibility = ViewStates.Invisible;
                NorthLancet = FindViewById<ImageView>(Resource.Id.NorthLancet);
                NorthLancet.Visibility = ViewStates.Invisible;

                TxtMessage = FindViewById<TextView>(Resource.Id.TxtMessage);
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
                TxtMessage.SetTextColor(Android.Graphics.Color.Black);
                TxtMessage.Text = string.Empty;
                TxtMessage.TextSize = 15;
                // Multi-line input flags let the status text wrap over several lines.
                TxtMessage.InputType = Android.Text.InputTypes.TextFlagMultiLine | Android.Text.InputTypes.TextFlagNoSuggestions;
                TxtMessage.SetSingleLine(false);
                TxtMessage.Clickable = false;

                BarWorking = FindViewById<ProgressBar>(Resource.Id.BarWorking);
                BarWorking.Indeterminate = false;
                BarWorking.Visibility = ViewStates.Invisible;

                BtnAltimt = FindViewById<ImageButton>(Resource.Id.BtnAltimt);
                BtnAltimt.Click += BtnAltimt_Click;

                BtnPilote = FindViewById<ImageButton>(Resource.Id.BtnPilote);
                BtnPilote.Click += BtnPilote_Click;
               
                BtnInizio = FindViewById<ImageButton>(Resource.Id.BtnInizio);
                BtnInizio.Click += BtnInizio_Click;

                BtnAnchor = FindViewById<ImageButton>(Resource.Id.BtnAnchor);
                BtnAnchor.Click += BtnAnchor_Click;

                BtnUndock = FindViewById<ImageButton>(Resource.Id.BtnUndock);
                BtnUndock.Click += BtnUndock_Click;

                BtnWeathr = FindViewById<ImageButton>(Resource.Id.BtnWeathr);
                BtnWeathr.Click += BtnWeathr_Click;

                BtnAISmar = FindViewById<ImageButton>(Resource.Id.BtnAISmar);
                BtnAISmar.Click += BtnAISmar_Click;

                BtnStarts = FindViewById<ImageButton>(Resource.Id.BtnStarts);
                BtnStarts.Click += BtnStarts_Click;

                BtnModMap = FindViewById<ImageButton>(Resource.Id.BtnModMap);
                BtnModMap.Click += BtnModMap_Click;

                BtnRoutes = FindViewById<ImageButton>(Resource.Id.BtnRoutes);
                BtnRoutes.Click += BtnRoutes_Click;

                BtnTraffc = FindViewById<ImageButton>(Resource.Id.BtnTraffc);
                BtnTraffc.Click += BtnTraffc_Click;

                BtnSonarM = FindViewById<ImageButton>(Resource.Id.BtnSonarM);
                BtnSonarM.Click += BtnSonarM_Click;

                BtnSettin = FindViewById<ImageButton>(Resource.Id.BtnSettin);
                BtnSettin.Click += BtnSettin_Click;

                BtnCompss = FindViewById<ImageButton>(Resource.Id.BtnCompss);
                BtnCompss.Click += BtnCompss_Click;

                BtnMoreBt = FindViewById<ImageButton>(Resource.Id.BtnMoreBt);
                BtnMoreBt.Click += BtnMoreBt_Click;
        
                BtnHelpAp = FindViewById<ImageButton>(Resource.Id.BtnHelpAp);
                BtnHelpAp.Click += BtnHelpAp_Click;
   
                BtnSavRut = FindViewById<ImageButton>(Resource.Id.BtnSavRut);
                BtnSavRut.Click += BtnSavRut_Click;

                pnlButtonsNormal = FindViewById<LinearLayout>(Resource.Id.panelButtonsNormal);
                pnlButtonsRoutes = FindViewById<LinearLayout>(Resource.Id.panelButtonsRoutes);

                // Starts with the normal bar; the route bar appears only in the route editor.
                pnlButtonsNormal.Visibility = ViewStates.Visible;
                pnlButtonsRoutes.Visibility = ViewStates.Gone;

                BtnWeathr.Visibility = ViewStates.Gone;
                BtnAltimt.Visibility = ViewStates.Gone;
                BtnCompss.Visibility = ViewStates.Gone;
                BtnPilote.Visibility = ViewStates.Gone;
                BtnAISmar.Visibility = ViewStates.Gone;
                BtnSonarM.Visibility = ViewStates.Gone;
                BtnTraffc.Visibility = ViewStates.Gone;
                BtnInizio.Visibility = ViewStates.Gone;
                BtnModMap.Visibility = ViewStates.Gone;
                BtnMoreBt.Visibility = ViewStates.Gone;
                BtnRoutes.Visibility = ViewStates.Gone;
                BtnAnchor.Visibility = ViewStates.Gone;
                BtnSettin.Visibility = ViewStates.Gone;
                BtnHelpAp.Visibility = ViewStates.Gone;
                BtnSavRut.Visibility = ViewStates.Gone;
                // Before GPS starts only the Start button is shown; Change_Buttons reveals the
                // first page after the first fix.
                BtnStarts.Visibility = ViewStates.Visible;

                BtnBackRt = FindViewById<ImageButton>(Resource.Id.BtnBackRt);
                BtnPMoveR = FindViewById<ImageButton>(Resource.Id.BtnPMoveR);
                BtnPMoveP = FindViewById<ImageButton>(Resource.Id.BtnPMoveP);
                BtnPointF = FindViewById<ImageButton>(Resource.Id.BtnPointF);
                BtnPointR = FindViewById<ImageButton>(Resource.Id.BtnPointR);
                BtnPointS = FindViewById<ImageButton>(Resource.Id.BtnPointS);
                BtnMemory = FindViewById<ImageButton>(Resource.Id.BtnMemory);
                BtnMemSav = FindViewById<ImageButton>(Resource.Id.BtnMemSav);
                BtnDelete = FindViewById<ImageButton>(Resource.Id.BtnDelete);
                BtnHelper = FindViewById<ImageButton>(Resource.Id.BtnHelper);

                BtnBackRt.Click += BtnBackRt_Click;
                BtnPMoveR.Click += BtnPMoveR_Click;
                BtnPMoveP.Click += BtnPMoveP_Click;
                BtnPointF.Click += BtnPointF_Click;
                BtnPointR.Click += BtnPointR_Click;
                BtnPointS.Click += BtnPointS_Click;
                BtnMemory.Click += BtnMemory_Click;
                BtnMemSav.Click += BtnMemSav_Click;
                BtnDelete.Click += BtnDelete_Click;
                BtnHelper.Click += BtnHelper_Click;

                // Narrow screens below 336 dp get smaller buttons so a row still fits.
                if (ModMain.ddpWidth < 336)     // dimensione button < = 40dp
                {
                    ResizeButtons();
                }

                // LOCATIONSALREADYSET (flag on MapOnOnMapReady())
                locationAndMapSet = false;
            }

            catch (Exception ex)
            {
                // Exceptions are recorded here rather than shown.
                myerrdesc = ex.ToString() + " " + ex.Message;
            }
        }

        private void ResizeButtons()
        {
            try
            {
                ViewGroup.LayoutParams BoatBtns = BtnWeathr.LayoutParameters;
                // Eight buttons share the width less 18 dp, converted back to pixels: 320 dp at
                // density 2 gives 2 × 302 / 8 = 75.5, truncated to 75 pixels, used for both width
                // and height.
                int btnlength = (int)(Resources.DisplayMetrics.Density * (ModMain.ddpWidth - 18) / 8);
                BoatBtns.Width = btnlength;
                BoatBtns.Height = btnlength;
                
                // All buttons receive the same LayoutParams object, so one size applies to every
                // button.
                BtnWeathr.LayoutParameters = BoatBtns;
                BtnAltimt.LayoutParameters = BoatBtns;
                BtnCompss.LayoutParameters = BoatBtns;
                BtnPilote.LayoutParameters = BoatBtns;
                BtnAISmar.LayoutParameters = BoatBtns;
                BtnSonarM.LayoutParameters = BoatBtns;
                BtnTraffc.LayoutParameters = BoatBtns;
                BtnInizio.LayoutParameters = BoatBtns;
                BtnModMap.LayoutParameters = BoatBtns;
                BtnMoreBt.LayoutParameters = BoatBtns;
                BtnRoutes.LayoutParameters = BoatBtns;
                BtnAnchor.LayoutParameters = BoatBtns;
                BtnSettin.LayoutParameters = BoatBtns;
                BtnHelpAp.LayoutParameters = BoatBtns;
                BtnSavRut.LayoutParameters = BoatBtns;
                BtnStarts.LayoutParameters = BoatBtns;

                BtnBackRt.LayoutParameters = BoatBtns;
                BtnPMoveR.LayoutParameters = BoatBtns;
                BtnPMoveP.LayoutParameters = BoatBtns;
                BtnPointF.LayoutParameters = BoatBtns;
                BtnPointR.LayoutParameters = BoatBtns;
                BtnPointS.LayoutParameters = BoatBtns;
                BtnMemory.LayoutParameters = BoatBtns;
                BtnMemSav.LayoutParameters = BoatBtns;
                BtnDelete.LayoutParameters = BoatBtns;
                BtnHelper.LayoutParameters = BoatBtns;
            }

            catch (Exception ex)
            {
                string errmsg = ex.Message;
            }
        }

        /// <summary>
        /// Location objects are created before the map fragment because OnMapReady immediately
        /// calls StartLocationUpdate, which needs the request, callback and client.
        /// </summary>
        private void Start_GPSandMap()
        {
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
            TxtMessage.Text = Resources.GetString(Resource.String.txtGeopStart);

            BarWorking.Indeterminate = true;
            BarWorking.Visibility = ViewStates.Visible;
            StartLocationServices();
            StartMapFragment();
            // From here on, OnCreate and the Start button treat the services as already started.
            ModMain.mainStart = true;
        }

        /// <summary>
        /// Resets every track, speed, distance and anchor value for a new session; used at creation
        /// and on restart.
        /// </summary>
        private void Initialize_BoatPilot()
        {
            ModMain.BoatPilotPro = false;
            // Pro status starts from the saved MinitPro flag; the billing check may change it
            // later.
            if (ModMain.MinitPro) { ModMain.BoatPilotPro = ModMain.MinitPro; }

            numTotSonar = ModMain.numTotSonar;
            // Users without pro are limited to 800 sonar samples in total, compared against
            // ModMain.MinitNumSonar.
            if (!ModMain.BoatPilotPro) { numTotSonar = 800; }

            pntsOnMap = false;          // cambia con button BtnPointF
            sonarPinsSet = false;
            pin_Select = false;
            pin_MoveOn = false;

            numMapLines = 0;
            mydistance = 0;
            numMapLines = 0;
            alarmedOn = false;
            sonarFirstset = true;
            ModMain.ElevationsRoutOk = false;
            ModMain.TrueRoutePnts = 0;
            // BOAT ***********************
            ModMain.datestart = System.DateTime.Now;
            ModMain.datepoinp = ModMain.datestart;
            ModMain.datepoin1 = ModMain.datestart;
            // Altitude and magnetic declination start as NaN to mean unknown until their requests
            // return.
            ModMain.totDistance = 0; ModMain.curDistance = 0; ModMain.actAltitude = double.NaN;
            ModMain.actDistance = 0; ModMain.ancDistance = 0; ModMain.numPoints = 0; ModMain.numPointn = 0;
            ModMain.actSpeed = 0; ModMain.avgSpeed = 0;
            ModMain.truerout = 0; ModMain.precrout = 0; ModMain.loc_Coor = "";
            ModMain.depthWarn = false; ModMain.newParams = false; ModMain.newAltmeterLine = false;
            ModMain.anchorStart = false; ModMain.magnDecl = double.NaN;

            northCompassOn = false;
            precHeading = 0;
            precMagnetc = 0;
            actlHeading = 0;
            actlMagnetc = 0;
            // Camera moves use this zoom until the user changes it.
            mapZoomVal = 15;

            TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);

            TxtMessage.Visibility = ViewStates.Visible;
            TxtMessage.Text = "";
            
            // Track buffer of 6000 points; DrawRoute and LocChanged_DataPosition stop adding at
            // 5999.
            ModMain.geopointn = new PointLocation[6000];
            routeCollection = new List<LatLng>();
            ModMain.RouteInfoList = new RouteListInfo();
        }

        /// <summary>
        /// Resets the waypoint route: up to 100 points, with marker, visibility and coordinate
        /// arrays all of that size, plus an empty line and info list.
        /// </summary>
        private void Initialize_PilotPoints()
        {
            try
            {
                ModMain.numPoints = 0;
                ModMain.fromMemory = false;
                ModMain.VirtRouteName = string.Empty;
                ModMain.VirtRouteNote = string.Empty;
                puntoPin = new Marker[100];
                show_Pin = new bool[100];
                ModMain.geopoints = new PointLocation[100];
                pilotCollection = new List<LatLng>();
                ModMain.PilotInfoList = new RouteListInfo();
                // The total distance restarts with the route; PilotPointsSetInfo adds to it leg by
                // leg.
                totalRoute = 0;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }


        // *****************************************************************
        // START - STOP BOATPILOT
        // *****************************************************************
        private async void BoatStart()
        {
            // Exceptions from the restart and from requesting updates are swallowed; the await
            // lets the update request finish before the method ends.
            try
            {
                Initialize_BoatPilot();
                Initialize_PilotPoints();
                // Change_Buttons switches the bar page based on the current state of the anchor
                // button.
                Change_Buttons();
                mainPage_menuEnabl = true;
                BarWorking.Indeterminate = true;
                BarWorking.Visibility = ViewStates.Visible;
                // locationAndMapSet was cleared by BoatStop, so the next fix rebuilds pins,
                // handlers and the timer.
                await StartLocationUpdate();
            }
            catch (Exception ex)
            { string err = ex.Message; }
        }

        private void BoatStop()
        {
            // The anchor is removed first so its marker is taken off and its alarm silenced before
            // the remaining markers are cleared.
            if (ModMain.anchorStart) AnchorStop();
            
            Cancel_PilotPoints();
            Cancel_RoutePoints();
            StopLocationUpdate();
            // Handlers are removed because LocChanged_DataCostructor adds them again on the next
            // first fix; without removal each restart would run them twice.
            AnchorMap.MapClick -= AnchorMap_MapClick;
            AnchorMap.MarkerClick -= AnchorMap_MarkerClick;
            AnchorMap.CameraChange -= AnchorMap_CameraChange;
            AnchorMap.MarkerDragStart -= AnchorMap_MarkerDragStart;
            AnchorMap.MarkerDragEnd -= AnchorMap_MarkerDragEnd;

            // The timer exists here because this path is reached only from the restart dialog,
            // which opens only after the first fix created the timer.
            timerMain.Stop();
            timerMain.Dispose();
            locationAndMapSet = false;
        }
        
        // *****************************************************************
        // check Google play services, verify location permissions
        // *****************************************************************

        private bool Check_GooglePlayServicesInstalled()
        {
            // Returns true only for a full success; on a resolvable error the message is shown,
            // and on any other error it returns false with no message.
            isGooglePlayServicesInstalled = false;

            int queryResult = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);

            if (queryResult == ConnectionResult.Success)
            {
                isGooglePlayServicesInstalled = true;
            }

            else if (GoogleApiAvailability.Instance.IsUserResolvableError(queryResult))
            {
                string errorString = GoogleApiAvailability.Instance.GetErrorString(queryResult);
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                TxtMessage.Text = errorString;
                BarWorking.Indeterminate = false;
                BarWorking.Visibility = ViewStates.Gone;
            }

            return isGooglePlayServicesInstalled;
        }

        private void Check_LocationPermission()
        {
            // Either coarse or fine permission is enough to start.
            if (ApplicationContext.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted ||
                ApplicationContext.CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted)
            {
                // The network is checked again because the permission check can be reached from
                // the Start button long after OnCreate.
                if (IsInternetOnline())
                { Start_GPSandMap(); }
                else
                {
                    TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                    TxtMessage.Text = Resources.GetString(Resource.String.errNetwork);
                    BarWorking.Indeterminate = false;
                    BarWorking.Visibility = ViewStates.Gone;
                }
                return;
            }

            // Without permission the status line explains why and the system request follows.
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
            TxtMessage.Text = Resources.GetString(Resource.String.AskGPSDataFirst);
            RequestLocationPermission();
        }

        private void RequestLocationPermission()
        {
            // When the user has refused before, a dialog explains first; Yes asks again and No
            // leaves the red message and stops the progress bar.
            permission = Android.Manifest.Permission.AccessFineLocation;
            if (ShouldShowRequestPermissionRationale(permission))
            {
                new AlertDialog.Builder(this)
                .SetPositiveButton(Resources.GetString(Resource.String.TxtYesAns),
                    (msgsender, args) => { RequestPermissions(PermissionsLocation, RequestLocationId); })
                .SetNegativeButton(Resources.GetString(Resource.String.TxtNoAns),
                     (msgsender, args) =>
                     {

                         TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                         TxtMessage.Text = Resources.GetString(Resource.String.AskGPSDataFirst);
                         BarWorking.Indeterminate = false;
                         BarWorking.Visibility = ViewStates.Gone;
                     })
                .SetMessage(Resources.GetString(Resource.String.AskGPSDataFirst))
                .SetTitle(Resources.GetString(Resource.String.AppName))
                .Show();

                return;
            }
            // The answer comes back through OnRequestPermissionsResult with RequestLocationId.
            RequestPermissions(PermissionsLocation, RequestLocationId);       // Autorizza permissionphone
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {

            if (requestCode == RequestLocationId)
            {
                // Only the first result, coarse location, decides; an empty result array counts as
                // refused.
                if ((grantResults.Length > 0) && (grantResults[0] == Android.Content.PM.Permission.Granted))
                {
                    Start_GPSandMap();
                }

                else
                {
                    BarWorking.Indeterminate = false;
                    BarWorking.Visibility = ViewStates.Gone;
                    TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                    TxtMessage.Text = Resources.GetString(Resource.String.AskGPSDataFirst);
                }
            }

            // The base call runs for every request code, after the handling above.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        // *****************************************************************
        // CHANGE BUTTONS
        // *****************************************************************
        private void Change_Buttons()
        {
            // The visibility of the anchor button marks which page is shown: when it is hidden,
            // the first page is shown and the Start button disappears; otherwise the second page
            // with restart, sonar, traffic, altimeter, settings and track-saving buttons is shown.
            if (BtnAnchor.Visibility == ViewStates.Gone)
            {
                BtnMoreBt.Visibility = ViewStates.Visible;
                BtnAnchor.Visibility = ViewStates.Visible;
                BtnRoutes.Visibility = ViewStates.Visible;
                BtnModMap.Visibility = ViewStates.Visible;
                BtnWeathr.Visibility = ViewStates.Visible;
                BtnPilote.Visibility = ViewStates.Visible;
                BtnCompss.Visibility = ViewStates.Visible;
                BtnHelpAp.Visibility = ViewStates.Visible;

                BtnInizio.Visibility = ViewStates.Gone;
                BtnAISmar.Visibility = ViewStates.Gone;
                BtnSonarM.Visibility = ViewStates.Gone;
                BtnTraffc.Visibility = ViewStates.Gone;
                BtnAltimt.Visibility = ViewStates.Gone;
                BtnSettin.Visibility = ViewStates.Gone;
                BtnSavRut.Visibility = ViewStates.Gone;
                BtnStarts.Visibility = ViewStates.Gone;
            }

            else
            {
                // ---------------------------------------------
                BtnMoreBt.Visibility = ViewStates.Visible;
                BtnAnchor.Visibility = ViewStates.Gone;
                BtnRoutes.Visibility = ViewStates.Gone;
                BtnModMap.Visibility = ViewStates.Gone;
                BtnWeathr.Visibility = ViewStates.Gone;
                BtnPilote.Visibility = ViewStates.Gone;
                BtnCompss.Visibility = ViewStates.Gone;
                BtnHelpAp.Visibility = ViewStates.Gone;

                BtnInizio.Visibility = ViewStates.Visible;
                BtnAISmar.Visibility = ViewStates.Visible;
                BtnSonarM.Visibility = ViewStates.Visible;
                BtnTraffc.Visibility = ViewStates.Visible;
                BtnAltimt.Visibility = ViewStates.Visible;
                BtnSettin.Visibility = ViewStates.Visible;
                BtnSavRut.Visibility = ViewStates.Visible;
                BtnStarts.Visibility = ViewStates.Gone;
            }
        }
        // *****************************************************************
        // CONTROLS BUTTONS - CONTROLS BUTTONS - CONTROLS BUTTONS
        // *****************************************************************

        // START *************************************************
        private async void BtnStarts_Click(object sender, EventArgs e)
        {
            // After a billing failure the Start button is reused to retry the billing connection.
            if (connectionError)
            {
                connectionError = false;
                Verify_PlayStore();
                return;
            }
            if (!IsInternetOnline())
            {
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                TxtMessage.Text = Resources.GetString(Resource.String.errNetwork);
                return;
            }
            // When the user declined to enable location, the dialog offering the settings screen
            // is shown again.
            if (ModMain.GPSdisabled)  { ShowGPSDisabledAlertToUser(); return; }
            BarWorking.Indeterminate = true;
            BarWorking.Visibility = ViewStates.Visible;
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
            TxtMessage.Text = Resources.GetString(Resource.String.txtGeopStart);
            // If services already started, only updates are requested again; otherwise the full
            // Play Services and permission path runs.
            if (ModMain.mainStart) { await StartLocationUpdate(); }

            else
            {  if (Check_GooglePlayServicesInstalled()) { Check_LocationPermission(); } }
        }

        // VIRTUAL POINTS MOVE - VIRTUAL POINTS MOVE - VIRTUAL POINTS MOVE
        private void BtnPMoveR_Click(object sender, EventArgs e)
        {
            // Enters move mode: tapping a waypoint selects it and the next map tap moves it; the
            // paired button leaves the mode.
            ResetVirtRoute();
            pin_MoveOn = true;
            BtnPMoveR.Visibility = ViewStates.Gone;
            BtnPMoveP.Visibility = ViewStates.Visible;
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
            TxtMessage.Text = ModUtil.StringLoader("TxtMoverp");
        }

        private void BtnPMoveP_Click(object sender, EventArgs e)
        {
            ResetVirtRoute();
        }

        // VIRTUAL POINTS 1° - VIRTUAL POINTS 1° - VIRTUAL POINTS 1°
        private void BtnPointF_Click(object sender, EventArgs e)
        {
            // Enters add mode, in which each map tap appends a waypoint.
            ResetVirtRoute();
            pntsOnMap = true;
            BtnPointF.Visibility = ViewStates.Gone;
            BtnPointR.Visibility = ViewStates.Visible;
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
            TxtMessage.Text = ModUtil.StringLoader("TxtPoint");
        }

        // VIRTUAL POINTS 2° - VIRTUAL POINTS 2° - VIRTUAL POINTS 2°
        private void BtnPointR_Click(object sender, EventArgs e)
        {
            ResetVirtRoute();
        }

        private void BtnPointS_Click(object sender, EventArgs e)
        {
            // PointActivity collects a typed coordinate, which OnResume adds through tryManual.
            ResetVirtRoute();
            // ACTIVITY POINT
            Intent intent = new Intent(this, typeof(PointActivity));
            StartActivity(intent);
        }

        // MEMORY - MEMORY -  MEMORY - MEMORY -  MEMORY -  MEMORY
        private void BtnMemory_Click(object sender, EventArgs e)
        {
            // The memory screen sets fromMemory and loadMemory, which OnResume reacts to.
            ResetVirtRoute();
            Intent intent = new Intent(this, typeof(MemoActivity));
            this.StartActivity(intent);
        }
        private void BtnMemSav_Click(object sender, EventArgs e)
        {
            // A waypoint route needs at least two points to be saved; VirtRouteReal false tells
            // SaveActivity that the waypoint route, not the recorded track, is being saved.
            if (  ModMain.numPoints > 1)  { ModMain.VirtRouteReal = false; Intent Saving = new Intent(this, typeof(SaveActivity)); StartActivity(Saving); }

            else
            {
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                TxtMessage.Text = Resources.GetString(Resource.String.GeopElab) + " = 0";
            }
        }
        private void BtnDelete_Click(object sender, EventArgs e)
        {
            // Clears all waypoints and starts an empty route at once.
            ResetVirtRoute();
            Cancel_PilotPoints();
            Initialize_PilotPoints();
        }

        private void BtnHelper_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(HelperActivity));
            StartActivity(intent);
        }

        // VIRTUAL ROUTE - VIRTUAL ROUTE - VIRTUAL ROUTE - VIRTUAL ROUTE - VIRTUAL ROUTE
        private void BtnBackRt_Click(object sender, EventArgs e)
        {
            ClosingVirtualRoute();
        }
        private void BtnSavRut_Click(object sender, EventArgs e)
        {
            // Saving the recorded track needs more than one track point and the track-saving
            // setting switched on; VirtRouteReal true selects the track.
            if ((ModMain.numPointn > 1) && (ModMain.MinitSaveRoute)) { ModMain.VirtRouteReal = true; Intent Saving = new Intent(this, typeof(SaveActivity)); StartActivity(Saving); }
            else
            {
                if (!ModMain.MinitSaveRoute)
                {
                    TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                    // The message points the user to the setting that enables track saving.
                    TxtMessage.Text = Resources.GetString(Resource.String.MSGalert) + ": Set " + Resources.GetString(Resource.String.TxTSetups) + " - " + Resources.GetString(Resource.String.GPSalarm);
                }

                else
                {
                    TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                    TxtMessage.Text = Resources.GetString(Resource.String.GeopElab) + " = 0";
                }
            }
        }
 
        // HELP - HELP - HELP - HELP - HELP - HELP - HELP - 
        private void BtnHelpAp_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(HelpActivity));
            this.StartActivity(intent);
        }

        // VIRTUAL ROUTE - VIRTUAL ROUTE - VIRTUAL ROUTE - VIRTUAL ROUTE - VIRTUAL ROUTE
        private void BtnPilote_Click(object sender, EventArgs e)
        {
            // The editor opens only from the main page; clearing the gate blocks the other main
            // buttons until ClosingVirtualRoute restores it.
            if (mainPage_menuEnabl)
            {
                mainPage_menuEnabl = false;
                SettingVirtualRoute();
            }
        }

        private void SettingVirtualRoute()
        {
            // VirtRoutBtnON also stops LocChanged_DataAndMap from moving the camera, so the map
            // stays still while points are placed.
            ModMain.VirtRoutBtnON = true;
            // Sonar pins and the boat marker are hidden so that taps and markers on the map belong
            // to the route.
            Cancel_SonarPins();
            PositionPin.Visible = false;
            pnlButtonsNormal.Visibility = ViewStates.Gone;
            pnlButtonsRoutes.Visibility = ViewStates.Visible;
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
            TxtMessage.Text = string.Empty;
        }

        private void ClosingVirtualRoute()
        {
            // Leaves add and move modes before going back to the main page.
            ResetVirtRoute();
            ModMain.VirtRoutBtnON = false;
            PositionPin.Visible = true;
            mainPage_menuEnabl = true;
            pnlButtonsNormal.Visibility = ViewStates.Visible;
            pnlButtonsRoutes.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Leaves both editing modes and restores each pair of toggle buttons to their off state.
        /// </summary>
        private void ResetVirtRoute()
        {
            pin_MoveOn = false;
            pntsOnMap = false;
            BtnPMoveR.Visibility = ViewStates.Visible;
            BtnPMoveP.Visibility = ViewStates.Gone;
            BtnPointF.Visibility = ViewStates.Visible;
            BtnPointR.Visibility = ViewStates.Gone;
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
            TxtMessage.Text = string.Empty;
        }

        //SONAR -SONAR - SONAR - SONAR - SONAR - SONAR - SONAR - SONAR - SONAR
        private void BtnSonarM_Click(object sender, EventArgs e)
        {
            // A scan needs the network, no result still waiting to be drawn, and samples left
            // under the limit.
            if (!IsInternetOnline())
            {
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                TxtMessage.Text = Resources.GetString(Resource.String.errNetwork);
                return;
            }
            // ElevationsLoaded still true means the timer has not yet drawn the previous results.
            if (ModMain.ElevationsLoaded)
            {
                TxtMessage.Text = ModUtil.StringLoader("TxtSonar") + " . . . ";
                return;
            }
            // limite soglia scandagli:
            if (ModMain.MinitNumSonar >= numTotSonar)
            {
                // MinitNumSonar counts every sample point ever requested, so the limit covers all
                // scans together.
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                if (ModMain.BoatPilotPro)
                {
                    TxtMessage.Text = ModUtil.StringLoader("TrialMode") + " - " + ModUtil.StringLoader("errTotSonar");
                }
                else
                {
                    TxtMessage.Text = ModUtil.StringLoader("errTotSonar");
                }
                return;
            }

            if (mainPage_menuEnabl)
            {
                // The scan is recorded at the boat position, while GetSonarPoints itself uses the
                // current map view.
                ModMain.geoPSonar = BoatLanLng;
                GetSonarPoints();
            }

        }

        // AIS  - AIS  - AIS  - AIS  - AIS  - AIS  - AIS  - AIS  - AIS  - AIS  - AIS
        private void BtnAISmar_Click(object sender, EventArgs e)
        {
            // Opens the OpenSeaMap website centred on the last fix.
            if (mainPage_menuEnabl)
            {
                if (!IsInternetOnline())
                {
                    TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                    TxtMessage.Text = Resources.GetString(Resource.String.errNetwork);
                    return;
                }
                ModMain.webAISmarTraffic = true;
                mapZoomVal = AnchorMap.CameraPosition.Zoom;
                // Coordinates use three decimals with a dot even in comma locales: 43.1236 becomes
                // "43.124".
                ModMain.loc_Latitude = ModMain.geoPointP.Latitude.ToString("0.000").Replace(",", ".");
                ModMain.loc_Longitud = ModMain.geoPointP.Longitude.ToString("0.000").Replace(",", ".");
                SetOpenSeaMap();
            }
        }

        // OpenSeaMap - OpenSeaMap - OpenSeaMap - OpenSeaMap - OpenSeaMap - OpenSeaMap
        private void SetOpenSeaMap() 
        {
            // Builds the map URL from zoom, position, a fixed layer string and a language code,
            // then opens it in a browser through an ACTION_VIEW intent.
            string zoom;
            string lat;
            string lon;
            string mark;
            string lang;

            string MyUrl = "http://map.openseamap.org/?";

            // The zoom float is written with its comma replaced by a dot for locales that use
            // comma decimals.
            zoom = "zoom=" + mapZoomVal.ToString().Replace(",", ".");
            lat = "&lat=" + ModMain.loc_Latitude;
            lon = "&lon=" + ModMain.loc_Longitud;
            // base map layer and additional layers
            mark = "&layers=" + "BFTTFFTFFTF0FF";
            // Only the listed languages are passed on; any other code, for example "pt", falls
            // back to "en".
            switch (ModMain.codeLang)
            {
                case "en":
                case "de":
                case "fr":
                case "it":
                case "es":
                case "ar":
                case "ru":
                    lang = ModMain.codeLang;
                    break;

                default:
                    lang = "en";
                    break;
            }
            MyUrl = MyUrl + zoom + lat + lon + mark + "&marker=False" + "&lang=" + lang;
            Android.Net.Uri webaddress = Android.Net.Uri.Parse(MyUrl);
            Intent launchweb = new Intent(Intent.ActionView, webaddress);
            StartActivity(launchweb);
        }

        //WEATHER - WEATHER - WEATHER - WEATHER - WEATHER - WEATHER - WEATHER - WEATHER
        private void BtnWeathr_Click(object sender, EventArgs e)
        {
            // The weather screen reads WeatherBoatPoint and geoWeathr, so both are set before it
            // starts.
            if (mainPage_menuEnabl)
            {
                if (!IsInternetOnline())
                {
                    TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                    TxtMessage.Text = Resources.GetString(Resource.String.errNetwork);
                    return;
                }
                ModMain.WeatherBoatPoint = true;
                ModMain.geoWeathr = ModMain.geoPointP;
                Intent intent = new Intent(this, typeof(WeatherPrefActivity));
                StartActivity(intent);
            }
        }

        //ANCHOR  -  ANCHOR  -  ANCHOR  -  ANCHOR  -  ANCHOR  -  ANCHOR  -  ANCHOR
        private void BtnAnchor_Click(object sender, EventArgs e)
        {
            // Dropping an anchor needs a fix and a non-zero alarm radius.
            if (!GPStarted)
            {
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                TxtMessage.Text = ModUtil.StringLoader("GPSndata") + " - " + ModUtil.StringLoader("GpsError");
                return;
            }

            if (ModMain.MinitDistance == 0 )
            {
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                TxtMessage.Text = ModUtil.StringLoader("TxtDistance") + " = 0 ," + ModUtil.StringLoader("HelpDistance");
                return;
            }
            if (mainPage_menuEnabl)
            {
                // The anchor is the boat's position at this moment; LocChanged_DataPosition
                // measures each later fix against it.
                anchorLoc = myBoatLoc;
                // The "Anchor" title lets the click and drag handlers ignore or restore this
                // marker.
                AnchorPin = AnchorMap.AddMarker(new MarkerOptions().SetPosition(BoatLanLng)
                .Anchor(0.5f, 0.5f)
                .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.Anchor))
                .Visible(true)
                .SetTitle("Anchor")
                .Draggable(false)
                .Flat(true));
                BtnAnchor.Visibility = ViewStates.Gone;
                BtnUndock.Visibility = ViewStates.Visible;
                // With anchorStart set, every fix compares the drift with MinitDistance.
                ModMain.anchorStart = true;

                // AnchorActivity is opened both when dropping and when lifting the anchor.
                Intent intent = new Intent(this, typeof(AnchorActivity));
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Lifts the anchor and shows AnchorActivity.
        /// </summary>
        private void BtnUndock_Click(object sender, EventArgs e)
        {
            AnchorStop();
            Intent intent = new Intent(this, typeof(AnchorActivity));
            StartActivity(intent);
        }
        /// <summary>
        /// Removes the marker, swaps the buttons back, stops the watch and silences the alarm;
        /// callers reach it only while an anchor is set, so AnchorPin exists.
        /// </summary>
        private void AnchorStop()
        {
            AnchorPin.Remove();
            AnchorPin = null;
            BtnAnchor.Visibility = ViewStates.Visible;
            BtnUndock.Visibility = ViewStates.Gone;
            ModMain.anchorStart = false;
            AlarmStop("uboat");
        }

        //ALTIMETRO - ALTIMETRO  - ALTIMETRO  - ALTIMETRO  - ALTIMETRO  - ALTIMETRO
        private void BtnAltimt_Click(object sender, EventArgs e)
        {
            // Starts the altimeter screen from the boat position after the same network and
            // pending-result checks as the sonar.
            if (mainPage_menuEnabl)
            {
                // controllo internet
                if (!IsInternetOnline())
                {
                    TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                    TxtMessage.Text = Resources.GetString(Resource.String.errNetwork);
                    return;
                }
                if (ModMain.ElevationsLoaded)
                {
                    TxtMessage.Text = Resources.GetString(Resource.String.TxAltimtr) + " . . . ";
                    return;
                }

                // This limit uses the shared ModMain.numTotSonar directly rather than the local
                // cap set for non-pro users.
                if (ModMain.MinitNumSonar >= ModMain.numTotSonar)
                {
                    TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                    TxtMessage.Text = Resources.GetString(Resource.String.errNumAltim); return;
                }

                // While this flag is set the timer skips sonar handling; GetSonarPoints clears it
                // again.
                ModMain.ElevationsAltimt = true;
                ModMain.mapzoomvalue = AnchorMap.CameraPosition.Zoom;
                // The line starts at the boat with altitude 0; the altimeter screen supplies the
                // other end in geopunto2.
                ModMain.geopunto1 = new PointLocation(myBoatLoc.Latitude, myBoatLoc.Longitude, 0);
                Intent intent = new Intent(this, typeof(AltmtActivity));
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Toggles between the two pages of main buttons.
        /// </summary>
        private void BtnMoreBt_Click(object sender, EventArgs e)
        {
            Change_Buttons();
        }
        //COMPASS - COMPASS - COMPASS - COMPASS - COMPASS
        private void BtnCompss_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(CompassActivity));
            StartActivity(intent);
        }

        //SETTINGS - SETTINGS - SETTINGS - SETTINGS - SETTINGS - SETTINGS - SETTINGS
        private void BtnSettin_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(SettingsActivity));
            StartActivity(intent);
        }

        //TRAFFIC  - TRAFFIC  - TRAFFIC  - TRAFFIC  - TRAFFIC  - TRAFFIC  - TRAFFIC
        private void BtnTraffc_Click(object sender, EventArgs e)
        {
            string lang;
            string MyUrl;
            if (mainPage_menuEnabl)
            {
                if (!IsInternetOnline())
                {
                    TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                    TxtMessage.Text = Resources.GetString(Resource.String.errNetwork);
                    return;
                }
                // URL template whose placeholder words are replaced by the position and the
                // language code below.
                MyUrl = "http://www.marinetraffic.com/language/ais/home/centerx:longitud/centery:latitude/zoom:";
                mapZoomVal = AnchorMap.CameraPosition.Zoom;
                ModMain.loc_Latitude = ModMain.geoPointP.Latitude.ToString("0.000").Replace(",", ".");
                ModMain.loc_Longitud = ModMain.geoPointP.Longitude.ToString("0.000").Replace(",", ".");
                MyUrl = MyUrl.Replace("latitude", ModMain.loc_Latitude);
                MyUrl = MyUrl.Replace("longitud", ModMain.loc_Longitud);
                // The current zoom is appended with a dot decimal separator.
                MyUrl = MyUrl + mapZoomVal.ToString().Replace(",", ".");

                // Reads the region part of a culture name such as "zh-TW" (characters 3 and 4) and
                // sends "cn" for that region; otherwise the plain language code is used.
                if (ModMain.cCulture.Substring(3, 2) == "TW")
                {
                    lang = "cn";
                }
                else
                {
                    lang = ModMain.codeLang;
                }
                MyUrl = MyUrl.Replace("language", lang);
                Android.Net.Uri webaddress = Android.Net.Uri.Parse(MyUrl);
                Intent launchweb = new Intent(Intent.ActionView, webaddress);
                StartActivity(launchweb);
            }
        }

        //ROUTES - ROUTESS - ROUTES - ROUTES - ROUTES - ROUTES - ROUTES - ROUTES
        private void BtnRoutes_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(DataActivity));
            StartActivity(intent);
        }

        //SATELLITE - SATELLITE - SATELLITE - SATELLITE - SATELLITE - SATELLITE
        private void BtnModMap_Click(object sender, EventArgs e)
        {
            // Cycles the map layer: normal, satellite, hybrid, terrain, then normal again; an
            // unexpected value also restarts at normal.
            if (typeOfLayer == 1) { typeOfLayer = 2; AnchorMap.MapType = GoogleMap.MapTypeSatellite; }
            else if (typeOfLayer == 2) { typeOfLayer = 3; AnchorMap.MapType = GoogleMap.MapTypeHybrid; }
            else if (typeOfLayer == 3) { typeOfLayer = 4; AnchorMap.MapType = GoogleMap.MapTypeTerrain; }
            else { typeOfLayer = 1; AnchorMap.MapType = GoogleMap.MapTypeNormal; }

        }
        //INIZIO - INIZIO - INIZIO - INIZIO - INIZIO - INIZIO - INIZIO - INIZIO 
        private void BtnInizio_Click(object sender, EventArgs e)
        {
            // Restarting the session clears the track, waypoints and anchor, so it is confirmed
            // first.
            if (mainPage_menuEnabl)
            {
                if (!IsInternetOnline())
                {
                    TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                    TxtMessage.Text = Resources.GetString(Resource.String.errNetwork);
                    return;
                }
             
                new AlertDialog.Builder(this)
                .SetPositiveButton(Resources.GetString(Resource.String.TxtYesAns), (msgsender, args) =>
                {
                    // BoatStop removes everything from the old session before BoatStart resets the
                    // data and asks for updates again.
                    BoatStop();
                    BoatStart();
                })
                .SetNegativeButton(Resources.GetString(Resource.String.TxtNoAns), (msgsender, args) => { })
                .SetMessage(Resources.GetString(Resource.String.TxtNewBoat))
                .SetTitle(Resources.GetString(Resource.String.AppName))
                .Show();
            }
        }

        //********************************************************************
        //           POINTS ON THE MAP
        //********************************************************************
        private void PinPhoneCostructor()
        {
            // Flat, centred boat marker titled "Boat"; drag-end and click handlers skip markers
            // with that title.
            PositionPin = AnchorMap.AddMarker(new MarkerOptions()
                   .SetPosition(BoatLanLng)
                   .Anchor(0.5f, 0.5f)
                   .SetTitle("Boat")
                   .Draggable(false)
                   .Visible(true)
                   .Flat(true));

            PositionPin.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.imagepin));
        }

        private void PinStartCostructor()
        {
            // The start marker sits at geoPoint0, the first fix of the session.
            LatLng PuntoMappa = new LatLng(ModMain.geoPoint0.Latitude, ModMain.geoPoint0.Longitude);

            // The second SetTitle replaces the first, so the marker's title is "Start", the value
            // the handlers compare against.
            StartsPin = AnchorMap.AddMarker(new MarkerOptions().SetPosition(PuntoMappa)
                        .Anchor(0.5f, 0.5f)
                        .SetTitle(Resources.GetString(Resource.String.TxtBeginning))
                        .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.Starts))
                        .SetTitle("Start")
                        .Visible(true)
                        .Flat(true));

            // Clearing the field makes DrawLineRoute create a new yellow polyline whose first
            // vertex is the start point.
            LineRoute = null;
            DrawLineRoute(ref routeCollection, ref LineRoute, ref AnchorMap, PuntoMappa, Android.Graphics.Color.Yellow);
        }

        // ******************* Disegna linea altimetro ***************************
        private void DrawLineAltimeter()
        {
            // Any previous altimeter line is removed so only the latest one is shown.
            if (LineAltim != null)
            {
                LineAltim.Remove();
                LineAltim = null;
                altimCollection = null;
            }
            LineAltim = AnchorMap.AddPolyline(new PolylineOptions());
            LineAltim.Color = Android.Graphics.Color.Red;
            // Width follows the screen scale, truncated: a scale of 1.92 gives 3.84, drawn as 3.
            LineAltim.Width = (int)(2 * ModMain.chartextscale);
            altimCollection = new List<LatLng>();
            altimCollection.Add(new LatLng(ModMain.geopunto1.Latitude, ModMain.geopunto1.Longitude));
            altimCollection.Add(new LatLng(ModMain.geopunto2.Latitude, ModMain.geopunto2.Longitude));
            LineAltim.Points = altimCollection;
        }

        // *********************** LINEE -  LINEE - LINEE **************************
        private void DrawLineRoute(ref List<LatLng> loc_collection, ref Polyline lineMap, ref GoogleMap MyMap, LatLng point, Android.Graphics.Color colore)
        {
            // Appends one point and redraws the whole line; the polyline and collection are passed
            // by ref so a line created here is stored back into the caller's field (LinePilot or
            // LineRoute).
            try
            {
                loc_collection.Add(point);
                // A null line means the first point, so a new polyline is added to the map.
                if (lineMap == null) { lineMap = MyMap.AddPolyline(new PolylineOptions()); }
                // path settings:
                lineMap.Color = colore;
                // Width 3 times the screen scale: 1.92 gives 5.76, truncated to 5.
                lineMap.Width = (int)(3 * ModMain.chartextscale);
                // The map line takes the full list again each time, so it always matches the
                // collection.
                lineMap.Points = loc_collection;
                numMapLines++;
            }
            catch (Exception ex)
            {
                myerrdesc = ex.ToString() + " " + ex.Message;
            }
        }

        //********************************************************************
        // POINTS ROUTE - POINTS ROUTE - POINTS ROUTE - POINTS ROUTE - POINTS ROUTE
        //********************************************************************
        private void Route_getPoint(LatLng puntoMap)
        {
            // The new waypoint goes into the next free slot with unknown altitude;
            // PilotPointsCostructor increments numPoints afterwards.
            ModMain.geopoints[ModMain.numPoints] = new PointLocation(puntoMap.Latitude, puntoMap.Longitude, double.NaN);
            
            // The elevation request runs while numPoints still points at this slot, so the timer
            // later writes the altitude to the right waypoint.
            GetMarkerAltitude(ModMain.numPoints);
            // Disegna il waypoints
            PilotPointsCostructor(ModMain.geopoints[ModMain.numPoints]);
            // Marks that the waypoint route has changed.
            ModMain.ElevationsRoutOk = true;
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
            TxtMessage.Text = "";
        }

        private void GetMarkerAltitude(int numpin)
        {
            // Only one waypoint altitude request may run at a time; while markerAltitude is set,
            // other points keep a NaN altitude, and the timer clears the flag when a result or
            // failure arrives.
            if (!ModMain.markerAltitude)
            {
                ModMain.markerAltitude = true;
                ModMain.markerNumber = numpin;
                SingleElevation newEleva = new SingleElevation(); newEleva.GetElevation(ModMain.geopoints[numpin]);
            }
        }

        /// <summary>
        /// Adds one waypoint at index numPoints: its leg record, its numbered draggable marker and
        /// its vertex on the cyan line, then advances numPoints.
        /// </summary>
        private void PilotPointsCostructor(PointLocation PuntoMappa)
        {
            string kserie;
            string snippet = string.Empty;

            try
            {
                int nrPoint = ModMain.numPoints;
                LatLng point = new LatLng(PuntoMappa.Latitude, PuntoMappa.Longitude);

                // The marker label is the zero-based index padded with zeros: waypoint 7 shows
                // "07", waypoint 150 would show "150".
                if (ModMain.numPoints < 100) kserie = (nrPoint).ToString("00");
                else if (ModMain.numPoints < 1000) kserie = (nrPoint).ToString("000");
                else kserie = (nrPoint).ToString("0000");

                // The first waypoint has no previous point and so no leg; later ones measure from
                // the point before them.
                if (nrPoint == 0)
                { PilotInfo = PilotPointsSetInfo(0, null, PuntoMappa); }
                else
                { PilotInfo = PilotPointsSetInfo(nrPoint, ModMain.geopoints[nrPoint-1], PuntoMappa); }
                ModMain.PilotInfoList.ListInfo.Add(PilotInfo);

                // Markers are draggable because a drag start is the gesture that offers deletion;
                // the drag-end handler then snaps them back.
                puntoPin[ModMain.numPoints] = AnchorMap.AddMarker(new MarkerOptions().SetPosition(point)
                .Anchor(0.5f, 0.5f)
                .SetTitle(kserie)
                .SetSnippet(snippet)
                .SetIcon(BitmapDescriptorFactory.FromBitmap(DrawTextToIcon(kserie, Resource.Drawable.Balloon, Android.Graphics.Color.Red, 23)))
                .Visible(true)
                .Flat(true)
                .Draggable(true));
                puntoPin[ModMain.numPoints].SetInfoWindowAnchor(0.5f, 0.5f);
                puntoPin[ModMain.numPoints].HideInfoWindow();
                // Info windows start closed; marker clicks open and close them.
                show_Pin[ModMain.numPoints] = false;
                // The tag stores index plus one, so every waypoint tag is at least 1, which the
                // drag and click handlers subtract again.
                puntoPin[ModMain.numPoints].Tag = new MyJavaConvert<int>(ModMain.numPoints + 1);

                // The first waypoint creates the cyan line; later ones append to the existing
                // line.
                if (ModMain.numPoints == 0)
                {
                    LinePilot = null;
                    DrawLineRoute(ref pilotCollection, ref LinePilot, ref AnchorMap, point, Android.Graphics.Color.Cyan);
                }
                else
                {
                    pilotCollection.Add(point);
                    LinePilot.Points = pilotCollection;
                }
                // Incremented last, so everything above addresses the slot of the point being
                // added.
                ModMain.numPoints++;
            }
            catch (Exception ex)
            { string errorR = ex.Message; }
        }

        // set marker informations
        private RoutePointInfo PilotPointsSetInfo(int pntind, PointLocation point1, PointLocation point2)
        {
            // Builds a leg record and also leaves it in the PilotInfo field; point1 is the
            // previous point and may be null only for index 0.
            PilotInfo = new RoutePointInfo();
            PilotInfo.Indexname = pntind;
            PilotInfo.MapsPoint = point2;

            if (pntind > 0)
            {
                // The leg distance adds to the running total, so each record carries its own leg
                // and the route total so far.
                PilotInfo.Pdistance = Geo3D.GeoDistance(point1, point2);
                totalRoute = totalRoute + PilotInfo.Pdistance;
                PilotInfo.Tdistance = totalRoute;
                // The bearing from GeoAzimut is in radians; negative values are moved into 0 to
                // 2π, e.g. −π/2 becomes 3π/2 (270°).
                PilotInfo.Route_dir = Geo3D.GeoAzimut(point1, point2);
                if (PilotInfo.Route_dir < 0) { PilotInfo.Route_dir = PilotInfo.Route_dir + (Math.PI * 2); }
                // The inverse bearing is the opposite direction: 3π/2 (270°) gives π/2 (90°), and
                // π/4 (45°) gives 5π/4 (225°).
                if (PilotInfo.Route_dir >= Math.PI)
                { PilotInfo.Route_inv = PilotInfo.Route_dir - Math.PI; }
                else
                { PilotInfo.Route_inv = PilotInfo.Route_dir + Math.PI; }
            }
            return PilotInfo;
        }

        /// <summary>
        /// Builds the multi-line info window text for one waypoint from its leg record, padding
        /// with spaces so the values line up in columns.
        /// </summary>
        private void PilotPointsSnippet(int pntind, PointLocation point, ref string content)
        {
            int padLen;
            string latLongstr;

            // Finds the record by index; if none matches, PilotInfo keeps whatever record it held
            // before.
            foreach (RoutePointInfo element in ModMain.PilotInfoList.ListInfo)
            {
                if (element.Indexname == pntind)
                {
                    PilotInfo = element;
                    break;
                }
            }

            // The degree-minute-second format ("s") needs wider columns than decimal degrees.
            padLen = 13;
            if (ModMain.MInitDegree == "s") { padLen = 17; }

            // Each value is right-aligned by adding spaces up to a fixed width: a 7-character
            // latitude in 10 columns gets 3 leading spaces.
            latLongstr = "C: " + ModUtil.SpaceString(10 - ModUtil.DegreeConvert(PilotInfo.MapsPoint.Latitude, "0.00000").Length) + ModUtil.DegreeConvert(PilotInfo.MapsPoint.Latitude, "0.00000") + "\n" +
                       ModUtil.SpaceString(padLen - ModUtil.DegreeConvert(PilotInfo.MapsPoint.Longitude, "0.00000").Length) + ModUtil.DegreeConvert(PilotInfo.MapsPoint.Longitude, "0.00000");

            // The altitude line appears only once the elevation of this point is known.
            if (!double.IsNaN(point.Altitude))
            {
                latLongstr = latLongstr + "\n" + ModUtil.SpaceString(padLen - ModUtil.DegreeConvert(PilotInfo.MapsPoint.Altitude, "0").Length - 1) + ModUtil.Unit_Convert(PilotInfo.MapsPoint.Altitude, "0") + " " + ModMain.MinitUnit;
            }
            // The first waypoint shows only its position; the others add leg length (D), total
            // (T), bearing (R) and inverse bearing (I), converted from radians to degrees.
            if (pntind == 0) content = latLongstr;
            else
                content = latLongstr + "\n" + 
                        "D: " + ModUtil.SpaceString(8 - ModUtil.Unit_Convert(PilotInfo.Pdistance, "0.00").Length) + ModUtil.Unit_Convert(PilotInfo.Pdistance, "0.00") + " " + ModMain.MinitUnit + "\n" + 
                        "T: " + ModUtil.SpaceString(8 - ModUtil.Unit_Convert(PilotInfo.Tdistance, "0.00").Length) + ModUtil.Unit_Convert(PilotInfo.Tdistance, "0.00") + " " + ModMain.MinitUnit + "\n" + 
                        "R: " + ModUtil.SpaceString(9 - ModUtil.DegreeConvert(Geo3D.Rad2deg(PilotInfo.Route_dir), "0.00").Length) + ModUtil.DegreeConvert(Geo3D.Rad2deg(PilotInfo.Route_dir),"0.00") + ModMain.MInitDegree + "\n" +
                        "I: " + ModUtil.SpaceString(9 - ModUtil.DegreeConvert(Geo3D.Rad2deg(PilotInfo.Route_inv), "0.00").Length) + ModUtil.DegreeConvert(Geo3D.Rad2deg(PilotInfo.Route_inv), "0.00") + ModMain.MInitDegree;
            
        }

        /// <summary>
        /// Rebuilds the whole waypoint route from scratch, optionally leaving out one index, so
        /// legs, totals, labels and tags are recomputed: deleting index 1 of four points keeps 0, 2
        /// and 3 and redraws them labelled 00, 01 and 02.
        /// </summary>
        private void PilotPointsUpdate(bool cancel, int indice)
        {
            try
            {
                // Marks that the route changed.
                ModMain.ElevationsRoutOk = true;
                // Temporary copy of the points to keep; copies are taken before the markers and
                // slots are cleared.
                PointLocation[] SavePoints = new PointLocation[ModMain.numPoints + 1];
                // Delete lines 
                LinePilot.Remove();
                // With the line and info list gone, PilotPointsCostructor rebuilds them from its
                // first point.
                LinePilot = null;
                pilotCollection = new List<LatLng>();
                ModMain.PilotInfoList = new RouteListInfo();
                totalRoute = 0;
                newNumPoint = 0;

                for (int c = 0; c < ModMain.numPoints; c++)
                {
                    // Every point is copied except the one being deleted, and only when cancel is
                    // true.
                    if ((!cancel) || (c != indice))
                    {
                        SavePoints[newNumPoint] = new PointLocation(ModMain.geopoints[c].Latitude, ModMain.geopoints[c].Longitude, ModMain.geopoints[c].Altitude);
                        newNumPoint++;
                    }
                    // All old markers go, including the deleted one, since every kept point gets a
                    // new marker.
                    puntoPin[c].Remove();
                    puntoPin[c] = null;
                    ModMain.geopoints[c] = null;
                }

                // numPoints restarts at 0 because each PilotPointsCostructor call increments it
                // again.
                ModMain.numPoints = 0;
                for (int c = 0; c < newNumPoint; c++)
                {
                    ModMain.geopoints[c] = new PointLocation(SavePoints[c].Latitude, SavePoints[c].Longitude, SavePoints[c].Altitude);
                    PilotPointsCostructor(SavePoints[c]);
                }
            }
            catch (Exception ex)
            { string errorR = ex.Message; }
            // A changed route no longer matches the saved route it may have been loaded from, so
            // the loaded name and note are cleared.
            ModMain.loadMemory = false;
            ModMain.VirtRouteName = string.Empty;
            ModMain.VirtRouteNote = string.Empty;
        }

        // Cancel points Route
        private void Cancel_RoutePoints()
        {
            // Removes everything that belongs to the session rather than the waypoint route:
            // start, boat and anchor markers, the track line and any sonar pins.
            if (StartsPin != null) { StartsPin.Remove(); StartsPin = null; }
            if (PositionPin != null) { PositionPin.Remove(); PositionPin = null; }
            if (AnchorPin != null) { AnchorPin.Remove(); AnchorPin = null; }
            if (LineRoute != null) { LineRoute.Remove(); LineRoute = null; routeCollection = null; }
            if (sonarPinsSet)
            {
                // delete pins 
                for (int i = 0; i < ModMain.numMaxSonar; i++)
                {
                    if (sonarPin[i] != null)
                    {
                        sonarPin[i].Remove();
                        sonarPin[i] = null;
                    }
                }
                sonarPinsSet = false;
            }
        }

        // Cancel points Virtual Route
        private void Cancel_PilotPoints()
        {
            // Removes all waypoint markers, the cyan line and the leg list; callers re-run
            // Initialize_PilotPoints afterwards because the list is left null here.
            if (ModMain.numPoints > 0)
            {
                // Delete pins 
                for (int ip = 0; ip < ModMain.numPoints; ip++)
                {
                    puntoPin[ip].Remove();
                    puntoPin[ip] = null;
                    ModMain.geopoints[ip] = null;
                }
                LinePilot.Remove();
                LinePilot = null;
                pilotCollection = null;
                PilotInfo = null;
                ModMain.PilotInfoList = null;
            }
            // The altimeter line is cleared along with the waypoints.
            if (LineAltim != null)
            {
                LineAltim.Remove();
                LineAltim = null;
                altimCollection = null;
            }

        }

        // text for point
        private void SetTextMessagePoint(PointLocation punto, bool withDepth, string provider = null)
        {
            // Writes the position into the status line and, when an altitude is known and wanted,
            // a second line with height or depth, the unit's first letter and the provider text.
            int maxstr = 0;

            maxstr = Resources.GetString(Resource.String.TxtLatitude).Length;
            if (!double.IsNaN(punto.Altitude) & withDepth)     // D E P T H                                                 
            {
                if (punto.Altitude > 0)
                {
                    maxstr = Math.Max(maxstr, Resources.GetString(Resource.String.TxAltimtr).Length );
                }
                else
                {
                    maxstr = Math.Max(maxstr, Resources.GetString(Resource.String.TxDepth).Length);
                }
            }
            // The label width used for padding is the longer of the latitude and depth labels.
            maxstr = Math.Max(Resources.GetString(Resource.String.TxtLatitude).Length, Resources.GetString(Resource.String.TxDepth).Length);
            TxtMessage.Text = ModUtil.GetStringWithLen(Resources.GetString(Resource.String.TxtLatitude), maxstr);
            TxtMessage.Text += ": " + ModUtil.DegreeConvert(punto.Latitude, "0.00000");

            TxtMessage.Text += " | " + ModUtil.DegreeConvert(punto.Longitude, "0.00000");

            // Positive values are labelled as height and negative ones as depth.
            if (!double.IsNaN(punto.Altitude) & withDepth)     // D E P T H                                          
            {
                if (punto.Altitude > 0)
                {
                    TxtMessage.Text += " \n" + ModUtil.GetStringWithLen(Resources.GetString(Resource.String.TxAltimtr), maxstr);
                }
                else if (punto.Altitude < 0)
                {
                    TxtMessage.Text += " \n" + ModUtil.GetStringWithLen(Resources.GetString(Resource.String.TxDepth), maxstr);
                }
                TxtMessage.Text += ": " + ModUtil.Unit_Convert(punto.Altitude, "0.0");
                // Only the first letter of the configured unit name is shown.
                TxtMessage.Text += ModMain.MinitUnit.Substring(0, 1);
                TxtMessage.Text += " " + provider;
            }
        }

        //*****************************************************
        //               DRAW ROUTE
        //*****************************************************
        private void DrawRoute()
        {
            // The track array holds 6000 points; once 5999 are recorded, the line stops growing
            // and an error is shown.
            if (ModMain.numPointn >= 5999)
            {
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                TxtMessage.Text = Resources.GetString(Resource.String.errNumAltim);
            }
            else
            {
                // The newest fix becomes a vertex and the line is redrawn from the full list.
                routeCollection.Add(BoatLanLng);

                LineRoute.Points = routeCollection;

                // Flags a new track point for other screens that read this flag.
                ModMain.PhonePointChanged = true;
                // While the data screen is open, a message with What = 1 is sent through a new
                // DataActivity.MyHandler.
                if (ModMain.dataViews)
                {
                    Android.OS.Message msg = new Android.OS.Message();
                    msg.What = 1;
                    DataActivity.MyHandler handler = new DataActivity.MyHandler();
                    handler.SendMessage(msg);
                }
            }
        }

        private void LoadVirtRouteFromMemory()        
        {
            // Rebuilds the waypoint route from a saved route, then centres the map on its first
            // point.
            if((ModMain.VirtDataRoute != null) && ModMain.VirtDataRoute.Nr_points > 0 )
            {
                // The boat position is only the starting value; it is replaced by the first saved
                // point.
                LatLng PuntoTarget = BoatLanLng;
                ModMain.numPoints = 0;
                // Each point is placed at slot numPoints before PilotPointsCostructor advances
                // numPoints, so the loop relies on that increment to move along.
                foreach (RoutePointInfo element in ModMain.VirtDataRoute.PointList.ListInfo)
                {
                    ModMain.geopoints[ModMain.numPoints] = element.MapsPoint;    // virtual route points
                    if (ModMain.numPoints == 0) { PuntoTarget = new LatLng(element.MapsPoint.Latitude, element.MapsPoint.Longitude); }
                    PilotPointsCostructor(element.MapsPoint);
                }
                CameraPosition.Builder builder = CameraPosition.InvokeBuilder();
                builder.Target(PuntoTarget);          // Punta alla posizione boatPilot
                builder.Bearing(0);                   // Direzione da Nord in gradi
                builder.Tilt(0);                      // Inclinazione
                builder.Zoom(mapZoomVal);             // zoom
                CameraPosition cameraPosition = builder.Build();
                // The camera moves north-up and flat to the route's first point at the current
                // zoom.
                AnchorMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition));
            }
        }

        //*******************************************************
        // add a text at the bottom of the circle
        private Bitmap DrawTextToIcon(string mText, int imageId, Android.Graphics.Color colore, float textsize)
        {
            // Draws text centred on a copy of a drawable; returns null if anything fails.
            try
            {
                // Resource bitmaps are copied with the mutable flag set so a Canvas can draw on
                // them; a missing config falls back to ARGB_8888.
                Bitmap iImage = BitmapFactory.DecodeResource(Resources,imageId);
                Bitmap.Config bitmapConfig = iImage.GetConfig();
                if (bitmapConfig == null) { bitmapConfig = Bitmap.Config.Argb8888; }
                iImage = iImage.Copy(bitmapConfig, true);
                Canvas canvas = new Canvas(iImage);   
                // Text size and bold style follow the screen scale: size 23 on scale 1.92 gives
                // about 44 pixels.
                Paint paint = new Paint { Color = colore, TextSize = ( textsize * ModMain.chartextscale) , FakeBoldText = true }; 
                Rect bounds = new Rect();
                paint.GetTextBounds(mText, 0, mText.Length, bounds);
                paint.SetTypeface(Android.Graphics.Typeface.Create("Droid Sans Mono", Android.Graphics.TypefaceStyle.Normal));
                // Centres the measured text: on a 64 × 64 icon with text 30 wide and 14 high, x =
                // 17 and the baseline y = 39.
                int x = (iImage.Width - bounds.Width()) / 2;
                int y = (iImage.Height + bounds.Height()) / 2;
                canvas.DrawText(mText, x, y, paint);
                return iImage;
            }
            catch (Exception e) { string errmsg = e.Message; return null; }
        }

        //*******************************************************
        //            Fragment class
        //*******************************************************
        private void StartMapFragment()
        {
            // Adds the map fragment once and asks for the map asynchronously; OnMapReady completes
            // the setup.
            int typemap = GoogleMap.MapTypeNormal;
            try 
            {
                // An existing fragment tagged "map" is reused, so the map is not added twice; in
                // that case no new map request is made.
                _mapFragment = (SupportMapFragment)SupportFragmentManager.FindFragmentByTag("map");
                if (_mapFragment == null)
                {
                    // The layer cycle starts at 1, the normal map type requested in the options.
                    typeOfLayer = 1; 
                    GoogleMapOptions mapOptions = new GoogleMapOptions()
                       .InvokeRotateGesturesEnabled(true) 
                       .InvokeScrollGesturesEnabled(true)
                       .InvokeCompassEnabled(true)
                       .InvokeAmbientEnabled(true)
                       .InvokeMapType(typemap)
                       .InvokeZoomControlsEnabled(true)
                       .InvokeCompassEnabled(true);

                    _mapFragment = SupportMapFragment.NewInstance(mapOptions);
                    Android.Support.V4.App.FragmentTransaction fragTx = SupportFragmentManager.BeginTransaction();
                    fragTx.Add(Resource.Id.map, _mapFragment, "map");
                    // Commits at once so the fragment is attached before GetMapAsync; allowing
                    // state loss avoids an exception if the activity state was already saved.
                    fragTx.CommitNowAllowingStateLoss();
                    _mapFragment.GetMapAsync(this);
                }
                
            }
            catch (Exception ex)
            {
                // Failures appear in red in the status line.
                string errmsg = ex.Message;
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                TxtMessage.Text = Resources.GetString(Resource.String.MSGalert) + ": " + errmsg;
            }
        }

        public async void OnMapReady(GoogleMap googleMap)
        {
            // Clears leftover map objects, records that the map exists, and only then requests
            // location updates, because every location handler draws on this map.
            AnchorMap = googleMap;
            AnchorMap.Clear();
            mapResolved = true;
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
            TxtMessage.Text = Resources.GetString(Resource.String.txtGeopStart);
            await StartLocationUpdate();
        }

        private void AnchorMap_MapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            // Map taps matter only in the route editor: in add mode they append a waypoint, and in
            // move mode they move the waypoint selected by a marker click.
            if (ModMain.VirtRoutBtnON)
            {
                if (pntsOnMap || (pin_MoveOn && pin_Select))
                {
                    LatLng PuntoMap = e.Point;
                    if (pin_MoveOn)       // MODIFICA COORDINATE PUNTI
                    {
                        // Each move needs a new selection.
                        pin_Select = false;
                        // salva altitudine
                        ModMain.ElevationPosition = ModMain.geopoints[indicePin].Altitude;
                        // The old altitude is kept in ElevationPosition, because the timer writes
                        // that value back to the point even when the new elevation request fails.
                        ModMain.geopoints[indicePin].Latitude = e.Point.Latitude;
                        ModMain.geopoints[indicePin].Longitude = e.Point.Longitude;
                        ModMain.geopoints[indicePin].Altitude = double.NaN;
                        // A new altitude is requested only when no other waypoint request is
                        // running; otherwise this point keeps NaN.
                        GetMarkerAltitude(indicePin);
                    }
                    else
                    {
                        // 100 is the size of the waypoint arrays, so a further point would
                        // overflow them.
                        if (ModMain.numPoints == 100)
                        {
                            TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                            TxtMessage.Text = Resources.GetString(Resource.String.MSGalert) + ", " + Resources.GetString(Resource.String.TxtQuantity) + " > 10";
                            return;
                        }
                        else
                        {
                            // Adds the tapped point as a new waypoint.
                            Route_getPoint(PuntoMap);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A drag on a waypoint is used as a delete gesture: the first drag start asks whether to
        /// delete it and the drag-end handler moves it back.
        /// </summary>
        private void AnchorMap_MarkerDragStart(object sender, GoogleMap.MarkerDragStartEventArgs e)
        {
            try
            {
                if (!holding_yet)
                {
                    PinDragged = e.Marker;
                    PinPosition = PinDragged.Position;
                    // Waypoint tags hold index plus one; a tag of 0 or less stops here with no
                    // prompt.
                    indicePin = ((MyJavaConvert<int>)PinDragged.Tag).Value;
                    if (indicePin <= 0) return;
                    holding_yet = true;
                    PinCancelled = false;

                    // Converted to a zero-based index, which matches the marker's label in the
                    // prompt.
                    indicePin--;
                    // Yes sets PinCancelled and rebuilds the route without this point; No leaves
                    // the point where it was.
                    new AlertDialog.Builder(this)
                        .SetPositiveButton(Resources.GetString(Resource.String.TxtYesAns), (msgsender, args) => { PinCancelled = true; PilotPointsUpdate(true, indicePin); })
                        .SetNegativeButton(Resources.GetString(Resource.String.TxtNoAns), (msgsender, args) => { })
                        .SetMessage(Resources.GetString(Resource.String.AskDelPoint) + " " + (indicePin).ToString("00") + "?")
                        .SetTitle(Resources.GetString(Resource.String.AppName))
                        .Show();
                }else { holding_yet = false; }

            }
            catch (Exception ex)
            {
                string errormsg = ex.Message;
            }
        }

        /// <summary>
        /// Markers are never moved by dragging: each kind is put back at its stored position.
        /// </summary>
        private void AnchorMap_MarkerDragEnd(object sender, GoogleMap.MarkerDragEndEventArgs e)
        {
            try
            {
                // After a confirmed delete the dragged marker was already removed by the rebuild,
                // so only the flag is cleared.
                if (PinCancelled) { PinCancelled = false; return; }
                
                if (e.Marker.Title == "Boat") { PinDragged.Position = BoatLanLng; return; }

                if (e.Marker.Title == "Start") { PinDragged.Position = new LatLng(ModMain.geoPoint0.Latitude, ModMain.geoPoint0.Longitude); return; }

                if (e.Marker.Title == "Anchor") { PinDragged.Position = new LatLng(anchorLoc.Latitude, anchorLoc.Longitude); return; }

                // Sonar tags hold the zero-based index into ElevationPointG.
                if (e.Marker.Title == "Sonar") {
                    indicePin = ((MyJavaConvert<int>)e.Marker.Tag).Value; 
                    PinDragged.Position = new LatLng(ModMain.ElevationPointG[indicePin].Latitude, ModMain.ElevationPointG[indicePin].Longitude); 
                    return; }

                // For waypoints the stored coordinate in geopoints, at tag minus one, is restored.
                indicePin = ((MyJavaConvert<int>)e.Marker.Tag).Value;
                if (indicePin <= 0) return;
                
                indicePin--;
                PinDragged.Position = new LatLng(ModMain.geopoints[indicePin].Latitude, ModMain.geopoints[indicePin].Longitude);

            }
            catch (Exception ex)
            { string errormsg = ex.Message; }
        }
        
        /// <summary>
        /// Clicks on the boat, start, anchor and sonar markers are ignored; waypoint clicks either
        /// select the marker in move mode or toggle its info window.
        /// </summary>
        private void AnchorMap_MarkerClick(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            try
            {
                if (e.Marker.Title == "Start" || e.Marker.Title == "Boat" || e.Marker.Title == "Anchor" || e.Marker.Title == "Sonar") return;
                int pinIndex;
                // Waypoint tags are index plus one, so one is subtracted.
                pinIndex = ((MyJavaConvert<int>)e.Marker.Tag).Value - 1;

                if ((pin_MoveOn))        // Select marker
                {
                    indicePin = pinIndex;
                    pin_Select = true;
                }
                else
                {
                    if (show_Pin[pinIndex])
                    {
                        puntoPin[pinIndex].HideInfoWindow();
                        show_Pin[pinIndex] = false;
                    }
                    else
                    {
                        string snippet = string.Empty;
                        // The snippet is rebuilt on every opening, so it reflects the latest
                        // altitude and leg values.
                        PilotPointsSnippet(pinIndex, ModMain.geopoints[pinIndex], ref snippet);
                        puntoPin[pinIndex].Snippet = snippet;
                        puntoPin[pinIndex].ShowInfoWindow();
                        show_Pin[pinIndex] = true;
                    }
                }

            }
            catch (Exception ex)
            { string errormag = ex.Message; }
        }

        private void AnchorMap_CameraChange(object sender, GoogleMap.CameraChangeEventArgs e)
        {
            if (ModMain.MinitNorth) AnchorMap.CameraPosition.Bearing = 0;
            // Keeping the user's zoom means the next automatic camera move does not reset it.
            mapZoomVal = AnchorMap.CameraPosition.Zoom;
            // Once declination is known, the compass rose turns against the map bearing and the
            // needle shows magnetic north: bearing 90° and declination 3° give −90° and −87°.
            if (northCompassOn)
            {
                precHeading = actlHeading;
                actlHeading = AnchorMap.CameraPosition.Bearing;
                precMagnetc = actlMagnetc;
                actlMagnetc = (float)ModUtil.Rad2deg(ModMain.magnDecl);
                if ((precHeading != actlHeading) || (precMagnetc != actlMagnetc))
                {
                    CompassMain.Rotation = -actlHeading;
                    NorthLancet.Rotation = actlMagnetc - actlHeading;
                }
            }
        }

        // ********************************************************************
        //                       LOCATIONS EVENTS
        //*********************************************************************

        private void StartLocationServices()
        {
            // High-accuracy updates every 3 seconds, at most one per second, and only after at
            // least 0.5 metres of movement.
            locationRequest = new LocationRequest()
                .SetPriority(LocationRequest.PriorityHighAccuracy)
                .SetSmallestDisplacement(0.5f)
                .SetInterval(TRE_SECONDI)               //(3000)
                .SetFastestInterval(ONE_SECONDS);       //(1000)

            // The callback receives this activity so it can reach the public Handle methods below.
            locationCallback = new FusedLocationProviderCallback(this);
            fusedLocationProviderClient = LocationServices.GetFusedLocationProviderClient(this);
        }

        private async Task StartLocationUpdate()
        {
            // Requests updates with the prepared request and callback; StartLocationServices must
            // have run first.
            await fusedLocationProviderClient.RequestLocationUpdatesAsync(locationRequest, locationCallback, null);
        }

        private async void StopLocationUpdate()
        {
            // Updates are removed only if a fix or provider event has arrived; as an async void
            // method, callers don't wait for it.
            if (GPStarted)
                await fusedLocationProviderClient.RemoveLocationUpdatesAsync(locationCallback);
        }

        public void HandleProviderDisabled()
        {
            // Clears the GPS flag so the anchor cannot be set, and shows the error.
            GPStarted = false;
            BarWorking.Indeterminate = false;
            BarWorking.Visibility = ViewStates.Invisible;
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
            TxtMessage.Text = Resources.GetString(Resource.String.errNoGPS1);
        }

        public void HandleProviderEnabled()
        {
            GPStarted = true;
            BarWorking.Indeterminate = false;
            BarWorking.Visibility = ViewStates.Invisible;
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
            TxtMessage.Text = Resources.GetString(Resource.String.GpsReady);
        }

        private void ShowGPSDisabledAlertToUser()
        {
            try
            {
                // Yes opens the system location settings; No sets GPSdisabled so the Start button
                // and a later location-disabled event show this dialog again.
                new AlertDialog.Builder(this)
                .SetPositiveButton(Resources.GetString(Resource.String.TxtYesAns),
                    (msgsender, args) => { Intent callGPSSettingIntent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings); StartActivity(callGPSSettingIntent); })
                .SetNegativeButton(Resources.GetString(Resource.String.TxtNoAns),
                    (msgsender, args) => { ModMain.GPSdisabled = true; })
                .SetMessage(Resources.GetString(Resource.String.AskGPS))
                .SetTitle(Resources.GetString(Resource.String.AppName))
                .Show();
                // Show returns at once, so the flag is cleared here and only a No press sets it
                // again.
                ModMain.GPSdisabled = false;
            }
            catch (Exception ex) { string errmsg = ex.Message; }
        }

        /// <summary>
        /// Location became unavailable: updates stop, the Start button returns for a retry, and the
        /// settings dialog is offered again only if the user declined it before.
        /// </summary>
        public void HandleLocationDisable()
        {
            StopLocationUpdate();
            GPStarted = false;
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
            TxtMessage.Text = Resources.GetString(Resource.String.errNoGPS1);
            BtnStarts.Visibility = ViewStates.Visible;
            BarWorking.Indeterminate = false;
            BarWorking.Visibility = ViewStates.Gone;
            if (ModMain.GPSdisabled) { ShowGPSDisabledAlertToUser(); }
        }

        public void HandleLocationResult(Android.Locations.Location location)
        {
            // Fields are filled on the callback's thread; all map and view work is then posted to
            // the UI thread.
            GPStarted = true;
            myPhonLoc = location;
            myLatitude = myPhonLoc.Latitude;
            myLongitud = myPhonLoc.Longitude;
            BoatLanLng = new LatLng(myLatitude, myLongitud);
            RunOnUiThread(() =>   
            {
                LocChanged_DataAndMap();
                // The first fix after start or restart builds the session; every later fix updates
                // distances and markers.
                if (locationAndMapSet == false)
                {
                    LocChanged_DataCostructor();
                    locationAndMapSet = true;
                }
                else { LocChanged_DataPosition(); }
            });
        }

        private void LocChanged_DataAndMap()
        {
            // Altitude is unknown at each fix; depth is filled in later from an elevation request.
            myAltitude = double.NaN;

            myBoatLoc = new PointLocation(myLatitude, myLongitud, myAltitude);

            SetTextMessagePoint(myBoatLoc, false, null);

            // The camera moves only outside the route editor, except on the first fix; after that
            // it follows only the centring and north-up settings.
            if (!ModMain.VirtRoutBtnON || !(locationAndMapSet))
            {
                if (ModMain.MinitNorth || ModMain.MinitCentr || !(locationAndMapSet))
                {
                    // The builder starts from the current camera, so values not set below stay as
                    // the user left them.
                    CameraPosition.Builder builder = CameraPosition.InvokeBuilder(AnchorMap.CameraPosition);
                    if ((ModMain.MinitCentr) || !(locationAndMapSet))
                        builder.Target(BoatLanLng);          // Punta alla posizione boatPilot
                    if ((ModMain.MinitNorth) || !(locationAndMapSet))
                        builder.Bearing(0);                   // Direzione da Nord in gradi
                    builder.Tilt(0);              // Inclinazione
                    builder.Zoom(mapZoomVal);             // zoom
                    CameraPosition cameraPosition = builder.Build();
                    AnchorMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition));
                }
            }
        }

        private void LocChanged_DataCostructor()
        {
            // The first fix serves as start point, last track point and previous fix at once, so
            // all distances start from zero here.
            ModMain.geoPoint0 = myBoatLoc;
            ModMain.geoPoint1 = myBoatLoc;
            ModMain.geoPointP = myBoatLoc;
            ModMain.geoPSonar = BoatLanLng;
            ModMain.datestart = System.DateTime.Now;
            ModMain.datepoinp = System.DateTime.Now;
            ModMain.datepoin1 = System.DateTime.Now;
            ModMain.actDistance = 0; ModMain.ancDistance = 0; ModMain.curDistance = 0;
            ModMain.totDistance = 0; ModMain.precrout = 0; ModMain.actSpeed = 0;
            ModMain.avgSpeed = 0; ModMain.numPointn = 0;
            ModMain.ElevationPosition = myAltitude;

            // Sets Geo3D.Ragmed from the first position.
            Geo3D.Ragmed = Geo3D.RagmedGPS(BoatLanLng);
            if (ModMain.MinitSaveRoute)
            {
                // The first track point is stored at index 0; later ones are stored from index 1
                // upward.
                ModMain.geopointn[0] = myBoatLoc;
            }

            //-- MAGNETIC NORTH, IGRF --
            ModMain.magnDecl = double.NaN;

            // Declination is requested for this position; geoPNorth records where, so a new
            // request follows after a large move, and the timer picks up the result through
            // RequestOk.
            ModMain.geoPNorth = ModMain.geoPointP;
            ModMain.nordMagnetic = new NordMagnetico();
            ModMain.nordMagnetic.GetNorthMagnetic();

            // Map handlers are added once per session here and removed again in BoatStop.
            AnchorMap.MapClick += AnchorMap_MapClick;
            AnchorMap.MarkerClick += AnchorMap_MarkerClick;
            AnchorMap.CameraChange += AnchorMap_CameraChange;
            AnchorMap.MarkerDragStart += AnchorMap_MarkerDragStart;
            AnchorMap.MarkerDragEnd += AnchorMap_MarkerDragEnd;
            // A custom info window adapter is set for the markers.
            AnchorMap.SetInfoWindowAdapter(new MyInfoWindowAdapter(this));

            // Enables the main buttons and the timer's data work.
            mainPage_menuEnabl = true;
            PinPhoneCostructor();
            PinStartCostructor();
            BarWorking.Indeterminate = false;
            BarWorking.Visibility = ViewStates.Invisible;
            // All buttons but Start were hidden, so this shows the first page.
            Change_Buttons();

            // The timer is created only on the first fix; its ticks deliver sonar, declination and
            // elevation results to the screen.
            timerMain = new System.Timers.Timer();
            timerMain.Enabled = true;
            timerMain.Interval = timerPeriod;
            timerMain.Elapsed += TimerMain_OnTimeEvent;
            timerMain.Start();

            // Asks for the depth or height at the first position; the timer shows it when it
            // arrives.
            SingleElevation newEleva = new SingleElevation(); newEleva.GetElevation(myBoatLoc);
        }

        /// <summary>
        /// Updates distances, speeds, track, declination and anchor watch for each fix after the
        /// first.
        /// </summary>
        private void LocChanged_DataPosition()
        {
           
            // Distance from the start point, measured in a straight line.
            diff_times = DateTime.Now - ModMain.datestart;
            difseconds = diff_times.TotalSeconds;
            mydistance = Geo3D.GeoDistance(ModMain.geoPoint0, myBoatLoc);
            ModMain.actDistance = mydistance;

            // Distanza percorsa
            mydistance = Geo3D.GeoDistance(ModMain.geoPointP, myBoatLoc);
            // The leg since the previous fix is added to the total; the average speed divides that
            // total by the seconds since start: 150 over 60 seconds gives 2.5 per second.
            ModMain.curDistance = mydistance; // Distanza corrente
            ModMain.totDistance = ModMain.totDistance + mydistance;  // Distanza cumulativa
            ModMain.avgSpeed = ModMain.totDistance / difseconds; // Velocità media

            diff_times = DateTime.Now - ModMain.datepoinp;
            difseconds = diff_times.TotalSeconds;
            // Current speed is the leg over the seconds since the previous fix: 3 over 1.5 seconds
            // gives 2 per second.
            ModMain.actSpeed = mydistance / difseconds;   // Velocità corrente
            
            // The time and position of the previous fix advance only after both speeds are
            // computed.
            ModMain.datepoinp = System.DateTime.Now;

            ModMain.geoPointP = myBoatLoc;

            // A track point needs a different position from the last track point and at least 5
            // seconds and 5 units from it: 6 s and 7 units add one; 10 s and 3 units don't, and
            // the next fix is measured from the same last point.
            if ((ModMain.geoPointP.Latitude != ModMain.geoPoint1.Latitude) |
                   (ModMain.geoPointP.Longitude != ModMain.geoPoint1.Longitude))
            {
                difseconds = (System.DateTime.Now - ModMain.datepoin1).TotalSeconds;
                mydistance = Geo3D.GeoDistance(ModMain.geoPointP, ModMain.geoPoint1);
                if ((difseconds >= (times_MLine)) && (mydistance >= metri_MLine))
                {
                    DrawRoute();
                    // With saving on, points are stored from index 1 up to 5999; the index grows
                    // before storing, and the timer later writes the elevation to the same slot.
                    if (ModMain.MinitSaveRoute && (ModMain.numPointn < 5999))  // Datapoing.Points
                    {
                        ModMain.numPointn++;
                        ModMain.geopointn[ModMain.numPointn] = ModMain.geoPointP;
                    }

                    //-------------------------------------------------------------
                    // get depth
                    //-------------------------------------------------------------
                    SingleElevation newEleva = new SingleElevation(); newEleva.GetElevation(ModMain.geoPointP);
                    //-------------------------------------------------------------

                    ModMain.truerout = Geo3D.GeoAzimut(ModMain.geoPoint1, ModMain.geoPointP);
                    // The new track point becomes the reference for the next one.
                    ModMain.geoPoint1 = ModMain.geoPointP;
                    ModMain.datepoin1 = System.DateTime.Now;
                    ModMain.precrout = ModMain.truerout;
                }
            }

            //-- MAGNETIC NORTH, IGRF --
            mydistance = Geo3D.GeoDistance(myBoatLoc, ModMain.geoPNorth);
            // recupera la costante delta magnetica ogni 10 miglia
            if (mydistance > 18520)
            {
                // The declination is fetched again once the boat is more than 18520 distance units
                // from the last request position, which is ten nautical miles when distances are
                // in metres.
                ModMain.geoPNorth = ModMain.geoPointP;
                ModMain.nordMagnetic = new NordMagnetico();
                ModMain.nordMagnetic.GetNorthMagnetic();
            }
            
            // The boat marker follows every fix.
            PositionPin.Position = BoatLanLng;

            // Anchor watch on each fix: 42 units from the anchor against a limit of 30 starts the
            // alarm; back within the limit, AlarmStop silences it and clears the status.
            if (ModMain.anchorStart)
            {
                mydistance = Geo3D.GeoDistance(myBoatLoc, anchorLoc);
                ModMain.ancDistance = mydistance;
                if (mydistance > ModMain.MinitDistance)
                { AlarmStart("uboat"); 
                    // The drift message is written after AlarmStart because AlarmStart clears the
                    // status line.
                    TxtMessage.Text = ModUtil.StringLoader("DataAnchor") +  " " + ModUtil.Unit_Convert(ModMain.ancDistance, "0") + ModMain.MinitUnit;
                }
                else { AlarmStop("uboat"); }
            }
        }

        //********************************************************************
        //           LOCATE SONAR - LOCATE SONAR - LOCATE SONAR - 
        //********************************************************************
        private void GetSonarPoints()
        {
            // Runs one depth scan over the current map view: resets the result arrays, measures
            // the view, lays out points as a grid or circle, requests their elevations and starts
            // the ring animation.
            int i = 0;
            ModMain.ElevationPointG = new PointLocation[ModMain.numMaxSonar];
            ModMain.ElevationElvnum = new double[ModMain.numMaxSonar];
            // Clearing ElevationsLoaded and ElevationsAltimt lets the timer show these results
            // when they arrive.
            ModMain.ElevationNrPoints = 0;
            ModMain.ElevationsLoaded = false;
            ModMain.ElevationsAltimt = false;

            for (i = 0; i < ModMain.numMaxSonar; i++)
            {
                ModMain.ElevationElvnum[i] = 0;
                ModMain.ElevationPointG[i] = null;
            }

            // Samples are laid out around the camera target, not the boat.
            centroM = new LatLng(AnchorMap.CameraPosition.Target.Latitude, AnchorMap.CameraPosition.Target.Longitude);
            latlnNE = AnchorMap.Projection.VisibleRegion.LatLngBounds.Northeast;
            latlnSW = AnchorMap.Projection.VisibleRegion.LatLngBounds.Southwest;
            // In portrait the radius reaches the east edge at mid latitude; in landscape it
            // reaches the north edge at mid longitude, which is the nearer edge in each case.
            if (ModMain.dimWidth <= ModMain.dimHeight)
            {
                latlngC = new LatLng(latlnSW.Latitude + (latlnNE.Latitude - latlnSW.Latitude)/2, latlnNE.Longitude);
            }
            else
            {
                latlngC = new LatLng(latlnNE.Latitude, latlnSW.Longitude + (latlnNE.Longitude - latlnSW.Longitude) / 2);
            }
            // The cast applies before the integer arithmetic: 1234.7 becomes 1234, then 1234 × 9 /
            // 10 = 1110.
            circleWitdh = (int)Geo3D.GeoDistance(centroM, latlngC) * 9 / 10;

            // Scans alternate: the first lays a grid, the next a circle, and so on.
            if (sonarReticol)
            {
                sonarReticol = false;
                i = GetsonarCirclePoints();
            }
            else
            {
                sonarReticol = true;
                i = GetsonarReticolPoints();
            }

            try
            {
                // i is the last index filled, not the count, and −1 after a failure; only a
                // positive value sends a request, and SetSonarPoints loops up to and including
                // this index.
                if (i > 0)
                {
                    ModMain.ElevationNrPoints = i;
                    // Requests elevations for the filled points; the results are expected in
                    // ModMain and are signalled to the timer through ElevationsLoaded or
                    // ElevationsLoadKo.
                    MultiElevations newMelev = new MultiElevations(); newMelev.GetPartOfElevations(ModMain.ElevationPointG, 0, ModMain.ElevationNrPoints);
                    // Data is saved after the sample counter has grown.
                    ModUtil.SaveData();
                    // The animated ring starts at once, before the depths arrive.
                    DrawSonar();
                }
            }
            catch (Exception ex)
            { string errormsg = ex.Message; }
        }

        // delete pins from sonar pins
        private void Cancel_SonarPins()
        {
            // Removes every sonar label marker and marks the pins as gone.
            if (sonarPinsSet)
            {
                // delete pins 
                for (int i = 0; i < ModMain.numMaxSonar; i++)
                {
                    if (sonarPin[i] != null)
                    {
                        sonarPin[i].Remove();
                        sonarPin[i] = null;
                    }
                }
                sonarPinsSet = false;
            }
        }

        /// <summary>
        /// Fills a centre point and three rings of eight points, 25 samples in all, each counted in
        /// MinitNumSonar; returns the last index, 24, or −1 on failure.
        /// </summary>
        private int GetsonarCirclePoints()
        {
            int j = 0;
            int i = 0;
            int indlist = -1;
            double angle = 0;
            double distance = 0;

            try
            {
                indlist = 0;
                ModMain.ElevationPointG[0] = new PointLocation(centroM.Latitude, centroM.Longitude, 0);
                ModMain.MinitNumSonar++;
                // Rings 1 to 3 lie at one, two and three thirds of the radius.
                for (i = 1; i < 4; i++)
                {
                    for (j = 0; j <= 7; j++)
                    {
                        // Eight directions 45° apart, starting at 0 radians.
                        angle = (Math.PI / 4) * j;
                        // Integer division: a radius of 1110 gives rings at 370, 740 and 1110.
                        distance = i * circleWitdh / 3;
                        indlist++;
                        ModMain.ElevationPointG[indlist] = Geo3D.GetPositionPointOnRoute(ModMain.ElevationPointG[0], angle, distance);
                        ModMain.MinitNumSonar++;
                    }
                }
                return indlist;
            }

            catch (Exception ex)
            {
                string errormsg = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Fills an evenly spaced grid over the visible area inside a 90% margin: 5 rows of 5
        /// points in portrait, 4 rows of 6 in landscape; returns the last index (24 or 23) or −1 on
        /// failure.
        /// </summary>
        private int GetsonarReticolPoints()
        {
            int j = 0;
            int i = 0;
            int indlist = 0;
            int indstart = 0;
            double height = 0;
            double lenupp = 0;

            try
            {
                latlnNW = new LatLng(latlnNE.Latitude, latlnSW.Longitude);
                int vercell = 6;
                int horcell = 5;
                // dimLat is the east–west width along the top edge and dimLon the north–south
                // height along the west edge, both reduced to 90%.
                double dimLat = Geo3D.GeoDistance(latlnNW, latlnNE) * 9 / 10;
                double dimLon = Geo3D.GeoDistance(latlnNW, latlnSW) * 9 / 10;
                double distfrsb = 0;
                double azimstfr = 0;

                // In landscape the first point sits a tenth of the width east and a twentieth of
                // the height north of the south-west corner; in portrait it is a twentieth of the
                // width east and a tenth of the height north. The distance and bearing below
                // express that offset.
                if (ModMain.dimHeight < ModMain.dimWidth)
                {
                    vercell = 5;
                    horcell = 6;
                    distfrsb = Math.Sqrt(Math.Pow(dimLat / 10, 2) + Math.Pow(dimLon / 20, 2));
                    azimstfr = Math.Atan( dimLat * 2 / dimLon);
                }
                else
                {
                    distfrsb = Math.Sqrt(Math.Pow(dimLat / 20, 2) + Math.Pow(dimLon / 10, 2));
                    azimstfr = Math.Atan( dimLat / (dimLon * 2));
                }

                PointLocation Point1 = new PointLocation(latlnSW.Latitude, latlnSW.Longitude, 0);
                // The first grid point is placed from the south-west corner; bearings count from
                // north, with 0 going north and π/2 going east.
                ModMain.ElevationPointG[0] = Geo3D.GetPositionPointOnRoute(Point1, azimstfr, distfrsb);
                ModMain.MinitNumSonar++;

                // Each row fills points eastward from its first point at width / (columns − 1)
                // spacing, then, except after the last row, starts the next row at the next height
                // step north of point 0.
                for (i = 1; i < vercell; i++)
                {
                    for (j = 1; j < horcell; j++)
                    {
                        lenupp = (dimLat / (horcell-1)) * j;
                        indlist++;
                        // Points are measured from the row's first point, stored in indstart.
                        ModMain.ElevationPointG[indlist] = Geo3D.GetPositionPointOnRoute(ModMain.ElevationPointG[indstart], Math.PI / 2, lenupp);
                        ModMain.MinitNumSonar++;
                    }

                    if (i < (vercell - 1))
                    {
                        // Row starts climb in steps of height / (rows − 1): with rows = 6 they sit
                        // at 1/5 to 4/5 of the height.
                        height = ((dimLon / (vercell-1)) * i);
                        indlist++;
                        ModMain.ElevationPointG[indlist] = Geo3D.GetPositionPointOnRoute(ModMain.ElevationPointG[0], 0, height);
                        ModMain.MinitNumSonar++;
                        indstart = indlist;
                    }
                }
                return indlist;
            }

            catch (Exception ex)
            {
                string errormsg = ex.Message;
                return -1;
            }

        }

        private void DrawSonar()
        {
            try
            {
                // An orange ring at the map centre grows from 20 to the scan radius in 2 seconds
                // with linear timing and is removed at the end; each scan's lambdas hold their own
                // circle, so overlapping scans don't interfere.
                sonarradius = 20;
                sonaroptions = new CircleOptions().InvokeCenter(centroM)
                    .InvokeRadius(sonarradius)
                    .Visible(true)
                    .InvokeFillColor(Android.Graphics.Color.Argb(34, 209, 72, 54))
                    .InvokeStrokeColor(Android.Graphics.Color.Orange)
                    .InvokeStrokeWidth(2);
                Circle sonarCircle = AnchorMap.AddCircle(sonaroptions);
                ValueAnimator va = new ValueAnimator();
                va.RepeatCount = 0;
                va.SetIntValues(20, circleWitdh);
                va.SetDuration(2000);
                va.SetEvaluator(new IntEvaluator());
                va.SetInterpolator(new Android.Views.Animations.LinearInterpolator());
                // each search's animation grows and removes its own circle
                va.Update += (s, e) => ValueAnimator_Update(sonarCircle, e);
                // At the end of the animation the circle is removed from the map.
                va.AnimationEnd += (s, e) => ValueAnimator_AnimationEnd(sonarCircle, e);
                va.Start();
            }
            catch (Exception ex)
            { string errmsg = ex.Message; }
        }
        /// <summary>
        /// Removes the animated ring once it reaches full size.
        /// </summary>
        void ValueAnimator_AnimationEnd(Circle sonarCircle, EventArgs e)
        {
            // Remove circle
            sonarCircle.Remove();
        }

        /// <summary>
        /// Sets the ring's radius to the animator's current value on each frame.
        /// </summary>
        void ValueAnimator_Update(Circle sonarCircle, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            // Get the new radius
            double currentRadius = (double)e.Animation.AnimatedValue;
            // update circle's radius
            sonarCircle.Radius = currentRadius;
        }

        /// <summary>
        /// Replaces the sonar pins with one depth label for each filled sample from 0 through
        /// ElevationNrPoints inclusive; empty slots are skipped.
        /// </summary>
        private void SetSonarPoints()
        {
            try
            {
                // remove Previously pins
                Cancel_SonarPins();
                // Marked as set before the markers are made, so a later cancel removes them even
                // if creating one fails.
                sonarPinsSet = true;
                sonarPinsNum = ModMain.ElevationNrPoints;
                sonarPin = new Marker[ModMain.numMaxSonar];

                for (int i = 0; i <= sonarPinsNum; i++)
                {
                    if (ModMain.ElevationPointG[i] != null) AddsonarPin(i);
                }
            }

            catch (Exception ex)
            {
                string errmsg = ex.Message;
            }
        }

        private void AddsonarPin(int i)
        {
            double depth = 0;
            // When the configured unit matches the first letter of the UnitM2 string, the stored
            // altitude is converted with UnitUnConvert; otherwise it is shown as stored, with one
            // decimal.
            if (ModMain.MinitUnit == ModUtil.StringLoader("UnitM2").Substring(0, 1))
            { depth = ModUtil.UnitUnConvert(ModMain.ElevationPointG[i].Altitude); }
            else { depth = ModMain.ElevationPointG[i].Altitude; }

            Android.Graphics.Color colore = Android.Graphics.Color.Black;
            
            // Labels are red on the satellite and hybrid layers (2 and 3) and black on the others.
            if ((typeOfLayer == 2) || (typeOfLayer == 3)) colore = Android.Graphics.Color.Red;
            LatLng PuntoMappa = new LatLng(ModMain.ElevationPointG[i].Latitude, ModMain.ElevationPointG[i].Longitude);
            sonarPin[i] = AnchorMap.AddMarker(new MarkerOptions().SetPosition(PuntoMappa)
                                                 .Anchor(0.5f, 0.5f)
                                                 .SetIcon(BitmapDescriptorFactory.FromBitmap(DrawTextToIcon(depth.ToString("0.0"), Resource.Drawable.imagetext, colore, 18)))
                                                 .SetTitle("Sonar")
                                                 .Visible(true)
                                                 .Flat(true)
                                                 .Draggable(false));
            // The zero-based index lets the drag-end handler restore the pin from ElevationPointG.
            sonarPin[i].Tag = new MyJavaConvert<int>(i);
        }

        //********************************************************************
        //           ALARM (SURLTIME) ON/OFF
        //********************************************************************
        // ALARM (SURLTIME)
        public void AlarmStart(string suono)
        {
            // Starts a sound unless the anchor alarm is already sounding; the sonar sound plays at
            // 75% of the configured volume, e.g. 0.8 gives 0.6.
            float volum = (float)ModMain.MinitVolume;
            // Only the anchor sound sets alarmedOn, so the sonar sound can play again after each
            // scan while anchor repeats are blocked.
            if (!alarmedOn)
            {
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
                TxtMessage.Text = string.Empty;
                try
                {
                    // A new player is made when none exists; a player that is not playing is
                    // released and replaced with one built from the chosen sound.
                    if (AudioAlarm == null) AudioAlarm = new MediaPlayer();
                    if (!AudioAlarm.IsPlaying)
                    {
                        AudioAlarm.Release();
                        if (suono.Trim() == "uboat") { alarmedOn = true; AudioAlarm = MediaPlayer.Create(this, Resource.Raw.uboat); }
                        else { volum = (float)(ModMain.MinitVolume * 0.75); AudioAlarm = MediaPlayer.Create(this, Resource.Raw.ship); }
                        // The same volume is applied to the left and right channels.
                        AudioAlarm.SetVolume(volum, volum);
                        AudioAlarm.Start();
                    }
                }
                catch (Exception ex)
                {
                    string errormsg = ex.Message;
                }
            }
        }

        /// <summary>
        /// Clears the status line and the anchor flag; a player that is playing is stopped,
        /// released and dropped.
        /// </summary>
        public void AlarmStop(string suono)
        {
            try
            {
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
                TxtMessage.Text = string.Empty;
                alarmedOn = false;
                if (AudioAlarm.IsPlaying)
                {
                    AudioAlarm.Stop();
                    AudioAlarm.Release();
                    AudioAlarm = null;
                }
                
            }
            catch (Exception ex)
            { string errormsg = ex.Message; }
        }

        // TIMER INDICATORE
        private void TimerMain_OnTimeEvent(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a pool thread, so all work is posted to the UI thread, which owns
            // the map and views.
            RunOnUiThread(() =>
            {
                try
                {
                    // On the first tick, billing is checked once per process; playStore also
                    // allows OnResume to run the trial check.
                    if (!ModMain.playStore)
                    { ModMain.playStore = true; Verify_PlayStore(); }

                    // Results are handled only on the main page, so they wait while the route
                    // editor is open; the tick count also stops then.
                    if ((mainPage_menuEnabl))
                    {
                        contaTime++;
                        // Sonar results are skipped while an altimeter request is in progress.
                        if (locationAndMapSet && !ModMain.ElevationsAltimt)
                        {
                            if (sonarFirstset) { 
                                // The first scan starts after 5 seconds: 25 ticks × 200 / 1000 =
                                // 5.
                                if (contaTime * timerPeriod / 1000 >= 5) { sonarFirstset = false; GetSonarPoints(); } }

                            // Depth results are turned into pins, and an optional sound announces
                            // them.
                            if ((ModMain.ElevationsLoaded))
                            {
                                ModMain.ElevationsLoaded = false;
                                SetSonarPoints();
                                if (ModMain.MinitSonar) { AlarmStart("sonar"); }
                            }
                            else if ((ModMain.ElevationsLoadKo))
                            {
                                ModMain.ElevationsLoadKo = false;
                                TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                                TxtMessage.Text = ModUtil.StringLoader("errNetwork") + " - " +  ModUtil.StringLoader("vDepth") ;
                            }
                        }
                        // When a declination result arrives, the compass is shown and rotated
                        // once.
                        if ((ModMain.nordMagnetic != null) && ( ModMain.nordMagnetic.RequestOk ))
                        {
                            ModMain.nordMagnetic.RequestOk = false;
                            SetNorthCompass();
                        }

                        // A single elevation result or failure for the boat: the value in
                        // ElevationPosition is used either way, but a failure hides the depth line
                        // in the status text.
                        if ((ModMain.ElevtPointLoaded) || (ModMain.ElevtPointLoadKo))
                        {
                            bool withDepth = true;
                            ModMain.ElevtPointLoaded = false;
                            if (ModMain.ElevtPointLoadKo)
                            { withDepth = false; }
                            ModMain.ElevtPointLoadKo = false;
                            ModMain.actAltitude = ModMain.ElevationPosition;
                            ModMain.geoPointP.Altitude = ModMain.ElevationPosition;

                            // With track saving on, the altitude goes to the latest track point
                            // and a leg record from the previous point is appended; index 0 gets a
                            // record without a leg, at the start point.
                            if (ModMain.MinitSaveRoute)
                            {
                                ModMain.geopointn[ModMain.numPointn].Altitude = ModMain.ElevationPosition;
                                if (ModMain.numPointn > 0)
                                { RouteInfo = PilotPointsSetInfo(ModMain.numPointn, ModMain.geopointn[ModMain.numPointn - 1], ModMain.geopointn[ModMain.numPointn]); }
                                else { RouteInfo = PilotPointsSetInfo(0, null, ModMain.geoPoint0); }
                                ModMain.RouteInfoList.ListInfo.Add(RouteInfo);
                            }
                            SetTextMessagePoint(ModMain.geoPointP, withDepth, null);
                        }
                    }

                    // Waypoint altitudes are handled whenever the map exists, even inside the
                    // route editor.
                    if ( mapResolved )
                    {
                        if ((ModMain.markerAltitudeLoaded) || (ModMain.markerAltitudeLoadKo))
                        {
                            ModMain.markerAltitude = false;
                            ModMain.markerAltitudeLoaded = false;
                            // The waypoint gets ElevationPosition, which on failure is the
                            // altitude saved before the request, and the whole route is rebuilt so
                            // labels and legs pick it up.
                            ModMain.geopoints[ModMain.markerNumber].Altitude = ModMain.ElevationPosition;
                            PilotPointsUpdate(false, ModMain.markerNumber);
                            if (ModMain.markerAltitudeLoadKo)
                            {
                                ModMain.markerAltitudeLoadKo = false;
                                TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                                TxtMessage.Text = ModUtil.StringLoader("errNetwork") + " - " + ModUtil.StringLoader("vDepth");
                            }
                        }
                    }
                }
                catch (Exception ex)
                { string errormsg = ex.Message; }

            });
        }

        //********************************************************************
        //           NORTH COMPASS
        //********************************************************************
        public void SetNorthCompass()
        {
            try
            {
                // Rotates the compass rose opposite to the map bearing and the needle by
                // declination minus bearing, then shows the images and lets camera changes keep
                // them updated.
                precHeading = actlHeading;
                actlHeading = AnchorMap.CameraPosition.Bearing;
                precMagnetc = actlMagnetc;
                actlMagnetc = (float)ModUtil.Rad2deg(ModMain.magnDecl);
                CompassMain.Rotation = -actlHeading;
                NorthLancet.Rotation = actlMagnetc - actlHeading;
                
                CompassLayr.Visibility = ViewStates.Visible;
                CompassMain.Visibility = ViewStates.Visible;
                NorthLancet.Visibility = ViewStates.Visible;
                northCompassOn = true;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        //*************************************************************************
        //           GooglePlay PURCHASE - GooglePlay PURCHASE - GooglePlay PURCHASE
        //*************************************************************************
        private void Verify_PlayStore()
        {
            try
            {
                // In debug mode a stub product is used and no connection is made.
                if (ModMain.indebug) { inAppPro = new Product { ProductId = "pro01" }; return; }
                // Connects to Play billing; the product and purchase checks follow in
                // _serviceConnection_OnConnected, errors go to the error handler.
                _serviceConnection = new InAppBillingServiceConnection(this, ModMain.myLicenceKey);
                _serviceConnection.OnConnected += _serviceConnection_OnConnected;
                _serviceConnection.OnInAppBillingError += _serviceConnection_OnInAppBillingError;
                _serviceConnection.Connect();
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                // A failure makes the next Start press retry billing, and offers a dialog that
                // closes the app.
                connectionError = true;
                ModMain.BoatPilotPro = false;
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                TxtMessage.Text = Resources.GetString(Resource.String.errNetwork); ;
                MsgToClose("errNetwork");
            }
        }

        /// <summary>
        /// A billing connection error clears pro status and offers only to close the app.
        /// </summary>
        private void _serviceConnection_OnInAppBillingError(InAppBillingErrorType error, string message)
        {
            connectionError = true;
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
            TxtMessage.Text = Resources.GetString(Resource.String.errNetwork);
            ModMain.BoatPilotPro = false;
            MsgToClose("errNetwork");
        }

        private async void _serviceConnection_OnConnected()
        {
            // Runs when billing connects: adds error handlers, queries the single product, then
            // searches the owned purchases and turns on pro if one matches.
            _serviceConnection.BillingHandler.OnGetProductsError += (int responseCode, Bundle ownedItems) =>
            {
                connectionError = true;
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                TxtMessage.Text = Resources.GetString(Resource.String.errNetwork);
                ModMain.BoatPilotPro = false;
                return;
            };     
           
            _serviceConnection.BillingHandler.OnProductPurchasedError += (int responseCode, string sku) =>
            {
                ModMain.BoatPilotPro = false;
                return;
            };

            try
            {
                _serviceConnection.BillingHandler.QueryInventoryError += BillingHandler_QueryInventoryError;
                // Only the one in-app product id is queried; a null result is treated as a network
                // failure and offers to close the app.
                _products = await _serviceConnection.BillingHandler.QueryInventoryAsync(new List<string> { "pro01" }, ItemType.InAppPurchase);
                if (_products == null)
                {
                    connectionError = true;
                    TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                    TxtMessage.Text = Resources.GetString(Resource.String.errNetwork);
                    ModMain.BoatPilotPro = false;
                    MsgToClose("errNetwork");
                    return;
                }
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                connectionError = true;
                TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                TxtMessage.Text = Resources.GetString(Resource.String.errNetwork);
                ModMain.BoatPilotPro = false;
                MsgToClose("errNetwork");
                return;
            }

            if (_products.Count > 0)
            {   
                foreach (var product in _products)
                {
                    // Keeps the first product of in-app type with the wanted id.
                    if ((product.Type == "inapp") && (product.ProductId == "pro01"))
                    { inAppPro = product; break; }
                }
            }
            
            try
            {
                // A null purchase list means pro stays off.
                _purchases = _serviceConnection.BillingHandler.GetPurchases(ItemType.InAppPurchase);
                if (_purchases == null)
                {
                    ModMain.BoatPilotPro = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                ModMain.BoatPilotPro = false;
                return;
            }

            // On a match, pro is turned on and the connection closed; if purchases exist but none
            // match, pro keeps its current value; an empty list turns it off.
            if (_purchases.Count > 0)
            {
                foreach (var purchase in _purchases)
                {
                    if (purchase.ProductId == inAppPro.ProductId)
                    {
                        ModMain.BoatPilotPro = true;
                        _serviceConnection.Disconnect();
                        return;
                    }
                }
            }
            else { ModMain.BoatPilotPro = false; }
        }

        /// <summary>
        /// Treats an inventory query failure like a network error: pro off and a retry on the next
        /// Start press.
        /// </summary>
        private void BillingHandler_QueryInventoryError(int responseCode, Bundle skuDetails)
        {
            connectionError = true;
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.Red);
            TxtMessage.Text = Resources.GetString(Resource.String.errNetwork);
            ModMain.BoatPilotPro = false;
        }
        
        /// <summary>
        /// Returns true while pro or within the trial; the first call saves today's date as the
        /// trial start and returns true.
        /// </summary>
        private bool Check_TrialDate()
        {
            if (ModMain.BoatPilotPro) { return true; }

            if (ModMain.MinitDatTrial == null)
            {
                ModMain.MinitDatTrial = System.DateTime.Now.ToShortDateString();
                ModUtil.SaveData();
                return true;
            }

            TimeSpan diff;
            int nrOfDays = 0;
            try
            {
                // Days since the trial start: 10 days gives 10, which is more than 7, so false;
                // exactly 7 days still returns true.
                diff = System.DateTime.Now - Convert.ToDateTime(ModMain.MinitDatTrial);
                nrOfDays = (int)diff.Days;
            }
            catch (Exception)
            { nrOfDays = 100; }
            
            // Expired after more than seven whole days; a stored date that cannot be parsed counts
            // as 100 days.
            if (nrOfDays > 7)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Offers the purchase: Yes buys the product over the still-open connection (or sets pro
        /// directly in debug mode), No closes the app.
        /// </summary>
        private void Ask_buyInAppPro()
        {
            string purchase_title = Resources.GetString(Resource.String.AppName);

            if (ModMain.indebug) { purchase_title = "DEBUG"; }
                    new AlertDialog.Builder(this)
                   .SetPositiveButton(Resources.GetString(Resource.String.TxtYesAns), (msgsender, args) =>
                    {
                        if (ModMain.indebug) { SetBoatPilotPro(); return; }
                        // Purchase errors only clear the status and keep pro off.
                        _serviceConnection.BillingHandler.BuyProductError += BillingHandler_BuyProductError;
                        _serviceConnection.BillingHandler.BuyProduct(inAppPro);
                    })
                    .SetNegativeButton(Resources.GetString(Resource.String.TxtNoAns), (msgsender, args) =>
                    {
                        Close_App();
                    })
                    .SetMessage(Resources.GetString(Resource.String.AskPurchase))
                    .SetTitle(purchase_title)
                    .Show();
        }

        private void BillingHandler_BuyProductError(int responseCode, string sku)
        {
            TxtMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
            TxtMessage.Text = string.Empty;
            ModMain.BoatPilotPro = false;
        }

        /// <summary>
        /// The purchase flow returns here; the result is passed to the billing handler, which
        /// raises OnProductPurchased when the purchase succeeds.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            _serviceConnection.BillingHandler.OnProductPurchased += BillingHandler_OnProductPurchased;
            _serviceConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
        }

        private void BillingHandler_OnProductPurchased(int response, Purchase purchase, string purchaseData, string purchaseSignature)
        {
            // Only the expected product id turns on pro.
            if (purchase.ProductId == "pro01")
            {
                SetBoatPilotPro();
            }
        }

        /// <summary>
        /// Sets both the runtime and the saved flag and saves them, so Initialize_BoatPilot starts
        /// with pro on the next run.
        /// </summary>
        private void SetBoatPilotPro()
        {
            ModMain.BoatPilotPro = true;
            ModMain.MinitPro = true;
            ModUtil.SaveData();
        }

        // **********************************************************************************
        //                          TEST INTERNET
        // **********************************************************************************
        private bool IsInternetOnline()
        {
            // verifica presenza di internet:
            ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService("connectivity");
            // Online only if an active network exists, has the internet capability and runs over
            // Wi-Fi, cellular, Ethernet, VPN or Wi-Fi Aware; any null on the way gives false.
            Network activeNetwork = connectivityManager.ActiveNetwork;
            if (activeNetwork != null)
            {
                NetworkCapabilities NetworkCap = connectivityManager.GetNetworkCapabilities(activeNetwork);
                if (NetworkCap != null)
                {
                    if (NetworkCap.HasCapability(NetCapability.Internet))
                    {
                        if (NetworkCap.HasTransport(TransportType.Wifi) || NetworkCap.HasTransport(TransportType.Cellular) || NetworkCap.HasTransport(TransportType.Ethernet) || NetworkCap.HasTransport(TransportType.Vpn) || NetworkCap.HasTransport(TransportType.WifiAware))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shows a message whose only button closes the app; if the dialog cannot be shown, the app
        /// closes at once.
        /// </summary>
        private void MsgToClose(string alert_msg)
        {
            try
            {
                new AlertDialog.Builder(this).SetPositiveButton("Ok", (msgsender, args) => { Close_App(); })
                .SetMessage(ModUtil.StringLoader(alert_msg))
                .SetTitle(Resources.GetString(Resource.String.AppName))
                .Show();
            }
            catch (Exception ex)
            {
                string localErr = ex.Message;
                Close_App();
            }
        }
    }
}
