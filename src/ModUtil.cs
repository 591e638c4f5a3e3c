/*
 * Static helpers for locale setup, saved settings and display formatting, all sharing state
 * through ModMain's static fields. SetGlobal reads the device locale, maps it to a supported
 * culture and language, and installs that culture as the default thread culture. It also caches
 * the number format that ConvertDecimal and DegreeConvert later read. Get_Data loads the saved
 * BoatState into ModMain.myParametri and copies each setting into a ModMain field; SaveData copies
 * them back and writes them, so Get_Data must run before SaveData. The unit, angle and speed
 * converters choose a branch by matching the first letter of a ModMain setting against localized
 * resource strings.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Runtime;
using System.Runtime.Remoting;
using System.Runtime.CompilerServices;

using Android.Util;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Net;
using Android.Widget;
using Android.Runtime;
using Android.Locations;
using Android.Preferences;
using Android.Speech.Tts;
using Android.Content.PM;

using Java.Util;

namespace MelraRen
{
    internal class ModUtil
    {
        public ModUtil() { }

        // Setta le costanti globali
        public static void SetGlobal()
        {
            // Any exception is swallowed, so fields assigned before the failing step keep their
            // new values and later ones keep their old ones.
            try
            {
                ModMain.indebug = false;
                ModMain.BritUnits = false;
                Android.Content.Res.Configuration conf;
                conf = global::Android.App.Application.Context.Resources.Configuration;
                Locale loc = conf.Locales.Get(0);                
                ModMain.cLocale = loc;
                ModMain.cCulture = loc.ToLanguageTag();
                // VerifyCulture folds regional variants into one supported culture and sends every
                // other tag to en-GB; for example fr-CA becomes fr-FR and ja-JP becomes en-GB,
                // which VerifyLang then reduces to en.
                ModMain.cCulture = VerifyCulture(ModMain.cCulture);                
                ModMain.codeLang = VerifyLang(ModMain.cCulture);
                ModMain.openLang = VerifyLangOpen(ModMain.cCulture);                
                // Runs when the mapped language differs from the device language, e.g. ja-JP gives
                // codeLang en against ja; the configuration's locale is then replaced and cLocale
                // is reread from it.
                if (ModMain.codeLang != ModMain.cLocale.Language)
                {
                    conf.SetLocale(new Java.Util.Locale(ModMain.cCulture));
                    Context localizedContext = global::Android.App.Application.Context.CreateConfigurationContext(conf);
                    ModMain.cLocale = conf.Locales.Get(0);
                }
                global::System.Globalization.CultureInfo.DefaultThreadCurrentCulture = global::System.Globalization.CultureInfo.CreateSpecificCulture(ModMain.cCulture);
                ModMain.cultInfo = global::System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
                ModMain.numbInfo = global::System.Globalization.CultureInfo.DefaultThreadCurrentCulture.NumberFormat;
                // Every culture that maps to English, en-US included, turns BritUnits on.
                if (ModMain.codeLang == "en")
                    ModMain.BritUnits = true;
            }
            catch (System.Exception ex)
            {
                string errmsg = ex.Message;
            }
        }

        /// <summary>
        /// Looks a string resource up by its name at run time. GetIdentifier gives 0 for an unknown
        /// name, GetString then throws, and the catch returns null, so callers must handle null.
        /// </summary>
        public static string StringLoader(string aString)
        {
            try
            {
                string package = global::Android.App.Application.Context.PackageName;
                int resID = global::Android.App.Application.Context.Resources.GetIdentifier(aString, "string", package);
                string strvalue = global::Android.App.Application.Context.Resources.GetString(resID);
                return (strvalue);
            }
            catch (System.Exception ex)
            {
                string msg = ex.Message;
                return (null);
            }
        }

        /// <summary>
        /// Reads the id by reflection on a field of the generated Resource.Drawable class named
        /// aString. A null name returns 0 at once; for an unknown name GetField returns null, the
        /// GetValue call throws, and the catch also returns 0.
        /// </summary>
        public static int DrawableIdLoader(string aString)
        {
            try
            {
                if (aString == null)
                    return(0);
                string package = global::Android.App.Application.Context.PackageName;
                int resID = (int)typeof(Resource.Drawable).GetField(aString).GetValue(null);
                return (resID);
            }
            catch (System.Exception ex)
            {
                string msg = ex.Message;
                return (0);
            }
        }

        /// <summary>
        /// Swaps '.' and ',' so a number string matches the current number decimal separator.
        /// Only the separator is changed; thousands separators are not handled.
        /// </summary>
        public static string ConvertDecimal(string stringnum)
        {
            string convstring = stringnum;

            // Needs cultInfo set by SetGlobal, and a null stringnum throws since there is no try.
            // Any separator other than ',' or '.' returns the input unchanged. Example: "3.5"
            // under a comma culture becomes "3,5".
            if (ModMain.cultInfo.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (stringnum.Contains("."))
                {
                    convstring = stringnum.Replace(".", ",");
                }
            }
            else if (ModMain.cultInfo.NumberFormat.NumberDecimalSeparator == ".")
            {
                if (stringnum.Contains(","))
                {
                    convstring = stringnum.Replace(",", ".");
                }
            }
            return (convstring);
        }

        /// <summary>
        /// Returns exactly len characters: longer text is cut, and shorter text is padded on the
        /// right with spaces, so ("ab", 5) gives "ab   ". A null field or a negative len throws
        /// inside the try and yields an empty string.
        /// </summary>
        public static string GetStringWithLen(string myfield, int len)
        {
            string mystring = string.Empty;
            try
            {
                if (myfield.Length >= len)
                    return (myfield.Substring(0, len));
                else
                    return (myfield + ModUtil.SpaceString(len - myfield.Length));
            }
            catch (System.Exception ex)
            {
                string msg = ex.Message;
                return (mystring);
            }
        }

        // Richiama Dati
        public static void Get_Data()
        {
            // Starts true so that a missing or unreadable settings file is written back with
            // defaults at the end.
            bool toSave = true;
            ModMain.myParametri = new BoatParam();
            StorageHelper MyFile = new StorageHelper();
            try
            {
                // When GetFileObject reports failure, Reset supplies defaults; otherwise the
                // stored state is applied from MyFile.Data and no save is needed unless a later
                // check changes something.
                if (!MyFile.GetFileObject<BoatState>("BoatPilot", "Settings"))
                {
                    ModMain.myParametri.Reset();
                }
                else
                {
                    toSave = false;
                    ModMain.myParametri.SetState((BoatState)MyFile.Data);
                }
            }
            catch (System.Exception ex)
            {
                // If SetState is what threw, toSave is already false, so these defaults stay in
                // memory and are saved only if a later check sets toSave.
                ModMain.myParametri.Reset();
            }
            // Copies each loaded setting into its ModMain field; SaveData copies the same fields
            // back the other way, so a new setting needs a line in both places.
            ModMain.MinitUnit = ModMain.myParametri.m_initUnit;
            ModMain.MInitDegree = ModMain.myParametri.m_InitDegree;
            ModMain.MinitCentr = ModMain.myParametri.m_initCentr;
            ModMain.MinitDistance = ModMain.myParametri.m_InitDistance;
            ModMain.MinitGPSon = ModMain.myParametri.m_initGPSon;
            ModMain.MinitSonar = ModMain.myParametri.m_initSonar;
            ModMain.MinitSpeed = ModMain.myParametri.m_initSpeed;
            ModMain.MinitTemperBrit = ModMain.myParametri.m_initTempBrit;
            ModMain.MinitVolume = ModMain.myParametri.m_initVolume;
            ModMain.MinitNorth = ModMain.myParametri.m_initNorth;
            ModMain.MinitSaveRoute = ModMain.myParametri.m_initSaveRoute;
            ModMain.MinitPro = ModMain.myParametri.m_initPro;
            ModMain.MinitDatSonar = ModMain.myParametri.m_initDatSonar;
            ModMain.MinitNumSonar = ModMain.myParametri.m_initNumSonar;
            ModMain.MinitDatTrial = ModMain.myParametri.m_initDatTrial;
            // Verifica data Sonar Acess
            TimeSpan diffdata;
            int dayDiff = 0;
            try
            {
                // The date was written with ToShortDateString, so it parses to midnight of that
                // day. Days is 0 for today and at least 1 from the next calendar day on, while a
                // future date gives a negative count and no reset. The parse uses the current
                // culture, so a date written under another culture may fail, and the catch then
                // forces a reset with 100.
                diffdata = System.DateTime.Now - Convert.ToDateTime(ModMain.MinitDatSonar);
                dayDiff = diffdata.Days;
            }
            catch (System.Exception ex)
            {
                dayDiff = 100;
            }
            // On a new day, or with an unreadable date, the sonar counter restarts at 0 with
            // today's date and the change is saved.
            if (dayDiff > 0)
            {
                ModMain.MinitDatSonar = System.DateTime.Now.ToShortDateString();
                ModMain.MinitNumSonar = 0;
                toSave = true;
            }
            // The trial date is set only when none was stored and is never overwritten here.
            if (ModMain.MinitDatTrial == null)
            {
                ModMain.MinitDatTrial = System.DateTime.Now.ToShortDateString();
                toSave = true;
            }
            // One save covers defaults, the sonar reset and the new trial date together.
            if (toSave)
            {
                SaveData();
            }
        }

        // Salva Dati
        public static bool SaveData()
        {
            // Copies ModMain's fields into myParametri before the state is built. This runs
            // outside the try, so myParametri must already exist from Get_Data or the call throws
            // to the caller.
            ModMain.myParametri.m_initUnit = ModMain.MinitUnit;
            ModMain.myParametri.m_InitDegree = ModMain.MInitDegree;
            ModMain.myParametri.m_initDatTrial = ModMain.MinitDatTrial;
            ModMain.myParametri.m_initCentr = ModMain.MinitCentr;
            ModMain.myParametri.m_initDatSonar = ModMain.MinitDatSonar;
            ModMain.myParametri.m_InitDistance = ModMain.MinitDistance;
            ModMain.myParametri.m_initGPSon = ModMain.MinitGPSon;
            ModMain.myParametri.m_initNumSonar = ModMain.MinitNumSonar;
            ModMain.myParametri.m_initSonar = ModMain.MinitSonar;
            ModMain.myParametri.m_initSpeed = ModMain.MinitSpeed;
            ModMain.myParametri.m_initTempBrit = ModMain.MinitTemperBrit;
            ModMain.myParametri.m_initVolume = ModMain.MinitVolume;
            ModMain.myParametri.m_initNorth = ModMain.MinitNorth;
            ModMain.myParametri.m_initSaveRoute = ModMain.MinitSaveRoute;
            ModMain.myParametri.m_initPro = ModMain.MinitPro;
            // Returns false both when SaveFileObject reports failure and when building or saving
            // the state throws.
            try
            {
                BoatState mystate = ModMain.myParametri.GetState();
                StorageHelper MyFile = new StorageHelper();
                if (!MyFile.SaveFileObject<BoatState>("BoatPilot", "Settings", mystate))
                    return (false);
                else
                    return (true);
            }
            catch (System.Exception ex)
            {
                string msg = ex.Message;
                return (false);
            }
        }

        public static string GetDeviceDensity(System.Runtime.Remoting.Contexts.Context context)
        {
            return (string.Empty);
        }

        /// <summary>
        /// Maps a distance to a map zoom level from 20 down to 2. Range ends fall near 33, 66 and
        /// 100 times a power of ten, so each tenfold increase in distance lowers the zoom by 3.
        /// Example: 500 lies in 330–660 and gives 16. Anything below 33, negatives included, gives
        /// 20; NaN fails every comparison, reaches the last branch and gives 2.
        /// </summary>
        public static int CalcoloZoom(double mydistance)
        {
            int newzoom = 0;
            if (mydistance < 33)
                newzoom = 20;
            else if (mydistance >= 33 && mydistance < 66)
                newzoom = 19;
            else if (mydistance >= 66 && mydistance < 100)
                newzoom = 18;
            else if (mydistance >= 100 && mydistance < 330)
                newzoom = 17;
            else if (mydistance >= 330 && mydistance < 660)
                newzoom = 16;
            else if (mydistance >= 660 && mydistance < 1000)
                newzoom = 15;
            else if (mydistance >= 1000 && mydistance < 3300)
                newzoom = 14;
            else if (mydistance >= 3300 && mydistance < 6600)
                newzoom = 13;
            else if (mydistance >= 6600 && mydistance < 10000)
                newzoom = 12;
            else if (mydistance >= 10000 && mydistance < 33300)
                newzoom = 11;
            else if (mydistance >= 33300 && mydistance < 66600)
                newzoom = 10;
            else if (mydistance >= 66600 && mydistance < 100000)
                newzoom = 9;
            else if (mydistance >= 100000 && mydistance < 333300)
                newzoom = 8;
            else if (mydistance >= 333300 && mydistance < 666600)
                newzoom = 7;
            else if (mydistance >= 666600 && mydistance < 1000000)
                newzoom = 6;
            else if (mydistance >= 1000000 && mydistance < 3333300)
                newzoom = 5;
            else if (mydistance >= 3333300 && mydistance < 6666600)
                newzoom = 4;
            else if (mydistance >= 6666600 && mydistance < 10000000)
                newzoom = 3;
            else
                newzoom = 2;
            return (newzoom);
        }

        /// <summary>
        /// Builds num spaces by repeated concatenation; zero or a negative count gives an empty
        /// string.
        /// </summary>
        public static string SpaceString(int num)
        {
            int i = 0;
            string mystring = string.Empty;
            for (i = 0; i < num; i++)
            {
                mystring += " ";
            }
            return (mystring);
        }

        /// <summary>
        /// Matches exact, case-sensitive tags only. Each supported culture passes through, each
        /// listed regional variant maps to its base culture, and every other tag, such as en-AU or
        /// en-GB itself, returns en-GB.
        /// </summary>
        public static string VerifyCulture(string native_cultur)
        {
            switch (native_cultur)
            {
                case "en-US":
                case "it-IT":
                case "de-DE":
                case "es-ES":
                case "fr-FR":
                case "ru-RU":
                case "pt-PT":
                case "id-ID":
                case "zh-CN":
                    return (native_cultur);
                case "it-CH":
                    return ("it-IT");
                case "pt-BR":
                    return ("pt-PT");
                case "fr-CA":
                case "fr-BE":
                case "fr-LU":
                case "fr-MC":
                case "fr-CH":
                    return ("fr-FR");
                case "de-AT":
                case "de-LI":
                case "de-LU":
                case "de-CH":
                    return ("de-DE");
                case "es-VE":
                case "es-BO":
                case "es-CL":
                case "es-CR":
                case "es-DO":
                case "es-SV":
                case "es-GT":
                case "es-AR":
                case "es-MX":
                case "es-CO":
                case "es-EC":
                case "es-NI":
                case "es-HN":
                case "es-PA":
                case "es-PY":
                case "es-PE":
                case "es-PR":
                case "es-UY":
                case "gl-GA":
                    return ("es-ES");
                default:
                    return ("en-GB");
            }
        }

        /// <summary>
        /// Takes the first two characters as the language code, so input shorter than two
        /// characters throws. Listed codes pass through and others become en; every prefix that
        /// VerifyCulture can return is in the list.
        /// </summary>
        public static string VerifyLang(string native_cultur)
        {
            string inicult = native_cultur.Substring(0, 2);
            switch (inicult)
            {
                case "it":
                case "de":
                case "pt":
                case "es":
                case "ru":
                case "fr":
                case "en":
                case "id":
                case "zh":
                    return (inicult);
                default:
                    return ("en");
            }
        }

        /// <summary>
        /// Returns the two-letter language of an exact listed tag and en for anything else; en-GB,
        /// for instance, reaches the default and still gives en.
        /// </summary>
        public static string VerifyLangOpen(string native_cultur)
        {
            switch (native_cultur)
            {
                case "it-IT":
                case "de-DE":
                case "es-ES":
                case "fi-FI":
                case "fr-FR":
                case "nl-NL":
                    return (native_cultur.Substring(0, 2));
                case "pt-PT":
                case "sv-SE":
                case "ru-RU":
                case "pl-PL":
                case "en-US":
                case "zh-CN":
                case "zh-TW":
                    return (native_cultur.Substring(0, 2));
                default:
                    return ("en");
            }
        }

        public static void DisplayToastMessage(string msg, string header)
        {
            try
            {
                XmlDocument toastTemplate = new XmlDocument();

                string toastXmlString =
                @"<toast activationType='foreground'>
                                            <visual>
                                                <binding template='ToastGeneric'>
                                                    <text>header</text>
                                                </binding>
                                           </visual>
                                </toast>";
                 
                // Plain text substitution: a header containing XML markup characters can make
                // LoadXml throw, and the catch swallows that.
                toastXmlString = toastXmlString.Replace("header", header);
                toastTemplate.LoadXml(toastXmlString);

                XmlNode toastTextElements = toastTemplate.SelectSingleNode("//binding");
                XmlElement toastElement = toastTemplate.CreateElement("text") as XmlElement;
                toastElement.InnerText = msg;
                toastTextElements.AppendChild(toastElement);
            }
            catch (System.Exception ex)
            {
                string errmsg = ex.Message;
            }
        }

        // Converte unità di misura
        public static string Unit_Convert(double mdDistance, string formato)
        {
            double slm = 0;
            if (!Double.IsNaN(mdDistance))
            {
                // Input is in metres, as the km branch dividing by 1000 shows. Only the first
                // character of MinitUnit is compared with the first character of each localized
                // name, in the order km, ft, yd, Mm, so the earlier branch wins when two names
                // share a letter, and no match keeps metres. MinitUnit must be non-empty. Example:
                // 1500 with km gives 1.5, printed with formato.
                if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strKm).Substring(0, 1)) // Km
                    slm = mdDistance / 1000; // in Km
                else if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strFt).Substring(0, 1)) // Ft
                    slm = mdDistance / 0.3048; // See Converter
                else if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strYd).Substring(0, 1)) // Yd
                    slm = mdDistance / 0.9144; // See Converter
                else if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strMm).Substring(0, 1)) // Mm
                    slm = mdDistance / 1852;
                else
                    slm = mdDistance; // Mt
            }
            // NaN skips the conversion and prints 0 with formato.
            return (slm.ToString(formato));
        }

        /// <summary>
        /// Uses the same unit choice and divisors as Unit_Convert but returns the number
        /// unformatted; NaN gives 0.
        /// </summary>
        public static double UnitUnConvert(double mdDistance)
        {
            double slm = 0;
            if (!Double.IsNaN(mdDistance))
            {
                if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strKm).Substring(0, 1)) // Km
                    slm = mdDistance / 1000; // in Km
                else if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strFt).Substring(0, 1)) // Ft
                    slm = mdDistance / 0.3048; // See Converter
                else if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strYd).Substring(0, 1)) // Yd
                    slm = mdDistance / 0.9144; // See Converter
                else if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strMm).Substring(0, 1)) // Mm
                    slm = mdDistance / 1852;
                else
                    slm = mdDistance; // Mt
            }
            return (slm);
        }

        // Converte degree°
        public static string DegreeConvert(double mdDegree, string formato)
        {
            int intero;
            int minuti;
            double secondi;
            double mdValue;
            string mydeg = string.Empty;
            if (!double.IsNaN(mdDegree))
            {
                // Input is decimal degrees. The radian, grad and DMS names are checked by first
                // letter in that order, and anything else prints plain degrees with formato.
                // Example for grads: 90 × 10 / 9 gives 100.
                if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strRad).Substring(0, 1)) // Radianti
                {
                    // Example: 180 gives π, about 3.1416, and the degree sign is appended in this
                    // branch too.
                    mdValue = mdDegree * (Math.PI / 180);
                    mydeg = mdValue.ToString(formato) + "°";                    
                }

                else if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strGrad).Substring(0, 1)) // Gradi
                {
                    mdValue = mdDegree * 10 / 9;                   
                    mydeg = mdValue.ToString(formato) + "°";
                }
                else if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strDms).Substring(0, 1)) // Gradi decimali
                {
                    // The sign is written apart, before the whole degrees, so a value between
                    // -1 and 0 keeps it. Example: -12.5 gives -12° 30' 00.0".
                    intero = ModUtil.ToIntero(Math.Abs(mdDegree));
                    mdValue = (Math.Abs(mdDegree) - intero) * 60;
                    minuti = ModUtil.ToIntero(mdValue);
                    secondi = Math.Abs((mdValue - minuti) * 60);
                    // Seconds that would round to 60.0 carry into the minutes, and then into the
                    // degrees when minutes reach 60.
                    if (secondi > 59.999) {
                        minuti = minuti + 1;
                        secondi = 0;
                    }
                    if (minuti == 60)
                    {
                        intero = intero + 1;
                        minuti = 0;
                    }
                    mydeg = (mdDegree < 0 ? "-" : "") + intero.ToString() + "° ";
                    mydeg = mydeg + minuti.ToString() + "' ";
                    mydeg = mydeg + secondi.ToString("00.0") + "\"";
                    // When minutes and seconds are both zero the tail " 0' 00.0"" is cut, so 12.0
                    // prints as 12°. The tail uses numbInfo's separator while secondi.ToString
                    // uses the current culture, so the cut happens only when the two agree.
                    string mypre = " 0' 00" + ModMain.numbInfo.NumberDecimalSeparator.ToString() + "0" + Convert.ToChar(34).ToString();
                    if (mydeg.Contains(mypre)) {
                        mydeg = mydeg.Replace( mypre,"");
                    }
                    // Left padding to 14 right-aligns the text: -12° 30' 00.0" is exactly 14
                    // characters, and shorter results gain leading spaces. formato is not used in
                    // this branch.
                    mydeg = mydeg.PadLeft(14);
                }
                else
                {
                    mdValue = mdDegree;
                    mydeg = mdValue.ToString(formato) + "°";
                }
            }
            return (mydeg);
        }

        // Converte gradi° in Min e sec
        public static double DegreeConvertWithMinSec(double mdDegree, ref double minutes, ref double seconds)
        {
            int intero;
            int minuti;
            double secondi;
            double mdValue = 0;
            string mydeg = string.Empty;
            // Only the DMS branch writes minutes and seconds; for radians, grads and plain degrees
            // the ref arguments keep the caller's values and only the converted angle is returned.
            if (!double.IsNaN(mdDegree))
            {
                if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strRad).Substring(0, 1)) // Radianti
                {
                    mdValue = mdDegree * (Math.PI / 180);
                }

                else if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strGrad).Substring(0, 1)) // Gradi
                {
                    mdValue = mdDegree * 10 / 9;
                }
                else if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strDms).Substring(0, 1)) // Gradi decimali
                {
                    // Gradi°'
                    intero = ModUtil.ToIntero(mdDegree);
                    // Degrees are truncated toward zero and keep their sign, while minutes and
                    // seconds are taken as positive. Example: -12.5 gives intero -12, minutes 30
                    // and seconds 0, and -12 is returned.
                    mdValue = Math.Abs((mdDegree - intero) * 60);
                    minuti = ModUtil.ToIntero(mdValue);
                    secondi = Math.Abs((mdValue - minuti) * 60);
                    if (secondi > 59.999)
                    {
                        minuti = minuti + 1;
                        secondi = 0;
                    }
                    // A minute carry to 60 moves the degrees one step away from zero, following
                    // the sign of the input.
                    if (minuti == 60)
                    {
                        if (mdDegree > 0)
                            intero = intero + 1;
                        else
                            intero = intero - 1;
                        minuti = 0;
                    }
                    mdValue = intero;
                    minutes = minuti;
                    seconds = secondi;
                }
                else
                {
                    mdValue = mdDegree;
                }
            }
            return (mdValue);
        }

        /// <summary>
        /// Reverses the conversions above back to decimal degrees: radians × 180/π, grads × 9/10,
        /// and for DMS the minutes and seconds are added with the sign of the degrees. Example:
        /// (-12, 30, 0) gives -12 − 0.5 = -12.5. mdMin and mdSec are ignored outside DMS, and NaN
        /// degrees give 0.
        /// </summary>
        public static double DegreeUnConvert(double mdDegree, double mdMin, double mdSec)
        {
            double gradi = 0;
            if (!double.IsNaN(mdDegree))
            {
                if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strRad).Substring(0, 1)) // Radianti
                {
                    gradi = mdDegree * 180 / Math.PI;
                }

                else if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strGrad).Substring(0, 1)) // Gradi
                {
                    gradi = mdDegree * 9 / 10;
                }
                else if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strDms).Substring(0, 1)) // Gradi decimali
                {
                    // Gradi°'
                    if (mdDegree >= 0)
                        gradi = mdDegree + mdMin / 60 + mdSec / 3600; // 29 00' 00"
                    else
                        gradi = mdDegree - mdMin / 60 - mdSec / 3600; // 29 00' 00"
                }
                else
                {
                    gradi = mdDegree;
                }
            }
            return gradi;
        }

        // Converte degree°
        public static double DegreeConvertVal(double mdDegree, ref double valMin, ref double valsec)
        {
            int intero;
            double mdValue = 0;
            if (!double.IsNaN(mdDegree))
            {
                if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strRad).Substring(0, 1)) // Radianti
                {
                    mdValue = mdDegree * (Math.PI / 180);
                }

                else if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strGrad).Substring(0, 1)) // Gradi
                {
                    mdValue = mdDegree * 10 / 9;
                }
                else if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.strDms).Substring(0, 1)) // Gradi decimali
                {
                    // Gradi°'
                    intero = ModUtil.ToIntero(mdDegree);
                    mdValue = Math.Abs((mdDegree - intero) * 60);
                    // Same steps as DegreeConvertWithMinSec, but the minutes and seconds go
                    // straight into valMin and valsec, so in this branch the caller's values are
                    // always replaced.
                    valMin = ModUtil.ToIntero(mdValue);
                    valsec = Math.Abs((mdValue - valMin) * 60);
                    if (valsec > 59.999)
                    {
                        valMin = valMin + 1;
                        valsec = 0;
                    }
                    // The exact comparison with 60 works because valMin only ever holds whole
                    // numbers here.
                    if (valMin == 60)
                    {
                        if (mdDegree > 0)
                            intero = intero + 1;
                        else
                            intero = intero - 1;
                        valMin = 0;
                    }
                    mdValue = intero;
                }
                else
                {
                    mdValue = mdDegree;
                }
            }
            return (mdValue);
        }

        // Converte Velocità
        public static string Speed_Convert(double SpeedValue, string formato)
        {
            // Input is in metres per second: ft divides by 0.3048, metres stay as they are, km
            // multiplies by 3.6 (10 gives 36), and the Mm branch multiplies by 3.6 and divides by
            // 1.609344. These Str… resources are different identifiers from the str… ones used for
            // distances. When no first letter matches, or the input is NaN, 0 is printed.
            double slm = 0;
            if (!double.IsNaN(SpeedValue))
            {
                if (ModMain.MinitSpeed.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.StrFt).Substring(0, 1)) // Ft
                    slm = SpeedValue / 0.3048; // See Converter
                else if (ModMain.MinitSpeed.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.StrMt).Substring(0, 1)) // Mt
                    slm = SpeedValue;
                else if (ModMain.MinitSpeed.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.StrKm).Substring(0, 1)) // Km
                    slm = SpeedValue * 3.6;
                else if (ModMain.MinitSpeed.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.StrMm).Substring(0, 1)) // Mm
                    slm = SpeedValue * 3.6 / 1.609344;
            }
            return (slm.ToString(formato));
        }

        // Converte Unità di Misura
        public static string UnitDisplay(string initValue)
        {
            // Turns a one-letter code back into the full localized unit name by matching it
            // against each name's first letter. The metre name is both the first check and the
            // fallback for an unknown code.
            if (initValue == Android.App.Application.Context.GetString(Resource.String.strMt).Substring(0, 1))
                return (Android.App.Application.Context.GetString(Resource.String.strMt));
            if (initValue == Android.App.Application.Context.GetString(Resource.String.strKm).Substring(0, 1))
                return (Android.App.Application.Context.GetString(Resource.String.strKm));
            if (initValue == Android.App.Application.Context.GetString(Resource.String.strFt).Substring(0, 1))
                return (Android.App.Application.Context.GetString(Resource.String.strFt));
            if (initValue == Android.App.Application.Context.GetString(Resource.String.strYd).Substring(0, 1))
                return (Android.App.Application.Context.GetString(Resource.String.strYd));
            if (initValue == Android.App.Application.Context.GetString(Resource.String.strMm).Substring(0, 1))
                return (Android.App.Application.Context.GetString(Resource.String.strMm));
            return (Android.App.Application.Context.GetString(Resource.String.strMt));
        }

        // Converte Speed Km/Ft
        public static string SpeedDisplay(string initValue)
        {
            // Same lookup for speed units, with the metre name as fallback.
            if (initValue == Android.App.Application.Context.GetString(Resource.String.StrFt).Substring(0, 1))
                return (Android.App.Application.Context.GetString(Resource.String.StrFt));
            if (initValue == Android.App.Application.Context.GetString(Resource.String.StrMt).Substring(0, 1))
                return (Android.App.Application.Context.GetString(Resource.String.StrMt));
            if (initValue == Android.App.Application.Context.GetString(Resource.String.StrKm).Substring(0, 1))
                return (Android.App.Application.Context.GetString(Resource.String.StrKm));
            if (initValue == Android.App.Application.Context.GetString(Resource.String.StrMm).Substring(0, 1))
                return (Android.App.Application.Context.GetString(Resource.String.StrMm));
            return (Android.App.Application.Context.GetString(Resource.String.StrMt));
        }

        // Converte degree°
        public static string DegrDisplay(string initValue)
        {
            // Same lookup for angle units, with strGradi as both first check and fallback.
            if (initValue == Android.App.Application.Context.GetString(Resource.String.strGradi).Substring(0, 1))
                return (Android.App.Application.Context.GetString(Resource.String.strGradi));
            if (initValue == Android.App.Application.Context.GetString(Resource.String.strRad).Substring(0, 1))
                return (Android.App.Application.Context.GetString(Resource.String.strRad));
            if (initValue == Android.App.Application.Context.GetString(Resource.String.strGrad).Substring(0, 1))
                return (Android.App.Application.Context.GetString(Resource.String.strGrad));
            if (initValue == Android.App.Application.Context.GetString(Resource.String.strDms).Substring(0, 1))
                return (Android.App.Application.Context.GetString(Resource.String.strDms));
            return (Android.App.Application.Context.GetString(Resource.String.strGradi));
        }

        // Converte Display Vento: rotta in radianti da Nord, in senso orario
        public static string WindDisplay(double initValue)
        {
            // Labels are built from the uppercased first letters of the localized direction names,
            // e.g. 4 angC (north-east) gives e + n.
            string n = Android.App.Application.Context.GetString(Resource.String.strNord).Substring(0, 1).ToUpper(); // N
            string s = Android.App.Application.Context.GetString(Resource.String.strSud).Substring(0, 1).ToUpper();  // S   
            string o = Android.App.Application.Context.GetString(Resource.String.strOvest).Substring(0, 1).ToUpper();  // O
            string e = Android.App.Application.Context.GetString(Resource.String.strEst).Substring(0, 1).ToUpper();   // E
            // Each of the 16 compass points covers a sector two angC (π/8) wide centred on its
            // direction, so the boundaries fall at odd multiples of angC.
            double angC = Math.PI / 16;
            // angolo da Est, in senso antiorario
            initValue = ((2.5 * Math.PI - initValue) % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);
            if (initValue < angC)
                return (e);
            if (initValue < 3 * angC)
                return (e + e + n);
            if (initValue < 5 * angC)
                return (e + n);
            if (initValue < 7 * angC)
                return (n + e + n);
            if (initValue < 9 * angC)
                return (n);
            if (initValue < 11 * angC)
                return (n + o + n);
            if (initValue < 13 * angC)
                return (o + n);
            if (initValue < 15 * angC)
                return (o + o + n);
            if (initValue < 17 * angC)
                return (o);
            if (initValue < 19 * angC)
                return (o + o + s);
            if (initValue < 21 * angC)
                return (o + s);
            if (initValue < 23 * angC)
                return (s + o + s);
            if (initValue < 25 * angC)
                return (s);
            if (initValue < 27 * angC)
                return (s + e + s);
            if (initValue < 29 * angC)
                return (e + s);
            if (initValue < 31 * angC)
                return (e + e + s);
            // Angles from 31 angC up to 2π wrap back to east, and NaN fails every comparison and
            // ends here too.
            return (e);
        }

        public static PointLocation LoadLocation(Location loc)
        {
            // Copies only latitude, longitude and altitude; a null loc throws.
            PointLocation Posizion = new PointLocation();
            Posizion.Latitude = loc.Latitude;
            Posizion.Longitude = loc.Longitude;
            Posizion.Altitude = loc.Altitude;
            return (Posizion);
        }

        // Verifica se è un numero
        public static bool Enumerico(string testo, ref double nrfloat)
        {
            global::System.Globalization.NumberStyles NStyle = global::System.Globalization.NumberStyles.None;
            bool fl = false;

            global::System.Globalization.CultureInfo objCultInfo = null;
            string SepDecim = string.Empty;
            bool isnegativo = false;
            nrfloat = 0;
            NStyle = global::System.Globalization.NumberStyles.AllowDecimalPoint | global::System.Globalization.NumberStyles.AllowThousands;
            // Blank text counts as numeric with value 0, while a null string throws here, outside
            // any try.
            if (string.IsNullOrEmpty(testo.Trim()))
            {
                return (true);
            }
            else
            {
                int l = testo.Length;
                // Accepts only digits, '.' and ',', plus a '-' in the first position. The '-' is
                // replaced by '0' so the length stays the same, and the sign is applied after
                // parsing. Any space, letter or later '-' returns false.
                for (int i = 0; i < l; i++)
                {
                    if ((i == 0) && (testo.Substring(0, 1) == "-"))
                    {
                        isnegativo = true;
                        testo = "0" + testo.Substring(1, testo.Length - 1);
                    }
                    else if (testo.Substring(i, 1) == ".")
                    {
                        // The last separator seen decides which culture is tried first.
                        SepDecim = ".";
                        fl = true;
                    }
                    else if (testo.Substring(i, 1) == ",")
                    {
                        SepDecim = ",";
                        fl = true;
                    }
                    else if ((testo.Substring(i, 1).CompareTo("0") < 0) || (testo.Substring(i, 1).CompareTo("9") > 0))
                        return (false);
                }
            }
            if (fl == true)
            {
                try
                {
                    // A '.' tries en-GB first and a ',' tries it-IT first, both allowing thousands
                    // separators, and the catch retries with the other culture. Example: "1.234,5"
                    // ends on ',' and it-IT reads it as 1234.5, while "1,5" reads as 1.5.
                    if (SepDecim == ".")
                    {
                        objCultInfo = new global::System.Globalization.CultureInfo("en-GB");
                        nrfloat = Double.Parse(testo, NStyle, objCultInfo.NumberFormat);

                    }
                    else
                    {
                        objCultInfo = new global::System.Globalization.CultureInfo("it-IT");
                        nrfloat = Double.Parse(testo, NStyle, objCultInfo.NumberFormat);
                    }
                }
                catch (System.Exception ex)
                {
                    string msg = ex.Message;
                    try
                    {
                        if (SepDecim == ",")
                        {
                            objCultInfo = new global::System.Globalization.CultureInfo("en-GB");
                            nrfloat = Double.Parse(testo, NStyle, objCultInfo.NumberFormat);

                        }
                        else
                        {
                            objCultInfo = new global::System.Globalization.CultureInfo("it-IT");
                            nrfloat = Double.Parse(testo, NStyle, objCultInfo.NumberFormat);
                        }
                    }
                    catch (System.Exception ex1)
                    {
                        msg = ex1.Message;
                        return (false);
                    }
                }
            }
            else
            {
                // Here the text holds only digits, since a leading '-' already became '0', so a
                // lone "-" parses as 0.
                nrfloat = Double.Parse(testo);
            }
            if (isnegativo)
                nrfloat = -nrfloat;
            return (true);
        }

        // Converte Gradi in Rad
        public static double Deg2rad(double deg)
        {
            deg = deg * (Math.PI / 180);
            return (deg);
        }

        // Converte Rad  in Gradi
        public static double Rad2deg(double rad)
        {
            rad = rad / (Math.PI / 180);
            return (rad);
        }

        // Arrotonda il lato inferiore
        public static int ToIntero(double num)
        {
            // Truncates toward zero: Convert.ToInt32 rounds to the nearest integer, and a result
            // that went past num is stepped back. Examples: 2.7 rounds to 3, which exceeds 2.7,
            // giving 2; -2.7 rounds to -3, below -2.7, giving -2; 0.6 gives 0. NaN or values
            // outside the int range throw OverflowException.
            int tint = 0;
            tint = Convert.ToInt32(num);
            if ((tint > 0) && (tint > num))
                tint--;
            else if ((tint < 0) && (tint < num))
                tint++;
            return (tint);
        }

        // Verifica se è un numero
        public static bool IsNumeric(string testo)
        {
            // Delegates to Enumerico, so blank text counts as numeric.
            double tValue = 0;
            return (Enumerico(testo, ref tValue));
        }

        /// <summary>
        /// Parses with the current culture, and Boolean.TryParse also accepts "True" or "false", so
        /// boolean text counts as numeric; null gives false.
        /// </summary>
        public static bool IsNumeric(object expression)
        {
            if (expression == null)
                return false;

            double number;
            if (Double.TryParse(expression.ToString(), out number))
                return true;

            bool bolnumber;
            if (Boolean.TryParse(expression.ToString(), out bolnumber))
                return true;

            return false;
        }

        // Divide il testo da stampare
        public static void DividiTesto(ref string testo1, ref string testo2)
        {
            // Splits testo1 for printing at the last space, '.', ',' or ';' at or before index 26.
            // A space is dropped between the parts, while punctuation stays at the end of the
            // first part. Example: "the quick brown fox jumps over" has its last space at 25,
            // leaving "the quick brown fox jumps" and "over".
            int i = 0;
            int j = 0;
            int a = 0;
            int fi = 0;
            // Text of 26 characters or fewer is left as it is, and testo2 is not touched.
            if (testo1.Length <= 26)
                return;
            for (i = 26; i >= 0; i--)
            {
                if (testo1.Substring(i, 1) == " ")
                {
                    j = i;
                    a = i + 1;
                    break;
                }
                else if (testo1.Substring(i, 1) == "." || testo1.Substring(i, 1) == "," || testo1.Substring(i, 1) == ";")
                {
                    j = i + 1;
                    a = i + 1;
                    break;
                }
            }
            // If no break is found, or the only one is a space at index 0, both strings stay
            // unchanged.
            if (j > 0)
            {
                fi = testo1.Length - a;
                testo2 = testo1.Substring(a, fi);
                testo1 = testo1.Substring(0, j);
            }
        }
    }


}
