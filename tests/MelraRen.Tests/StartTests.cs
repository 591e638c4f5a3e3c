/*
 * Drives the whole app on the simulated phone through PhoneRunner. Each test starts the main
 * screen, feeds GPS fixes and clicks buttons, then reads the map's markers, polylines and camera
 * and the text on screen. The map is read through GoogleMap.Current, so each test waits with
 * WaitFor or Settle before asserting on it. The cases are the first-run permission prompt, an
 * offline start, fixes being followed, a main screen made again, and the button bar.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Android;
using Android.App;
using Android.Gms.Maps;
using Android.Views;
using Xunit;
using static MelraRen.Tests.PhoneRunner;

namespace MelraRen.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Titles of the markers on the map at this moment; "Boat" and "Start" are the ones the
        /// tests look for.
        /// </summary>
        static string[] Titles() { return GoogleMap.Current.Markers.Select(m => m.Title).ToArray(); }

        [Fact]
        public void FirstRunAsksForLocationAndTheFirstFixShowsBoatStartTrackAndPosition()
        {
            // With location not yet allowed, the prompt is up and the start button shows. The
            // anchor button stays hidden until a fix arrives, and the settings file is already
            // written.
            Start(allow: false);
            Assert.NotNull(Phone.Prompt);
            Assert.Equal(ViewStates.Visible, View<View>(Resource.Id.BtnStarts).Visibility);
            Assert.Equal(ViewStates.Gone, View<View>(Resource.Id.BtnAnchor).Visibility);
            Assert.True(File.Exists(Path.Combine(Storage, "BoatPilot", "Settings")));

            Phone.AnswerPrompt(true);
            Settle();
            Fix(44.40, 8.93);
            Assert.True(WaitFor(() => Titles().Contains("Boat")));
            Assert.Contains("Start", Titles());
            Assert.Contains(Str(Resource.String.TxtLatitude), Text(Resource.Id.TxtMessage));
            // The track is drawn as a single yellow polyline (255, 255, 0).
            Assert.Equal(new Android.Graphics.Color(255, 255, 0).ToArgb(), GoogleMap.Current.Polylines.Single().Color);
            Assert.Equal(ViewStates.Visible, View<View>(Resource.Id.BtnAnchor).Visibility);
        }

        [Fact]
        public void OfflineStartShowsTheNetworkErrorAndOkClosesTheApp()
        {
            Start(network: false);
            Assert.Equal(Str(Resource.String.errNetwork), DialogMessage);
            Dialog(Str(Resource.String.ok));
            // Current is null once the activity is gone, so OK closes the app.
            Assert.Null(Current);
        }

        /// <summary>The first fix centres the map whatever the settings; north up alone leaves it there.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LaterFixesMoveTheBoatAndExtendTheTrack(bool northUp)
        {
            Start();
            ModMain.MinitNorth = northUp;
            ModMain.MinitCentr = false;
            Fix(44.40, 8.93);
            // The first fix centres the camera on 44.40 even though centring is off.
            Assert.True(WaitFor(() => System.Math.Abs(GoogleMap.Current.CameraPosition.Target.Latitude - 44.40) < 1e-6));
            Thread.Sleep(5200);
            Fix(44.41, 8.94);
            Assert.True(WaitFor(() => GoogleMap.Current.Polylines.Single().Points.Count == 2));
            var boat = GoogleMap.Current.Markers.First(m => m.Title == "Boat");
            Assert.Equal(44.41, boat.Position.Latitude, 5);
            // With centring off, the boat marker moves to the second fix while the camera stays on
            // the first, for either northUp value; the track then holds both points.
            Assert.Equal(44.40, GoogleMap.Current.CameraPosition.Target.Latitude, 6);
        }

        /// <summary>The system ends the main screen and makes it again: the new one starts as the first did.</summary>
        [Fact]
        public void MainScreenMadeAgainStartsAfresh()
        {
            Start();
            Fix(44.40, 8.93);
            Ui(() => Current.Finish());
            Settle();
            // The crash count is taken before the restart, so only a crash caused by making the
            // screen again fails the test.
            int crashes = Android.OS.Looper.Crashes.Count;
            Application.Context.StartActivity(new Android.Content.Intent(Application.Context, typeof(MainActivity)));
            Settle();

            Assert.Equal(crashes, Android.OS.Looper.Crashes.Count);
            Fix(44.41, 8.94);
            Assert.True(WaitFor(() => Titles().Contains("Boat")));
            Assert.Contains(Str(Resource.String.TxtLatitude), Text(Resource.Id.TxtMessage));
        }

        [Fact]
        public void ButtonsSwapCycleTheMapOpenPagesRestartAndClose()
        {
            // An Italian phone writes 12,5: the pages still get 12.5.
            var phone = Application.Context.Resources.Configuration;
            var locale = phone.Locale;
            // The locale is switched only around Start, so the app picks it up as it starts. The
            // finally puts the old locale back so other tests do not inherit it.
            phone.SetLocale(new Java.Util.Locale("it-IT"));
            try
            {
                Start();
            }
            finally
            {
                phone.SetLocale(locale);
            }
            Fix(44.40, 8.93);
            Ui(() => GoogleMap.Current.ZoomTo(12.5f));
            Settle();
            Click(Resource.Id.BtnModMap);
            Assert.Equal(GoogleMap.MapTypeSatellite, GoogleMap.Current.MapType);
            Click(Resource.Id.BtnModMap); Click(Resource.Id.BtnModMap); Click(Resource.Id.BtnModMap);
            // One click gives satellite and three more bring the normal map back, so the button
            // cycles through four map types.
            Assert.Equal(GoogleMap.MapTypeNormal, GoogleMap.Current.MapType);

            Click(Resource.Id.BtnMoreBt);
            // The more button swaps the button bar: the map-type button hides and the AIS button
            // shows.
            Assert.Equal(ViewStates.Gone, View<View>(Resource.Id.BtnModMap).Visibility);
            Assert.Equal(ViewStates.Visible, View<View>(Resource.Id.BtnAISmar).Visibility);
            Click(Resource.Id.BtnAISmar);
            Click(Resource.Id.BtnTraffc);
            Assert.Equal(2, Phone.PagesOpened.Count);
            Assert.Contains("lat=44.400", Phone.PagesOpened[0]);
            Assert.Contains("zoom=12.5", Phone.PagesOpened[0]);
            // The opened pages carry the position and zoom with a period, not the Italian comma.
            Assert.Contains("zoom:12.5", Phone.PagesOpened[1]);

            Click(Resource.Id.BtnInizio);
            Dialog(Str(Resource.String.TxtYesAns));
            Assert.DoesNotContain("Start", Titles());
            Fix(44.45, 8.95);
            // After the restart is confirmed, the Start marker is gone, and the next fix places a
            // new one there, north of 44.44.
            Assert.True(WaitFor(() => GoogleMap.Current.Markers.Any(m => m.Title == "Start" && m.Position.Latitude > 44.44)));

            Ui(() => Current.OnBackPressed());
            Dialog(Str(Resource.String.TxtYesAns));
            // Confirming the prompt on the back button closes the app.
            Assert.Null(Current);
        }
    }
}
