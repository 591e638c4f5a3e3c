/*
 * Keeps every value the screens share in static fields, so the values last as long as the process.
 * Each activity reads and writes them directly, and no change is announced to anyone.
 * SettingsActivity copies values here and calls ModUtil.SaveData. CompassActivity checks the NaN
 * sentinel before use. SaveActivity reads the route lists and writes the route name back. Nothing
 * here controls who writes a field or in what order.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;

using Android.Gms.Maps.Model;

namespace MelraRen
{
    /// <summary>
    /// The app's shared state: settings mirrored from BoatParam, the trip, the route, the weather
    /// and the flags that the activities and the web lookups hand to each other. All static.
    /// </summary>
    public static class ModMain
    {
        /// <summary>
        /// Sonar slots of one search (the builders fill 0..24; the slot after them stays empty) and
        /// the Pro daily limit of elevation points; without Pro MainActivity uses 800.
        /// </summary>
        public const int numMaxSonar = 26;
        public const int numTotSonar = 20000;

        /// <summary>
        /// Appended after the query of the Google requests; the key itself is the publisher's.
        /// </summary>
        public static string googleKey = "&key=YOUR_GOOGLE_API_KEY";
        public static string myLicenceKey = "YOUR_PLAY_LICENCE_KEY";
        public static bool indebug = false;
        public static bool playStore = false;
        public static bool BoatPilotPro = false;

        // Settings, mirrored from BoatParam by ModUtil.Get_Data and written back by SaveData.
        public static BoatParam myParametri;
        /// <summary>
        /// SettingsActivity sets this to true after saving; nothing in this class resets it.
        /// </summary>
        public static bool newParams = false;
        public static bool BritUnits = false;
        /// <summary>
        /// These three each hold one letter, the first letter of a unit string, as
        /// SettingsActivity.NextCode produces it. A null or unknown letter makes NextCode start
        /// again from the first unit of its list.
        /// </summary>
        public static string MinitUnit;
        public static string MInitDegree;
        public static string MinitSpeed;
        /// <summary>
        /// SettingsActivity writes both only after ModUtil.Enumerico accepts them as numbers;
        /// MinitDistance is labelled there in metres.
        /// </summary>
        public static double MinitVolume;
        public static double MinitDistance;
        public static bool MinitSonar;
        public static int MinitNumSonar;
        public static string MinitDatSonar;
        public static bool MinitGPSon;
        public static bool MinitCentr;
        /// <summary>
        /// True shows °F in the settings, false shows °C.
        /// </summary>
        public static bool MinitTemperBrit;
        public static string MinitDatTrial;
        public static bool MinitNorth;
        public static bool MinitSaveRoute;
        public static bool MinitPro;

        // Locale and screen.
        public static Java.Util.Locale cLocale;
        public static string cCulture;
        public static string codeLang;
        public static string openLang;
        /// <summary>
        /// Static initializers run once, when ModMain is first used, so these keep that culture
        /// even if the device culture changes later.
        /// </summary>
        public static CultureInfo cultInfo = CultureInfo.CurrentCulture;
        public static NumberFormatInfo numbInfo = CultureInfo.CurrentCulture.NumberFormat;
        public static int dimWidth;
        public static int dimHeight;
        public static int ddpWidth;
        public static int ddpHeight;
        public static float chartextscale = 1f;
        public static float mapzoomvalue;

        // Activity state.
        public static bool mainStart = false;
        public static bool mainPause = false;
        public static bool GPSdisabled = false;
        public static bool dataViews = false;
        public static int actDataFrame;
        public static int hoursnrFrame;
        public static bool viewList = false;
        public static bool tryManual = false;
        public static bool fromMemory = false;
        public static bool loadMemory = false;
        public static bool webAISmarTraffic = false;

        // The trip.
        public static PointLocation geoPoint0;
        public static PointLocation geoPoint1;
        public static PointLocation geoPointP;
        public static PointLocation geoPNorth;
        public static PointLocation geoManual;
        public static PointLocation geopunto1;
        public static PointLocation geopunto2;
        public static LatLng geoPSonar;
        public static PointLocation[] geopointn;
        public static PointLocation[] geopoints;
        public static int numPointn;
        public static int numPoints;
        public static DateTime datestart;
        public static DateTime datepoin1;
        public static DateTime datepoinp;
        public static double totDistance;
        public static double curDistance;
        public static double actDistance;
        public static double ancDistance;
        public static double actSpeed;
        public static double avgSpeed;
        /// <summary>
        /// NaN marks an altitude not yet known, as magnDecl does for the declination.
        /// </summary>
        public static double actAltitude = double.NaN;
        public static double truerout;
        public static double precrout;
        public static double dist_reale;
        public static double dislivello;
        public static double Distanza_tot;
        public static bool anchorStart = false;
        public static bool PhonePointChanged = false;
        /// <summary>
        /// Radians, east positive. CompassActivity treats NaN as not yet known and converts the
        /// value to degrees before adding it to the heading.
        /// </summary>
        public static double magnDecl = double.NaN;
        public static NordMagnetico nordMagnetic;

        // Sensors, written by DataActivity.
        public static bool sensorTemperature = false;
        public static bool sensorHumidity = false;
        public static bool sensorPressure = false;
        public static double temperature;
        public static double humidity;
        public static double pressure;

        // Routes.
        public static RouteListInfo RouteInfoList;
        public static RouteListInfo PilotInfoList;
        public static RoutePoints VirtDataRoute;
        public static bool VirtRoutBtnON = false;
        /// <summary>
        /// SaveActivity fills its fields from these and overwrites them with the trimmed name and
        /// note only after a save succeeds. Both start empty, so the fields first show blank.
        /// </summary>
        public static string VirtRouteName = string.Empty;
        public static string VirtRouteNote = string.Empty;
        /// <summary>
        /// False makes SaveActivity save PilotInfoList and true makes it save RouteInfoList; the
        /// value is also stored in the saved route's RealRoute.
        /// </summary>
        public static bool VirtRouteReal = false;
        public static int TrueRoutePnts;

        // Elevations: the lookups set the flags, the activities' timers consume them.
        public static bool markerAltitude = false;
        public static bool markerAltitudeLoaded = false;
        public static bool markerAltitudeLoadKo = false;
        public static int markerNumber;
        public static double ElevationPosition;
        public static bool ElevtPointLoaded = false;
        public static bool ElevtPointLoadKo = false;
        public static bool ElevationsLoaded = false;
        public static bool ElevationsLoadKo = false;
        public static bool ElevationsAltimt = false;
        public static bool ElevationsRoutOk = false;
        public static PointLocation[] ElevationPointG;
        public static double[] ElevationElvnum;
        public static int ElevationNrPoints;
        public static int ElevationNrXpoint;
        public static int ElevationPointNum;
        public static int ElevationPointInd;
        public static double ElevationDistance;
        public static double ElevatnPoint;

        // The altimeter chart.
        public static PointLocation[] Points_chart;
        public static int inizChart;
        public static int fineChart;
        public static int StepvalPoint;
        public static int TotalnrPoint;
        public static bool trueChart = false;
        public static bool newAltmeterLine = false;
        public static bool depthWarn = false;
        public static string myAttrs;

        // Weather.
        public static PointLocation geoWeathr;
        public static bool WeatherBoatPoint = false;
        /// <summary>
        /// loc_Name and loc_Ctry start empty while the other loc_ strings start null.
        /// </summary>
        public static string loc_Name = "";
        public static string loc_Ctry = "";
        public static string loc_Desc;
        public static string loc_Type;
        public static string loc_Coor;
        public static string loc_Latitude;
        public static string loc_Longitud;
        public static string loc_Save;
        public static AstroTime astroTime;
        public static bool openWeather = false;
        public static bool openHours = false;
        /// <summary>
        /// These collections are created once with the class and never replaced here, so they are
        /// never null unless a caller assigns null.
        /// </summary>
        public static ObservableCollection<OpenForecastPeriod> savedForecastOpen = new ObservableCollection<OpenForecastPeriod>();
        public static ObservableCollection<OpenHoursCollection> savedWeathersOpen = new ObservableCollection<OpenHoursCollection>();
    }
}
