namespace MelraRen
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// The stored form of BoatParam. The XML root name is fixed, so files saved with it keep
    /// loading even if the class is renamed. InitDatTrial null means the trial has not started.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("BoatState")]

    [System.Serializable()]
    public class BoatState {
        public string InitUnit { get; set; }
        public string InitDegree { get; set; }
        public string InitSpeed { get; set; }
        public bool InitStarted { get; set; }
        public double InitVolume { get; set; }
        public double InitDistance { get; set; }
        public bool InitSonar { get; set; }
        public int InitNumSonar { get; set; }
        public string InitDatSonar { get; set; }
        public bool InitGPSon { get; set; }
        public bool InitCentr { get; set; }
        public bool InitTempBrit { get; set; }
        public string InitDatTrial { get; set; }
        public bool InitNorth { get; set; }
        public bool InitSaveRoute { get; set; }
        public bool InitPro { get; set; }
    }
}
