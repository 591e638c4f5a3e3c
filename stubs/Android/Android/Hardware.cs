// Stand-in for Mono.Android (Android.Hardware): the sensor manager over the phone's sensors.
// A sensor exists only while Android.Phone.Sensors holds a reading for it ("orientation",
// "temperature", "humidity", "pressure"); a listener hears the current reading at once and each
// change (Android.Phone.SetSensor) after, on the UI thread.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Hardware
{
    public enum SensorType
    {
        Orientation = 3,
        Pressure = 6,
        Temperature = 7,
        RelativeHumidity = 12,
        AmbientTemperature = 13,
    }

    public enum SensorDelay { Fastest = 0, Game = 1, Ui = 2, Normal = 3 }

    public enum SensorStatus { NoContact = -1, Unreliable = 0, AccuracyLow = 1, AccuracyMedium = 2, AccuracyHigh = 3 }

    public interface ISensorEventListener
    {
        void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);
        void OnSensorChanged(SensorEvent e);
    }

    public sealed class Sensor : Java.Lang.Object
    {
        internal Sensor(SensorType type, string phoneName) { Type = type; PhoneName = phoneName; }
        public SensorType Type { get; }
        public string Name { get { return "MelraRen stand-in " + PhoneName + " sensor"; } }
        /// <summary>The name of the reading in Android.Phone.Sensors.</summary>
        internal string PhoneName { get; }
        public override bool Equals(object obj) { return obj is Sensor s && s.Type == Type; }
        public override int GetHashCode() { return (int)Type; }
    }

    public sealed class SensorEvent : Java.Lang.Object
    {
        internal SensorEvent(Sensor sensor, IList<float> values)
        {
            Sensor = sensor; Values = values; Accuracy = SensorStatus.AccuracyHigh;
            Timestamp = System.Diagnostics.Stopwatch.GetTimestamp() * (1000000000L / System.Diagnostics.Stopwatch.Frequency);
        }
        public Sensor Sensor { get; }
        /// <summary>Orientation: azimuth (the reading), pitch 0, roll 0. Others: the one reading
        /// (°C, % relative humidity, hPa).</summary>
        public IList<float> Values { get; }
        public SensorStatus Accuracy { get; }
        public long Timestamp { get; }
    }

    public class SensorManager : Java.Lang.Object
    {
        // One registry for the phone: GetSystemService hands out a new manager each time, as the
        // registrations of the one system service.
        static readonly object sync = new object();
        static readonly List<KeyValuePair<ISensorEventListener, Sensor>> registered = new List<KeyValuePair<ISensorEventListener, Sensor>>();
        static bool subscribed;

        internal SensorManager() { }

        static string PhoneName(SensorType type)
        {
            switch (type)
            {
                case SensorType.Orientation: return "orientation";
                case SensorType.Temperature:
                case SensorType.AmbientTemperature: return "temperature";
                case SensorType.RelativeHumidity: return "humidity";
                case SensorType.Pressure: return "pressure";
                default: return null;
            }
        }

        static bool HasReading(string name)
        {
            lock (Android.Phone.Sensors) return name != null && Android.Phone.Sensors.ContainsKey(name);
        }

        /// <summary>The sensor of a type, or null when the phone has none (no reading in Android.Phone.Sensors).</summary>
        public Sensor GetDefaultSensor(SensorType type)
        {
            string name = PhoneName(type);
            return HasReading(name) ? new Sensor(type, name) : null;
        }

        /// <summary>Listens to a sensor: the current reading comes at once (posted to the UI thread), then each change.</summary>
        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay samplingPeriod)
        {
            if (listener == null || sensor == null) return false;
            lock (sync)
            {
                if (!subscribed) { Android.Phone.SensorChanged += Changed; subscribed = true; }
                if (registered.Any(r => r.Key == listener && r.Value.Equals(sensor))) return true;
                registered.Add(new KeyValuePair<ISensorEventListener, Sensor>(listener, sensor));
            }
            Android.OS.Looper.MainLooper.Post(() => Deliver(listener, sensor));
            return true;
        }

        public void UnregisterListener(ISensorEventListener listener)
        {
            lock (sync) registered.RemoveAll(r => r.Key == listener);
        }

        public void UnregisterListener(ISensorEventListener listener, Sensor sensor)
        {
            lock (sync) registered.RemoveAll(r => r.Key == listener && r.Value.Equals(sensor));
        }

        static void Changed(string name)
        {
            KeyValuePair<ISensorEventListener, Sensor>[] targets;
            lock (sync) targets = registered.Where(r => r.Value.PhoneName == name).ToArray();
            foreach (var t in targets) Deliver(t.Key, t.Value);
        }

        static void Deliver(ISensorEventListener listener, Sensor sensor)
        {
            lock (sync) if (!registered.Any(r => r.Key == listener && r.Value.Equals(sensor))) return;
            float value;
            lock (Android.Phone.Sensors) if (!Android.Phone.Sensors.TryGetValue(sensor.PhoneName, out value)) return;
            IList<float> values = sensor.Type == SensorType.Orientation ? new[] { value, 0f, 0f } : new[] { value };
            listener.OnSensorChanged(new SensorEvent(sensor, values));
        }

        // ---------------- driver ----------------

        /// <summary>Forgets every listener (between tests).</summary>
        public static void Reset() { lock (sync) registered.Clear(); }
    }
}
