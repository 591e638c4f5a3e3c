// Stand-in for Mono.Android (Android.Views, Android.Views.Animations): views built from the
// app's .axml layouts, with ids, text and visibility; click handlers run on the UI thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View : Java.Lang.Object
    {
        public View(Android.Content.Context context) { Context = context; }
        public Android.Content.Context Context { get; }
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; } = true;
        public float Rotation { get; set; }
        public ViewGroup Parent { get; internal set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(-2, -2);
        /// <summary>
        /// Before any layout, a size not given explicitly falls back to 1080 by 160 here, where
        /// Android reports 0.
        /// </summary>
        public int Width { get { return LayoutParameters.Width > 0 ? LayoutParameters.Width : 1080; } }
        public int Height { get { return LayoutParameters.Height > 0 ? LayoutParameters.Height : 160; } }
        public int MeasuredWidth { get; protected set; } = 1080;
        public int MeasuredHeight { get; protected set; } = 400;
        public Android.Graphics.Color BackgroundColor { get; private set; }
        public Android.Views.Animations.Animation Animation { get; private set; }

        public event EventHandler Click;

        /// <summary>Presses the view: the Launcher's "click".</summary>
        public bool PerformClick()
        {
            if (!Enabled || Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        public virtual T FindViewById<T>(int id) where T : View { return Id == id ? this as T : null; }
        public View FindViewById(int id) { return FindViewById<View>(id); }
        public virtual IEnumerable<View> Descendants() { yield return this; }

        public void SetBackgroundColor(Android.Graphics.Color color) { BackgroundColor = color; }
        /// <summary>
        /// Always reports the fixed point 0,600, whatever the view's place.
        /// </summary>
        public void GetLocationOnScreen(int[] location) { location[0] = 0; location[1] = 600; }
        /// <summary>
        /// Does nothing; OnDraw runs only through Draw.
        /// </summary>
        public void PostInvalidate() { }
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
        protected virtual void OnDraw(Android.Graphics.Canvas canvas) { }

        /// <summary>What the view draws, as a list of texts and lines (no renderer here).</summary>
        public Android.Graphics.Canvas Draw(int width, int height)
        {
            OnMeasure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
            var canvas = new Android.Graphics.Canvas(Android.Graphics.Bitmap.CreateBitmap(MeasuredWidth, MeasuredHeight, Android.Graphics.Bitmap.Config.Argb8888));
            OnDraw(canvas);
            return canvas;
        }

        /// <summary>Starts an animation; it ends after its duration, later on the UI thread.</summary>
        public void StartAnimation(Android.Views.Animations.Animation animation)
        {
            Animation = animation;
            animation.Start();
        }


        public static class MeasureSpec
        {
            public static int GetSize(int measureSpec) { return measureSpec & 0x3fffffff; }
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) { return (size & 0x3fffffff) | (int)mode; }
        }
    }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = unchecked((int)0x80000000) }

    public class ViewGroup : View
    {
        public ViewGroup(Android.Content.Context context) : base(context) { }
        public readonly List<View> Children = new List<View>();
        /// <summary>
        /// A child that already has a parent is moved here, taken from Children without being
        /// removed from its old parent's list, unlike Android, which throws IllegalStateException.
        /// </summary>
        public virtual void AddView(View child) { Children.Add(child); child.Parent = this; }
        public void AddView(View child, LayoutParams layoutParams) { child.LayoutParameters = layoutParams; AddView(child); }
        public virtual void RemoveView(View child) { Children.Remove(child); child.Parent = null; }
        public void RemoveAllViews() { foreach (var c in Children.ToArray()) RemoveView(c); }

        public override T FindViewById<T>(int id)
        {
            if (Id == id && this is T self) return self;
            foreach (var c in Children) { var v = c.FindViewById<T>(id); if (v != null) return v; }
            return null;
        }

        public override IEnumerable<View> Descendants()
        {
            yield return this;
            foreach (var c in Children) foreach (var v in c.Descendants()) yield return v;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Android.Content.Context context;
        public LayoutInflater(Android.Content.Context context) { this.context = context; }
        public static LayoutInflater From(Android.Content.Context context) { return new LayoutInflater(context); }

        public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

        /// <summary>Parses the layout file and builds the view tree: element name to view class.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Build(XDocument.Load(Android.Content.Res.Resources.FileOf(resource)).Root);
            if (root != null && attachToRoot) root.AddView(view);
            return view;
        }

        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";

        View Build(XElement e)
        {
            string name = e.Name.LocalName;
            name = name.Substring(name.LastIndexOf('.') + 1);   // android.support.v4.view.ViewPager
            // An element with no matching class becomes a plain ViewGroup, unlike Android, which
            // throws InflateException.
            var type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(View).IsAssignableFrom(t)
                && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views" || t.Namespace == "Android.Support.V4.View")) ?? typeof(ViewGroup);
            // Only id, text, hint and visibility are read below; other attributes, such as
            // layout_width, are ignored, so every view keeps wrap-content layout parameters.
            var view = (View)Activator.CreateInstance(type, context);
            string id = (string)e.Attribute(A + "id");
            if (id != null) view.Id = Android.Content.Res.Resources.IdOf("id", id.Substring(id.IndexOf('/') + 1));
            string text = (string)e.Attribute(A + "text");
            if (text != null && view is Android.Widget.TextView tv)
                tv.Text = text.StartsWith("@string/") ? context.Resources.GetString(Android.Content.Res.Resources.IdOf("string", text.Substring(8))) : text;
            string hint = (string)e.Attribute(A + "hint");
            if (hint != null && view is Android.Widget.TextView th)
                th.Hint = hint.StartsWith("@string/") ? context.Resources.GetString(Android.Content.Res.Resources.IdOf("string", hint.Substring(8))) : hint;
            switch ((string)e.Attribute(A + "visibility"))
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
            }
            if (view is ViewGroup group)
                foreach (var child in e.Elements()) group.AddView(Build(child));
            return view;
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        int Order { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
    }

    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
    }


    public interface IWindowManager { Display DefaultDisplay { get; } }

    public class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get { return new Display(); } }
    }

    public class Display : Java.Lang.Object
    {
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics) { outMetrics.CopyFrom(new Android.Util.DisplayMetrics()); }
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public bool FillAfter { get; set; }
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        internal void Start()
        {
            // Only the end event is raised after the duration; no transformation is applied and
            // FillAfter is ignored.
            System.Threading.Tasks.Task.Delay((int)Math.Max(Duration, 1)).ContinueWith(t =>
                Android.OS.Looper.MainLooper.Post(() => AnimationEnd?.Invoke(this, new AnimationEndEventArgs { Animation = this })));
        }

        public class AnimationEndEventArgs : EventArgs { public Animation Animation { get; set; } }
    }

    public class TranslateAnimation : Animation
    {
        /// <summary>
        /// The deltas are ignored.
        /// </summary>
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
    }
}
