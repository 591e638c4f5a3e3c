/*
 * Groups the hourly OpenForecastPeriod entries of one calendar day; OpenForecast.ReadHourStream
 * fills one group per date.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MelraRen
    {
    public class OpenHoursCollection :INotifyPropertyChanged 
        {
        public ObservableCollection<OpenForecastPeriod> HoursWeathr { get; set; }
        /// <summary>
        /// Weekday name formatted with ModMain.cultInfo.
        /// </summary>
        public string dateofday { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string property)
            {
            PropertyChanged.Invoke(this, new PropertyChangedEventArgs(property));
            }
        public OpenHoursCollection()
            {
            // Created empty, so periods can be added right away.
            HoursWeathr = new ObservableCollection<OpenForecastPeriod>();
            }
        }
    }
