using System;
using System.Globalization;
using Xunit;

namespace MelraRen.Tests
{
    /// <summary>
    /// AstroTime against almanac values. Expected times are in UTC, so the tests pass in any
    /// machine time zone: they convert to TimeZoneInfo.Local.
    /// </summary>
    public class AstroTimeTests
    {
        private const double LondonLat = 51.5074, LondonLon = -0.1278;
        private const double TromsoLat = 69.6492, TromsoLon = 18.9553;
        private const int ToleranceMinutes = 3;

        // Sun

        [Theory]
        [InlineData(2024, 6, 21, 3, 43)] // summer solstice sunrise in UTC, 04:43 BST
        [InlineData(2024, 12, 21, 15, 53)] // winter solstice sunset in UTC
        public void SunriseAndSunsetMatchTheAlmanacInThePhoneTimeZone(int year, int month, int day, int hour, int minute)
        {
            DateTime local = TimeZoneInfo.ConvertTimeFromUtc(
                new DateTime(year, month, day, hour, minute, 0, DateTimeKind.Utc), TimeZoneInfo.Local);
            var astro = new AstroTime(LondonLat, LondonLon, local.Date);
            string expected = local.ToString("HH:mm", CultureInfo.InvariantCulture);

            // The event is whichever of the two falls in that local day.
            string actual = hour < 12 ? astro.sunriseHour : astro.sunsetsHour;
            AssertNear(expected, actual);
        }

        [Theory]
        [InlineData(6, 21)] // midnight sun
        [InlineData(12, 21)] // polar night
        public void PolarDaysHaveNoSunriseNorSunset(int month, int day)
        {
            var astro = new AstroTime(TromsoLat, TromsoLon, new DateTime(2024, month, day));

            Assert.Equal("-", astro.sunriseHour);
            Assert.Equal("-", astro.sunsetsHour);
        }

        // Moon

        [Theory]
        [InlineData(2024, 4, 8, "moonphase01")] // new moon 18:21 UTC
        [InlineData(2024, 4, 15, "moonphase03")] // first quarter 19:13 UTC
        [InlineData(2024, 4, 23, "moonphase05")] // full moon 23:49 UTC
        [InlineData(2024, 5, 1, "moonphase07")] // last quarter 11:27 UTC
        public void MoonPhaseIconMatchesTheAlmanacPhase(int year, int month, int day, string icon)
        {
            var astro = new AstroTime(LondonLat, LondonLon, new DateTime(year, month, day));

            Assert.Equal(icon, astro.moonphsIcon);
        }

        private static void AssertNear(string expected, string actual)
        {
            Assert.Matches(@"^\d\d:\d\d$", actual);
            double diff = (TimeSpan.Parse(actual, CultureInfo.InvariantCulture)
                - TimeSpan.Parse(expected, CultureInfo.InvariantCulture)).TotalMinutes;
            Assert.True(Math.Abs(diff) <= ToleranceMinutes, $"expected {expected}, got {actual}");
        }
    }
}
