using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Hardware;
using Android.Support.V4.App;
using Android.Support.V4.View;

namespace MelraRen
{
    /// <summary>
    /// The trip data pages: position, route and, when the phone has a temperature, humidity or
    /// pressure sensor, a third page with their readings. The pages are refreshed on a page change
    /// and, through MyHandler, on each new track point while this screen is shown.
    /// </summary>
    [Activity(Label = "DataActivity")]
    public class DataActivity : FragmentActivity, ISensorEventListener
    {
        /// <summary>
        /// Static, so that the handler MainActivity creates for each track point reaches the pages
        /// of the screen now shown.
        /// </summary>
        static DataPagerAdapter myAdapter;
        ViewPager DataPager;
        SensorManager mySensorManager;
        Sensor sensTemperature, sensHumidity, sensPressure;

        /// <summary>
        /// MainActivity sends What = 1 on each new track point; the shown pages reload their data.
        /// </summary>
        public class MyHandler : Handler
        {
            public MyHandler()
            {
            }

            public override void HandleMessage(Message msg)
            {
                try
                {
                    if ((msg.What == 1) && (myAdapter != null))
                    {
                        myAdapter.NotifyDataSetChanged();
                    }
                }
                catch (System.Exception ex)
                {
                    string a = ex.Message;
                }
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.View_Data);
            try
            {
                // The sensor flags must be set before the pager is built: they decide the number
                // of pages and the layout of the third one.
                mySensorManager = (SensorManager)GetSystemService(SensorService);
                sensTemperature = mySensorManager.GetDefaultSensor(SensorType.AmbientTemperature);
                sensHumidity = mySensorManager.GetDefaultSensor(SensorType.RelativeHumidity);
                sensPressure = mySensorManager.GetDefaultSensor(SensorType.Pressure);
                ModMain.sensorTemperature = (sensTemperature != null);
                ModMain.sensorHumidity = (sensHumidity != null);
                ModMain.sensorPressure = (sensPressure != null);

                DataClass myData = new DataClass();
                myData.NumPages = 2;
                myData.Title = new string[] { Resources.GetString(Resource.String.DataPosition),
                                              Resources.GetString(Resource.String.DataRoute),
                                              Resources.GetString(Resource.String.DataSensors) };
                if (ModMain.sensorTemperature || ModMain.sensorHumidity || ModMain.sensorPressure)
                {
                    myData.NumPages = 3;
                }

                ModMain.actDataFrame = 0;
                DataPager = FindViewById<ViewPager>(Resource.Id.DataPager);
                DataPager.PageSelected += DataPager_PageSelected;
                myAdapter = new DataPagerAdapter(SupportFragmentManager, myData);
                DataPager.Adapter = myAdapter;
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            ModMain.dataViews = true;
            if (sensTemperature != null) { mySensorManager.RegisterListener(this, sensTemperature, SensorDelay.Normal); }
            if (sensHumidity != null) { mySensorManager.RegisterListener(this, sensHumidity, SensorDelay.Normal); }
            if (sensPressure != null) { mySensorManager.RegisterListener(this, sensPressure, SensorDelay.Normal); }
        }

        protected override void OnPause()
        {
            base.OnPause();
            ModMain.dataViews = false;
            if (mySensorManager != null) { mySensorManager.UnregisterListener(this); }
        }

        /// <summary>
        /// The selected page becomes the one that Update reloads, and every page made so far is
        /// asked to reload.
        /// </summary>
        private void DataPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            try
            {
                ModMain.actDataFrame = e.Position;
                myAdapter.NotifyDataSetChanged();
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }

        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
        }

        /// <summary>
        /// Keeps the last readings: temperature in °C, relative humidity in %, pressure in hPa.
        /// </summary>
        public void OnSensorChanged(SensorEvent e)
        {
            switch (e.Sensor.Type)
            {
                case SensorType.AmbientTemperature:
                    ModMain.temperature = e.Values[0];
                    break;
                case SensorType.RelativeHumidity:
                    ModMain.humidity = e.Values[0];
                    break;
                case SensorType.Pressure:
                    ModMain.pressure = e.Values[0];
                    break;
            }
        }
    }
}
