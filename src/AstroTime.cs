using System;
using System.Globalization;

namespace MelraRen
{
    /// <summary>
    /// Sun and moon times and the moon phase icon for one place and one local day, computed
    /// on the phone: no web service is asked. ModMain.astroTime holds one for ModMain.geoWeathr,
    /// and OpenForecast reads its sunrise and sunset hours to choose the night icons.
    /// </summary>
    public class AstroTime
    {
        /// <summary>
        /// Event times as "HH:mm" in the phone's time zone, rounded to the minute. "-" means the
        /// event does not happen in that local day: midnight sun or polar night for the sun. The
        /// moon rises about 50 minutes later each day, so about once a month a day has no moonrise,
        /// and another no moonset. When an event happens twice in a day, the first one is kept.
        /// </summary>
        public string sunriseHour { get; set; }
        public string sunsetsHour { get; set; }
        public string moonrisHour { get; set; }
        public string moonsetHour { get; set; }
        /// <summary>
        /// Drawable name of the phase at local noon: "moonphase01" new moon, "moonphase02" waxing
        /// crescent, "moonphase03" first quarter, "moonphase04" waxing gibbous, "moonphase05" full,
        /// "moonphase06" waning gibbous, "moonphase07" last quarter, "moonphase08" waning crescent.
        /// Each name covers 45 degrees of elongation centred on its phase, about 3.7 days.
        /// </summary>
        public string moonphsIcon { get; set; }

        /// <summary>
        /// Altitudes of the centre at rise and set, in degrees. The sun value takes refraction and
        /// the semi-diameter; the moon value adds its parallax, since the moon position is
        /// geocentric.
        /// </summary>
        private const double SunAltitude = -0.833;
        private const double MoonAltitude = 0.125;
        private const double Rad = Math.PI / 180.0;

        private readonly double latitude;
        private readonly double longitude;

        /// <summary>
        /// Latitude and longitude in degrees, north and east positive. Only the year, month and day
        /// of date are used, whatever its Kind: they name the local day, which runs from one local
        /// midnight to the next, so it lasts 23 or 25 hours on a daylight saving change.
        /// </summary>
        public AstroTime(double latitude, double longitude, DateTime date)
        {
            TimeZoneInfo zone = TimeZoneInfo.Local;
            this.latitude = latitude;
            this.longitude = longitude;
            DateTime dayBegin = MidnightUtc(date.Date, zone);
            DateTime dayEnd = MidnightUtc(date.Date.AddDays(1), zone);

            sunriseHour = FindEvent(SunAlt, SunAltitude, true, dayBegin, dayEnd, zone);
            sunsetsHour = FindEvent(SunAlt, SunAltitude, false, dayBegin, dayEnd, zone);
            moonrisHour = FindEvent(MoonAlt, MoonAltitude, true, dayBegin, dayEnd, zone);
            moonsetHour = FindEvent(MoonAlt, MoonAltitude, false, dayBegin, dayEnd, zone);

            double jd = JulianDay(dayBegin.AddTicks((dayEnd - dayBegin).Ticks / 2));
            double sunRa, sunDec, sunLon, moonRa, moonDec, moonLon;
            SunPosition(jd, out sunRa, out sunDec, out sunLon);
            MoonPosition(jd, out moonRa, out moonDec, out moonLon);
            // Elongation 0 is new moon, 90 first quarter, 180 full, 270 last quarter.
            double elong = Mod360(moonLon - sunLon);
            int phase = (int)(Mod360(elong + 22.5) / 45.0) % 8;
            moonphsIcon = "moonphase0" + (phase + 1).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// UTC instant of the local midnight that begins day. Where a daylight saving change skips
        /// midnight, the day begins at the first local time that exists.
        /// </summary>
        private static DateTime MidnightUtc(DateTime day, TimeZoneInfo zone)
        {
            DateTime local = DateTime.SpecifyKind(day, DateTimeKind.Unspecified);
            while (zone.IsInvalidTime(local))
                local = local.AddMinutes(15);
            return TimeZoneInfo.ConvertTimeToUtc(local, zone);
        }

        /// <summary>
        /// Samples the altitude every hour of the day and, at the first sample pair where it
        /// crosses horizon upwards (rising) or downwards, narrows the crossing by bisection to
        /// under a second. A rise and set inside the same hour, which only a grazing body can
        /// make, is missed.
        /// </summary>
        private string FindEvent(Func<double, double> altitude, double horizon, bool rising,
            DateTime dayBegin, DateTime dayEnd, TimeZoneInfo zone)
        {
            double jdBegin = JulianDay(dayBegin);
            double jdEnd = JulianDay(dayEnd);
            double step = 1.0 / 24.0;
            double t0 = jdBegin;
            double y0 = altitude(t0) - horizon;
            while (t0 < jdEnd)
            {
                double t1 = Math.Min(t0 + step, jdEnd);
                double y1 = altitude(t1) - horizon;
                if ((rising && y0 < 0 && y1 >= 0) || (!rising && y0 >= 0 && y1 < 0))
                {
                    double lo = t0, hi = t1;
                    for (int i = 0; i < 14; i++)
                    {
                        double mid = 0.5 * (lo + hi);
                        if ((altitude(mid) - horizon < 0) == rising) lo = mid; else hi = mid;
                    }
                    DateTime utc = new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc)
                        .AddDays(0.5 * (lo + hi) - 2451545.0);
                    DateTime local = TimeZoneInfo.ConvertTimeFromUtc(utc, zone).AddSeconds(30);
                    return local.ToString("HH:mm", CultureInfo.InvariantCulture);
                }
                t0 = t1;
                y0 = y1;
            }
            return "-";
        }

        private double SunAlt(double jd)
        {
            double ra, dec, lon;
            SunPosition(jd, out ra, out dec, out lon);
            return Altitude(jd, ra, dec);
        }

        private double MoonAlt(double jd)
        {
            double ra, dec, lon;
            MoonPosition(jd, out ra, out dec, out lon);
            return Altitude(jd, ra, dec);
        }

        /// <summary>
        /// Geometric altitude in degrees from right ascension and declination in degrees, using
        /// the Greenwich mean sidereal time of the instant.
        /// </summary>
        private double Altitude(double jd, double ra, double dec)
        {
            double gmst = 280.46061837 + 360.98564736629 * (jd - 2451545.0);
            double hourAngle = (gmst + longitude - ra) * Rad;
            double sinAlt = Math.Sin(latitude * Rad) * Math.Sin(dec * Rad)
                + Math.Cos(latitude * Rad) * Math.Cos(dec * Rad) * Math.Cos(hourAngle);
            return Math.Asin(sinAlt) / Rad;
        }

        /// <summary>
        /// Apparent sun position with the NOAA solar calculator formulas (Meeus, chapter 25):
        /// right ascension, declination and ecliptic longitude in degrees. Good to about 0.01
        /// degrees, a few seconds of rise time, for years 1800 to 2100.
        /// </summary>
        private static void SunPosition(double jd, out double ra, out double dec, out double lon)
        {
            double t = (jd - 2451545.0) / 36525.0;
            double l0 = 280.46646 + t * (36000.76983 + t * 0.0003032);
            double m = (357.52911 + t * (35999.05029 - 0.0001537 * t)) * Rad;
            double c = Math.Sin(m) * (1.914602 - t * (0.004817 + 0.000014 * t))
                + Math.Sin(2 * m) * (0.019993 - 0.000101 * t) + Math.Sin(3 * m) * 0.000289;
            double omega = (125.04 - 1934.136 * t) * Rad;
            lon = Mod360(l0 + c - 0.00569 - 0.00478 * Math.Sin(omega));
            double eps = 23.0 + (26.0 + (21.448 - t * (46.815 + t * (0.00059 - t * 0.001813))) / 60.0) / 60.0;
            eps = (eps + 0.00256 * Math.Cos(omega)) * Rad;
            ra = Math.Atan2(Math.Cos(eps) * Math.Sin(lon * Rad), Math.Cos(lon * Rad)) / Rad;
            dec = Math.Asin(Math.Sin(eps) * Math.Sin(lon * Rad)) / Rad;
        }

        /// <summary>
        /// Geocentric moon position from the short series of Montenbruck and Pfleger (MiniMoon):
        /// right ascension, declination and ecliptic longitude in degrees. Good to a few arc
        /// minutes, which moves moonrise by a minute or two at mid latitudes.
        /// </summary>
        private static void MoonPosition(double jd, out double ra, out double dec, out double lon)
        {
            double t = (jd - 2451545.0) / 36525.0;
            double l0 = Frac(0.606433 + 1336.855225 * t);
            double l = 2 * Math.PI * Frac(0.374897 + 1325.552410 * t);
            double ls = 2 * Math.PI * Frac(0.993133 + 99.997361 * t);
            double d = 2 * Math.PI * Frac(0.827361 + 1236.853086 * t);
            double f = 2 * Math.PI * Frac(0.259086 + 1342.227825 * t);
            double dl = 22640 * Math.Sin(l) - 4586 * Math.Sin(l - 2 * d) + 2370 * Math.Sin(2 * d)
                + 769 * Math.Sin(2 * l) - 668 * Math.Sin(ls) - 412 * Math.Sin(2 * f)
                - 212 * Math.Sin(2 * l - 2 * d) - 206 * Math.Sin(l + ls - 2 * d)
                + 192 * Math.Sin(l + 2 * d) - 165 * Math.Sin(ls - 2 * d) - 125 * Math.Sin(d)
                - 110 * Math.Sin(l + ls) + 148 * Math.Sin(l - ls) - 55 * Math.Sin(2 * f - 2 * d);
            double s = f + (dl + 412 * Math.Sin(2 * f) + 541 * Math.Sin(ls)) / 206264.806;
            double h = f - 2 * d;
            double n = -526 * Math.Sin(h) + 44 * Math.Sin(l + h) - 31 * Math.Sin(-l + h)
                - 23 * Math.Sin(ls + h) + 11 * Math.Sin(-ls + h) - 25 * Math.Sin(-2 * l + f)
                + 21 * Math.Sin(-l + f);
            lon = Mod360(360.0 * Frac(l0 + dl / 1296000.0));
            double lat = (18520.0 * Math.Sin(s) + n) / 3600.0 * Rad;
            double eps = 23.43929111 * Rad;
            double x = Math.Cos(lat) * Math.Cos(lon * Rad);
            double y = Math.Cos(eps) * Math.Cos(lat) * Math.Sin(lon * Rad) - Math.Sin(eps) * Math.Sin(lat);
            double z = Math.Sin(eps) * Math.Cos(lat) * Math.Sin(lon * Rad) + Math.Cos(eps) * Math.Sin(lat);
            ra = Math.Atan2(y, x) / Rad;
            dec = Math.Asin(z) / Rad;
        }

        private static double JulianDay(DateTime utc)
        {
            return 2451545.0 + (utc - new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc)).TotalDays;
        }

        private static double Frac(double x)
        {
            return x - Math.Floor(x);
        }

        private static double Mod360(double x)
        {
            return x - 360.0 * Math.Floor(x / 360.0);
        }
    }
}
