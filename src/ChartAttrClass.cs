/*
 * Holds chart data with no behaviour. Every member is a public read-write auto-property, the only
 * kind XmlSerializer (whose attributes the class carries) writes and reads back. The implicit
 * parameterless constructor lets the serializer create the object.
 */
namespace MelraRen
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// What GetChart draws. It travels to the chart view as XML through
    /// StorageHelper.StringSerializeClass, so it stays public with public members.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("ChartAttrClass")]

    [System.Serializable()]
    public class ChartAttrClass {
        public int InizChart { get; set; }
        public int FineChart { get; set; }
        public int XdimChart { get; set; }
        public int YdimChart { get; set; }
        /// <summary>
        /// Arrays and strings left null are omitted from the XML and come back null, not empty,
        /// after a round trip.
        /// </summary>
        public double[] Valstep { get; set; }
        public double[] Elvunit { get; set; }
        public PointLocation[] PointChart { get; set; }
        public double[] Trustep { get; set; }
        public double[] Truunit { get; set; }
        public PointLocation[] Point_True { get; set; }
        public string InitUnit { get; set; }
        public bool Truechart { get; set; }
        public bool Dublchart { get; set; }
        public int TotalnrPoint { get; set; }
        public int StepNrPoints { get; set; }
        public double ElevPoint { get; set; }
        public double Disttot { get; set; }
        public double Max_alt { get; set; }
        public double Min_alt { get; set; }
        public bool SetKlm { get; set; }
        public string[] UnitM { get; set; }
    }
}
