using System;
using Xunit;

namespace MelraRen.Tests
{
    public class GeodesyTests
    {
        [Fact]
        public void PointAlongCourseComesBackAtThatDistanceAndBearing()
        {
            var start = new PointLocation(44.40, 8.93, 0);
            PointLocation end = Geo3D.GetPositionPointOnRoute(start, Math.PI / 4, 1852);
            Assert.InRange(Geo3D.GeoDistance(start, end), 1840, 1864);
            Assert.InRange(Geo3D.Rad2deg(Geo3D.GeoAzimut(start, end)), 44, 46);
        }
    }
}
