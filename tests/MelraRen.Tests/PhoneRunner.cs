using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelraRen.Tests
{
    /// <summary>
    /// Runs the app on the stand-in phone as the Launcher does: a fresh process (static state
    /// reset), storage in a temp folder, the replacement services, MainActivity launched.
    /// </summary>
    public static class PhoneRunner
    {
        static readonly System.Collections.Generic.List<(FieldInfo Field, object Value)> initial = new System.Collections.Generic.List<(FieldInfo, object)>();

        static PhoneRunner()
        {
            Services.ServiceHost.StartAndRoute();
            // The static state as a new process has it; a type initializer can't be run twice.
            foreach (var type in typeof(ModMain).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                    if (!f.IsLiteral && !f.IsInitOnly) initial.Add((f, f.GetValue(null)));
            }
        }

        public static string Storage { get; private set; }

        /// <summary>Stops the running app and starts it as a new process would; keepStorage keeps the last run's files.</summary>
        public static MainActivity Start(bool network = true, bool allow = true, bool keepStorage = false)
        {
            Stop();
            if (!keepStorage || Storage == null)
            {
                Storage = Path.Combine(Path.GetTempPath(), "melraren-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Storage);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Storage);
                Environment.SetEnvironmentVariable("HOME", Storage);
            }
            Phone.NetworkOn = network;
            Application.Context.StartActivity(new Intent(Application.Context, typeof(MainActivity)));
            Settle();
            if (allow && Phone.Prompt != null) { Phone.AnswerPrompt(true); Settle(); }
            return (MainActivity)Activity.Stack.FirstOrDefault();
        }

        /// <summary>Ends every activity and its timers, then resets all static state, app and phone.</summary>
        public static void Stop()
        {
            Ui(() =>
            {
                foreach (var a in Activity.Stack.ToArray())
                    foreach (var f in a.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                        if (f.GetValue(a) is System.Timers.Timer t) t.Stop();
            });
            Settle(50);
            Ui(() =>
            {
                foreach (var (f, value) in initial)
                    f.SetValue(null, value is System.Collections.ICollection && !(value is Array) ? Activator.CreateInstance(value.GetType()) : value);
                Phone.Reset();
                Android.Gms.Location.LocationServices.Reset();
                Android.Hardware.SensorManager.Reset();
                Xamarin.InAppBilling.InAppBillingServiceConnection.ResetForTest();
                AlertDialog.Showing.Clear();
                PopupMenu.Showing = null;
            });
        }

        public static void Ui(Action action) { Looper.MainLooper.Run(action); }

        /// <summary>Lets the UI thread, its timers and the web lookups run for a while.</summary>
        public static void Settle(int ms = 400)
        {
            Looper.MainLooper.WaitIdle();
            Thread.Sleep(ms);
            Looper.MainLooper.WaitIdle();
        }

        /// <summary>Waits until the condition, read on the UI thread, holds.</summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMs = 8000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (DateTime.UtcNow < end)
            {
                bool ok = false;
                Ui(() => ok = condition());
                if (ok) return true;
                Thread.Sleep(50);
            }
            return false;
        }

        public static void Fix(double latitude, double longitude)
        {
            Android.Gms.Location.LocationServices.DeliverFix(latitude, longitude);
            Settle();
        }

        public static Activity Current { get { return Activity.Current; } }

        public static T View<T>(int id) where T : View
        {
            T view = null;
            Ui(() => view = Activity.Current.ContentView.FindViewById<T>(id));
            return view;
        }

        public static string Text(int id) { string s = null; Ui(() => s = View<TextView>(id).Text); return s; }

        public static void Click(int id)
        {
            Ui(() => Assert.True(Activity.Current.ContentView.FindViewById<View>(id).PerformClick(), "no click handler"));
            Settle();
        }

        /// <summary>Presses a button of the dialog on top.</summary>
        public static void Dialog(string button)
        {
            Ui(() => Assert.True(AlertDialog.Showing.Last().Press(button), "no button " + button));
            Settle();
        }

        public static string DialogMessage { get { string m = null; Ui(() => m = AlertDialog.Showing.LastOrDefault()?.Message); return m; } }

        public static string Str(int id) { return Application.Context.GetString(id); }
    }
}
