// Replacement for the Google Elevation service (maps.googleapis.com /maps/api/elevation/xml):
// elevations from a smooth deterministic terrain function of position.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace MelraRen.Services
{
    /// <summary>
    /// Answers locations=lat,lng|lat,lng... with one result per location, in order, or status
    /// INVALID_REQUEST when the list is missing or malformed.
    /// </summary>
    public static class ElevationService
    {
        const int maxLocations = 512;

        public static Reply Elevations(Query query)
        {
            string list = query["locations"];
            if (string.IsNullOrWhiteSpace(list))
                return Invalid("Invalid request. Missing the 'path' or 'locations' parameter.");

            List<double[]> points = new List<double[]>();
            foreach (string pair in list.Split('|'))
            {
                string[] parts = pair.Split(',');
                if (parts.Length != 2 || !Query.ParseNumber(parts[0], out double lat) || !Query.ParseNumber(parts[1], out double lng)
                    || Math.Abs(lat) > 90 || Math.Abs(lng) > 180)
                    return Invalid("Invalid request. Invalid 'locations' parameter.");
                points.Add(new[] { lat, lng });
            }
            if (points.Count > maxLocations)
                return Invalid("Invalid request. Too many locations.");

            return new Reply(200, new XElement("ElevationResponse",
                new XElement("status", "OK"),
                points.Select(p =>
                {
                    double elevation = Terrain(p[0], p[1]);
                    return new XElement("result",
                        new XElement("location",
                            new XElement("lat", ServiceHost.Number(p[0], "0.0000000")),
                            new XElement("lng", ServiceHost.Number(p[1], "0.0000000"))),
                        new XElement("elevation", ServiceHost.Number(elevation, "0.0000000")),
                        // Like the real service, the sea floor is known more coarsely than land.
                        new XElement("resolution", elevation < 0 ? "610.8129272" : "9.5439520"));
                })));
        }

        /// <summary>
        /// Elevation in metres: a sum of waves over latitude and longitude, broad ones shaping
        /// oceans and continents and finer ones (down to about a kilometre) shaping coasts and
        /// the sea floor. Each gazetteer port also sits on a shore: within 15 km of it the broad
        /// shape gives way to a slope from land to sea, so the fine waves draw a coastline there.
        /// Land rises to a few thousand metres; the sea goes down to 6000.
        /// </summary>
        public static double Terrain(double lat, double lng)
        {
            double u = lat * Math.PI / 180, v = lng * Math.PI / 180;
            double broad = 0.55 * Math.Sin(2 * v + 0.8) * Math.Cos(1.5 * u - 0.3)
                + 0.35 * Math.Sin(3 * u + v + 1.9)
                + 0.25 * Math.Cos(4 * v - 2 * u + 0.5)
                - 0.2;
            double fine = 0;
            double amplitude = 0.3, frequency = 7;
            for (int k = 1; k <= 12; k++)
            {
                // Each finer wave runs in a new direction (turned by the golden angle).
                double angle = k * 2.399963;
                double along = u * Math.Cos(angle) + v * Math.Sin(angle);
                double across = v * Math.Cos(angle) - u * Math.Sin(angle);
                double wave = amplitude * Math.Sin(frequency * along + k * 1.7) * Math.Cos(0.7 * frequency * across + k * 0.9);
                if (k < 7)
                    broad += wave;
                else
                    fine += wave;
                amplitude *= 0.6;
                frequency *= 2.1;
            }

            foreach (GeocodeService.Place port in GeocodeService.Places)
            {
                double northKm = (lat - port.Lat) * 111.2;
                double eastKm = (lng - port.Lon) * 111.2 * Math.Cos(u);
                double km = Math.Sqrt(northKm * northKm + eastKm * eastKm);
                if (km >= 15)
                    continue;
                // The sea lies in a direction of its own for each port; the port is just offshore.
                double seaward = (port.Lat * 7 + port.Lon * 13) * Math.PI / 180;
                double shore = -0.02 * (northKm * Math.Cos(seaward) + eastKm * Math.Sin(seaward) + 0.5);
                double s = km / 15;
                s = s * s * (3 - 2 * s);
                broad = s * broad + (1 - s) * shore;
            }

            double h = broad + fine;
            return h > 0 ? h * 2500 : Math.Max(-6000, h * 5000);
        }

        static Reply Invalid(string message)
        {
            return new Reply(400, new XElement("ElevationResponse",
                new XElement("status", "INVALID_REQUEST"),
                new XElement("error_message", message)));
        }
    }
}
