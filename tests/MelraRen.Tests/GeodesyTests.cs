using System;
using Xunit;

namespace MelraRen.Tests
{
    /// <summary>
    /// Geo3D against WGS84 values computed independently: Vincenty's inverse and direct formulas
    /// for distances, bearings and end points, Krüger's n-series for UTM; and against grid values
    /// computed independently for other projections and ellipsoids, each converted back.
    /// </summary>
    public class GeodesyTests : IDisposable
    {
        // GeoDistance keeps the radius of the first point it is called with; start each test
        // without it.
        public GeodesyTests() => Geo3D.Ragmed = 0;

        // A projection test sets Geo3D's datum fields itself; the next test starts on WGS84 again.
        public void Dispose() => GeoDatum.DatumGPS("WGS84");

        // A datum name that DatumGPS does not know leaves the fields as the test set them.
        const string AsSet = "";

        static void Projection(int method, double a, double invFlattening, double lat0, double lon0,
            double k0, double falseE, double falseN)
        {
            Geo3D.Method = method;
            Geo3D.Ragmax = a;
            Geo3D.Ragmin = a * (1 - 1 / invFlattening);
            Geo3D.CnvLt0 = lat0;
            Geo3D.CnvLn0 = lon0;
            Geo3D.ScaleF = k0;
            Geo3D.FalseE = falseE;
            Geo3D.FalseN = falseN;
            Geo3D.ConvLn = 0;
        }

        static void AssertRoundTrip(PointLocation start, PointW grid, int zone = 0)
        {
            PointLocation back = Geo3D.GeoFromUTM(grid, 0, zone, false, AsSet);
            Assert.InRange(back.Latitude, start.Latitude - 1e-7, start.Latitude + 1e-7);
            Assert.InRange(back.Longitude, start.Longitude - 1e-7, start.Longitude + 1e-7);
        }

        [Theory]
        [InlineData(44.40, 8.93, 60, 1852, 44.408332, 8.950136)] // 1 NM out of Genoa
        [InlineData(-43.00, 147.00, 160, 18520, -43.156625, 147.077879)] // 10 NM off Tasmania
        public void PointAlongCourseLandsWhereTheGeodesicDoes(double lat, double lon, double course,
            double metres, double expectedLat, double expectedLon)
        {
            var start = new PointLocation(lat, lon, 0);
            PointLocation end = Geo3D.GetPositionPointOnRoute(start, Geo3D.Deg2rad(course), metres);

            Assert.InRange(Geo3D.GeoDistance(end, new PointLocation(expectedLat, expectedLon, 0)), 0, metres * 0.002);
        }

        [Theory]
        [InlineData(44.4043, 8.9045, 44.3036, 9.2097, 26782.45)] // Genoa to Portofino
        [InlineData(44.05, 9.35, 44.05, 9.35, 0)] // anchor not moved (the plain formula gives NaN here)
        public void DistanceMatchesTheGeodesic(double lat1, double lon1, double lat2, double lon2, double expected)
        {
            double d = Geo3D.GeoDistance(new PointLocation(lat1, lon1, 0), new PointLocation(lat2, lon2, 0));

            Assert.InRange(d, expected * 0.998, expected * 1.002);
        }

        [Theory]
        [InlineData(44.40, 8.93, 44.50, 8.93, 0)] // same meridian, north
        [InlineData(44.50, 8.93, 44.40, 8.93, 180)] // same meridian, south
        [InlineData(44.4043, 8.9045, 44.4043, 9.1345, 89.92)] // same parallel, east
        [InlineData(44.4043, 9.1345, 44.4043, 8.9045, 270.08)] // same parallel, west
        [InlineData(44.3036, 9.2097, 44.4043, 8.9045, 294.80)] // Portofino to Genoa
        [InlineData(36.1408, -5.3536, 35.8989, 14.5146, 84.97)] // Gibraltar to Malta: north of east, to a lower latitude
        public void BearingMatchesTheGeodesic(double lat1, double lon1, double lat2, double lon2, double expected)
        {
            double az = Geo3D.Rad2deg(Geo3D.GeoAzimut(new PointLocation(lat1, lon1, 0), new PointLocation(lat2, lon2, 0)));

            Assert.InRange(az, expected - 0.15, expected + 0.15);
        }

        [Theory]
        [InlineData(44.4043, 8.9045, 32, false, 492395.56, 4916783.58)] // Genoa lighthouse
        [InlineData(-33.8568, 151.2153, 56, true, 334900.57, 6252288.75)] // Sydney Opera House
        public void UtmMatchesTheReferenceAndConvertsBack(double lat, double lon, int zone, bool south,
            double easting, double northing)
        {
            // As the fix averaging does: zone from ZonaUTM, hemisphere from the latitude.
            int meridm = 0;
            string label = string.Empty;
            Geo3D.ZonaUTM(new PointLocation(lat, lon, 0), ref meridm, ref label);
            PointW utm = Geo3D.GeoToUTM(new PointLocation(lat, lon, 12), 0);
            PointLocation back = Geo3D.GeoFromUTM(utm, 0, meridm, south);

            Assert.Equal(zone, meridm);
            Assert.InRange(utm.X, easting - 0.05, easting + 0.05);
            Assert.InRange(utm.Y, northing - 0.05, northing + 0.05);
            Assert.InRange(back.Latitude, lat - 1e-7, lat + 1e-7);
            Assert.InRange(back.Longitude, lon - 1e-7, lon + 1e-7);
            Assert.Equal(12, back.Altitude, 6);
        }

        [Theory]
        [InlineData(44.4043, 8.9045, "32T")] // Genoa
        [InlineData(-33.8568, 151.2153, "56H")] // Sydney
        [InlineData(-62.20, -58.90, "21E")] // South Shetland Islands, south of 56°S
        [InlineData(60.3913, 5.3221, "32V")] // Bergen: zone 32 widened over south-west Norway
        [InlineData(78.2232, 15.6267, "33X")] // Longyearbyen: Svalbard's own zones
        public void ZoneAndBandMatchTheUtmGrid(double lat, double lon, string expected)
        {
            int meridm = 0;
            string zone = string.Empty;
            Geo3D.ZonaUTM(new PointLocation(lat, lon, 0), ref meridm, ref zone);

            Assert.Equal(expected, zone);
        }

        [Theory]
        [InlineData(44.4043, 8.9045, 492395.56, 4916783.58)] // Genoa lighthouse, as in UTM zone 32
        [InlineData(60.0, 14.0, 778711.23, 6661953.04)] // 5° east of the zone's meridian
        public void TransverseMercatorSeriesMatchesUtmAndConvertsBack(double lat, double lon,
            double easting, double northing)
        {
            Projection(98240, 6378137, 298.257223563, 0, 9, 0.9996, 500000, 0);
            var start = new PointLocation(lat, lon, 0);
            PointW grid = Geo3D.GeoToUTM(start, 0, AsSet);

            Assert.InRange(grid.X, easting - 0.01, easting + 0.01);
            Assert.InRange(grid.Y, northing - 0.01, northing + 0.01);
            AssertRoundTrip(start, grid);
        }

        [Fact]
        public void KrovakMatchesTheReferencePointAndConvertsBack()
        {
            // S-JTSK on Bessel 1841; the grid gives southing as X and westing as Y.
            Projection(9819, 6377397.155, 299.1528128, 49.5, 24.0 + 50.0 / 60, 0.9999, 0, 0);
            Geo3D.CnvAzl = 30.28813972;
            Geo3D.CnvLt1 = 78.5;
            var start = new PointLocation(50.20901167, 16.84977194, 0);
            PointW grid = Geo3D.GeoToUTM(start, 0, AsSet);

            Assert.InRange(grid.X, 1050538.63 - 0.01, 1050538.63 + 0.01);
            Assert.InRange(grid.Y, 568991.00 - 0.01, 568991.00 + 0.01);
            AssertRoundTrip(start, grid);
        }

        [Fact]
        public void LambertOneParallelAppliesTheScaleFactor()
        {
            // NTF Lambert zone II on Clarke 1880 (IGN), central meridian Paris: k0 is not 1.
            Projection(9801, 6378249.2, 293.4660212936269, 46.8, 2.33722917, 0.99987742, 600000, 2200000);
            var start = new PointLocation(45.0, 3.0, 0);
            PointW grid = Geo3D.GeoToUTM(start, 0, AsSet);

            Assert.InRange(grid.X, 652278.14 - 0.01, 652278.14 + 0.01);
            Assert.InRange(grid.Y, 2000145.07 - 0.01, 2000145.07 + 0.01);
            AssertRoundTrip(start, grid);
        }

        [Fact]
        public void TransverseMercatorWithALongitudeOffsetConvertsBack()
        {
            Projection(9807, 6378137, 298.257223563, 0, 0, 0.9996, 500000, 0);
            Geo3D.ConvLn = 2.33722917;
            var start = new PointLocation(44.4043, 8.9045, 0);
            int zone = 0;
            string label = string.Empty;
            Geo3D.ZonaUTM(start, ref zone, ref label, AsSet);

            AssertRoundTrip(start, Geo3D.GeoToUTM(start, 0, AsSet), zone);
        }

        [Fact]
        public void EveryStateOfferedHasItsDatumsEachLabelledWithItsOwnDatum()
        {
            string[] states = null, labels = null, codes = null;
            GeoDatum.Load_DatumCode("03", ref states, ref labels, ref codes);
            Assert.Contains("U.S.A. / Montana", labels);

            foreach (string state in codes)
            {
                string[] datums = null, descriptions = null, none = null;
                GeoDatum.Load_DatumCode(state, ref datums, ref descriptions, ref none);
                Assert.True(datums != null, state + " offers no datum");
                for (int i = 0; i < datums.Length; i++)
                    if (datums[i].StartsWith("NAD27") || datums[i].StartsWith("NAD83"))
                        Assert.StartsWith(datums[i].Substring(0, 5), descriptions[i]);
            }
        }
    }
}
