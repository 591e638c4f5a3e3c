// Stand-in for the phone itself: the device state that a real handset would give the app
// (network, permissions, sensors, sounds played, pages opened, the activity stack). The
// Launcher and the tests set it and read it.
using System;
using System.Collections.Generic;

namespace Android
{
    public static class Phone
    {
        public static bool NetworkOn = true;
        /// <summary>Permissions granted so far; a request shows a prompt until answered.</summary>
        public static readonly HashSet<string> Granted = new HashSet<string>();
        /// <summary>The system permission prompt now showing: the activity, request code and permissions.</summary>
        public static PermissionPrompt Prompt;
        /// <summary>Sounds started by MediaPlayer, by raw resource name.</summary>
        public static readonly List<string> SoundsPlayed = new List<string>();
        /// <summary>Intents with an action and a Uri (browser, store, settings): recorded, not run.</summary>
        public static readonly List<string> PagesOpened = new List<string>();
        /// <summary>Sensor readings by name (orientation, temperature, humidity, pressure); absent = no such sensor.</summary>
        public static readonly Dictionary<string, float> Sensors = new Dictionary<string, float>();
        public static event Action<string> SensorChanged;

        public static void SetSensor(string name, float value)
        {
            Sensors[name] = value;
            Android.OS.Looper.MainLooper.Post(() => SensorChanged?.Invoke(name));
        }

        public class PermissionPrompt
        {
            public Android.App.Activity Activity;
            public int RequestCode;
            public string[] Permissions;
        }

        /// <summary>Answers the permission prompt: allowing grants every permission asked.</summary>
        public static void AnswerPrompt(bool allow)
        {
            var p = Prompt;
            if (p == null) return;
            Prompt = null;
            var results = new Android.Content.PM.Permission[p.Permissions.Length];
            for (int i = 0; i < results.Length; i++)
            {
                if (allow) Granted.Add(p.Permissions[i]);
                results[i] = allow ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
            }
            Android.OS.Looper.MainLooper.Post(() => p.Activity.OnRequestPermissionsResult(p.RequestCode, p.Permissions, results));
        }

        /// <summary>Clears the phone between runs (tests).</summary>
        public static void Reset()
        {
            NetworkOn = true;
            Granted.Clear();
            Prompt = null;
            SoundsPlayed.Clear();
            PagesOpened.Clear();
            Sensors.Clear();
            Android.App.Activity.Stack.Clear();
        }
    }
}
