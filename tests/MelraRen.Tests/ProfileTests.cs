/*
 * Checks the depth and altitude profile along the course: opening it from the main screen, the
 * span and number of sampled points for each map zoom, the drawn chart, the cases where it is
 * refused, typing a new heading, and the red course line left on the map afterwards. StartWithFix
 * waits for the boat marker before setting the zoom, and OpenProfile then presses BtnAltimt and
 * polls until Chart finds the GetChart view. Drawn renders that chart at 1080 by 1080 and returns
 * its recorded draw operations, which the tests match by their "line" or "text" prefix and by the
 * colour at the end. Sampled altitudes are compared with ElevationService.Terrain at the same
 * coordinates.
 */
using System.Linq;
using Android;
using Android.Gms.Maps;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Xunit;
using static MelraRen.Tests.PhoneRunner;

namespace MelraRen.Tests
{
    /// <summary>The depth and altitude profile along the course (AltmtActivity, GetChart).</summary>
    public class ProfileTests
    {
        /// <summary>Starts the app with a fix and the map at the zoom; the boat is shown.</summary>
        static void StartWithFix(double lat, double lon, float zoom)
        {
            Start();
            Fix(lat, lon);
            // The zoom is set only once the boat marker exists, so the profile is built from this
            // fix and this zoom.
            Assert.True(WaitFor(() => GoogleMap.Current.Markers.Any(m => m.Title == "Boat")));
            Ui(() => GoogleMap.Current.ZoomTo(zoom));
        }

        /// <summary>BtnAltimt, then waits for the profile's chart.</summary>
        static void OpenProfile(double lat, double lon, float zoom = 15)
        {
            StartWithFix(lat, lon, zoom);
            Click(Resource.Id.BtnAltimt);
            // The chart is only there once the profile screen is current and the elevations have
            // arrived, so the test polls for it.
            Assert.True(WaitFor(() => Chart() != null));
        }

        static GetChart Chart()
        {
            // Null on any other activity, so WaitFor(Chart() != null) also waits for the switch to
            // the profile screen.
            if (!(Current is AltmtActivity)) return null;
            // The first GetChart child of the chart layout, or null while it has not been added
            // yet.
            return View<RelativeLayout>(Resource.Id.myChart).Children.OfType<GetChart>().FirstOrDefault();
        }

        static string[] Drawn()
        {
            string[] drawn = null;
            // The chart is drawn on the UI thread, and its recorded operations are copied into an
            // array for the asserts.
            Ui(() => drawn = Chart().Draw(1080, 1080).Drawn.ToArray());
            return drawn;
        }

        static bool Red(int id)
        {
            // ARGB integers are compared, so only exact red counts as marked.
            return View<View>(id).BackgroundColor.ToArgb() == Color.Red.ToArgb();
        }

        /// <summary>Types a heading into the entry the new-course button opened, and confirms it.</summary>
        static void TypeHeading(string d, string m = "", string s = "")
        {
            Ui(() =>
            {
                // All three fields are written in one UI action; minutes and seconds default to
                // empty for formats that have none.
                View<EditText>(Resource.Id.TxtRoute).Text = d;
                View<EditText>(Resource.Id.TxtRoutm).Text = m;
                View<EditText>(Resource.Id.TxtRouts).Text = s;
            });
            // btnNewRoute also confirms the typed heading once the entry fields are shown.
            Click(Resource.Id.btnNewRoute);
        }

        /// <summary>
        /// Each row gives the zoom, the number of steps and the expected span in metres: zoom 13
        /// gives 18 steps over 1852 m, zoom 17 gives 10 steps over 300 m.
        /// </summary>
        [Theory]
        [InlineData(13, 18, 1852)]
        [InlineData(15, 15, 1000)]
        [InlineData(17, 10, 300)]
        public void ProfileAlongTheCourseSpansWhatTheZoomShows(float zoom, int steps, double span)
        {
            OpenProfile(44.40, 8.93, zoom);

            Assert.Equal("0.00°", Text(Resource.Id.TxtRouteView));
            // Both ends are sampled, so the number of points is one more than the number of steps,
            // for example 16 at zoom 15.
            Assert.Equal(steps + 1, ModMain.ElevationNrPoints);
            // The distance between the course's start and end must be within 1% of the expected
            // span, e.g. 990 to 1010 m at zoom 15.
            Assert.InRange(Geo3D.GeoDistance(ModMain.geopunto1, ModMain.geopunto2), span * 0.99, span * 1.01);
            for (int k = 0; k <= steps; k++)
            {
                PointLocation p = ModMain.Points_chart[k];
                // Each sampled altitude must equal the terrain at its point to one decimal place.
                Assert.Equal(Services.ElevationService.Terrain(p.Latitude, p.Longitude), p.Altitude, 1);
            }

            // One segment per step, the sea level, and the unit.
            string[] drawn = Drawn();
            string sea = Color.Blue.ToString();
            // Every line not drawn in blue is a profile segment, one per step, e.g. 15 at zoom 15.
            Assert.Equal(steps, drawn.Count(d => d.StartsWith("line") && !d.EndsWith(sea)));
            // Exactly one blue line is drawn, for sea level.
            Assert.Single(drawn, d => d.StartsWith("line") && d.EndsWith(sea));
            Assert.Contains(drawn, d => d.StartsWith("text") && d.EndsWith("\"" + ModUtil.UnitDisplay(ModMain.MinitUnit) + "\""));

            // The start of the profile is the fix, shown with four decimals as
            // "latitude°|longitude°".
            Assert.Equal("44.4000°|8.9300°", Text(Resource.Id.txtIniz));
            PointLocation end = ModMain.Points_chart[steps];
            Assert.Equal(end.Latitude.ToString("0.0000") + "°|" + end.Longitude.ToString("0.0000") + "°", Text(Resource.Id.txtFine));
            // The start altitude is converted with Unit_Convert to one decimal and followed by the
            // current unit.
            Assert.Equal(Str(Resource.String.AltimeterAltitude) + ": " + ModUtil.Unit_Convert(ModMain.Points_chart[0].Altitude, "0.0") + ModMain.MinitUnit,
                Text(Resource.Id.altIniz));
        }

        [Theory]
        [InlineData("offline")]
        [InlineData("loading")]
        [InlineData("limit")]
        public void ProfileIsRefusedOfflineWhileLoadingAndAtTheLimit(string why)
        {
            StartWithFix(44.40, 8.93, 15);
            string message = null;
            // Each reason for refusal is set and the button pressed in the same UI action, and the
            // message is read there too, before anything else can change it.
            Ui(() =>
            {
                if (why == "offline") Phone.NetworkOn = false;
                // ElevationsLoaded is set to true and the message must be the loading text
                // followed by " . . . ".
                if (why == "loading") ModMain.ElevationsLoaded = true;
                // The count of profiles used is set to the total allowed, so the limit message
                // must be shown.
                if (why == "limit") ModMain.MinitNumSonar = ModMain.numTotSonar;
                Assert.True(Current.FindViewById<View>(Resource.Id.BtnAltimt).PerformClick());
                message = Current.FindViewById<TextView>(Resource.Id.TxtMessage).Text;
            });
            Settle();

            // In every case the app must stay on the main screen.
            Assert.IsType<MainActivity>(Current);
            string expected = why == "offline" ? Str(Resource.String.errNetwork)
                : why == "loading" ? Str(Resource.String.TxAltimtr) + " . . . "
                : Str(Resource.String.errNumAltim);
            Assert.Equal(expected, message);
        }

        [Fact]
        public void NewHeadingLoadsAndDrawsItsProfile()
        {
            OpenProfile(44.40, 8.95);
            // Asking for a new course removes the chart and shows the heading entry.
            Click(Resource.Id.btnNewRoute);
            Assert.Null(Chart());
            Assert.Equal(ViewStates.Visible, View<EditText>(Resource.Id.TxtRoute).Visibility);

            // 270° is due west.
            TypeHeading("270");
            Assert.True(WaitFor(() => Chart() != null));

            // West along the parallel, from the sea onto the shore.
            Assert.True(ModMain.geopunto2.Longitude < ModMain.geopunto1.Longitude);
            // Going due west keeps the latitude, here to three decimals.
            Assert.Equal(ModMain.geopunto1.Latitude, ModMain.geopunto2.Latitude, 3);
            // The first sample is below sea level and sample 15 above it.
            Assert.True(ModMain.Points_chart[0].Altitude < 0);
            Assert.True(ModMain.Points_chart[15].Altitude > 0);
            // At least one segment must be drawn in red.
            Assert.Contains(Drawn(), d => d.StartsWith("line") && d.EndsWith(Color.Red.ToString()));
        }

        /// <summary>Controllo_Route: a bad entry marks its field red and loads nothing.</summary>
        [Theory]
        [InlineData("d", "400", "", "", Resource.Id.TxtRoute)]
        [InlineData("d", "abc", "", "", Resource.Id.TxtRoute)]
        [InlineData("d", "", "", "", Resource.Id.TxtRoute)]
        [InlineData("d", "360", "", "", 0)]
        [InlineData("s", "90.5", "", "", Resource.Id.TxtRoute)]
        [InlineData("s", "90", "61", "", Resource.Id.TxtRoutm)]
        [InlineData("s", "90", "30", "61", Resource.Id.TxtRouts)]
        [InlineData("s", "45", "30", "30.5", 0)]
        public void HeadingIsCheckedInTheUsersAngleFormat(string format, string d, string m, string s, int redField)
        {
            // The format is set after the profile is open, so the heading fields follow it when
            // the new-course button is pressed.
            OpenProfile(44.40, 8.93);
            Ui(() => ModMain.MInitDegree = format);
            Click(Resource.Id.btnNewRoute);
            // The minutes field is visible only in the degrees, minutes and seconds format "s".
            Assert.Equal(format == "s" ? ViewStates.Visible : ViewStates.Invisible, View<EditText>(Resource.Id.TxtRoutm).Visibility);

            // In "d" 400, "abc" and an empty field are refused while 360 is accepted; in "s" the
            // degrees must be whole, minutes or seconds of 61 are refused, and 45° 30' 30.5" is
            // accepted.
            TypeHeading(d, m, s);

            int[] fields = { Resource.Id.TxtRoute, Resource.Id.TxtRoutm, Resource.Id.TxtRouts };
            // The fields marked red must be exactly the expected one, or none when redField is 0.
            Assert.Equal(fields.Where(f => f == redField), fields.Where(Red));
            // The heading field stays enabled only while the entry is refused; an accepted heading
            // disables it and loads the profile.
            Assert.Equal(redField != 0, View<EditText>(Resource.Id.TxtRoute).Enabled);
            if (redField == 0)
                Assert.True(WaitFor(() => Chart() != null));
        }

        /// <summary>The sonar's sound clears the message line on the next results, so it is off here.</summary>
        [Theory]
        [InlineData(44.40, 8.95, false)]
        [InlineData(44.40, 8.93, true)]
        public void BackShowsTheProfileLineAndWarnsOfLandAhead(double lat, double lon, bool warning)
        {
            // Zoom 13 gives the longest course; only from 44.40, 8.93 must it warn of land ahead.
            OpenProfile(lat, lon, 13);
            Ui(() => ModMain.MinitSonar = false);
            Ui(() => Current.OnBackPressed());
            // Back returns to the main screen only after the profile screen has closed, so the
            // test polls for it.
            Assert.True(WaitFor(() => Current is MainActivity));
            Settle();

            // The last polyline drawn must be the red profile line from the course's start to its
            // end.
            var line = GoogleMap.Current.Polylines.Last();
            Assert.Equal(Color.Red.ToArgb(), line.Color);
            Assert.Equal(new[] { ModMain.geopunto1.Latitude, ModMain.geopunto2.Latitude }, line.Points.Select(p => p.Latitude));
            // With a warning the message line shows the depth-limit text in red; without one it is
            // empty.
            Assert.Equal(warning ? Str(Resource.String.TxtDepthLimit) : "", Text(Resource.Id.TxtMessage));
            Assert.Equal(warning, Red(Resource.Id.TxtMessage));
        }
    }
}
