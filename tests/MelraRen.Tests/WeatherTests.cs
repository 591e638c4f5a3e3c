/*
 * Drives the weather screens on the simulated phone. The main screen's weather button opens
 * WeatherPrefActivity with the forecast at the boat; from there the tests search places in
 * LocationActivity, open the hourly pages in WeatherHours and draw the chart in ChartActivity. The
 * helpers read views on the UI thread through Ui and wait with WaitFor, since the screens fill in
 * later. Expected values come from ModMain's saved forecast lists and from AstroTime at the boat
 * position, so the screens are checked against the data the app loaded. The last test calls
 * OpenForecast directly to check which hourly periods get night icons.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Xunit;
using static MelraRen.Tests.PhoneRunner;

namespace MelraRen.Tests
{
    /// <summary>
    /// The weather screen from the main screen's weather button: forecast at the boat, place
    /// search, saved places, hourly pages and chart; and OpenForecast's night icons.
    /// </summary>
    public class WeatherTests
    {
        /// <summary>
        /// The same position as the fix fed in OpenWeather; AstroTime is computed for it to check
        /// the sun and moon pages.
        /// </summary>
        const double BoatLat = 44.40, BoatLon = 8.93;

        /// <summary>The 16 compass points from north, clockwise, with the letters as the app writes them.</summary>
        static readonly string[] Points = { "N", "NEN", "EN", "EEN", "E", "EES", "ES", "SES", "S", "SWS", "WS", "WWS", "W", "WWN", "WN", "NWN" };

        /// <summary>
        /// Looks the view up on the UI thread; returns null when there is no current screen or no
        /// such view.
        /// </summary>
        static T Find<T>(int id) where T : View
        {
            T view = null;
            Ui(() => view = Current?.ContentView?.FindViewById<T>(id));
            return view;
        }

        static bool ForecastShown(string place)
        {
            // A forecast counts as shown when the weather screen is up, its pager is visible and
            // the header begins with the place name followed by a comma.
            return WaitFor(() => Current is WeatherPrefActivity
                && Find<ViewPager>(Resource.Id.weatherPager).Visibility == ViewStates.Visible
                && Find<TextView>(Resource.Id.dtvl_gps)?.Text.StartsWith(place + ",") == true);
        }

        static void OpenWeather()
        {
            Start();
            Fix(BoatLat, BoatLon);
            Click(Resource.Id.BtnWeathr);
        }

        static void Page(int n)
        {
            // Sets the first pager on the screen and gives it 50 ms to build the page.
            Ui(() => Current.ContentView.Descendants().OfType<ViewPager>().First().CurrentItem = n);
            Settle(50);
        }

        static int Rows(int listId) { int n = 0; Ui(() => n = Find<ListView>(listId).Rows().Count); return n; }

        /// <summary>The view of page n of the pager, shown or not.</summary>
        static View PageView(int pagerId, int n)
        {
            View view = null;
            // Asks the adapter for page n directly, so a page that is not on screen can still be
            // inspected.
            Ui(() => view = Find<ViewPager>(pagerId).Adapter.Page(n, Current).View);
            return view;
        }

        static void Search(string name, string country)
        {
            Click(Resource.Id.btnPlaces);
            Ui(() => { Find<EditText>(Resource.Id.txtLocName).Text = name; Find<EditText>(Resource.Id.txtLocCtry).Text = country; });
            Click(Resource.Id.btnSearch);
        }

        static void PickPlace(string name, string country)
        {
            Search(name, country);
            // Waits for at least one match before choosing the first row.
            Assert.True(WaitFor(() => Current is LocationActivity && Find<ListView>(Resource.Id.View_scrollView).Rows().Count > 0));
            Ui(() => Find<ListView>(Resource.Id.View_scrollView).Select(0));
        }

        static string Message()
        {
            string s = null;
            // Null when the message view is missing or hidden, so a WaitFor on it matches only a
            // message that is shown.
            Ui(() => { var t = Find<TextView>(Resource.Id.txtMessage); s = t != null && t.Visibility == ViewStates.Visible ? t.Text : null; });
            return s;
        }

        [Fact]
        public void BoatForecastHasFourPagesWithSunAndMoonOfThePlace()
        {
            OpenWeather();
            Assert.True(ForecastShown(Str(Resource.String.weatherBoat)));
            Assert.Equal(Str(Resource.String.weatherPage0), Text(Resource.Id.dtvl_name));
            Assert.True(Rows(Resource.Id.list) > 0);
            // Each wind direction is the compass point nearest its bearing. 100° / 22.5 = 4.44
            // rounds to 4, "E"; 350° gives 15.56, which rounds to 16, and the modulo wraps it to
            // 0, "N".
            Assert.All(ModMain.savedForecastOpen, p => Assert.Equal(
                Points[(int)Math.Round(double.Parse(p.windDegre.TrimEnd('°'), CultureInfo.CurrentCulture) / 22.5) % 16], p.windDirez));
            Page(1);
            Assert.Equal(15, Rows(Resource.Id.list));
            // Back on page 0, the daily page keeps its own rows.
            Page(0);
            // Reading page 1 after going back to page 0 checks that the other page did not empty
            // or overwrite it.
            Assert.Equal(15, PageView(Resource.Id.weatherPager, 1).FindViewById<ListView>(Resource.Id.list).Rows().Count);

            var astro = new AstroTime(BoatLat, BoatLon, DateTime.Today);
            Page(2);
            // Page 2 shows sunrise and sunset; page 3 shows moonrise, moonset and the moon phase
            // icon, all as AstroTime computes them for the boat today.
            Assert.Equal(astro.sunriseHour, Text(Resource.Id.Text_10));
            Assert.Equal(astro.sunsetsHour, Text(Resource.Id.Text_11));
            Page(3);
            Assert.Equal(astro.moonrisHour, Text(Resource.Id.Text_62));
            Assert.Equal(astro.moonsetHour, Text(Resource.Id.Text_63));
            Assert.Equal(ModUtil.DrawableIdLoader(astro.moonphsIcon), Find<ImageView>(Resource.Id.imgcmoon).ImageResource);
        }

        [Fact]
        public void FailedFetchShowsAMessage()
        {
            Start();
            Fix(BoatLat, BoatLon);
            // With the services unreachable, the weather button must show the load error instead
            // of a forecast.
            WebLookupTests.Unreachable(() =>
            {
                Click(Resource.Id.BtnWeathr);
                Assert.True(WaitFor(() => Message() == Str(Resource.String.weatherErrLoad)));
            });
        }

        [Theory]
        [InlineData("", "weatherNoName")]
        [InlineData("Atlantis", "weatherNoPlace")]
        public void SearchWithoutAPlaceComesBackWithAMessage(string name, string message)
        {
            OpenWeather();
            Assert.True(ForecastShown(Str(Resource.String.weatherBoat)));
            Search(name, "");
            // An empty name gives weatherNoName and a name with no match gives weatherNoPlace;
            // either way the app comes back to the weather screen.
            Assert.True(WaitFor(() => Current is WeatherPrefActivity && Message() == ModUtil.StringLoader(message)));
        }

        [Fact]
        public void PickedPlaceIsListedOnTheNextVisitAndShowsItsForecast()
        {
            OpenWeather();
            Assert.True(ForecastShown(Str(Resource.String.weatherBoat)));
            PickPlace("Split", "");
            Assert.True(ForecastShown("Split"));

            // Starting again with the storage kept stands for the next visit; the saved place must
            // appear as the only row of the saved list.
            Start(keepStorage: true);
            Fix(BoatLat, BoatLon);
            Click(Resource.Id.BtnWeathr);
            Assert.True(ForecastShown(Str(Resource.String.weatherBoat)));
            Click(Resource.Id.btnPlaces);
            string heading = null;
            Ui(() => heading = Find<ListView>(Resource.Id.listPrefs).Rows().Single().FindViewById<TextView>(Resource.Id.Heading).Text);
            Assert.Equal("Split", heading);
            Ui(() => Find<ListView>(Resource.Id.listPrefs).Select(0));
            Assert.True(ForecastShown("Split"));
        }

        [Fact]
        public void PlaceListTurnedOffAndOnAgainSearchesOnceAndPicksOncePerTap()
        {
            OpenWeather();
            Assert.True(ForecastShown(Str(Resource.String.weatherBoat)));
            Search("Split", "");
            Assert.True(WaitFor(() => Current is LocationActivity && Rows(Resource.Id.View_scrollView) == 1));
            // The screen turned off and on again.
            Ui(() =>
            {
                // Calls the protected lifecycle methods in the order the system uses when the
                // screen goes off and on again.
                foreach (string step in new[] { "OnPause", "OnStop", "OnStart", "OnResume" })
                    typeof(LocationActivity).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Current, null);
            });
            Settle(1500);
            Delegate taps = null;
            Ui(() => taps = (Delegate)typeof(AdapterView).GetField("ItemClick", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find<ListView>(Resource.Id.View_scrollView)));
            // One handler on ItemClick means one tap picks once. A single row means the search did
            // not run again and append its matches a second time.
            Assert.Single(taps.GetInvocationList());
            Assert.Equal(1, Rows(Resource.Id.View_scrollView));
        }

        [Fact]
        public void HoursButtonOpensOnePagePerDayWithAllPeriods()
        {
            OpenWeather();
            Assert.True(ForecastShown(Str(Resource.String.weatherBoat)));
            Click(Resource.Id.btnHrc);
            Assert.True(WaitFor(() => Current is WeatherHours));

            var days = ModMain.savedWeathersOpen;
            // The service gives five days of 3-hourly periods: the last, partial day too.
            Assert.Equal(40, days.Sum(d => d.HoursWeathr.Count));
            Assert.Equal(days.Count, Find<ViewPager>(Resource.Id.hoursPager).Adapter.Count);
            Page(days.Count - 1);
            Assert.Equal(days.Last().dateofday, Text(Resource.Id.dtvl_name));
            Assert.Equal(days.Last().HoursWeathr.Count, Rows(Resource.Id.list));
            // Back on the first day, the last day's page keeps its own day.
            Page(0);
            // The last day's page must still hold its own date after the pager has moved back to
            // the first day.
            Assert.Equal(days.Last().dateofday, PageView(Resource.Id.hoursPager, days.Count - 1).FindViewById<TextView>(Resource.Id.dtvl_name).Text);
        }

        [Fact]
        public void ChartButtonDrawsTheTemperaturesOverTime()
        {
            OpenWeather();
            Assert.True(ForecastShown(Str(Resource.String.weatherBoat)));
            Click(Resource.Id.btnShwCh);
            Assert.True(WaitFor(() => Current is ChartActivity));

            var temps = ModMain.savedWeathersOpen.SelectMany(d => d.HoursWeathr).Select(p => p.curr_temp).ToList();
            // Each temperature is parsed up to its degree sign, in the current culture.
            double max = temps.Max(t => double.Parse(t.Substring(0, t.IndexOf('°')), CultureInfo.CurrentCulture));
            Android.Graphics.Canvas canvas = null;
            // Draws the chart view at 1080×1080 into a recording canvas, whose Drawn list is read
            // back.
            Ui(() => canvas = ((ViewGroup)Find<View>(Resource.Id.chartWeather)).Children[0].Draw(1080, 1080));
            // Consecutive temperatures are joined by red lines, so n readings give n − 1 segments.
            Assert.Equal(temps.Count - 1, canvas.Drawn.Count(d => d.StartsWith("line") && d.EndsWith("#FFFF0000")));
            // The top label is the maximum plus one, with no decimals, followed by the text from
            // the first reading's degree sign on: a maximum of 21.3 gives "22".
            Assert.Contains(canvas.Drawn, d => d.EndsWith("\"" + (max + 1).ToString("0") + temps[0].Substring(temps[0].IndexOf('°')) + "\""));
        }

        /// <summary>
        /// A 3-hourly period is night before the sunrise hour or after the sunset hour; "-" (no
        /// such event) makes no hour night on that side.
        /// </summary>
        [Theory]
        [InlineData("06:45", "18:30", new[] { 0, 3, 21 })]
        [InlineData("-", "18:30", new[] { 21 })]
        [InlineData("-", "-", new int[0])]
        public void HourlyPeriodsOutsideDaylightGetTheNightIcon(string sunrise, string sunset, int[] nightHours)
        {
            Start();
            // Fills ModMain with the place and the astro times for the forecast, with sunrise and
            // sunset taken from the case.
            ModMain.loc_Latitude = "44.4000";
            ModMain.loc_Longitud = "8.9300";
            ModMain.loc_Save = "test";
            ModMain.geoWeathr = new PointLocation(BoatLat, BoatLon, 0);
            ModMain.astroTime = new AstroTime(BoatLat, BoatLon, DateTime.Today) { sunriseHour = sunrise, sunsetsHour = sunset };
            var forecast = new OpenForecast();
            forecast.GetOpenHourWeather();
            // Waits for either the success flag or the failure flag, then requires success.
            Assert.True(WaitFor(() => ModMain.openHours || forecast.hourWeatherKo));
            Assert.False(forecast.hourWeatherKo);

            foreach (var period in ModMain.savedWeathersOpen.SelectMany(d => d.HoursWeathr))
            {
                int hour = DateTime.Parse(period.curr_time, ModMain.cultInfo).Hour;
                // Worked case for 06:45 and 18:30: 00:00 and 03:00 are before sunrise and 21:00 is
                // after sunset, so they are night, while 18:00 is still before 18:30 and stays
                // day.
                Assert.Equal(nightHours.Contains(hour), period.iconStrng.EndsWith("_night"));
            }
        }
    }
}
