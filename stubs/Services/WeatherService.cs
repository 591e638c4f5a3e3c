// Replacement for the OpenWeatherMap forecast service (api.openweathermap.org /data/2.5/forecast
// and /data/2.5/forecast/daily with mode=xml): forecasts from a plain climate function of
// latitude, season and hour, with a deterministic variation from position and time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace MelraRen.Services
{
    /// <summary>
    /// Answers the daily forecast (cnt days from today, one time element with a day attribute
    /// each) and the 3-hourly forecast (five days of from/to periods every 3 h UTC), in the XML
    /// shape of the real service. Per time element the children come in the real order: symbol,
    /// precipitation, windDirection, windSpeed, temperature, pressure, humidity, clouds.
    /// </summary>
    public static class WeatherService
    {
        /// <summary>
        /// Unlike the real OpenWeatherMap service, which returns 401 when the appid key is missing
        /// or invalid, this stub never reads appid. Any caller is answered.
        /// </summary>
        static readonly DateTime epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>The languages the descriptions are given in; others get English, as "en".</summary>
        static readonly string[] languages = { "en", "it", "de", "fr", "es" };

        static readonly Dictionary<int, string[]> descriptions = new Dictionary<int, string[]>
        {
            { 800, new[] { "clear sky", "cielo sereno", "Klarer Himmel", "ciel dégagé", "cielo claro" } },
            { 801, new[] { "few clouds", "poche nuvole", "Ein paar Wolken", "peu nuageux", "algo de nubes" } },
            { 802, new[] { "scattered clouds", "nubi sparse", "Mäßig bewölkt", "partiellement nuageux", "nubes dispersas" } },
            { 803, new[] { "broken clouds", "nuvoloso", "Überwiegend bewölkt", "nuageux", "muy nuboso" } },
            { 804, new[] { "overcast clouds", "cielo coperto", "Bedeckt", "couvert", "nubes" } },
            { 500, new[] { "light rain", "pioggia leggera", "Leichter Regen", "légère pluie", "lluvia ligera" } },
            { 501, new[] { "moderate rain", "pioggia moderata", "Mäßiger Regen", "pluie modérée", "lluvia moderada" } },
            { 502, new[] { "heavy intensity rain", "pioggia intensa", "Starker Regen", "forte pluie", "lluvia de gran intensidad" } },
            { 520, new[] { "light intensity shower rain", "pioggerella", "Leichte Regenschauer", "averses légères", "chubasco ligero" } },
            { 600, new[] { "light snow", "neve leggera", "Leichter Schneefall", "légères chutes de neige", "nevada ligera" } },
            { 601, new[] { "snow", "neve", "Schnee", "neige", "nieve" } },
            { 602, new[] { "heavy snow", "forte nevicata", "Starker Schneefall", "fortes chutes de neige", "nevada intensa" } },
            { 611, new[] { "sleet", "nevischio", "Schneeregen", "neige fondue", "aguanieve" } },
            { 211, new[] { "thunderstorm", "temporale", "Gewitter", "orage", "tormenta" } },
            { 701, new[] { "mist", "foschia", "Trüb", "brume", "niebla" } },
            { 741, new[] { "fog", "nebbia", "Nebel", "brouillard", "bruma" } },
        };

        static readonly string[] directionCodes =
            { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };
        static readonly string[] directionNames =
        {
            "North", "North-northeast", "NorthEast", "East-northeast", "East", "East-southeast", "SouthEast", "South-southeast",
            "South", "South-southwest", "Southwest", "West-southwest", "West", "West-northwest", "Northwest", "North-northwest",
        };

        /// <summary>Beaufort scale: upper bounds in m/s and the names the service gives.</summary>
        static readonly double[] beaufortLimits = { 0.3, 1.6, 3.4, 5.5, 8.0, 10.8, 13.9, 17.2, 20.8, 24.5, 28.5, 32.7 };
        static readonly string[] beaufortNames =
        {
            "Calm", "Light air", "Light breeze", "Gentle Breeze", "Moderate breeze", "Fresh Breeze", "Strong breeze",
            "High wind, near gale", "Gale", "Severe Gale", "Storm", "Violent Storm", "Hurricane",
        };

        /// <summary>/data/2.5/forecast/daily: cnt days (default 7, at most 16) from today at the place.</summary>
        public static Reply Daily(Query query, DateTime utcNow)
        {
            if (!ReadRequest(query, out Request request, out Reply error))
                return error;
            int days = 7;
            if (query.TryNumber("cnt", out double cnt))
                days = (int)Math.Max(1, Math.Min(16, cnt));

            // The place's own date, from its solar time.
            DateTime today = utcNow.AddHours(request.Lon / 15).Date;
            XElement forecast = new XElement("forecast");
            for (int d = 0; d < days; d++)
            {
                DateTime day = DateTime.SpecifyKind(today.AddDays(d), DateTimeKind.Utc);
                Func<double, DateTime> at = localHour => day.AddHours(localHour - request.Lon / 15);

                Conditions noon = Compute(request.Lat, request.Lon, at(12));
                IEnumerable<Conditions> hours = Enumerable.Range(0, 24).Select(h => Compute(request.Lat, request.Lon, at(h)));
                double min = hours.Min(c => c.Temp), max = hours.Max(c => c.Temp);
                Conditions[] periods = Enumerable.Range(0, 8).Select(p => Compute(request.Lat, request.Lon, at(p * 3 + 1.5))).ToArray();
                double rain = periods.Sum(c => c.Precip);
                double probability = periods.Max(c => c.Probability);
                // The day's symbol follows its wettest period, or the noon sky when it stays dry.
                Conditions wettest = periods.OrderByDescending(c => c.Precip).First();
                Conditions symbol = wettest.Precip > 0 ? wettest : noon;

                forecast.Add(new XElement("time", new XAttribute("day", day.ToString("yyyy-MM-dd")),
                    Sun(request.Lat, request.Lon, day),
                    Symbol(symbol, request.Language, true),
                    Precipitation(rain, symbol.Temp, probability, null),
                    WindDirection(noon),
                    WindSpeed(noon, request.Units),
                    new XElement("temperature",
                        new XAttribute("day", Temperature(noon.Temp, request.Units)),
                        new XAttribute("min", Temperature(min, request.Units)),
                        new XAttribute("max", Temperature(max, request.Units)),
                        new XAttribute("night", Temperature(Compute(request.Lat, request.Lon, at(24)).Temp, request.Units)),
                        new XAttribute("eve", Temperature(Compute(request.Lat, request.Lon, at(18)).Temp, request.Units)),
                        new XAttribute("morn", Temperature(Compute(request.Lat, request.Lon, at(6)).Temp, request.Units)),
                        new XAttribute("unit", TemperatureUnit(request.Units))),
                    Pressure(noon),
                    Humidity(periods.Average(c => c.Humidity)),
                    Clouds(periods.Average(c => c.Clouds), request.Language)));
            }
            return new Reply(200, WeatherData(request, utcNow, forecast));
        }

        /// <summary>/data/2.5/forecast: 40 periods of 3 h from the current 3-hour slot (UTC).</summary>
        public static Reply Hourly(Query query, DateTime utcNow)
        {
            if (!ReadRequest(query, out Request request, out Reply error))
                return error;
            // Unlike the real /data/2.5/forecast, which can be cut short with cnt, this stub
            // ignores cnt and always gives 40 periods.
            DateTime first = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, utcNow.Hour / 3 * 3, 0, 0, DateTimeKind.Utc);
            XElement forecast = new XElement("forecast");
            for (int p = 0; p < 40; p++)
            {
                DateTime from = first.AddHours(3 * p), to = from.AddHours(3);
                Conditions middle = Compute(request.Lat, request.Lon, from.AddHours(1.5));
                double[] temps = { Compute(request.Lat, request.Lon, from).Temp, middle.Temp, Compute(request.Lat, request.Lon, to).Temp };
                // Day or night for the icon suffix comes from solar time alone, 6 to 18 at the
                // place. The real service follows the actual sunrise and sunset. Example: lon 135
                // adds 9 h, so a period centred on 10:30 UTC counts as 19:30 local and gets the
                // "n" suffix.
                double localHour = (from.AddHours(1.5).TimeOfDay.TotalHours + request.Lon / 15 + 48) % 24;

                forecast.Add(new XElement("time",
                    new XAttribute("from", from.ToString("yyyy-MM-ddTHH:mm:ss")),
                    new XAttribute("to", to.ToString("yyyy-MM-ddTHH:mm:ss")),
                    Symbol(middle, request.Language, localHour >= 6 && localHour < 18),
                    Precipitation(middle.Precip, middle.Temp, middle.Probability, "3h"),
                    WindDirection(middle),
                    WindSpeed(middle, request.Units),
                    new XElement("temperature",
                        new XAttribute("unit", TemperatureUnit(request.Units)),
                        new XAttribute("value", Temperature(middle.Temp, request.Units)),
                        new XAttribute("min", Temperature(temps.Min(), request.Units)),
                        new XAttribute("max", Temperature(temps.Max(), request.Units))),
                    Pressure(middle),
                    Humidity(middle.Humidity),
                    Clouds(middle.Clouds, request.Language)));
            }
            return new Reply(200, WeatherData(request, utcNow, forecast));
        }

        /// <summary>The weather at a place and instant; temperatures in °C, wind in m/s.</summary>
        public static Conditions Compute(double lat, double lon, DateTime utc)
        {
            double t = (utc - epoch).TotalDays;
            double dayOfYear = utc.DayOfYear - 1 + utc.TimeOfDay.TotalDays;
            double localHour = (utc.TimeOfDay.TotalHours + lon / 15 + 48) % 24;
            double absLat = Math.Abs(lat);

            // Summer peaks late in July in the north and late in January in the south.
            double season = Math.Cos(2 * Math.PI * (dayOfYear - 200) / 365.25) * Math.Sign(lat);
            double daily = Math.Cos(2 * Math.PI * (localHour - 15) / 24);
            // Passing weather: above 0.45 it rains.
            double w = 0.6 * Math.Sin(t * 0.8 + lat * 0.21 + lon * 0.13) + 0.4 * Math.Sin(t * 1.9 - lon * 0.29 + lat * 0.05 + 2.1);

            Conditions c = new Conditions();
            c.Temp = 27.5 - 0.0062 * lat * lat
                + Math.Min(16, 0.0035 * lat * lat) * season
                + (4 - 2 * Math.Max(0, w)) * daily
                + 2.5 * Math.Sin(t * 0.9 + lat * 0.31 + lon * 0.17) + 1.2 * Math.Sin(t * 2.3 + lon * 0.07 + 1.7);
            c.Clouds = Clamp(52 + 80 * w, 0, 100);
            c.Precip = w > 0.45 ? (w - 0.45) * 12 : 0;
            c.Probability = c.Precip > 0 ? Clamp(0.5 + w / 2, 0, 1) : Clamp(w + 0.1, 0, 0.45);
            c.Humidity = Clamp(64 + 26 * w - 10 * daily + 10 * Math.Sin(t * 0.37 + lon * 0.5), 15, 100);
            c.Pressure = 1013 + 6 * Math.Cos((absLat - 32) * Math.PI / 60) - 14 * w + 3 * Math.Sin(t * 0.3 + lon * 0.05);
            c.WindMps = 1.5 + 0.07 * absLat + 5 * Math.Max(0, w) + 1.8 * (1 + Math.Sin(t * 1.3 + lat * 0.4 + lon * 0.23));
            // Trade winds, westerlies and polar easterlies, swinging with the weather.
            double prevailing = absLat < 30 ? (lat >= 0 ? 60 : 120) : absLat < 60 ? 250 : 80;
            c.WindDeg = (prevailing + 70 * Math.Sin(t * 0.6 + lon * 0.11 + lat * 0.07) + 360) % 360;
            c.Code = Code(c, w);
            return c;
        }

        static int Code(Conditions c, double w)
        {
            if (c.Precip > 0)
            {
                if (c.Temp < 0.5)
                    return c.Precip < 0.5 ? 600 : c.Precip < 2 ? 601 : 602;
                if (c.Temp < 2)
                    return 611;
                if (w > 0.85 && c.Temp > 18)
                    return 211;
                if (c.Temp > 24 && c.Precip < 2)
                    return 520;
                return c.Precip < 0.5 ? 500 : c.Precip < 2 ? 501 : 502;
            }
            if (c.Humidity >= 95 && c.WindMps < 6)
                return 741;
            if (c.Humidity >= 90 && c.WindMps < 7)
                return 701;
            return c.Clouds < 12 ? 800 : c.Clouds < 30 ? 801 : c.Clouds < 55 ? 802 : c.Clouds < 85 ? 803 : 804;
        }

        static bool ReadRequest(Query query, out Request request, out Reply error)
        {
            request = new Request();
            error = null;
            // The real service accepts a location as q, id or zip as well as lat/lon, and gives
            // JSON when mode is absent. This stub needs mode=xml and lat/lon, and answers 400
            // otherwise.
            if (query["mode"] != "xml")
                error = ClientError("this replacement answers mode=xml only");
            else if (!query.TryNumber("lat", out request.Lat) || !query.TryNumber("lon", out request.Lon))
                error = ClientError("Nothing to geocode");
            else if (Math.Abs(request.Lat) > 90)
                error = ClientError("wrong latitude");
            else if (Math.Abs(request.Lon) > 180)
                error = ClientError("wrong longitude");
            request.Units = query["units"] == "metric" || query["units"] == "imperial" ? query["units"] : "standard";
            request.Language = Math.Max(0, Array.IndexOf(languages, (query["lang"] ?? "en").Trim().ToLowerInvariant()));
            return error == null;
        }

        static Reply ClientError(string message)
        {
            return new Reply(400, new XElement("ClientError", new XElement("cod", "400"), new XElement("message", message)));
        }

        static XElement WeatherData(Request request, DateTime utcNow, XElement forecast)
        {
            // The real service names the place it looked up. Here the name and country come from
            // the nearest place GeocodeService finds within 100, and are empty strings when none
            // is found.
            GeocodeService.Place near = GeocodeService.Nearest(request.Lat, request.Lon, 100);
            return new XElement("weatherdata",
                new XElement("location",
                    new XElement("name", near?.Locality ?? ""),
                    new XElement("type"),
                    new XElement("country", near?.CountryCode ?? ""),
                    new XElement("timezone", (int)Math.Round(request.Lon / 15) * 3600),
                    new XElement("location",
                        new XAttribute("altitude", "0"),
                        new XAttribute("latitude", ServiceHost.Number(request.Lat, "0.####")),
                        new XAttribute("longitude", ServiceHost.Number(request.Lon, "0.####")),
                        new XAttribute("geobase", "geonames"),
                        new XAttribute("geobaseid", "0"))),
                new XElement("credit"),
                new XElement("meta",
                    new XElement("lastupdate"),
                    new XElement("calctime", "0"),
                    new XElement("nextupdate")),
                Sun(request.Lat, request.Lon, utcNow.Date),
                forecast);
        }

        /// <summary>Sunrise and sunset (UTC) from the solar declination; none in polar day or night.</summary>
        static XElement Sun(double lat, double lon, DateTime day)
        {
            double declination = 23.44 * Math.Sin(2 * Math.PI * (284 + day.DayOfYear) / 365) * Math.PI / 180;
            double phi = lat * Math.PI / 180;
            double cosH = (Math.Sin(-0.833 * Math.PI / 180) - Math.Sin(phi) * Math.Sin(declination)) / (Math.Cos(phi) * Math.Cos(declination));
            if (double.IsNaN(cosH) || Math.Abs(cosH) > 1)
                return null;
            double halfDay = Math.Acos(cosH) * 180 / Math.PI / 15;
            DateTime noon = day.Date.AddHours(12 - lon / 15);
            return new XElement("sun",
                new XAttribute("rise", noon.AddHours(-halfDay).ToString("yyyy-MM-ddTHH:mm:ss")),
                new XAttribute("set", noon.AddHours(halfDay).ToString("yyyy-MM-ddTHH:mm:ss")));
        }

        static XElement Symbol(Conditions c, int language, bool day)
        {
            string icon = c.Code >= 800 ? (c.Code == 800 ? "01" : c.Code == 801 ? "02" : c.Code == 802 ? "03" : "04")
                : c.Code >= 700 ? "50" : c.Code >= 600 ? "13" : c.Code == 520 ? "09" : c.Code >= 500 ? "10" : "11";
            return new XElement("symbol",
                new XAttribute("number", c.Code),
                new XAttribute("name", descriptions[c.Code][language]),
                new XAttribute("var", icon + (day ? "d" : "n")));
        }

        static XElement Precipitation(double mm, double temp, double probability, string unit)
        {
            XElement element = new XElement("precipitation");
            if (mm > 0)
            {
                if (unit != null)
                    element.Add(new XAttribute("unit", unit));
                element.Add(new XAttribute("value", ServiceHost.Number(mm, "0.##")),
                    new XAttribute("type", temp < 2 ? "snow" : "rain"));
            }
            element.Add(new XAttribute("probability", ServiceHost.Number(probability, "0.##")));
            return element;
        }

        static XElement WindDirection(Conditions c)
        {
            int sector = (int)Math.Round(c.WindDeg / 22.5) % 16;
            return new XElement("windDirection",
                new XAttribute("deg", ServiceHost.Number(c.WindDeg, "0")),
                new XAttribute("code", directionCodes[sector]),
                new XAttribute("name", directionNames[sector]));
        }

        /// <summary>
        /// The attribute is named mps whatever the units, as in the real service; with imperial
        /// units its value is in miles per hour.
        /// </summary>
        static XElement WindSpeed(Conditions c, string units)
        {
            int force = 0;
            while (force < beaufortLimits.Length && c.WindMps >= beaufortLimits[force])
                force++;
            bool imperial = units == "imperial";
            return new XElement("windSpeed",
                new XAttribute("mps", ServiceHost.Number(imperial ? c.WindMps * 2.23694 : c.WindMps, "0.##")),
                new XAttribute("unit", imperial ? "mph" : "m/s"),
                new XAttribute("name", beaufortNames[force]));
        }

        static XElement Pressure(Conditions c)
        {
            return new XElement("pressure", new XAttribute("unit", "hPa"), new XAttribute("value", ServiceHost.Number(c.Pressure, "0")));
        }

        static XElement Humidity(double percent)
        {
            return new XElement("humidity", new XAttribute("value", ServiceHost.Number(percent, "0")), new XAttribute("unit", "%"));
        }

        static XElement Clouds(double percent, int language)
        {
            int code = percent < 12 ? 800 : percent < 30 ? 801 : percent < 55 ? 802 : percent < 85 ? 803 : 804;
            return new XElement("clouds",
                new XAttribute("value", descriptions[code][language]),
                new XAttribute("all", ServiceHost.Number(percent, "0")),
                new XAttribute("unit", "%"));
        }

        static string Temperature(double celsius, string units)
        {
            double value = units == "metric" ? celsius : units == "imperial" ? celsius * 9 / 5 + 32 : celsius + 273.15;
            return ServiceHost.Number(value, "0.##");
        }

        static string TemperatureUnit(string units)
        {
            return units == "metric" ? "celsius" : units == "imperial" ? "fahrenheit" : "kelvin";
        }

        static double Clamp(double value, double low, double high)
        {
            return Math.Max(low, Math.Min(high, value));
        }

        sealed class Request
        {
            public double Lat, Lon;
            public string Units;
            public int Language;
        }

        /// <summary>One moment's weather: °C, %, hPa, m/s, degrees, mm in 3 h, an OpenWeatherMap code.</summary>
        public sealed class Conditions
        {
            public double Temp, Humidity, Pressure, Clouds, WindMps, WindDeg, Precip, Probability;
            public int Code;
        }
    }
}
