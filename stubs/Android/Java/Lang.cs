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
        public static explicit operator double(Object value) { return ((IConvertible)value).ToDouble(null); }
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
    public class Integer : Object, IConvertible
    {
        readonly int value;
        public Integer(int value) { this.value = value; }
        public int IntValue() { return value; }
        public override string ToString() { return value.ToString(); }
        public TypeCode GetTypeCode() { return TypeCode.Int32; }
        public bool ToBoolean(IFormatProvider p) { return value != 0; }
        public byte ToByte(IFormatProvider p) { return (byte)value; }
        public char ToChar(IFormatProvider p) { return (char)value; }
        public DateTime ToDateTime(IFormatProvider p) { throw new InvalidCastException(); }
        public decimal ToDecimal(IFormatProvider p) { return value; }
        public double ToDouble(IFormatProvider p) { return value; }
        public short ToInt16(IFormatProvider p) { return (short)value; }
        public int ToInt32(IFormatProvider p) { return value; }
        public long ToInt64(IFormatProvider p) { return value; }
        public sbyte ToSByte(IFormatProvider p) { return (sbyte)value; }
        public float ToSingle(IFormatProvider p) { return value; }
        public string ToString(IFormatProvider p) { return value.ToString(p); }
        public object ToType(Type t, IFormatProvider p) { return Convert.ChangeType(value, t, p); }
        public ushort ToUInt16(IFormatProvider p) { return (ushort)value; }
        public uint ToUInt32(IFormatProvider p) { return (uint)value; }
        public ulong ToUInt64(IFormatProvider p) { return (ulong)value; }
    }
}
