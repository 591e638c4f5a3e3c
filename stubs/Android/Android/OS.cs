// Stand-in for Mono.Android (Android.OS): the one UI thread (a looper), handlers, bundles.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    /// <summary>The UI thread: one thread that runs posted work in order.</summary>
    public class Looper : Java.Lang.Object
    {
        static Looper main;
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        int pending;

        Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static Looper MainLooper { get { return main ?? (main = new Looper()); } }
        public bool IsCurrentThread { get { return Thread.CurrentThread == thread; } }

        /// <summary>Work that failed on the UI thread; a real phone would crash with it.</summary>
        public static readonly List<Exception> Crashes = new List<Exception>();

        public void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            queue.Add(action);
        }

        /// <summary>Runs an action on the UI thread and waits for it (the caller is not that thread).</summary>
        public void Run(Action action)
        {
            if (IsCurrentThread) { action(); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null) throw new AggregateException(error);
        }

        /// <summary>Waits until no work is queued, or the timeout runs out.</summary>
        public bool WaitIdle(int timeoutMs = 5000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (Volatile.Read(ref pending) > 0)
            {
                if (DateTime.UtcNow > end) return false;
                Thread.Sleep(5);
            }
            return true;
        }

        void Loop()
        {
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { lock (Crashes) Crashes.Add(e); Console.Error.WriteLine("UI thread: " + e); }
                finally { Interlocked.Decrement(ref pending); }
            }
        }
    }

    public class Message : Java.Lang.Object
    {
        public int What { get; set; }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;
        /// <summary>
        /// Always uses the main looper, unlike Android, whose no-argument Handler binds to the
        /// calling thread's looper and throws when that thread has none.
        /// </summary>
        public Handler() : this(Looper.MainLooper) { }
        public Handler(Looper looper) { this.looper = looper; }
        public virtual void HandleMessage(Message msg) { }
        public bool SendMessage(Message msg) { looper.Post(() => HandleMessage(msg)); return true; }
        public bool Post(Action action) { looper.Post(action); return true; }
    }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void PutString(string key, string value) { values[key] = value; }
        public void PutInt(string key, int value) { values[key] = value; }
        public string GetString(string key) { return GetString(key, null); }
        public string GetString(string key, string defaultValue) { return values.TryGetValue(key, out var v) ? v as string : defaultValue; }
        public int GetInt(string key) { return GetInt(key, 0); }
        public int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
    }

    public class LocaleList : Java.Lang.Object
    {
        readonly Java.Util.Locale locale;
        public LocaleList(Java.Util.Locale locale) { this.locale = locale; }
        /// <summary>
        /// The index is ignored: every index gives the one locale, unlike Android, which returns
        /// null for an index out of range.
        /// </summary>
        public Java.Util.Locale Get(int index) { return locale; }
    }
}
