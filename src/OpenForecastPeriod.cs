/*
 * Holds one forecast period as display-ready strings; OpenForecast fills these for both the daily
 * list and the hourly day groups and saves them through StorageHelper.
 */
using System.ComponentModel;

namespace MelraRen
    {
    public class OpenForecastPeriod : INotifyPropertyChanged 
        {
        /* Data arrivo dati */
        public string cwculture { get; set; }
        /// <summary>
        /// Coordinates copied from ModMain.geoWeathr when OpenForecast creates the period.
        /// </summary>
        public double latitudes { get; set; }
        public double longitude { get; set; }
        /// <summary>
        /// Request time from DateTime.Now.ToString, so its format follows the current culture.
        /// </summary>
        public string data_rqst { get; set; }
        /// <summary>
        /// Weekday, day, abbreviated month and year, formatted with ModMain.cultInfo.
        /// </summary>
        public string forecDate { get; set; }

        /* Astronomici */
        public string iconStrng { get; set; }
        /// <summary>
        /// Set only for hourly periods, as is iconClock.
        /// </summary>
        public string curr_time { get; set; }
        public string iconClock { get; set; }
        /* Termici */
        public string curr_temp { get; set; }

        /* Anemometrici */
        public string windDegre { get; set; }
        public string windDirez { get; set; }
        public string windDrNam { get; set; }
        /// <summary>
        /// Speed in knots with one decimal and an N suffix.
        /// </summary>
        public string windSpeed { get; set; }
        public string windSpNam { get; set; }

        /* Raingauge */
        public string precipitm { get; set; }
        /// <summary>
        /// preciptyp and iRainSnow stay empty when the amount is missing or under 0.001.
        /// </summary>
        public string preciptyp { get; set; }
        public string iRainSnow { get; set; }

        /* Other */
        public string humidityv { get; set; }
        public string visibilit { get; set; }
        public string pressione { get; set; }
        public string copertura { get; set; }

        /* Day/Temperature */
        public string temperMax { get; set; }
        public string temperMin { get; set; }
        public string temperMed { get; set; }
        public string temperNgt { get; set; }
        public string temperEve { get; set; }
        public string time_Text { get; set; }

        /// <summary>
        /// Second line of the weather text, filled only when time_Text was longer than 26
        /// characters.
        /// </summary>
        public string time1Text { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string property)
            { 
            PropertyChanged.Invoke(this, new PropertyChangedEventArgs(property)); 
            }
        /// <summary>
        /// Each of these string fields starts empty instead of null, so any field that OpenForecast
        /// does not fill reads as empty text.
        /// </summary>
        public OpenForecastPeriod()
            { 
            iconStrng =  string.Empty;
            curr_time =  string.Empty;
            iconClock =  string.Empty;
            curr_temp =  string.Empty;
            windDegre =  string.Empty;
            windDirez =  string.Empty;
            windDrNam =  string.Empty;
            windSpeed =  string.Empty;
            windSpNam =  string.Empty;
            precipitm =  string.Empty;
            preciptyp =  string.Empty;
            iRainSnow =  string.Empty;
            humidityv =  string.Empty;
            visibilit =  string.Empty;
            pressione =  string.Empty;
            copertura =  string.Empty;
            temperMax =  string.Empty;
            temperMin =  string.Empty;
            temperMed =  string.Empty;
            temperNgt =  string.Empty;
            temperEve =  string.Empty;
            time_Text =  string.Empty;
            time1Text = string.Empty; 
            }
        }
    }
