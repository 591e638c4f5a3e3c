/*
 * Fetches the magnetic declination for ModMain.geoPointP from a web calculator and stores it in
 * ModMain.magnDecl in radians. GetNorthMagnetic builds the query from latitude, longitude and
 * today's date, then starts GetWebNorth. GetWebNorth is async void, so the call returns before any
 * answer arrives. ReadStreamBack parses the reply. RequestOk is cleared at the start of each
 * request and set only after a successful parse, and failures leave their message in error_msg.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Runtime;

using Android.Util;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Net;
using Android.Widget;
using Android.Runtime;
using Android.Locations;
using Android.Preferences;

using Java.Util;

namespace MelraRen
{
    public class NordMagnetico
    {
        public bool RequestOk { get; set; }
        public NordMagnetico()
        {
            RequestOk = false;
        }
        // https://www.ngdc.noaa.gov/geomag-web/calculators/calculateDeclination?lat1=43.78998333333333&lon1=3.801983333333333&resultFormat=xml
        string stringRq = "https://www.ngdc.noaa.gov/geomag-web/calculators/calculateDeclination?";
        string StringFm = "&resultFormat=xml";
        string StringDt = "";
        string StringLc = "";
        public string error_msg;
        public void GetNorthMagnetic()
        {
            string stringall = null;
            // lat1=29&lon1=-95
            string lati = ModMain.geoPointP.Latitude.ToString("0.0000");
            string longi = ModMain.geoPointP.Longitude.ToString("0.0000");
            // Forces '.' as the decimal mark in the query whatever the culture, keeping four
            // decimals.
            lati = lati.Replace(",", ".");
            longi = longi.Replace(",", ".");
            RequestOk = false;
            StringLc = "lat1=" + lati + "&lon1=" + longi;
            // &startDay=16&startMonth=06&startYear=2015  
            StringDt = "&startYear=" + System.DateTime.Now.Year.ToString() +  "&startMonth=" + System.DateTime.Now.Month.ToString("00") +  "&startDay=" + System.DateTime.Now.Day.ToString("00");
            stringall = stringRq + StringLc + StringDt + StringFm;
            GetWebNorth(stringall);
        }
        public async void GetWebNorth(string weburl) //asynchronous webrequest
        {
            try
            {
                var webresponse = await WebRequest.Create(weburl).GetResponseAsync();
                StreamReader streamResult = new StreamReader(webresponse.GetResponseStream());
                ReadStreamBack(streamResult);
                streamResult.Close();
                webresponse.Close();
            }
            catch (IOException ioex)
            {
                error_msg = ioex.Message;
            }
            catch (System.Exception ex)
            {
                error_msg = ex.Message;
            }
        }
        private void ReadStreamBack(StreamReader streamResult)
        {
            string mystring = string.Empty;
            try
            {
                XmlReader reader = XmlReader.Create(new StringReader(streamResult.ReadToEnd()));

                // Takes the first declination element; if there is none, reading its content
                // throws and the general catch records the error, leaving RequestOk false.
                reader.ReadToFollowing("declination");
                mystring = reader.ReadElementContentAsString();
                if (ModMain.numbInfo.NumberDecimalSeparator == ",")
                    ModMain.magnDecl = ModUtil.Deg2rad(Convert.ToDouble(mystring.Replace(".", ",")));
                else
                    ModMain.magnDecl = ModUtil.Deg2rad(Convert.ToDouble(mystring));
                RequestOk = true;
            }
            catch (FormatException fex)
            {
                error_msg = fex.Message;
            }
            catch (WebException wex)
            {
                error_msg = wex.Message;
            }
            catch (System.Exception ex)
            {
                error_msg = ex.Message;
            }
        }
    }
}
