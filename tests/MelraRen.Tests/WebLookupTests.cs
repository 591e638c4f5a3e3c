/*
 * Runs the app's web lookups against the replacement services that ServiceHost routes to, and
 * checks what the screens and the ModMain flags show on success and on failure. Unreachable
 * reroutes every service to a closed local port while a body runs, then restores the route;
 * WeatherTests uses it too. ElevationService and DeclinationService supply the values the app is
 * expected to show.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Android.Views;
using MelraRen.Services;
using Xunit;
using static MelraRen.Tests.PhoneRunner;

namespace MelraRen.Tests
{
    /// <summary>
    /// The app's web lookups against the replacement services: live depth at the boat, magnetic
    /// north, place search, and the elevation clients' flags when a request fails.
    /// </summary>
    public class WebLookupTests
    {
        static string ClosedPort()
        {
            // Port 0 lets the system choose a free port. Stopping the listener at once leaves
            // nothing on that port, so requests sent there are refused.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        internal static void Unreachable(Action body)
        {
            string services = ServiceHost.RoutedTo;
            ServiceHost.Route(ClosedPort());
            // The finally restores the previous route even when an assertion inside body fails.
            try { body(); }
            finally { ServiceHost.Route(services); }
        }

        [Fact]
        public void AFixGetsTheDepthAtTheBoatAndTheCompassTurnedByTheDeclination()
        {
            Start();
            Fix(44.41, 8.94);
            double depth = ElevationService.Terrain(44.41, 8.94);
            // A negative terrain height is a sea depth, which the message shows in the chosen
            // unit.
            Assert.True(depth < 0);
            Assert.True(WaitFor(() => Text(Resource.Id.TxtMessage).Contains(Str(Resource.String.TxDepth))));
            Assert.Contains(ModUtil.Unit_Convert(depth, "0.0"), Text(Resource.Id.TxtMessage));

            Assert.True(WaitFor(() => View<View>(Resource.Id.NorthLancet).Visibility == ViewStates.Visible));
            // The north lancet is rotated by the declination at the fix, compared to one decimal.
            Assert.Equal(DeclinationService.Bearing(44.41, 8.94), View<View>(Resource.Id.NorthLancet).Rotation, 1);

            // Over 10 NM on, the declination is asked again and the lancet follows, with the map
            // left where it is (a camera move turns the lancet too).
            Ui(() => { ModMain.MinitCentr = false; ModMain.MinitNorth = false; });
            // From 44.41 to 43.0 is 1.41° of latitude, about 85 NM, well over 10 NM.
            Fix(43.0, 8.94);
            Assert.True(WaitFor(() => Math.Abs(View<View>(Resource.Id.NorthLancet).Rotation - DeclinationService.Bearing(43.0, 8.94)) < 0.05));
        }

        [Fact]
        public void WithTheServicesUnreachableThePositionStillShows()
        {
            Unreachable(() =>
            {
                int crashes = Android.OS.Looper.Crashes.Count;
                Start();
                Fix(44.41, 8.94);
                Settle(1500);
                Assert.Contains(Str(Resource.String.TxtLatitude), Text(Resource.Id.TxtMessage));
                // The crash count is the same before and after, so failed lookups did not crash
                // the UI thread.
                Assert.Equal(crashes, Android.OS.Looper.Crashes.Count);
            });
        }

        [Fact]
        public void APlaceSearchListsTheMatchesWithRegionAndCountry()
        {
            Stop();
            ModMain.loc_Name = "Genoa";
            ModMain.loc_Ctry = "Italy";
            var search = new SearchLocation();
            search.GetLocations();
            Assert.True(WaitFor(() => search.Location_Ok || search.Location_Ko));
            var place = search.LocationList.Single();
            Assert.Equal("Italy", place.LocCountry);
            // The latitude may come with a comma, so it is normalised before parsing and compared
            // rounded to whole degrees.
            Assert.Equal(44.4, double.Parse(place.LocLatitude.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture), 0);

            ModMain.loc_Name = "Nowhereville";
            ModMain.loc_Ctry = "";
            search = new SearchLocation();
            search.GetLocations();
            Assert.True(WaitFor(() => search.Location_Ok || search.Location_Ko));
            // A name with no match gives an empty list.
            Assert.Empty(search.LocationList);
        }

        [Fact]
        public void ElevationLookupsRaiseTheirFlagsAndKeepTheOldValueOnFailure()
        {
            Stop();
            var points = new[] { new PointLocation(44.41, 8.94, 0), null, new PointLocation(44.0, 9.5, 0), null };
            new MultiElevations().GetPartOfElevations(points, 0, 3);
            Assert.True(WaitFor(() => ModMain.ElevationsLoaded));
            // Two of the four entries are null, and the count comes out at 2, the points that are
            // not null.
            Assert.Equal(2, ModMain.ElevationNrPoints);
            Assert.Equal(ElevationService.Terrain(44.0, 9.5), points[2].Altitude, 1);

            new SingleElevation().GetElevation(new PointLocation(44.0, 9.5, 0));
            Assert.True(WaitFor(() => ModMain.ElevtPointLoaded));
            Assert.Equal(points[2].Altitude, ModMain.ElevationPosition, 1);

            Unreachable(() =>
            {
                new SingleElevation().GetElevation(new PointLocation(44.41, 8.94, 0));
                Assert.True(WaitFor(() => ModMain.ElevtPointLoadKo));
                // A failed single lookup raises ElevtPointLoadKo and leaves ElevationPosition at
                // the last value it had.
                Assert.Equal(points[2].Altitude, ModMain.ElevationPosition, 1);
                new MultiElevations().GetPartOfElevations(points, 0, 3);
                Assert.True(WaitFor(() => ModMain.ElevationsLoadKo));
            });
        }
    }
}
