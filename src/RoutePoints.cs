/*
 * Describes a route as a name, a note, a point count, a real-route flag and a RouteListInfo of
 * points, marked for XML serialization under the root element RoutePoints.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace MelraRen
    {
    [Serializable()]
    [XmlRoot("RoutePoints")]
    public class RoutePoints : INotifyPropertyChanged
        {
        /// <summary>
        /// Set to 0 by the constructor; this class does not update it from PointList.
        /// </summary>
        public int Nr_points {set; get;}
        public string NameRoute { get; set; }
        public string NoteRoute { get; set; }
        public bool RealRoute { get; set; }
        public RouteListInfo PointList { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
            {
            if (PropertyChanged != null)
                { PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
            }

        public RoutePoints()
            {
            Nr_points = 0;
            RealRoute = false;
            NameRoute = string.Empty;
            NoteRoute = string.Empty;
            // PointList is not null right after construction.
            PointList = new RouteListInfo();
            }
        }
    }
