// Stand-in for Mono.Android (Android.Graphics, Android.Graphics.Drawables, Android.Util,
// Android.Text): colours, bitmaps of a size, and a canvas that keeps what is drawn, in its bitmap,
// as a list of texts and lines (a renderer is not rebuilt).
using System;
using System.Collections.Generic;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b) : this(255, r, g, b) { }
        Color(int a, int r, int g, int b) { A = (byte)a; R = (byte)r; G = (byte)g; B = (byte)b; }
        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public int ToArgb() { return (A << 24) | (R << 16) | (G << 8) | B; }
        public static implicit operator int(Color c) { return c.ToArgb(); }
        public static Color Argb(int alpha, int red, int green, int blue) { return new Color(alpha, red, green, blue); }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
        public static Color Cyan { get { return new Color(0, 255, 255); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color LightGray { get { return new Color(211, 211, 211); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public override string ToString() { return "#" + ToArgb().ToString("X8"); }
    }

    public class Bitmap : Java.Lang.Object
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        Config config;
        /// <summary>What canvases drew on this bitmap (e.g. a marker's label).</summary>
        public readonly List<string> Drawn = new List<string>();

        /// <summary>
        /// No pixels are stored, and a zero or negative width or height is accepted, unlike
        /// Android, which throws IllegalArgumentException.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) { return new Bitmap { Width = width, Height = height, config = config }; }
        public Config GetConfig() { return config; }
        /// <summary>
        /// The mutability flag is ignored; the copy keeps the recorded drawing calls but is given
        /// the new config.
        /// </summary>
        public Bitmap Copy(Config config, bool isMutable) { var copy = CreateBitmap(Width, Height, config); copy.Drawn.AddRange(Drawn); return copy; }

        public class Config : Java.Lang.Object
        {
            public static readonly Config Argb8888 = new Config();
        }
    }

    public static class BitmapFactory
    {
        /// <summary>A drawable of the app: the placeholder images have no pixels to decode, so one icon size.</summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
        {
            Android.Content.Res.Resources.NameOf(id);
            return Bitmap.CreateBitmap(96, 96, null);
        }
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Typeface : Java.Lang.Object
    {
        public string Family { get; private set; }
        /// <summary>
        /// The style is ignored; only the family name is kept.
        /// </summary>
        public static Typeface Create(string familyName, TypefaceStyle style) { return new Typeface { Family = familyName }; }
        public static Typeface Monospace { get { return Create("monospace", TypefaceStyle.Normal); } }
        public static Typeface Default { get { return Create("sans-serif", TypefaceStyle.Normal); } }
    }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
        public int Width() { return Right - Left; }
        public int Height() { return Bottom - Top; }
    }

    public class Paint : Java.Lang.Object
    {
        public enum Style { Fill, Stroke, FillAndStroke }
        public Paint() { }
        /// <summary>
        /// The flags are ignored, so AntiAlias stays false even when PaintFlags.AntiAlias is
        /// passed, unlike Android, which sets it.
        /// </summary>
        public Paint(PaintFlags flags) { }
        public Color Color { get; set; } = Color.Black;
        public float TextSize { get; set; } = 12;
        public float StrokeWidth { get; set; } = 1;
        public bool FakeBoldText { get; set; }
        public bool AntiAlias { get; set; }
        public Typeface Typeface { get; private set; }
        public Style PaintStyle { get; private set; }
        public Typeface SetTypeface(Typeface typeface) { Typeface = typeface; return typeface; }
        public void SetStyle(Style style) { PaintStyle = style; }
        /// <summary>
        /// Width is estimated as 0.6 of the text size per character whatever the typeface, not
        /// measured from glyphs: "abc" at size 20 gives 3 × 20 × 0.6 = 36.
        /// </summary>
        public float MeasureText(string text) { return text.Length * TextSize * 0.6f; }
        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            // The ascent is always taken as the full text size and the descent as zero, not read
            // from the font.
            bounds.Left = 0; bounds.Top = -(int)TextSize; bounds.Right = (int)MeasureText(text.Substring(start, end - start)); bounds.Bottom = 0;
        }
    }

    [Flags] public enum PaintFlags { AntiAlias = 1 }

    /// <summary>Keeps each drawing call as a line of text: what the Launcher prints.</summary>
    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap) { Width = bitmap.Width; Height = bitmap.Height; Drawn = bitmap.Drawn; }
        public int Width { get; }
        public int Height { get; }
        /// <summary>The drawing calls, kept in the bitmap drawn on.</summary>
        public readonly List<string> Drawn;
        public void DrawText(string text, float x, float y, Paint paint) { Drawn.Add($"text {x:0},{y:0} \"{text}\""); }
        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { Drawn.Add($"line {startX:0},{startY:0} {stopX:0},{stopY:0} {paint.Color}"); }
        public void DrawRect(float left, float top, float right, float bottom, Paint paint) { Drawn.Add($"rect {left:0},{top:0} {right:0},{bottom:0} {paint.Color}"); }
    }
}

namespace Android.Graphics.Drawables { public class Drawable : Java.Lang.Object { } }

namespace Android.Util
{
    /// <summary>One fixed phone: 1080 x 1920 pixels at density 2.625 (420 dpi).</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Density { get; set; } = 2.625f;
        internal void CopyFrom(DisplayMetrics m) { WidthPixels = m.WidthPixels; HeightPixels = m.HeightPixels; Density = m.Density; }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, NumberFlagSigned = 0x1000, NumberFlagDecimal = 0x2000,
        TextFlagMultiLine = 0x20000, TextFlagNoSuggestions = 0x80000
    }
}

namespace Android.Animation
{
    /// <summary>Animates an int from start to end over its duration, ticking on the UI thread.</summary>
    public class ValueAnimator : Java.Lang.Object
    {
        int[] values = { 0, 1 };
        public long Duration { get; private set; } = 300;
        public Java.Lang.Object AnimatedValue { get; private set; }
        public event EventHandler<AnimatorUpdateEventArgs> Update;
        public event EventHandler AnimationEnd;
        public void SetIntValues(params int[] values) { this.values = values; }
        public ValueAnimator SetDuration(long duration) { Duration = duration; return this; }
        /// <summary>
        /// RepeatCount is stored but never read, so the animation always runs once.
        /// </summary>
        public int RepeatCount { get; set; }
        /// <summary>
        /// The evaluator is ignored; values are always interpolated as ints.
        /// </summary>
        public void SetEvaluator(IntEvaluator evaluator) { }
        /// <summary>
        /// The interpolator is ignored; progress is always linear.
        /// </summary>
        public void SetInterpolator(Java.Lang.Object interpolator) { }

        public void Start()
        {
            const int frames = 10;
            var looper = Android.OS.Looper.MainLooper;
            System.Threading.Tasks.Task.Run(async () =>
            {
                for (int f = 1; f <= frames; f++)
                {
                    await System.Threading.Tasks.Task.Delay((int)(Duration / frames));
                    double t = (double)f / frames;
                    // Only the first and last values are used, unlike Android, which passes
                    // through every value given: with values 0, 50, 10 and ten frames, the values
                    // run 1, 2, … 10 and skip 50.
                    int v = (int)Math.Round(values[0] + (values[values.Length - 1] - values[0]) * t);
                    looper.Post(() => { AnimatedValue = new Java.Lang.Integer(v); Update?.Invoke(this, new AnimatorUpdateEventArgs(this)); });
                }
                looper.Post(() => AnimationEnd?.Invoke(this, EventArgs.Empty));
            });
        }

        public class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation) { Animation = animation; }
            public ValueAnimator Animation { get; }
        }
    }
}

namespace Android.Preferences { internal class Placeholder { } }
namespace Android.Speech.Tts { internal class Placeholder { } }
namespace Android.Views.Accessibility { internal class Placeholder { } }
namespace Android.Support.V4.Widget { internal class Placeholder { } }
namespace Android.Support.V4.Graphics { internal class Placeholder { } }

namespace System.Runtime.Remoting.Contexts
{
    /// <summary>Shim of the .NET Framework type that ModUtil.GetDeviceDensity names; net10.0 lacks it.</summary>
    public class Context { }
}

namespace Android.Animation
{
    public class IntEvaluator : Java.Lang.Object { }
}

namespace Android.Views.Animations
{
    public class LinearInterpolator : Java.Lang.Object { }
}
