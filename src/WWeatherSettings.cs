/*
 * Settings object for XmlSerializer, which writes each public property as a child element under a
 * root element named WWeatherSettings.
 */
namespace MelraRen
{
    using System;
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlRootAttribute("WWeatherSettings")]

    [System.Serializable()]
    public class WWeatherSettings {
        public string InitUnit { get; set; }
        public string InitDegree { get; set; }

        public bool InitTemperBrit { get; set; }

        public bool InitStarted { get; set; }

        public string InitDatTrial { get; set; }

    }
}
