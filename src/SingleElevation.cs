using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Xml;

namespace MelraRen
{
    /// <summary>
    /// Fetches the elevation of one point from the Google Elevation service into
    /// ModMain.ElevationPosition. For the route marker being placed (ModMain.markerAltitude with
    /// the point being ModMain.geopoints[ModMain.markerNumber]) the outcome shows through
    /// markerAltitudeLoaded or markerAltitudeLoadKo, for the boat through ElevtPointLoaded or
    /// ElevtPointLoadKo. A failure leaves ElevationPosition as it was.
    /// </summary>
    public class SingleElevation
    {
        public string error_msg;

        private string elevatRq = "https://maps.googleapis.com/maps/api/elevation/xml?locations=";

        public SingleElevation()
        {
        }

        /// <summary>
        /// Being async void, callers cannot await it; the main timer polls the flags. Which flags
        /// is decided here, before the request, as the marker state may change meanwhile.
        /// </summary>
        public async void GetElevation(PointLocation p)
        {
            bool markerMode = ModMain.markerAltitude && ModMain.geopoints != null
                && ModMain.markerNumber >= 0 && ModMain.markerNumber < ModMain.geopoints.Length
                && ReferenceEquals(ModMain.geopoints[ModMain.markerNumber], p);
            double elevation = double.NaN;

            try
            {
                // The query needs '.' decimals whatever the device culture is, e.g. "43.5081,16.4402".
                string location = p.Latitude.ToString("0.#######", CultureInfo.InvariantCulture) + ","
                    + p.Longitude.ToString("0.#######", CultureInfo.InvariantCulture);
                WebRequest request = WebRequest.Create(elevatRq + location + ModMain.googleKey);
                WebResponse response = await request.GetResponseAsync();
                StreamReader streamResult = new StreamReader(response.GetResponseStream());
                elevation = ReadStreamGoogle(streamResult);
                streamResult.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                error_msg = ex.Message;
            }
            catch (Exception e)
            {
                error_msg = e.Message;
            }

            // The value is written before the flag, so the timer reading the flag finds it.
            if (!double.IsNaN(elevation))
            {
                ModMain.ElevationPosition = elevation;
                if (markerMode)
                    ModMain.markerAltitudeLoaded = true;
                else
                    ModMain.ElevtPointLoaded = true;
            }
            else if (markerMode)
            {
                ModMain.markerAltitudeLoadKo = true;
            }
            else
            {
                ModMain.ElevtPointLoadKo = true;
            }
        }

        /// <summary>
        /// Reads the status and the first result's elevation (metres). Any status other than
        /// "OK", or a missing elevation, gives NaN.
        /// </summary>
        private double ReadStreamGoogle(StreamReader streamResult)
        {
            try
            {
                XmlReader reader = XmlReader.Create(new StringReader(streamResult.ReadToEnd()));

                if (!reader.ReadToFollowing("status") || reader.ReadElementContentAsString() != "OK")
                {
                    error_msg = "status not OK";
                    return double.NaN;
                }
                if (!reader.ReadToFollowing("elevation"))
                {
                    error_msg = "no elevation";
                    return double.NaN;
                }
                return double.Parse(reader.ReadElementContentAsString(), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            catch (FormatException fe)
            {
                error_msg = fe.Message;
            }
            catch (Exception e)
            {
                error_msg = e.Message;
            }
            return double.NaN;
        }
    }
}
