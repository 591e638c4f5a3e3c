// Replacement for the Google Geocoding service (maps.googleapis.com /maps/api/geocode/xml):
// places found by name, and an optional country, in the small gazetteer.tsv beside this library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace MelraRen.Services
{
    /// <summary>
    /// Answers address=name[,country]: the places whose name is the query, or failing that has it
    /// as a whole word, or failing that starts with it (case and accents ignored). The part after
    /// the first comma must match the country (name or code) or a region. One result per place,
    /// with its components in the order locality, administrative_area_level_2 (when it has one),
    /// administrative_area_level_1, country; status ZERO_RESULTS when nothing matches.
    /// </summary>
    public static class GeocodeService
    {
        /// <summary>
        /// Geocode folds the address and matches it in three widening passes against the gazetteer
        /// that Places loads once on first use, then renders each match as a locality result;
        /// unlike Google's service it reads only the address parameter, so latlng and components
        /// are ignored.
        /// </summary>
        static Place[] places;

        public sealed class Place
        {
            public string Locality, County, Region, Country, CountryCode;
            public double Lat, Lon;
        }

        /// <summary>The gazetteer, read once from gazetteer.tsv next to this library.</summary>
        public static IReadOnlyList<Place> Places => places ?? (places = Load());

        public static Reply Geocode(Query query)
        {
            // No key is checked here, whereas Google's service answers REQUEST_DENIED when the key
            // is missing or invalid.
            string address = query["address"];
            if (string.IsNullOrWhiteSpace(address))
                return new Reply(400, new XElement("GeocodeResponse",
                    new XElement("status", "INVALID_REQUEST"),
                    new XElement("error_message", "Invalid request. Missing the 'address', 'components', 'latlng' or 'place_id' parameter.")));

            int comma = address.IndexOf(',');
            string name = Fold(comma < 0 ? address : address.Substring(0, comma));
            string within = comma < 0 ? "" : Fold(address.Substring(comma + 1));

            List<Place> candidates = Places.Where(p => within.Length == 0
                || new[] { p.Country, p.CountryCode, p.Region, p.County }.Any(n => Fold(n) == within)).ToList();
            List<Place> found = candidates.Where(p => Fold(p.Locality) == name).ToList();
            if (found.Count == 0)
                found = candidates.Where(p => (" " + Fold(p.Locality).Replace('-', ' ') + " ").Contains(" " + name + " ")).ToList();
            if (found.Count == 0)
                found = candidates.Where(p => Fold(p.Locality).StartsWith(name, StringComparison.Ordinal)).ToList();
            if (name.Length == 0 || found.Count == 0)
                return new Reply(200, new XElement("GeocodeResponse", new XElement("status", "ZERO_RESULTS")));

            return new Reply(200, new XElement("GeocodeResponse",
                new XElement("status", "OK"),
                found.Select(Result)));
        }

        /// <summary>The gazetteer place nearest to a point, or null when none is within maxKm.</summary>
        public static Place Nearest(double lat, double lon, double maxKm)
        {
            Place best = null;
            double bestKm = maxKm;
            foreach (Place p in Places)
            {
                double km = DistanceKm(lat, lon, p.Lat, p.Lon);
                if (km <= bestKm)
                {
                    best = p;
                    bestKm = km;
                }
            }
            return best;
        }

        static XElement Result(Place p)
        {
            string formatted = string.Join(", ", new[] { p.Locality, p.Region == p.Locality ? "" : p.Region, p.Country }.Where(s => s.Length > 0));
            // The viewport is a fixed box 0.1 degree each way and the types are always locality
            // and political, whereas Google sizes the viewport to the place and types each result
            // by what it found.
            return new XElement("result",
                new XElement("type", "locality"),
                new XElement("type", "political"),
                new XElement("formatted_address", formatted),
                Component(p.Locality, p.Locality, "locality"),
                p.County.Length > 0 ? Component(p.County, p.County, "administrative_area_level_2") : null,
                Component(p.Region, p.Region, "administrative_area_level_1"),
                Component(p.Country, p.CountryCode, "country"),
                new XElement("geometry",
                    LatLng("location", p.Lat, p.Lon),
                    new XElement("location_type", "APPROXIMATE"),
                    new XElement("viewport",
                        LatLng("southwest", p.Lat - 0.1, p.Lon - 0.1),
                        LatLng("northeast", p.Lat + 0.1, p.Lon + 0.1))));
        }

        static XElement Component(string longName, string shortName, string type)
        {
            return new XElement("address_component",
                new XElement("long_name", longName),
                new XElement("short_name", shortName),
                new XElement("type", type),
                new XElement("type", "political"));
        }

        static XElement LatLng(string name, double lat, double lon)
        {
            return new XElement(name,
                new XElement("lat", ServiceHost.Number(lat, "0.0000000")),
                new XElement("lng", ServiceHost.Number(lon, "0.0000000")));
        }

        static Place[] Load()
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(GeocodeService).Assembly.Location) ?? "", "gazetteer.tsv");
            if (!File.Exists(file))
                file = Path.Combine(AppContext.BaseDirectory, "gazetteer.tsv");
            List<Place> list = new List<Place>();
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                    continue;
                string[] f = line.Split('\t');
                list.Add(new Place
                {
                    Locality = f[0].Trim(), County = f[1].Trim(), Region = f[2].Trim(), Country = f[3].Trim(), CountryCode = f[4].Trim(),
                    Lat = double.Parse(f[5], CultureInfo.InvariantCulture), Lon = double.Parse(f[6], CultureInfo.InvariantCulture),
                });
            }
            return list.ToArray();
        }

        /// <summary>Lower case without accents, so "gdansk" finds "Gdańsk".</summary>
        static string Fold(string text)
        {
            StringBuilder folded = new StringBuilder();
            foreach (char c in (text ?? "").Trim().Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    folded.Append(char.ToLowerInvariant(c));
            }
            return folded.ToString();
        }

        static double DistanceKm(double lat1, double lon1, double lat2, double lon2)
        {
            double r = Math.PI / 180;
            double a = Math.Pow(Math.Sin((lat2 - lat1) * r / 2), 2)
                + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin((lon2 - lon1) * r / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }
    }
}
