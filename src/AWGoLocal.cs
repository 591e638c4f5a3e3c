/*
 * Holds locally saved places for the weather feature. WeatherClass keeps an observable list of
 * WeatherData entries and a flag saying whether they have been loaded. Each WeatherData carries a
 * place's name, description, type, composed coordinates, and separate latitude and longitude, all
 * as strings.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MelraRen
{
    //--  Weather saving class data
    public class WeatherClass : INotifyPropertyChanged
    {
       //--  2 main properties of the whole class
        public ObservableCollection<WeatherData> PreferitsList { get; set; }
        public bool IsDataLoaded { get; set; }

       //-- Update notify
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        //--  Constructor
        public WeatherClass()
        {
            // An ObservableCollection raises CollectionChanged on add and remove, so bound views
            // follow the entries; assigning a new list through the setter raises nothing.
            PreferitsList = new ObservableCollection<WeatherData>();
            IsDataLoaded = false;
        }
    }

    //--  Weather data to save locally
    public class WeatherData : INotifyPropertyChanged
    {
        //--  Place name
        public String LocName { get; set; }

        //-- Place description
        public String LocDesc { get; set; }

        //-- Place type
        public String LocType { get; set; }

        //-- Composed place coordinates
        public String LocCoor { get; set; }
        public String LocLatitude { get; set; }
        public String LocLongitude { get; set; }


        public event PropertyChangedEventHandler PropertyChanged;

        //--  Contructor
        public WeatherData()
        {
            // Text fields start empty, while LocCoor, LocLatitude and LocLongitude stay null, so
            // readers must check the coordinates for null before parsing them.
            LocName = string.Empty;
            LocType = string.Empty;
            LocDesc = string.Empty;
            LocLongitude = null;
            LocLatitude = null;

        }

        //--  Update notification
        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
