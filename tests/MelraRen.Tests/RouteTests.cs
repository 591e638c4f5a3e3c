/*
 * Exercises the route panel on the main map: adding points by tapping, the cap of 100 points, info
 * windows, moving and dragging points, typed and searched manual points, saving routes and the
 * recorded track, and the list of saved routes. Route point markers are told apart from other
 * markers by all-digit titles such as "00". TapPoint waits for each point's altitude lookup before
 * the next step, because later asserts read geopoints and the leg distances that depend on it.
 * Saved data is checked by reading the "BoatPilot" storage back with StorageHelper, and the
 * saved-route tests seed that storage directly.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;
using Xunit;
using static MelraRen.Tests.PhoneRunner;

namespace MelraRen.Tests
{
    /// <summary>The route panel, manual points, saving and loading routes.</summary>
    public class RouteTests
    {
        /// <summary>
        /// The map of the running app, read fresh on each use.
        /// </summary>
        static GoogleMap Map { get { return GoogleMap.Current; } }

        /// <summary>The app started, a first fix, the route panel open.</summary>
        static void OpenRoutePanel()
        {
            Start();
            Fix(44.40, 8.93);
            // The route panel is opened only after the boat marker is on the map, so the first fix
            // has been handled.
            Assert.True(WaitFor(() => Map.Markers.Any(m => m.Title == "Boat")));
            Click(Resource.Id.BtnPilote);
        }

        /// <summary>The route point markers ("00", "01", ...), in order.</summary>
        static string[] PointTitles()
        {
            string[] t = null;
            // Only all-digit titles are kept, so the boat marker is left out; sorting the
            // two-digit titles as strings puts "00" before "01".
            Ui(() => t = Map.Markers.Where(m => m.Title.All(char.IsDigit)).Select(m => m.Title).OrderBy(s => s).ToArray());
            return t;
        }

        static Marker PointMarker(string title)
        {
            Marker found = null;
            // Null when no marker has the title.
            Ui(() => found = Map.Markers.FirstOrDefault(m => m.Title == title));
            return found;
        }

        /// <summary>A map tap in add mode; waits until the new point has its altitude.</summary>
        static void TapPoint(double lat, double lon)
        {
            int before = 0;
            // The count is read before the tap so the wait can tell when exactly one point has
            // been added.
            Ui(() => before = ModMain.numPoints);
            Map.Click(new LatLng(lat, lon));
            // The new point sits at index before (0-based); it is ready when no altitude lookup is
            // pending and its altitude is no longer NaN.
            Assert.True(WaitFor(() => ModMain.numPoints == before + 1 && !ModMain.markerAltitude
                && !double.IsNaN(ModMain.geopoints[before].Altitude)));
            Settle(300);
        }

        static void Type(int id, string text) { Ui(() => View<TextView>(id).Text = text); }

        [Fact]
        public void AddPointsGivesNumberedMarkersCyanLineAndAltitudes()
        {
            OpenRoutePanel();
            // BtnPointF puts the map in add mode and shows the prompt to tap points.
            Click(Resource.Id.BtnPointF);
            Assert.Equal(ModUtil.StringLoader("TxtPoint"), Text(Resource.Id.TxtMessage));
            TapPoint(44.41, 8.94);
            TapPoint(44.42, 8.95);

            Assert.Equal(new[] { "00", "01" }, PointTitles());
            // Exactly one cyan polyline joins the route points, here both of them.
            var cyan = Map.Polylines.Single(p => p.Color == Android.Graphics.Color.Cyan);
            Assert.Equal(2, cyan.Points.Count);
            // Each point gets the terrain altitude at its tap, to three decimals.
            Assert.Equal(Services.ElevationService.Terrain(44.42, 8.95), ModMain.geopoints[1].Altitude, 3);
        }

        [Fact]
        public void TheHundredAndFirstTapIsRefused()
        {
            OpenRoutePanel();
            Click(Resource.Id.BtnPointF);
            // All 100 taps run in one UI action, at latitudes 44.300 to 44.399 in steps of 0.001.
            Ui(() => { for (int i = 0; i < 100; i++) Map.Click(new LatLng(44.30 + i * 0.001, 8.90)); });
            Assert.True(WaitFor(() => ModMain.numPoints == 100 && !ModMain.markerAltitude));
            Settle();

            // The 101st tap must change nothing but the message.
            Map.Click(new LatLng(44.50, 8.90));
            Settle();
            Assert.Equal(100, ModMain.numPoints);
            Assert.Equal(100, PointTitles().Length);
            Assert.Contains(Str(Resource.String.TxtQuantity), Text(Resource.Id.TxtMessage));
        }

        [Fact]
        public void TappingAPointShowsItsInfoAndTheTotalOfTheLegs()
        {
            OpenRoutePanel();
            Click(Resource.Id.BtnPointF);
            TapPoint(44.41, 8.94);
            TapPoint(44.42, 8.95);
            TapPoint(44.43, 8.93);

            // Each altitude that arrives rebuilds the points: the total must still be the sum of the legs.
            var legs = ModMain.PilotInfoList.ListInfo;
            // The leg from 44.41, 8.94 to 44.42, 8.95 is about 1.36 km, so it must fall between
            // 1300 and 1400 m.
            Assert.InRange(legs[1].Pdistance, 1300, 1400);
            // The total at point 2 must equal legs 1 and 2 to six decimals, even after the points
            // were rebuilt as each altitude arrived.
            Assert.Equal(legs[1].Pdistance + legs[2].Pdistance, legs[2].Tdistance, 6);

            Map.ClickMarker("02");
            Settle();
            string info = null;
            Ui(() => info = Map.InfoWindowText);
            Assert.NotNull(info);
            // The info window must carry all five labels and the total distance in the current
            // unit.
            foreach (var label in new[] { "C:", "D:", "T:", "R:", "I:" }) Assert.Contains(label, info);
            Assert.Contains(ModUtil.Unit_Convert(legs[2].Tdistance, "0.00"), info);

            // Tapping the same marker again must close its info window.
            Map.ClickMarker("02");
            Settle();
            Ui(() => Assert.Null(Map.InfoWindowMarker));
        }

        [Fact]
        public void MoveAPointToANewPlace()
        {
            OpenRoutePanel();
            Click(Resource.Id.BtnPointF);
            TapPoint(44.41, 8.94);
            TapPoint(44.42, 8.95);

            // BtnPMoveR starts move mode: first the marker is picked, then the tap gives its new
            // place.
            Click(Resource.Id.BtnPMoveR);
            Map.ClickMarker("01");
            Settle();
            Map.Click(new LatLng(44.45, 8.99));
            // The marker moves at once, but its altitude arrives later, so the test waits for
            // both.
            Assert.True(WaitFor(() => PointMarker("01")?.Position.Latitude == 44.45 && !ModMain.markerAltitude));
            Assert.Equal(8.99, PointMarker("01").Position.Longitude, 6);
            Assert.Equal(Services.ElevationService.Terrain(44.45, 8.99), ModMain.geopoints[1].Altitude, 3);
        }

        [Fact]
        public void DragDeletesOnePointAfterConfirmingAndDeleteRemovesAll()
        {
            OpenRoutePanel();
            Click(Resource.Id.BtnPointF);
            TapPoint(44.41, 8.94);
            TapPoint(44.42, 8.95);
            TapPoint(44.43, 8.93);

            // Dragging a point asks whether to delete it instead of moving it.
            Map.Drag("01", new LatLng(44.5, 9.0));
            Settle();
            Assert.Equal(Str(Resource.String.AskDelPoint) + " 01?", DialogMessage);
            Dialog(Str(Resource.String.TxtYesAns));
            // After the deletion the points are renumbered: the old "02" at 44.43 becomes "01".
            Assert.Equal(new[] { "00", "01" }, PointTitles());
            Assert.Equal(44.43, PointMarker("01").Position.Latitude, 6);

            // BtnDelete removes every point marker and the cyan line.
            Click(Resource.Id.BtnDelete);
            Assert.Empty(PointTitles());
            Assert.DoesNotContain(Map.Polylines, p => p.Color == Android.Graphics.Color.Cyan);
        }

        [Fact]
        public void BackClosesTheRoutePanel()
        {
            OpenRoutePanel();
            Assert.Equal(ViewStates.Visible, View<View>(Resource.Id.panelButtonsRoutes).Visibility);
            Click(Resource.Id.BtnBackRt);
            Assert.Equal(ViewStates.Gone, View<View>(Resource.Id.panelButtonsRoutes).Visibility);
            Assert.Equal(ViewStates.Visible, View<View>(Resource.Id.panelButtonsNormal).Visibility);
            // Closing the panel also clears the route buttons flag.
            Assert.False(ModMain.VirtRoutBtnON);
        }

        [Fact]
        public void TypedManualPointIsAddedToTheRoute()
        {
            OpenRoutePanel();
            Click(Resource.Id.BtnPointS);
            // BtnPointS opens the screen for typing or searching a point.
            Assert.IsType<PointActivity>(Current);
            Type(Resource.Id.TxtLatDeg, "44.35");
            Type(Resource.Id.TxtLonDeg, "8.9");
            Click(Resource.Id.BtnPointOk);

            Assert.IsType<MainActivity>(Current);
            Assert.Equal(new[] { "00" }, PointTitles());
            // The typed latitude and longitude become marker "00", checked to six decimals.
            Assert.Equal(44.35, PointMarker("00").Position.Latitude, 6);
            Assert.Equal(8.9, PointMarker("00").Position.Longitude, 6);
        }

        [Fact]
        public void SearchedPlaceIsAddedToTheRoute()
        {
            OpenRoutePanel();
            Click(Resource.Id.BtnPointS);
            Type(Resource.Id.TxtPlace, "Portofino");
            Type(Resource.Id.TxtCountry, "Italy");
            Click(Resource.Id.BtnPointSearch);
            // The search runs in the background, so the test waits for the results screen with one
            // result.
            Assert.True(WaitFor(() => Current is LocationActivity && View<ListView>(Resource.Id.View_scrollView).Adapter?.Count == 1));

            // Choosing the result returns to the main screen, where it becomes point "00".
            Ui(() => View<ListView>(Resource.Id.View_scrollView).Select(0));
            Assert.True(WaitFor(() => Current is MainActivity && PointMarker("00") != null));
            Assert.Equal(44.3036, PointMarker("00").Position.Latitude, 4);
            Assert.Equal(9.2097, PointMarker("00").Position.Longitude, 4);
        }

        [Fact]
        public void UnknownPlaceIsReportedOnThePointScreen()
        {
            OpenRoutePanel();
            Click(Resource.Id.BtnPointS);
            Type(Resource.Id.TxtPlace, "Nowhere at all");
            Click(Resource.Id.BtnPointSearch);
            // An unknown place keeps the point screen open with the not-found message.
            Assert.True(WaitFor(() => Current is PointActivity && Text(Resource.Id.TxtPointMsg) == Str(Resource.String.PointNotFound)));
        }

        /// <summary>PointActivity's input rules, per angle format: the message it refuses with, or the point it gives.</summary>
        [Theory]
        [InlineData("d", "44,5", "", "", "8.9", null, 44.5)]
        [InlineData("d", "abc", "", "", "8.9", "PointErrNumber", 0)]
        [InlineData("d", "95", "", "", "8.9", "PointErrRange", 0)]
        [InlineData("s", "44", "30", "36", "9", null, 44.51)]
        [InlineData("r", "0.7", "", "", "0.1", null, 40.107046)]
        public void PointScreenInputRules(string format, string deg, string min, string sec, string lonDeg, string refusal, double latitude)
        {
            // The point screen is started on its own, with no main screen behind it.
            Stop();
            Ui(() =>
            {
                ModMain.MInitDegree = format;
                Application.Context.StartActivity(new Intent(Application.Context, typeof(PointActivity)));
            });
            Settle(100);
            Type(Resource.Id.TxtLatDeg, deg);
            Type(Resource.Id.TxtLatMin, min);
            Type(Resource.Id.TxtLatSec, sec);
            Type(Resource.Id.TxtLonDeg, lonDeg);
            Click(Resource.Id.BtnPointOk);

            if (refusal != null)
            {
                Assert.IsType<PointActivity>(Current);
                Assert.Equal(ModUtil.StringLoader(refusal), Text(Resource.Id.TxtPointMsg));
                // A refused point leaves no manual point to add.
                Assert.False(ModMain.tryManual);
            }
            else
            {
                // An accepted point closes the screen, and with nothing behind it no activity is
                // current.
                Assert.Null(Current);
                Assert.True(ModMain.tryManual);
                Assert.Equal(latitude, ModMain.geoManual.Latitude, 6);
            }
        }

        [Fact]
        public void SaveNeedsTwoPointsAndANameAndStoresWhereSavedRoutesRead()
        {
            OpenRoutePanel();
            Click(Resource.Id.BtnMemSav);
            // With no points the save button only reports the count, 0.
            Assert.Equal(Str(Resource.String.GeopElab) + " = 0", Text(Resource.Id.TxtMessage));

            Click(Resource.Id.BtnPointF);
            TapPoint(44.41, 8.94);
            TapPoint(44.42, 8.95);
            Click(Resource.Id.BtnMemSav);
            Assert.IsType<SaveActivity>(Current);
            Type(Resource.Id.TxtNoteRoute, "first try");
            Click(Resource.Id.BtnSaveOk);
            // A note without a name is refused and the save screen stays open.
            Assert.IsType<SaveActivity>(Current);
            Assert.Equal(Str(Resource.String.SaveNameRequired), Text(Resource.Id.TxtSaveMsg));

            // The name is typed with spaces around it; the saved list must show it without them.
            Type(Resource.Id.TxtNameRoute, " Genoa run ");
            Click(Resource.Id.BtnSaveOk);
            Assert.IsType<MainActivity>(Current);
            Click(Resource.Id.BtnMemory);
            var row = View<ListView>(Resource.Id.listMemo).Rows().Single();
            var texts = row.Descendants().OfType<TextView>().Select(t => t.Text).ToList();
            Assert.Contains("Genoa run", texts);
            // The second text joins the point count and the note on two lines.
            Assert.Contains(Str(Resource.String.memoPoints) + " 2\nfirst try", texts);
        }

        [Fact]
        public void SaveTheRecordedTrackOnlyWhenTheSettingIsOn()
        {
            Start();
            Click(Resource.Id.BtnSavRut);
            // Without the save-track setting the button only shows the GPS alarm message.
            Assert.Contains(Str(Resource.String.GPSalarm), Text(Resource.Id.TxtMessage));

            // A fresh start, this time with the setting on before the first fix.
            Start();
            Ui(() => ModMain.MinitSaveRoute = true);
            Fix(44.40, 8.93);
            // Each depth reply raises one flag that the main timer reads: a point waits for the last one.
            Assert.True(WaitFor(() => ModMain.RouteInfoList.ListInfo.Count == 1));
            int points = 1;
            foreach (double lat in new[] { 44.401, 44.402 })
            {
                // A track point needs 5 s since the last one: the clock of the last one is set back.
                Ui(() => ModMain.datepoin1 = DateTime.Now.AddSeconds(-10));
                Fix(lat, 8.93);
                points++;
                Assert.True(WaitFor(() => ModMain.RouteInfoList.ListInfo.Count == points));
            }
            Click(Resource.Id.BtnSavRut);
            Assert.IsType<SaveActivity>(Current);
            Type(Resource.Id.TxtNameRoute, "Track");
            Click(Resource.Id.BtnSaveOk);

            var storage = new StorageHelper();
            Assert.True(storage.GetFileObject<ObservableCollection<RoutePoints>>("BoatPilot", "RouteList"));
            var saved = ((ObservableCollection<RoutePoints>)storage.Data).Single();
            // The saved entry is marked as a real, recorded route and holds the three recorded
            // points.
            Assert.True(saved.RealRoute);
            Assert.Equal(3, saved.Nr_points);
        }

        [Fact]
        public void TheRecordedTrackStopsWhenItsPointsAreFull()
        {
            Start();
            Ui(() => ModMain.MinitSaveRoute = true);
            Fix(44.40, 8.93);
            Assert.True(WaitFor(() => ModMain.RouteInfoList.ListInfo.Count == 1));
            // A long trip: the last of the 6000 track points is recorded.
            Ui(() =>
            {
                // Every slot up to 6000 is filled with the first point, and the count is set so
                // the next track point is the last one that fits.
                for (int i = 1; i < 6000; i++) ModMain.geopointn[i] = ModMain.geopointn[0];
                ModMain.numPointn = 5999;
                // The last point's time is moved back 10 s, so the next fix qualifies as a track
                // point.
                ModMain.datepoin1 = DateTime.Now.AddSeconds(-10);
            });
            int crashes = Android.OS.Looper.Crashes.Count;
            Fix(44.401, 8.93);

            // The looper must record no new crash from the full track.
            Assert.Equal(crashes, Android.OS.Looper.Crashes.Count);
            // The count must stay at 5999 after the fix.
            Assert.Equal(5999, ModMain.numPointn);
            // The map must hold a single polyline with a single point.
            Assert.Single(Map.Polylines.Single().Points);
        }

        /// <summary>
        /// Builds a saved route at longitude 8.9 with one point per latitude, indexed from 0, and
        /// its note "note " plus the name.
        /// </summary>
        static RoutePoints SavedRoute(string name, params double[] lats)
        {
            var route = new RoutePoints { NameRoute = name, NoteRoute = "note " + name };
            for (int i = 0; i < lats.Length; i++)
                route.PointList.ListInfo.Add(new RoutePointInfo { Indexname = i, MapsPoint = new PointLocation(lats[i], 8.9, 10) });
            // Nr_points is set to match the points added, as a stored route carries it.
            route.Nr_points = lats.Length;
            return route;
        }

        static int MemoRows() { int n = 0; Ui(() => n = View<ListView>(Resource.Id.listMemo).Adapter.Count); return n; }

        /// <summary>
        /// Selecting a row opens its popup menu; Pick must find the item, or the test fails there.
        /// </summary>
        static void MemoMenu(int row, string item)
        {
            Ui(() => View<ListView>(Resource.Id.listMemo).Select(row));
            Ui(() => Assert.True(PopupMenu.Showing.Pick(item)));
            Settle();
        }

        [Fact]
        public void SavedRoutesLoadDeleteAndDeleteAll()
        {
            OpenRoutePanel();
            // The list is stored after the panel is open, so the memory screen reads these three
            // routes.
            new StorageHelper().SaveFileObject("BoatPilot", "RouteList", new ObservableCollection<RoutePoints>
                { SavedRoute("North", 44.50, 44.51, 44.52), SavedRoute("South", 44.30, 44.31), SavedRoute("West", 44.2, 44.21) });

            Click(Resource.Id.BtnMemory);
            Assert.Equal(3, MemoRows());
            MemoMenu(0, Str(Resource.String.memoMenuLoad));
            // Loading "North" brings back its three points, the last one, "02", at 44.52.
            Assert.True(WaitFor(() => Current is MainActivity && PointTitles().Length == 3));
            Assert.Equal(44.52, PointMarker("02").Position.Latitude, 6);

            Click(Resource.Id.BtnMemory);
            // Deleting row 1 ("South") must leave two rows.
            MemoMenu(1, Str(Resource.String.cancel));
            Assert.Equal(2, MemoRows());
            // Delete all asks first and only clears the list after OK.
            MemoMenu(0, Str(Resource.String.memoMenuCancloadAll));
            Assert.Equal(Str(Resource.String.memoMenuCancloadAll) + "?", DialogMessage);
            Dialog(Str(Resource.String.ok));
            // An empty list shows a single row with the empty-memory text.
            Assert.Equal(Str(Resource.String.memoryEmpty), View<ListView>(Resource.Id.listMemo).Rows().Single().Descendants().OfType<TextView>().First().Text);

            var storage = new StorageHelper();
            Assert.True(storage.GetFileObject<ObservableCollection<RoutePoints>>("BoatPilot", "RouteList"));
            // The stored route file must now hold an empty collection.
            Assert.Empty((ObservableCollection<RoutePoints>)storage.Data);
        }

        [Fact]
        public void RouteHelpShowsTheHelpText()
        {
            OpenRoutePanel();
            Click(Resource.Id.BtnHelper);
            Assert.IsType<HelperActivity>(Current);
            Assert.Equal(Str(Resource.String.HelpRoute), Text(Resource.Id.txtHelper));
        }
    }
}
