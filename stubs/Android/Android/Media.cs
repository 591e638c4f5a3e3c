// Stand-in for Mono.Android (Android.Media): a media player for the app's raw sounds. Nothing is
// heard: Start records the sound's resource name in Android.Phone.SoundsPlayed, and the player
// plays for the length of the file (a WAV's header gives it) unless it is stopped.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        enum State { Idle, Prepared, Started, Completed, Stopped, Released }

        State state = State.Idle;
        string sound;           // raw resource name, e.g. "uboat"
        TimeSpan? length;       // null: unknown, plays until stopped
        int playing;            // bumps on each start or stop, so a stale end is ignored

        public MediaPlayer() { }

        /// <summary>A player for a raw resource, ready to start. An unknown id throws, as on a device.</summary>
        public static MediaPlayer Create(Android.Content.Context context, int resid)
        {
            string name = Android.Content.Res.Resources.NameOf(resid);
            var player = new MediaPlayer { state = State.Prepared, sound = name.Substring(name.IndexOf('/') + 1) };
            try { player.length = WavLength(Android.Content.Res.Resources.FileOf(resid)); }
            catch (Exception) { player.length = null; }
            return player;
        }

        static TimeSpan? WavLength(string file)
        {
            using (var r = new BinaryReader(File.OpenRead(file)))
            {
                if (new string(r.ReadChars(4)) != "RIFF") return null;
                r.ReadInt32();
                if (new string(r.ReadChars(4)) != "WAVE") return null;
                int byteRate = 0;
                while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                {
                    string id = new string(r.ReadChars(4));
                    int size = r.ReadInt32();
                    if (id == "fmt ") { r.ReadInt16(); r.ReadInt16(); r.ReadInt32(); byteRate = r.ReadInt32(); r.BaseStream.Seek(size - 12, SeekOrigin.Current); }
                    else if (id == "data") return byteRate > 0 ? TimeSpan.FromSeconds((double)size / byteRate) : (TimeSpan?)null;
                    else r.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
                }
                return null;
            }
        }

        void CheckNotReleased() { if (state == State.Released) throw new InvalidOperationException("MediaPlayer released"); }

        public bool IsPlaying { get { CheckNotReleased(); return state == State.Started; } }

        public void SetVolume(float leftVolume, float rightVolume) { CheckNotReleased(); }

        /// <summary>Starts the sound (only a prepared, paused or finished player can: a new player without a
        /// sound, or a stopped one, does not play, as on a device).</summary>
        public void Start()
        {
            CheckNotReleased();
            if (state != State.Prepared && state != State.Completed) return;
            state = State.Started;
            lock (Android.Phone.SoundsPlayed) Android.Phone.SoundsPlayed.Add(sound);
            int run = ++playing;
            var len = length;
            if (len == null) return;
            Task.Delay(len.Value).ContinueWith(_ => Android.OS.Looper.MainLooper.Post(() => Ended(run)));
        }

        void Ended(int run)
        {
            if (run != playing || state != State.Started) return;
            state = State.Completed;
        }

        public void Stop()
        {
            CheckNotReleased();
            playing++;
            if (state == State.Started || state == State.Prepared || state == State.Completed) state = State.Stopped;
        }

        public void Release() { playing++; state = State.Released; }
    }
}
