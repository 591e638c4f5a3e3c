using System;
using Xunit;

namespace MelraRen.Tests
{
    /// <summary>
    /// Geo3D against WGS84 values computed independently: Vincenty's inverse and direct formulas
    /// for distances, bearings and end points, Krüger's n-series for UTM.
    /// </summary>
    public class GeodesyTests
    {
        // GeoDistance keeps the radius of the first point it is called with; start each test
        // without it.
        public GeodesyTests() => Geo3D.Ragmed = 0;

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
    }
}
