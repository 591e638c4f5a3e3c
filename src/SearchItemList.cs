/*
 * Holds one location search result as seven string properties, all null until they are set.
 */
using System;
using System.ComponentModel;
using Java.Util;

namespace MelraRen {
    public class SearchItemList :INotifyPropertyChanged
        {
        public string NameLoc { get; set; }
        public string DescLoc { get; set; }
        public string CntyLoc { get; set; }
        public string TypeLoc { get; set; }
        public string LatsLoc { get; set; }
        public string LongLoc { get; set; }
        public string CoorLoc { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String property)
            { if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(property)); } }
        }
    }
