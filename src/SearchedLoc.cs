/*
 * Holds one searched location as six string properties, with latitude and longitude kept as text.
 */
using System;
using System.ComponentModel;

namespace MelraRen
    {
    public class SearchedLoc : INotifyPropertyChanged
        {
        public string LocArea { get; set; }
        public string LocName { get; set; }
        public string LocRegion { get; set; }
        public string LocCountry { get; set; }
        public string LocLatitude { get; set; }
        public string LocLongitud { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String property)
            { if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(property)); } }
        }
    }
