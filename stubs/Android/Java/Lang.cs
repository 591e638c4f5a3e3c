// Stand-in for Mono.Android (Java.Lang, Java.Util, Java.Interop, Org.Json): only what MelraRen calls.
using System;

namespace Java.Lang
{
    /// <summary>Base of every platform object; a plain .NET object here.</summary>
    public class Object : IDisposable
    {
        public IntPtr Handle { get; protected set; } = new IntPtr(1);
        public virtual void Dispose() { Handle = IntPtr.Zero; }
        public override string ToString() { return base.ToString(); }

        /// <summary>An animator's value read back as a number.</summary>
        public static explicit operator double(Object value) { return ((Integer)value).IntValue(); }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        readonly System.Globalization.CultureInfo culture;
        public Locale(string language) { culture = System.Globalization.CultureInfo.GetCultureInfo(language); }
        Locale(System.Globalization.CultureInfo c) { culture = c; }
        public static Locale Default { get { return new Locale(System.Globalization.CultureInfo.CurrentCulture); } }
        public string Language { get { return culture.TwoLetterISOLanguageName; } }
        public string Country { get { return culture.Name.Contains("-") ? culture.Name.Substring(culture.Name.IndexOf('-') + 1) : ""; } }
        public string ToLanguageTag() { return culture.Name == "" ? "und" : culture.Name; }
        public override string ToString() { return culture.Name.Replace('-', '_'); }
    }
}

namespace Java.Interop { internal class Placeholder { } }
namespace Org.Json { internal class Placeholder { } }

namespace Java.Lang
{
    public interface ICharSequence { }

    /// <summary>A text as the platform hands it over (a menu title).</summary>
    public class CharSequence : Object, ICharSequence
    {
        readonly string text;
        public CharSequence(string text) { this.text = text; }
        public override string ToString() { return text; }
    }
}

namespace Java.Lang
{
    /// <summary>A boxed int, as an animator hands its value over.</summary>
    public class Integer : Object
    {
        readonly int value;
        public Integer(int value) { this.value = value; }
        public int IntValue() { return value; }
        public override string ToString() { return value.ToString(); }
    }
}
