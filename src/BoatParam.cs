using System;

using System.ComponentModel;
using Android.Runtime;

namespace MelraRen
{
    public class BoatParam : INotifyPropertyChanged
    {
        //unit
        //depth, meters, feet, fathoms
        //speed, knots, MetersPerSecond, FeetPerSecond, FathomsPerSecond, MilesPerHour, KilometersPerHour, FormatMetersPerMinute, FormatFeetPerMinute, FormatFathomsPerMinute 
        public string m_initUnit;

        //Only affects the setting for how the captain is facing.
        public string m_InitDegree; 

        //If m_initSpeed = "u" then speed is manually adjusted, so m_initSpeed = m_initStarted.
        public string m_initSpeed;
        public bool m_initStarted;

        //Speech volume. Normalised between 0 and 1.
        public double m_initVolume;
        //Distance to emit alerts. Depth in feet. GPS in meters.
        public double m_InitDistance;
        public bool m_initSonar;

        //Number of times sonar enabled. This is reset if not enabled on trial, or if backup database cleared.
        //It can also be reset to zero by user settings.
        public int m_initNumSonar;

        //Date sonar enabled.
        public string m_initDatSonar;

        //GSP on or off.
        public bool m_initGPSon;

        //Captain displayed at application center or bottom.
        public bool m_initCentr;

        //Temp in Centrigrade or Farenheit.
        public bool m_initTempBrit;

        //Date trial began or null if has ended.
        public string m_initDatTrial;

        //Display icon facing north.
        public bool m_initNorth;

        //Save G-Map route.
        public bool m_initSaveRoute;

        //True is pro version.
        public bool m_initPro;

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            // The event is null when nothing has subscribed, and invoking it then would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        //Get parameters to use to state javascript.
        public string InitUnit { get { return m_initUnit; } }
        public string InitDegree { get { return m_InitDegree; } }
        public string InitSpeed { get { return m_initSpeed; } }
        public bool InitStarted { get { return m_initStarted; } }
        public double InitVolume { get { return m_initVolume; } }
        public double InitDistance { get { return m_InitDistance; } }
        public bool InitSonar { get { return m_initSonar; } }
        public int InitNumSonar { get { return m_initNumSonar; } }
        public string InitDatSonar { get { return m_initDatSonar; } }
        public bool InitGPSon { get { return m_initGPSon; } }
        public bool InitCentr { get { return m_initCentr; } }
        public bool InitTempBrit { get { return m_initTempBrit; } }
        public string InitDatTrial { get { return m_initDatTrial; } }
        public bool InitNorth { get { return m_initNorth; } }
        public bool InitSaveRoute { get { return m_initSaveRoute; } }
        public bool InitPro { get { return m_initPro; } }



        /// <summary>
        /// Restores every setting to its default. Unit codes and the temperature flag follow
        /// ModMain.BritUnits, and all the other fields get fixed values.
        /// </summary>
        public void Reset()
        {
            // When BritUnits is true, depth defaults to "f", speed to "F" and temperature to
            // Fahrenheit. Otherwise they default to "m", "M" and Centigrade.
            if (ModMain.BritUnits)
            {
                m_initUnit = "f";
                m_initSpeed = "F";
                m_initTempBrit = true;
            }
            else
            {
                m_initUnit = "m";
                m_initSpeed = "M";
                m_initTempBrit = false;
            }
            m_InitDegree = "d";
            m_initStarted = false;
            m_initVolume = 1.0;
            m_InitDistance = 5.0;
            m_initSonar = true;
            m_initNumSonar = 0;
            // ToShortDateString uses the device's current culture, so the stored date format
            // changes with the locale.
            m_initDatSonar = DateTime.Now.ToShortDateString();
            m_initGPSon = true;
            m_initCentr = true;
            // A null value here means no trial date is held.
            m_initDatTrial = null;
            m_initNorth = false;
            m_initSaveRoute = false;
            m_initPro = false;
        }

        /// <summary>
        /// A new instance differs from Reset in one field: Reset leaves m_initStarted false and
        /// this constructor then sets it true, so keep this assignment after the Reset call.
        /// </summary>
        public BoatParam()
        {
            Reset();
            m_initStarted = true;
        }

        /// <summary>
        /// Returns a new snapshot on each call. Some members are read through the properties and
        /// some through the fields, but each pair yields the same value.
        /// </summary>
        public BoatState GetState()
        {
            return new BoatState()
            {
                InitUnit = m_initUnit,
                InitDegree = m_InitDegree,
                InitSpeed = m_initSpeed,
                InitStarted = m_initStarted,
                InitVolume = InitVolume,
                InitDistance = m_InitDistance,
                InitSonar = InitSonar,
                InitNumSonar = InitNumSonar,
                InitDatSonar = InitDatSonar,
                InitGPSon = m_initGPSon,
                InitCentr = m_initCentr,
                InitTempBrit = m_initTempBrit,
                InitDatTrial = InitDatTrial,
                InitNorth = m_initNorth,
                InitSaveRoute = m_initSaveRoute,
                InitPro = m_initPro,
            };
        }

        /// <summary>
        /// Overwrites every field from state, and a null state throws before any field changes. No
        /// PropertyChanged event is raised, so listeners are not told of the new values.
        /// </summary>
        public void SetState(BoatState state)
        {
            m_initUnit =state.InitUnit;
            m_InitDegree=state.InitDegree;
            m_initSpeed=state.InitSpeed;
            m_initStarted=state.InitStarted;
            m_initVolume=state.InitVolume;
            m_InitDistance=state.InitDistance;
            m_initSonar=state.InitSonar;
            m_initNumSonar=state.InitNumSonar;
            m_initDatSonar=state.InitDatSonar;
            m_initGPSon=state.InitGPSon;
            m_initCentr=state.InitCentr;
            m_initTempBrit=state.InitTempBrit;
            m_initDatTrial=state.InitDatTrial;
            m_initNorth=state.InitNorth;
            m_initSaveRoute = state.InitSaveRoute;
            m_initPro = state.InitPro;
        }


    }
}
