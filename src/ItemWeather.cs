/*
 * Holds the place from the current weather lookup as plain strings: name, description, CntyLoc,
 * type, latitude, longitude and composed coordinates.
 */
using System;
using System.ComponentModel;

namespace MelraRen
{
    //--  Data class to store current weather function data
    public class ItemWeather : INotifyPropertyChanged
    {
        //--  Weather distribution
        public String NameLoc { get; set; }
        /// <summary>
        /// With no constructor, every property starts null until a caller assigns it.
        /// </summary>
        public String DescLoc { get; set; }
        public String CntyLoc { get; set; }

        //--  Weather container info
        public String TypeLoc { get; set; }
        /// <summary>
        /// Latitude and longitude are kept as text, separately from the composed CoorLoc value.
        /// </summary>
        public String LatsLoc { get; set; }
        public String LongLoc { get; set; }
        public String CoorLoc { get; set; }

        //-- Update notify
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

    }
}
