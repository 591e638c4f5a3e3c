// Stand-in for Mono.Android (Android.App, Android.Manifest, Android.Provider): activities on one
// UI thread with their lifecycle, the application, dialogs kept as state the Launcher acts on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Application : Android.Content.ContextWrapper
    {
        static readonly Application app = new Application();
        /// <summary>A phone always has the app's local data folder.</summary>
        static Application()
        {
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
        }
        public static Android.Content.Context Context { get { return app; } }
    }

    public class Activity : Android.Content.ContextWrapper
    {
        /// <summary>The running activities, the top one last.</summary>
        public static readonly List<Activity> Stack = new List<Activity>();
        public static Activity Current { get { return Stack.LastOrDefault(); } }

        public Android.Content.Intent Intent { get; set; }
        public Application Application { get { return (Application)Application.Context; } }
        public Android.Views.LayoutInflater LayoutInflater { get { return new Android.Views.LayoutInflater(this); } }
        public Android.Views.IWindowManager WindowManager { get { return new Android.Views.WindowManagerImpl(); } }
        public Android.Views.View ContentView { get; private set; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }

        /// <summary>Creates the activity of the intent's type and runs it, pausing the one below.</summary>
        internal static void Launch(Android.Content.Intent intent, Activity caller)
        {
            // An intent with no activity type is only recorded here and starts nothing, where
            // Android would hand it to another app.
            if (intent.Type == null)
            {
                Android.Phone.PagesOpened.Add((intent.Action ?? "") + " " + intent.Data);
                return;
            }
            Android.OS.Looper.MainLooper.Post(() =>
            {
                var below = Current;
                var activity = (Activity)Activator.CreateInstance(intent.Type);
                activity.Intent = intent;
                activity.caller = caller;
                // Only OnPause reaches the covered activity here; Android would also stop it once
                // it is fully covered.
                below?.OnPause();
                Stack.Add(activity);
                activity.OnCreate(null);
                if (activity.IsFinishing) return;
                activity.OnStart();
                activity.OnResume();
            });
        }

        Activity caller;

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        public virtual void OnBackPressed() { Finish(); }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data) { }

        public void SetContentView(int layoutResID)
        {
            ContentView = new Android.Views.LayoutInflater(this).Inflate(layoutResID, null);
        }

        public T FindViewById<T>(int id) where T : Android.Views.View
        {
            return ContentView?.FindViewById<T>(id);
        }

        public Android.Views.View FindViewById(int id) { return FindViewById<Android.Views.View>(id); }

        public override void StartActivity(Android.Content.Intent intent) { Launch(intent, this); }

        public void RunOnUiThread(Action action) { Android.OS.Looper.MainLooper.Post(action); }

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Android.OS.Looper.MainLooper.Post(() =>
            {
                bool top = Current == this;
                // An activity finished during OnCreate still gets OnPause and OnStop here, while
                // Android calls only OnDestroy in that case.
                if (top) OnPause();
                OnStop();
                OnDestroy();
                IsDestroyed = true;
                Stack.Remove(this);
                // The activity back on top gets only OnResume here, without the OnRestart and
                // OnStart that Android calls first.
                if (top && Current != null) Current.OnResume();
            });
        }

        /// <summary>Finishes this activity; the whole task goes only when this is its root activity.</summary>
        public void FinishAndRemoveTask()
        {
            if (Stack.FirstOrDefault() == this) foreach (var a in Stack.ToArray()) a.Finish();
            else Finish();
        }

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Android.Phone.Prompt = new Android.Phone.PermissionPrompt { Activity = this, RequestCode = requestCode, Permissions = permissions };
        }

        /// <summary>
        /// Always false here; Android returns true after the user has denied the permission without
        /// choosing not to be asked again.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) { return false; }

    }

    /// <summary>A dialog: kept as state that the Launcher shows and presses.</summary>
    public class AlertDialog : Java.Lang.Object
    {
        public static readonly List<AlertDialog> Showing = new List<AlertDialog>();
        public string Title;
        public string Message;
        public readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

        public void Show() { Showing.Add(this); }
        public void Dismiss() { Showing.Remove(this); }

        /// <summary>Presses a button by its text; the dialog closes and the handler runs on the UI thread.</summary>
        public bool Press(string text)
        {
            var b = Buttons.FirstOrDefault(k => string.Equals(k.Key, text, StringComparison.OrdinalIgnoreCase));
            if (b.Key == null) return false;
            Dismiss();
            b.Value?.Invoke(this, new DialogClickEventArgs());
            return true;
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();
            public Builder(Android.Content.Context context) { }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetTitle(int resId) { dialog.Title = Application.Context.GetString(resId); return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            /// <summary>
            /// The icon is ignored here, unlike Android, which shows it beside the title.
            /// </summary>
            public Builder SetIcon(int resId) { return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler)); return this; }
            public AlertDialog Create() { return dialog; }
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }

    public class DialogClickEventArgs : EventArgs { public int Which { get; set; } }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string Internet = "android.permission.INTERNET";
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}
