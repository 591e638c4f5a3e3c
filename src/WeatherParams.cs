using System;
using System.Linq;
using System.ComponentModel;

namespace MelraRen
{
    /// <summary>
    /// Class definition WeatherParams 
    /// This part should be saved and restored.
    /// </summary>
    public class WeatherParams : INotifyPropertyChanged
    {
        public string m_initUnit;
        public string m_InitDegree;
        public bool m_InitTemperBrit;
        public bool m_initStarted;
        public string m_initDatTrial;
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        //--  Getter function
        public string InitUnit { get { return m_initUnit; } }
        public string InitDegree { get { return m_InitDegree; } }
        public bool InitTemperBrit { get { return m_InitTemperBrit; } }
        /// <summary>
        /// This is true right after construction, because the constructor sets it after Reset
        /// clears it. Reset alone leaves it false.
        /// </summary>
        public bool InitStarted { get { return m_initStarted; } }
        /// <summary>
        /// Reset writes the current culture's short date with slashes turned to dashes, so d/m/y
        /// becomes d-m-y.
        /// </summary>
        public string InitDatTial { get { return m_initDatTrial; } }

        //--  Reset all params to the init state
        public void Reset()
        {
            //--  Units
            if (ModMain.BritUnits)
            {
                // British units pair the "f" unit with the temperature flag set. Both branches
                // must change the two together.
                m_initUnit = "f";
                m_InitTemperBrit = true;
            }
            else
            {
                m_initUnit = "m";
                m_InitTemperBrit = false;
            }
            //--  Degree
            m_InitDegree = "s";
            //--  Parameters not started
            m_initStarted = false;
            //--  Current date
            m_initDatTrial = DateTime.Now.ToShortDateString().Replace("/", "-");
        }

        //--  Constructor
        public WeatherParams()
        {
            //--  Set all params to default
            Reset();

            //--  Parameter initialized
            m_initStarted = true;
        }

        //--  Get current state
        public WWeatherSettings GetState()
        {
            //--  Create the settings
            WWeatherSettings settings = new WWeatherSettings();

            //--  Get the settings from current params
            settings.InitUnit = m_initUnit;
            // Each call builds a fresh settings object, so later edits to it do not change these
            // params.
            settings.InitDegree = m_InitDegree;
            settings.InitTemperBrit = m_InitTemperBrit;
            settings.InitStarted = m_initStarted;
            settings.InitDatTrial = m_initDatTrial;

            //--  Return the result
            return settings;
        }

        //--  Set saved state
        public void SetState(WWeatherSettings state)
        {
            // Values are copied as given, without checks. A null state throws
            // NullReferenceException.
            m_initUnit = state.InitUnit;
            m_InitDegree = state.InitDegree;
            m_InitTemperBrit = state.InitTemperBrit;
            m_initStarted = state.InitStarted;
            m_initDatTrial = state.InitDatTrial;
        }

    }

}
