using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace MelraRen
{
    /// <summary>
    /// Fetches the elevations of a run of points from the Google Elevation service in one request
    /// and writes them into the points' Altitude (metres). Used by the sonar and the altimeter,
    /// which poll ModMain.ElevationsLoaded and ModMain.ElevationsLoadKo.
    /// </summary>
    public class MultiElevations
    {
        public string error_msg;

        private string elevatRq = "https://maps.googleapis.com/maps/api/elevation/xml?locations=";

        public MultiElevations()
        {
        }

        /// <summary>
        /// Asks for points[iniPoint] to points[endPoint], both included, endPoint capped at the
        /// last index and null slots skipped. On
        /// success every point asked for gets its Altitude, ModMain.ElevationNrPoints becomes the
        /// number of points filled and then ModMain.ElevationsLoaded is set; on failure no point
        /// changes and ModMain.ElevationsLoadKo is set. Being async void, it cannot be awaited.
        /// </summary>
        public async void GetPartOfElevations(PointLocation[] points, int iniPoint, int endPoint)
        {
            List<PointLocation> asked = new List<PointLocation>();
            StringBuilder locations = new StringBuilder();

            try
            {
                if (points != null)
                {
                    int last = Math.Min(endPoint, points.Length - 1);
                    for (int i = Math.Max(0, iniPoint); i <= last; i++)
                    {
                        if (points[i] == null)
                            continue;
                        // Pairs are joined with '|', decimals with '.' whatever the device culture is,
                        // e.g. "43.5081,16.4402|43.51,16.45".
                        if (asked.Count > 0)
                            locations.Append("|");
                        locations.Append(points[i].Latitude.ToString("0.#######", CultureInfo.InvariantCulture));
                        locations.Append(",");
                        locations.Append(points[i].Longitude.ToString("0.#######", CultureInfo.InvariantCulture));
                        asked.Add(points[i]);
                    }
                }
                if (asked.Count == 0)
                {
                    error_msg = "no points";
                    ModMain.ElevationsLoadKo = true;
                    return;
                }

                WebRequest request = WebRequest.Create(elevatRq + locations.ToString() + ModMain.googleKey);
                WebResponse response = await request.GetResponseAsync();
                StreamReader streamResult = new StreamReader(response.GetResponseStream());
                double[] elevations = ReadStreamGoogle(streamResult, asked.Count);
                streamResult.Close();
                response.Close();

                if (elevations == null)
                {
                    ModMain.ElevationsLoadKo = true;
                    return;
                }
                // The results come in the order of the request.
                for (int k = 0; k < asked.Count; k++)
                {
                    asked[k].Altitude = elevations[k];
                }
                ModMain.ElevationNrPoints = asked.Count;
                ModMain.ElevationsLoaded = true;
            }
            catch (WebException ex)
            {
                error_msg = ex.Message;
                ModMain.ElevationsLoadKo = true;
            }
            catch (Exception e)
            {
                error_msg = e.Message;
                ModMain.ElevationsLoadKo = true;
            }
        }

        /// <summary>
        /// Reads the status and one elevation per result. A status other than "OK", or fewer
        /// results than points, gives null.
        /// </summary>
        private double[] ReadStreamGoogle(StreamReader streamResult, int count)
        {
            double[] elevations = new double[count];
            try
            {
                XmlReader reader = XmlReader.Create(new StringReader(streamResult.ReadToEnd()));

                if (!reader.ReadToFollowing("status") || reader.ReadElementContentAsString() != "OK")
                {
                    error_msg = "status not OK";
                    return null;
                }
                for (int k = 0; k < count; k++)
                {
                    if (!reader.ReadToFollowing("elevation"))
                    {
                        error_msg = "fewer results than points";
                        return null;
                    }
                    elevations[k] = double.Parse(reader.ReadElementContentAsString(), NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                return elevations;
            }
            catch (FormatException fe)
            {
                error_msg = fe.Message;
            }
            catch (Exception e)
            {
                error_msg = e.Message;
            }
            return null;
        }
    }
}
