/*
 * Tests the anchor alarm and the sonar depth grid by driving the app through the PhoneRunner
 * helpers. Each test begins with Start, feeds GPS positions with Fix and reads the map's markers
 * and circles and the recorded sounds. Steps that run asynchronously are awaited with WaitFor
 * before anything is asserted. The sonar test's second Start, with keepStorage: true, checks that
 * the sonar count is saved across a restart.
 */
using System.Linq;
using Android;
using Android.Gms.Location;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Xunit;
using static MelraRen.Tests.PhoneRunner;

namespace MelraRen.Tests
{
    /// <summary>
    /// The anchor alarm (Anchor, the splash, the uboat alarm, Undock) and the sonar depth grid
    /// (points around the map centre, their depths as markers, the daily point limit).
    /// </summary>
    public class AnchorSonarTests
    {
        static Marker[] Markers(string title) { return GoogleMap.Current.Markers.Where(m => m.Title == title).ToArray(); }

        /// <summary>The first fix, once its depth is shown (the message line is then left to the job).</summary>
        static void FirstFix()
        {
            Fix(44.40, 8.93);
            Assert.True(WaitFor(() => !double.IsNaN(ModMain.actAltitude)));
        }

        /// <summary>
        /// Phone.SoundsPlayed is locked for both clearing and reading because it is shared with
        /// whatever records the sounds.
        /// </summary>
        static void ClearSounds() { lock (Phone.SoundsPlayed) Phone.SoundsPlayed.Clear(); }

        static bool Played(string sound) { lock (Phone.SoundsPlayed) return Phone.SoundsPlayed.Contains(sound); }

        [Fact]
        public void AnchorSplashClosesAndAFixOutsideTheDistanceSoundsTheAlarmUntilBackOrUndock()
        {
            Start();
            ModMain.MinitDistance = 2;
            ModMain.MinitUnit = "m";
            Fix(44.40, 8.93);
            Click(Resource.Id.BtnAnchor);
            Assert.True(WaitFor(() => Current is AnchorActivity));
            Assert.Equal(44.40, Markers("Anchor").Single().Position.Latitude, 6);
            Assert.True(WaitFor(() => Current is MainActivity && Markers("Sonar").Length > 0, 8000));
            Assert.Equal(ViewStates.Visible, View<View>(Resource.Id.BtnUndock).Visibility);
            Assert.Equal(ViewStates.Gone, View<View>(Resource.Id.BtnAnchor).Visibility);
            // The sonar's ship sound must end first: a player still playing skips the alarm.
            Settle();

            ClearSounds();
            // 0.00003° of latitude is about 3.3 m, beyond the 2 m alarm distance. So the alarm
            // sounds, and the message shows the DataAnchor text followed by " 3".
            Fix(44.40003, 8.93);
            Assert.True(Played("uboat"));
            Assert.StartsWith(Str(Resource.String.DataAnchor) + " 3", Text(Resource.Id.TxtMessage));
            Fix(44.40, 8.93);
            // Returning to the anchor point clears the message. The next drift then sounds the
            // alarm again, showing that the alarm repeats.
            Assert.Equal("", Text(Resource.Id.TxtMessage));
            ClearSounds();
            Fix(44.40003, 8.93);
            Assert.True(Played("uboat"));

            Click(Resource.Id.BtnUndock);
            Assert.Empty(Markers("Anchor"));
            Assert.True(WaitFor(() => Current is MainActivity, 8000));
            Assert.Equal(ViewStates.Visible, View<View>(Resource.Id.BtnAnchor).Visibility);
            ClearSounds();
            // This fix is about 6.7 m from the old anchor, farther than before, yet after Undock
            // it must stay silent.
            Fix(44.40006, 8.93);
            Assert.False(Played("uboat"));
        }

        [Theory]
        [InlineData(true, 5.0, Resource.String.GPSndata)]
        [InlineData(false, 0.0, Resource.String.TxtDistance)]
        public void AnchorIsRefusedWithoutGpsOrWithoutAlarmDistance(bool gpsLost, double distance, int message)
        {
            Start();
            FirstFix();
            ModMain.MinitDistance = distance;
            if (gpsLost) { LocationServices.SetLocationAvailable(false); Settle(); }
            Click(Resource.Id.BtnAnchor);
            Assert.StartsWith(Str(message), Text(Resource.Id.TxtMessage));
            Assert.Empty(Markers("Anchor"));
            Assert.IsType<MainActivity>(Current);
        }

        [Fact]
        public void SonarRunsByItselfThenOnTheButtonWithDepthMarkersSoundAndASavedCount()
        {
            Start();
            ModMain.MinitUnit = "m";
            Fix(44.40, 8.93);
            // The first fix alone starts a sonar run. It must end with a 5×5 grid of 25 markers
            // and no search circle left on the map.
            Assert.True(WaitFor(() => Markers("Sonar").Length == 25 && GoogleMap.Current.Circles.Count == 0, 10000));
            Assert.True(Played("ship"));
            LatLngBounds visible = null;
            Ui(() => visible = GoogleMap.Current.Projection.VisibleRegion.LatLngBounds);
            Assert.All(Markers("Sonar"), m => Assert.True(visible.Contains(m.Position)));
            Assert.Equal(25, ModMain.MinitNumSonar);

            var grid = Markers("Sonar");
            ClearSounds();
            Click(Resource.Id.BtnMoreBt);
            Click(Resource.Id.BtnSonarM);
            Assert.True(WaitFor(() => GoogleMap.Current.Circles.Count == 1 && GoogleMap.Current.Circles[0].Radius > 20));
            Assert.True(WaitFor(() => GoogleMap.Current.Circles.Count == 0 && Markers("Sonar").Length == 25, 8000));
            var circle = Markers("Sonar");
            // The button's run replaces the automatic grid with new marker objects rather than
            // reusing the old ones.
            Assert.Empty(circle.Intersect(grid));
            Assert.Equal(44.40, circle[0].Position.Latitude, 5);
            Assert.True(Played("ship"));
            // Each marker's Tag is its index into ElevationPointG, and its icon shows that point's
            // altitude with one decimal.
            Assert.All(circle, m => Assert.Equal(
                ModMain.ElevationPointG[((MyJavaConvert<int>)m.Tag).Value].Altitude.ToString("0.0"), m.Icon.Text));
            Assert.True(circle.Select(m => m.Icon.Text).Distinct().Count() > 1);

            Start(keepStorage: true);
            // 25 points from the automatic run plus 25 from the button run give 50, read back
            // after the restart.
            Assert.Equal(50, ModMain.MinitNumSonar);
        }

        [Fact]
        public void TwoSearchesWithinTwoSecondsEachClearTheirOwnCircle()
        {
            Start();
            FirstFix();
            int crashes = Android.OS.Looper.Crashes.Count;
            Click(Resource.Id.BtnMoreBt);
            // Both clicks run in one UI callback, so the second search starts while the first
            // circle is still drawn. The test passes only if both circles are removed and no
            // Looper crash is added.
            Ui(() => { var sonar = Current.FindViewById<View>(Resource.Id.BtnSonarM); sonar.PerformClick(); sonar.PerformClick(); });
            Assert.True(WaitFor(() => GoogleMap.Current.Circles.Count == 0, 8000));
            Assert.Equal(crashes, Android.OS.Looper.Crashes.Count);
        }

        [Theory]
        [InlineData(799, 824)]
        [InlineData(800, 800)]
        public void SonarButtonIsRefusedAtTheDailyLimitWithoutPro(int countBefore, int countAfter)
        {
            Start();
            FirstFix();
            ModMain.MinitNumSonar = countBefore;
            Click(Resource.Id.BtnMoreBt);
            Click(Resource.Id.BtnSonarM);
            Assert.Equal(countAfter, ModMain.MinitNumSonar);
            Assert.Equal(countBefore >= 800, Text(Resource.Id.TxtMessage) == Str(Resource.String.errTotSonar));
        }
    }
}
