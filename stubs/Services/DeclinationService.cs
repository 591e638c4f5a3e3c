// Replacement for the NOAA magnetic field calculator (www.ngdc.noaa.gov
// /geomag-web/calculators/calculateDeclination with resultFormat=xml): the declination of a
// dipole field, whose north pole is the geomagnetic north pole.
using System;
using System.Xml.Linq;

namespace MelraRen.Services
{
    /// <summary>
    /// Answers lat1, lon1 (and the optional startYear, startMonth, startDay, elevation) with the
    /// declination in degrees, east positive: the initial great-circle bearing from the point to
    /// the geomagnetic north pole.
    /// </summary>
    public static class DeclinationService
    {
        public const double PoleLatitude = 80.7;
        public const double PoleLongitude = -72.7;

        public static Reply Declination(Query query, DateTime utcNow)
        {
            if (!query.TryNumber("lat1", out double lat) || Math.Abs(lat) > 90)
                return Error("lat1 is required, from -90 to 90");
            if (!query.TryNumber("lon1", out double lon) || Math.Abs(lon) > 180)
                return Error("lon1 is required, from -180 to 180");
            if ((query["resultFormat"] ?? "xml") != "xml")
                return Error("this replacement answers resultFormat=xml only");

            DateTime date;
            try
            {
                date = new DateTime(Part(query, "startYear", utcNow.Year), Part(query, "startMonth", utcNow.Month), Part(query, "startDay", utcNow.Day));
            }
            catch (ArgumentException)
            {
                return Error("startYear, startMonth and startDay do not make a date");
            }
            double year = date.Year + (date.DayOfYear - 1) / (DateTime.IsLeapYear(date.Year) ? 366.0 : 365.0);
            query.TryNumber("elevation", out double elevation);

            return new Reply(200, new XElement("maggridresult",
                new XElement("result",
                    new XElement("date", ServiceHost.Number(year, "0.00000")),
                    new XElement("elevation", new XAttribute("units", "km"), ServiceHost.Number(elevation, "0.00")),
                    new XElement("declination", new XAttribute("units", "Deg"), ServiceHost.Number(Bearing(lat, lon), "0.00000")),
                    new XElement("declnation_sv", new XAttribute("units", "Deg/year"), "0.00000"),
                    new XElement("latitude", new XAttribute("units", "Deg"), ServiceHost.Number(lat, "0.#####")),
                    new XElement("longitude", new XAttribute("units", "Deg"), ServiceHost.Number(lon, "0.#####"))),
                new XElement("model", "Dipole")));
        }

        /// <summary>Initial great-circle bearing (degrees, -180 to 180, east positive) to the geomagnetic pole.</summary>
        public static double Bearing(double lat, double lon)
        {
            double r = Math.PI / 180;
            double phi1 = lat * r, phi2 = PoleLatitude * r, dLambda = (PoleLongitude - lon) * r;
            double y = Math.Sin(dLambda) * Math.Cos(phi2);
            double x = Math.Cos(phi1) * Math.Sin(phi2) - Math.Sin(phi1) * Math.Cos(phi2) * Math.Cos(dLambda);
            return Math.Atan2(y, x) / r;
        }

        static int Part(Query query, string name, int fallback)
        {
            return query.TryNumber(name, out double value) ? (int)value : fallback;
        }

        static Reply Error(string message)
        {
            return new Reply(400, new XElement("errors", new XElement("error", message)));
        }
    }
}
