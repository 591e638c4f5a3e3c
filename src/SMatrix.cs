/*
 * Static helpers for parsing numeric text and for working with double arrays of rank one to five.
 * They share static error fields: a failing path sets errloc to a short code, errmsg to text, or
 * both, and then returns false or null. Copying and reshaping work by flattening an array into a
 * one-dimensional vector with MVector and refilling a new shape from that vector, so MCopy,
 * MdimAdd and MScalar depend on both passes visiting elements in the same order. Matrix inversion
 * runs MOperation, then MinvRef, which widens the square input with an identity block, reduces it
 * row by row in MREF using the row helpers, and returns the right half once MMinusUnit confirms
 * the left half became the identity. MMultiOperation applies one named operation to every 2-D
 * slice of a higher-rank array along a pair of 1-based dimension numbers (dimt), MMultiProd
 * contracts two arrays along such a pair, and scalar functions go through operationMath.
 */
using System;
using System.Globalization;

namespace MelraRen
{
    /// <summary>
    /// Every member is static and the public constructor holds no state, so instances carry
    /// nothing. Callers read errmsg and errloc after a false or null result from any method here.
    /// </summary>
    class SMatrix
    {
        // dichiarazione public -----
        public static double epsvar = 0.000001; // variance
        /// <summary>
        /// Number of decimals estraiFrazione rounds to when the 10-digit tail shows no repeating
        /// block: 0.12345678912 is rounded to 0.123457 and becomes 123457/1000000.
        /// </summary>
        public static int roundPrecision = 6;
        /// <summary>
        /// Text of the most recent failure. The methods here only ever assign error text to it and
        /// never clear it, so it can still hold a message from an earlier call.
        /// </summary>
        public static string errmsg { get; set; } = string.Empty;
        /// <summary>
        /// Short code for the kind of the most recent failure: DetZero, ValNegt, ValZero, ValMag1,
        /// ValMin1, ValEql1, DimErrs, DimSmax or NotSqrM. Some false results leave it untouched,
        /// such as ctg, sec and an unknown operator name in operationMath.
        /// </summary>
        public static string errloc { get; set; } = string.Empty;
        public static int errnum { get; set; } = 0;

        /// <summary>
        /// Character codes for the control characters their names give: 0 null, 13 carriage return,
        /// 10 line feed, 12 form feed, 8 backspace and 9 horizontal tab.
        /// </summary>
        public const int NULVAL = 0;
        public const int CR_VAL = 13;
        public const int LF_VAL = 10;
        public const int FF_VAL = 12;
        public const int BS_VAL = 8;
        public const int HT_VAL = 9;

        /// <summary>
        /// Guard in operationMath for divisions and logarithms: a value whose magnitude is not
        /// above 1e-16 counts as zero, so 1/value or Log(value) is refused, or mapped to 0 for inv+
        /// and psinv.
        /// </summary>
        public const double epzero = 0.0000000000000001;   // zero approsimation
        /// <summary>
        /// Snap threshold for matrix results: products, sums and row operations with a magnitude
        /// below 1e-12 are stored as exactly 0. This lets the pivot search in MREF and the identity
        /// check in MMinusUnit compare against 0 and 1 exactly.
        /// </summary>
        public const double epsyln = 0.000000000001;     // rounding to zero of results
        public const double epz = 0.000001;               // zero approsimato di test
        public const double eps = 0.000001;               // zero approsimato dfei codici
        public const double max = 1.0E+20;                // valore massimo
        /// <summary>
        /// Highest rank that MCreate, MCopy and MScalar accept; a larger rank sets errloc to
        /// DimSmax.
        /// </summary>
        public const int nmax = 50;                        // valore massimo di rango


        // Create new instance of Matrix class.
        public SMatrix()
        {
        }

        // clone base object
        public static Array MClone(Array myObject)
        {
            return myObject;
        }

        // divide testo
        public static void DividiTesto(ref string testo1, ref string testo2)
        {
            // Splits testo1 at the last space, '.', ',' or ';' found at or before index 26: testo1
            // keeps the head and testo2 receives the rest. For "alpha beta gamma delta epsilon"
            // (30 characters), the scan starts at index 26, finds the space at 22, and yields
            // "alpha beta gamma delta" and "epsilon".
            int i;                // posiziona
            int spazio1 = 0;       // posiziona primo spazio
            int spazio2 = 0;       // posiziona ultimo spazio
            int nrcar = 0;       // nr di car riliasciate
            // verifica lunghezza testo
            if (testo1.Length <= 26)
            {
                // Text of 26 characters or fewer is left whole, and testo2 is not written.
                return;
            }
            // verifica a partire da 26 indietro
            for (i = 26; i >= 0; i--)
            {
                // trovato spazio 
                if (testo1.Substring(i, 1) == " ")
                {
                    // A space belongs to neither half: the head ends just before it and the tail
                    // starts just after it.
                    spazio1 = i;
                    spazio2 = i + 1;
                    break;
                }
                // trovato delimitatori
                if (testo1.Substring(i, 1) == "." || testo1.Substring(i, 1) == "," || testo1.Substring(i, 1) == ";")
                {
                    // A punctuation delimiter stays as the last character of the head, and the
                    // tail starts right after it.
                    spazio1 = i + 1;
                    spazio2 = i + 1;
                    break;
                }
            }
            // effettua divisione di testo
            if (spazio1 > 0)
            {
                // spazio1 stays 0 when no break point exists in the first 27 characters, and also
                // when the only space found is at index 0. In both cases neither string changes.
                nrcar = testo1.Length - spazio2;
                testo2 = testo1.Substring(spazio2, nrcar);
                testo1 = testo1.Substring(0, spazio1);
            }
        }

        // controlla se un carattere è un numero
        public static bool isNumeric(string testo)
        {
            // Same test as ènumerico with the parsed number discarded, so empty or blank text also
            // counts as numeric here.
            double val = 0;
            return ènumerico(testo, ref val);
        }

        /// <summary>
        /// Tests the object's text form with the current culture's double parsing. Text that parses
        /// as a Boolean ("True" or "False" in any letter case) is reported as numeric too. MCreate
        /// calls this on the text of each integer dimension length.
        /// </summary>
        public static bool IsNumeric(object expression)
        {
            if (expression == null)
                return false;

            double number;
            if (Double.TryParse(Convert.ToString(expression),
                                out number))
                return true;
            else
            {
                bool bolnumber;
                if (Boolean.TryParse(Convert.ToString(expression),
                                out bolnumber))
                    return true;
                else
                    return false;
            }
        }

        // controlla se il testo è un numero e ne restituisce il valore
        public static bool ènumerico(string testo, ref double nrfloat)
        {
            // Accepts only digits, '.', ',' and '-', then parses with the culture suggested by the
            // separator. Blank text returns true with nrfloat 0. Any other character, including an
            // inner space or a leading plus sign, returns false before any parsing.
            NumberStyles stile;
            bool decimale = false;
            CultureInfo cultura = null;
            string separatore = string.Empty;
            int k;
            nrfloat = 0;
            // Thousands grouping is allowed, so in the chosen culture the separator that is not
            // the decimal mark is read as a group mark.
            stile = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;
            // testo vuoto
            if (string.IsNullOrEmpty(testo.Trim()))
            {
                return true;
            }
            // verifica caratteri
            for (k = 0; k < testo.Length; k++)
            {
                // separatore ends as whichever of '.' or ',' appears last, and that decides the
                // first culture tried. "1.234,5" ends on ',' and parses in it-IT as 1234.5;
                // "1,234.5" ends on '.' and parses in en-US as 1234.5.
                if (testo.Substring(k, 1) == ".")
                {
                    separatore = ".";
                    decimale = true;
                }
                else if (testo.Substring(k, 1) == ",")
                {
                    separatore = ",";
                    decimale = true;
                }
                else if (testo.Substring(k, 1) == "-")
                {
                    // A minus sign alone also sends the text through the culture parse. With no
                    // separator the first try is it-IT, so "-7" gives -7.
                    decimale = true;
                }
                else if (testo.Substring(k, 1).CompareTo("0") < 0 || testo.Substring(k, 1).CompareTo("9") > 0)
                {
                    return false;
                }
            }
            // conversione secondo il separatore trovato
            if (decimale)
            {
                try
                {
                    if (separatore == ".")
                    {
                        cultura = new CultureInfo("en-US");
                        nrfloat = double.Parse(testo, stile, cultura.NumberFormat);
                    }
                    else
                    {
                        cultura = new CultureInfo("it-IT");
                        nrfloat = double.Parse(testo, stile, cultura.NumberFormat);
                    }
                }
                catch (Exception)
                {
                    // If the first culture throws, a second one is tried: the '.' case falls back
                    // to it-IT, the ',' case to en-US, and text with only a sign tries it-IT
                    // again. false is returned only when both attempts throw.
                    try
                    {
                        if (separatore == ",")
                        {
                            cultura = new CultureInfo("en-US");
                            nrfloat = double.Parse(testo, stile, cultura.NumberFormat);
                        }
                        else
                        {
                            cultura = new CultureInfo("it-IT");
                            nrfloat = double.Parse(testo, stile, cultura.NumberFormat);
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            else
            {
                // Only digits reach this point, and they are parsed with the current culture's
                // default rules.
                nrfloat = double.Parse(testo);
            }
            return true;
        }

        // call system function operationMath
        // allowed operators:              abs,
        //                                 unit, eigen, 
        //                                 evect, evalu,
        //                                 uvect, vvect
        //                                 singv
        //                                 rank
        //                                 erf
        //                                 inv
        //                                 det
        //                                 inv+
        //                                 psinv
        //                                 sqr
        //                                 exp
        //                                 lne
        //                                 log
        //                                 sin
        //                                 asin
        //                                 cos
        //                                 acos
        //                                 tan
        //                                 atan
        //                                 ctg
        //                                 actg
        //                                 sec
        //                                 asec
        //                                 sinh
        //                                 asinh
        //                                 cosh
        //                                 acosh
        //                                 tanh
        //                                 atanh
        //                                 ctgh
        //                                 actgh
        //                                 sech
        //                                 asech
        public static bool operationMath(string operatore, double value, ref double result)
        {
            // Applies one named scalar function to value. It returns true with result set, or
            // false with result unchanged. Names that stand for whole-matrix operations map to
            // fixed scalars: unit, ref, adj, evect, uvect and vvect give 1, eigen and singv return
            // value itself, and rank gives 0 for zero and 1 otherwise. MOperation uses this for
            // 1×1 matrices.
            double val;
            switch (operatore)
            {
                case "abs":               // Absolute value
                    result = Math.Abs(value);
                    break;
                case "adj":        // calculate reference matrix by add unit and inversion
                case "ref":        // set reference matrix 
                case "evect":      // Eigen vector matrix
                case "uvect":      // U Singular value vector
                case "vvect":      // V Singular value vector
                case "unit":       // set Unit matrix
                    result = 1;
                    break;
                case "eigen":      // Eigen value
                case "singv":      // Singole value (result vector when MultiOperation)
                    result = value;
                    break;
                case "rank":       // Ranck of matrix (result 1/0 when MultiOperation)
                    if (value == 0)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = 1;
                    }
                    break;
                // An input of 0 gives exactly 0. Otherwise T0 = 1/(1 + |x|/2) feeds a degree-nine
                // polynomial inside an exponential together with -x², which gives Z. Z is then
                // mirrored as 1 - Z for positive x and Z - 1 for negative x, so the result changes
                // sign with x.
                case "erf":        // Normal distribution
                    if (value == 0)
                    {
                        result = 0;
                    }
                    else
                    {
                        double Z = 0;
                        double T0 = 0;
                        T0 = 1.0 / (1.0 + Math.Abs(value) / 2.0);
                        Z = T0 * Math.Exp(-Math.Pow(value, 2.0) - 1.26551223 + 1.00002368 * T0 + 0.37409196 * Math.Pow(T0, 2.0) + 0.09678418 * Math.Pow(T0, 3.0) - 0.18628806 * Math.Pow(T0, 4.0) + 0.27886807 * Math.Pow(T0, 5.0) - 1.13520398 * Math.Pow(T0, 6.0) + 1.48851587 * Math.Pow(T0, 7.0) - 0.82215223 * Math.Pow(T0, 8.0) + 0.17087277 * Math.Pow(T0, 9.0));
                        if (value < 0)
                        {
                            result = Z - 1.0;
                        }
                        else
                        {
                            result = 1.0 - Z;
                        }
                    }
                    break;
                // For a single value both names give the reciprocal: 4 gives 0.25. A magnitude up
                // to 1e-16 fails with DetZero.
                case "inv":        // Invert matrix by Gauss-Jordan
                case "det":        // determinat of matrix
                    if (Math.Abs(value) > epzero)
                    {
                        result = 1 / value;
                    }
                    else
                    {
                        errloc = "DetZero";
                        return false;
                    }
                    break;
                // Reciprocal like inv, but a value within 1e-16 of zero yields 0 instead of
                // failing: 4 gives 0.25 and 1e-20 gives 0.
                case "inv+":       // reciproco di a se a != 0, altrimenti 0
                case "psinv":      // pseudoinversa MP - Vedi operatore
                    if (Math.Abs(value) > epzero)
                    {
                        result = 1 / value;
                    }
                    else
                    {
                        result = 0;
                    }
                    break;
                // Zero is allowed and gives 0; any negative input fails with ValNegt.
                case "sqr":        // square root
                    if (value >= 0)
                    {
                        result = Math.Sqrt(value);
                    }
                    else
                    {
                        errloc = "ValNegt";
                        return false;
                    }
                    break;
                case "exp":        // Esponential
                    result = Math.Exp(value);
                    break;
                // Values not above 1e-16 fail: negative ones with ValNegt, and zero or tiny
                // positive ones with ValZero.
                case "lne":        // natural logarithm
                    if (value > epzero)
                    {
                        result = Math.Log(value);
                    }
                    else
                    {
                        if (value < 0)
                        {
                            errloc = "ValNegt";
                        }
                        else
                        {
                            errloc = "ValZero";
                        }
                        return false;
                    }
                    break;
                // Same domain rule as lne, in base ten: 1000 gives 3.
                case "log":        // decimal logaritm
                    if (value > epzero)
                    {
                        result = Math.Log10(value);
                    }
                    else
                    {
                        if (value < 0)
                        {
                            errloc = "ValNegt";
                        }
                        else
                        {
                            errloc = "ValZero";
                        }
                        return false;
                    }
                    break;
                case "sin":        // Seno
                    result = Math.Sin(value);
                    break;
                case "cos":        // Coseno
                    result = Math.Cos(value);
                    break;
                case "tan":        // Tangente
                    result = Math.Tan(value);
                    break;
                // Arguments within 1e-16 of zero return false without an errloc code; any other
                // argument gives cos/sin.
                case "ctg":        // Cotangente
                    val = Math.Sin(value);
                    if (Math.Abs(value) > epzero)
                    {
                        result = Math.Cos(value) / val;
                    }
                    else
                    {
                        return false;
                    }
                    break;
                // Secant as 1/cos; a cosine within 1e-16 of zero returns false without an errloc
                // code.
                case "sec":        // Secante
                    val = Math.Cos(value);
                    if (Math.Abs(val) > epzero)
                    {
                        result = 1 / val;
                    }
                    else
                    {
                        return false;
                    }
                    break;
                // Domain is |value| ≤ 1, otherwise ValMag1; 1 gives π/2 and -1 gives -π/2.
                case "asin":       // Arco senoidale
                    if (Math.Abs(value) <= 1)
                    {
                        result = Math.Asin(value);
                    }
                    else
                    {
                        errloc = "ValMag1";
                        return false;
                    }
                    break;
                case "acos":       // Arco coseno
                    if (Math.Abs(value) <= 1)
                    {
                        result = Math.Acos(value);
                    }
                    else
                    {
                        errloc = "ValMag1";
                        return false;
                    }
                    break;
                // Computed as acos(1/value). Zero fails without a code, and |value| < 1 makes
                // |1/value| > 1, which fails with ValMag1. Example: 2 gives acos(0.5) = π/3.
                case "asec":       // Arco secante
                    if (Math.Abs(value) > epzero)
                    {
                        val = 1 / value;
                        if (Math.Abs(val) <= 1)
                        {
                            result = Math.Acos(val);
                        }
                        else
                        {
                            errloc = "ValMag1";
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case "atan":       // Arco tangente
                    result = Math.Atan(value);
                    break;
                // π/2 minus atan(value), so results fall between 0 and π: 1 gives π/4, 0 gives
                // π/2, and -1 gives 3π/4.
                case "actg":       // Arco cotangente
                    result = (Math.PI / 2.0) - Math.Atan(value);
                    break;
                case "sinh":       // Seno Iperbolico
                    result = Math.Sinh(value);
                    break;
                case "cosh":       // Coseno Iperbolico
                    result = Math.Cosh(value);
                    break;
                case "tanh":       // Tangente Iperbolica
                    result = Math.Tanh(value);
                    break;
                // Hyperbolic cotangent as cosh/sinh. As with ctg, arguments within 1e-16 of zero
                // return false without a code.
                case "ctgh":       // Cotangente Iperbolica
                    val = Math.Sinh(value);
                    if (Math.Abs(value) > epzero)
                    {
                        result = Math.Cosh(value) / val;
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case "sech":       // Secante Iperbolica
                    val = Math.Cosh(value);
                    if (Math.Abs(val) > epzero)
                    {
                        result = 1 / val;
                    }
                    else
                    {
                        return false;
                    }
                    break;
                // ln(x + √(x²+1)). In exact arithmetic the sum is positive, but for large negative
                // x the two terms cancel in doubles (x = -1e9 gives 0) and the call fails with
                // ValZero. Example: 0 gives ln 1 = 0.
                case "asinh":      // Arco senoidale Iperbolico
                    val = value + Math.Sqrt(value * value + 1);
                    if (val > epzero)
                    {
                        result = Math.Log(val);
                    }
                    else
                    {
                        if (val < 0)
                        {
                            errloc = "ValNegt";
                        }
                        else
                        {
                            errloc = "ValZero";
                        }
                        return false;
                    }
                    break;
                // Needs |value| ≥ 1, otherwise ValMin1. value is overwritten with value +
                // √(value²−1) before the log: 2 gives 3.732 and ln 3.732 ≈ 1.317, while -2 gives
                // -0.268 and fails with ValNegt. As a result only inputs of 1 or more succeed.
                case "acosh":      // Arco coseno Iperbolico
                    if (Math.Abs(value) >= 1)
                    {
                        value = value + Math.Sqrt(value * value - 1);
                        if (value > epzero)
                        {
                            result = Math.Log(value);
                        }
                        else
                        {
                            if (value < 0)
                            {
                                errloc = "ValNegt";
                            }
                            else
                            {
                                errloc = "ValZero";
                            }
                            return false;
                        }
                    }
                    else
                    {
                        errloc = "ValMin1";
                        return false;
                    }
                    break;
                // ½·ln((1+x)/(1−x)). ±1 fails with ValEql1. For |x| > 1 the ratio is negative and
                // fails with ValNegt. Example: 0.5 gives a ratio of 3 and a result of about 0.549,
                // while 2 gives a ratio of -3.
                case "atanh":      // Arco tangente Iperbolico
                    if (Math.Abs(value) != 1.0)
                    {
                        value = (1.0 + value) / (1.0 - value);
                        if (value > epzero)
                        {
                            result = Math.Log(value) / 2;
                        }
                        else
                        {
                            if (value < 0)
                            {
                                errloc = "ValNegt";
                            }
                            else
                            {
                                errloc = "ValZero";
                            }
                            return false;
                        }
                    }
                    else
                    {
                        errloc = "ValEql1";
                        return false;
                    }
                    break;
                // ½·ln((x+1)/(x−1)). Only x = 1 is rejected up front, with ValEql1. x = -1 makes
                // the ratio 0 (ValZero), and |x| < 1 makes it negative (ValNegt). Example: 2 gives
                // a ratio of 3 and about 0.549.
                case "actgh":      // Arco cotangente Iperbolico
                    if (value != 1)
                    {
                        value = (value + 1) / (value - 1);
                        if (value > epzero)
                        {
                            result = Math.Log(value) / 2;
                        }
                        else
                        {
                            if (value < 0)
                            {
                                errloc = "ValNegt";
                            }
                            else
                            {
                                errloc = "ValZero";
                            }
                            return false;
                        }
                    }
                    else
                    {
                        errloc = "ValEql1";
                        return false;
                    }
                    break;
                // ln((1+√(1−x²))/x), accepted for 0 < |x| ≤ 1; anything else, zero included, fails
                // with ValMag1. A negative x gives a negative argument and fails with ValNegt.
                // Example: 0.5 gives ln 3.732 ≈ 1.317.
                case "asech":      // Arco secante Iperbolico
                    if (Math.Abs(value) <= 1.0 && Math.Abs(value) > epzero)
                    {
                        val = (1.0 + Math.Sqrt(1.0 - value * value)) / value;
                        if (val > epzero)
                        {
                            result = Math.Log(val);
                        }
                        else
                        {
                            if (val < 0)
                            {
                                errloc = "ValNegt";
                            }
                            else
                            {
                                errloc = "ValZero";
                            }
                            return false;
                        }
                    }
                    else
                    {
                        errloc = "ValMag1";
                        return false;
                    }
                    break;
                // An unknown name returns false without setting errloc, so the caller cannot tell
                // it apart from a domain failure by that field.
                default:
                    return false;
            }
            return true;
        }

        // convert decimal fraction value to fractionary number
        public static bool estraiFrazione(double value, ref string frazione, ref bool periodico)
        {
            // Converts value to fraction text in up to three stages. First, a value with fewer
            // than ten decimals after rounding to eleven places becomes its digits over a power of
            // ten. Second, a ten-digit tail with a repeating block becomes (digits through one
            // period minus digits before it) over nines followed by zeros. Otherwise, the value is
            // rounded to roundPrecision places and built as in the first stage. Every fraction
            // goes through riduciFrazione, and periodico reports the repeating case.
            string decimi = null;
            string interi = null;
            string decimistr = null;
            int nrdec = 10;
            string separator;
            int n;
            int i;

            periodico = false;
            // gestione nessun decimale
            if (nrdec == 0)
            {
                frazione = Math.Round(value, nrdec).ToString();
                return false;
            }
            // estraggo parte decimale con un decimale in più
            decimi = Math.Round(value, nrdec + 1).ToString();
            // estraggo separatore
            if (decimi.Contains("."))
            {
                // The decimal mark is read from the culture-formatted text, and the same character
                // later splits the roundPrecision text too.
                separator = ".";
            }
            else if (decimi.Contains(","))
            {
                separator = ",";
            }
            else
            {
                // No separator means the rounded value is whole; its text is returned unchanged
                // with false.
                frazione = decimi;
                return false;
            }
            // dividi valore  
            string[] s1 = decimi.Split(separator.ToCharArray());
            // s1[1] holds at most eleven digits. When the eleventh is present it is dropped,
            // leaving ten digits for the period test: 1/3 rounds to 0.33333333333 and leaves
            // decimistr as 3333333333.
            interi = s1[0];
            n = s1[1].Length;
            if (n > nrdec)
            {
                n = n - 1;
            }
            decimistr = s1[1].Substring(0, n);
            // verifica se decimali fini
            if (decimistr.Length < nrdec)
            {
                // Fewer than ten digits means the decimal ended. The whole part and the digits,
                // without the mark, form the numerator over 10 to the power n. 0.75 gives
                // "075/100", which reduces to 3/4. A negative value keeps its sign in the
                // numerator: -1.5 gives -15/10, which reduces to -3/2.
                frazione = interi + decimistr + "/1";
                for (i = 1; i <= n; i++)
                {
                    frazione = frazione + "0";
                }
                frazione = riduciFrazione(frazione);
                return true;
            }
            // verifica se valore periodico
            string vlperiodo = string.Empty;
            string antiperiodo = string.Empty;
            double frac;
            // verifyPeriod searches the ten-digit tail for a repeating block of one to five
            // digits, allowing an optional non-repeating prefix first.
            verifyPeriod(decimistr, ref periodico, ref vlperiodo, ref antiperiodo);
            if (periodico)
            {
                // The numerator is the number formed by the whole part, the prefix and one period,
                // minus the number formed by the whole part and the prefix. The denominator has
                // one 9 per period digit, then one 0 per prefix digit. For 1/6, tail 1666666666
                // gives prefix "1" and period "6": 016 − 01 = 15, giving 15/90, which reduces to
                // 1/6.
                frac = double.Parse(interi + antiperiodo + vlperiodo) - double.Parse(interi + antiperiodo);
                frazione = frac.ToString() + "/";
                for (i = 0; i < vlperiodo.Length; i++)
                {
                    frazione = frazione + "9";
                }
                for (i = 0; i < antiperiodo.Length; i++)
                {
                    frazione = frazione + "0";
                }
                frazione = riduciFrazione(frazione);
                return true;
            }
            // noperiodico: determina frazione
            // reestrauggo arrotondando 6 decimali
            decimi = Math.Round(value, roundPrecision).ToString();
            // se non c'è separatore non è decimale
            if (!decimi.Contains(".") && !decimi.Contains(","))
            {
                frazione = decimi;
                return false;
            }
            // dividi valore
            string[] s2 = decimi.Split(separator.ToCharArray());
            // The fraction is built as in the short-decimal case, over 10 to the number of kept
            // decimals. 0.12345678912 becomes 0.123457 and so 123457/1000000, which the reducer
            // leaves unchanged because 2, 3 and 5 do not divide it.
            interi = s2[0];
            decimistr = s2[1];
            // crea frazione
            frazione = interi + decimistr + "/1";
            for (i = 1; i <= decimistr.Length; i++)
            {
                frazione = frazione + "0";
            }
            frazione = riduciFrazione(frazione);
            return true;
        }

        /// <summary>
        /// Splits the "num/den" text and divides both parts by 2, then 3, 4 and 5, staying on a
        /// divisor while it divides both exactly; only these divisors are tried. Example: 75/100
        /// passes 2, 3 and 4 unchanged, then 5 gives 15/20 and 3/4. Both numbers are printed back
        /// with the current culture's ToString.
        /// </summary>
        private static string riduciFrazione(string frazione)
        {
            double numeratore = 0.0;
            int i = 0;
            double n;
            double d;
            double ni;
            double di;
            string[] s3 = frazione.Split('/');
            numeratore = double.Parse(s3[0]);
            double denominatore = double.Parse(s3[1]);
            i = 2;
            n = numeratore;
            d = denominatore;
            while (i <= 5)
            {
                ni = Math.Floor(n / i);
                di = Math.Floor(d / i);
                // Floor of the quotient times the divisor equals the original only when the
                // division is exact. This also holds for negative numerators, since -75/5 floors
                // to -15 and -15·5 = -75.
                if (ni * i == n && di * i == d)
                {
                    n = ni;
                    d = di;
                }
                else
                {
                    if (i == 4)
                    {
                        i = 5;
                    }
                    else
                    {
                        i = i + 1;
                    }
                }
            }
            frazione = n.ToString() + "/" + d.ToString();
            return frazione;
        }

        // cerca periodo
        private static void verifyPeriod(string valore, ref bool periodico, ref string vlperiodo, ref string antiperiodo)
        {
            // Tries period lengths from 1 up to half the tail (5 for the ten digits estraiFrazione
            // passes). For each length it tries prefixes of zero, one, two and more leading
            // digits. The first combination verifyPeriodCycle accepts is kept, so a shorter period
            // beats a longer one, and for one length a shorter prefix beats a longer one.
            int lunper;
            int i;
            int lunstr = valore.Length;
            int edlun = Convert.ToInt32(lunstr / 2.0);
            for (lunper = 1; lunper <= edlun; lunper++)
            {
                periodico = false;
                antiperiodo = string.Empty;
                vlperiodo = string.Empty;
                for (i = 1; i <= lunstr; i++)
                {
                    verifyPeriodCycle(valore, lunper, ref periodico, ref vlperiodo, ref antiperiodo);
                    if (periodico)
                    {
                        return;
                    }
                    // The next try uses one more leading digit as the non-repeating part;
                    // verifyPeriodCycle finds where the block starts from the length of
                    // antiperiodo.
                    antiperiodo = valore.Substring(0, i);
                }
            }
        }

        // verifica ciclo per ricercare periodicità
        private static void verifyPeriodCycle(string valore, int lunper, ref bool periodico, ref string vlperiodo, ref string antiperiodo)
        {
            // Checks whether the digits after the current prefix are copies of the lunper-digit
            // block that starts right after it. It gives up at once when fewer than two full
            // blocks plus one digit fit after the prefix. It then compares each later block with
            // the first and clears vlperiodo at the first mismatch; a trailing piece shorter than
            // a block is not compared. Example: "1666666666" with prefix "1" and length 1 checks
            // positions 2 to 9 against "6" and succeeds.
            int i;
            int lunpdd = valore.Length;
            int lunant = antiperiodo.Length;
            periodico = false;
            vlperiodo = string.Empty;
            if (lunper <= 0)
            {
                return;
            }
            if (lunant + 1 + lunper * 2 > lunpdd)
            {
                return;
            }
            // estrae vl periodo
            vlperiodo = valore.Substring(lunant, lunper);
            // The break below leaves the loop before a block that would run past the end, which
            // keeps every Substring inside the string.
            for (i = lunant + lunper; i <= lunpdd; i = i + lunper)
            {
                // verifica se uguale a vl periodo
                if (valore.Substring(i, lunper) == vlperiodo)
                {
                    periodico = true;
                }
                else
                {
                    periodico = false;
                    vlperiodo = string.Empty;
                    return;
                }
                // esce se non può ciclare ancora una volta
                if (i + lunper * 2 > lunpdd)
                {
                    break;
                }
            }
        }
        // return array dimension
        public static int MdimNr(Array MA)
        {
            // Counts dimensions by calling GetUpperBound on dimensions 0, 1, 2 and so on until one
            // throws. At most ten are probed, so the result is at most 10.
            int vrank = 0;
            int k = 0;
            long l = 0;
            for (k = 0; k <= 9; k++)
            {
                try
                {
                    l = MA.GetUpperBound(k);
                    vrank = vrank + 1;
                }
                catch (Exception)
                {
                    break;
                }
            }
            return vrank;
        }

        // ricerca dimensioni traslate
        public static int[] MdimT(int ndim, int[] dimt)
        {
            // Returns the order in which to process 1-based dimension numbers: the dimt pair
            // first, then the remaining dimensions in increasing order, for up to five dimensions.
            // Example: ndim 4 with dimt {3,1} gives {3,1,2,4}. MMultiOperation treats entries 0
            // and 1 as the slice's row and column dimensions and the rest as loop dimensions.
            int i;
            int indi;
            int[] indit = new int[ndim];
            indit[0] = dimt[0];
            if (ndim > 1)
            {
                indit[1] = dimt[1];
                if (ndim > 2)
                {
                    for (i = 2; i < ndim; i++)
                    {
                        for (indi = 1; indi <= ndim; indi++)
                        {
                            if (indi != dimt[0] && indi != dimt[1])
                            {
                                // Each later slot takes the smallest dimension that is neither in
                                // dimt nor already placed in the slots before it. Only slots 2, 3
                                // and 4 have a branch here.
                                if (i == 2)
                                {
                                    indit[i] = indi;
                                    break;
                                }
                                else if (i == 3 && indi != indit[i - 1])
                                {
                                    indit[i] = indi;
                                    break;
                                }
                                else if (i == 4 && indi != indit[i - 1] && indi != indit[i - 2])
                                {
                                    indit[i] = indi;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return indit;
        }


        // add dimension to array MA
        public static Array MdimAdd(Array MA, bool at_end)
        {
            // Returns a new array with one extra dimension of length 1, appended when at_end is
            // true and prepended otherwise. Values are moved by flattening MA and refilling the
            // new shape. The flat walk steps the first index fastest and a length-1 dimension adds
            // no steps, so every value keeps its place. [a,b,c] becomes 3×1 with (k,0) holding
            // element k when appended, or 1×3 with (0,k) when prepended.
            int vrank;
            int vdim;
            int k;
            Array MDA = null;
            Array MV = null;
            try
            {
                vrank = MA.Rank;
                if (vrank > 5)
                {
                    errloc = "DimSmax";
                    errmsg = "Matrix with rank > 5";
                    return null;
                }
                int[] nd = MOrders(MA);
                vdim = vrank + 1;
                int[] ndout = new int[vdim];
                if (at_end)
                {
                    for (k = 0; k < vrank; k++)
                    {
                        ndout[k] = nd[k];
                    }
                    ndout[vdim - 1] = 1;
                }
                else
                {
                    ndout[0] = 1;
                    for (k = 0; k < vrank; k++)
                    {
                        ndout[k + 1] = nd[k];
                    }
                }
                if (!MVector(ref MA, ref MV, true))
                {
                    return null;
                }
                MDA = MCreate(vdim, ndout);
                if (!MVector(ref MDA, ref MV, false))
                {
                    return null;
                }
                return MDA;
            }
            catch (Exception)
            {
                errmsg = "errmsg in funzione MDimAdd";
                return null;
            }
        }

        // verifiy for indexes
        public static bool MdimIndex(int ndim, ref int[] dimt)
        {
            // verifiy index
            if (dimt == null)
            {
                // Normalises the pair of 1-based dimension numbers used for slicing and
                // contraction. Without a pair, rank 2 defaults to {1,2} and rank 1 to {1,1}, ranks
                // above 2 fail, and a rank below 1 returns true with dimt still null. A given pair
                // is replaced by {1,1} for rank 1. Otherwise it needs exactly two distinct entries
                // from 1 to ndim: {2,3} is valid for rank 3, while {3,3} and {0,2} are not.
                if (ndim > 2)
                {
                    errmsg = "Indice dimensioni nullo";
                    return false;
                }
                else if (ndim == 2)
                {
                    dimt = new int[2] { 1, 2 };
                    return true;
                }
                else if (ndim == 1)
                {
                    dimt = new int[2] { 1, 1 };
                    return true;
                }
            }
            else
            {
                if (ndim == 1)
                {
                    dimt = new int[2] { 1, 1 };
                    return true;
                }
                if (dimt.Length != 2)
                {
                    errmsg = "Indice dimensioni errato";
                    return false;
                }
                if (dimt[0] < 1 || dimt[0] > ndim)
                {
                    errmsg = "Indice dimensioni errato";
                    return false;
                }
                if (dimt[1] < 1 || dimt[1] > ndim)
                {
                    errmsg = "Indice dimensioni errato";
                    return false;
                }
                if (dimt[0] == dimt[1])
                {
                    errmsg = "Indice dimensioni errato";
                    return false;
                }
            }
            // index dimensions verified
            return true;
        }

        // return matrix length
        public static int MLength(Array MA)
        {
            // Multiplies the dimension lengths, each computed as upper bound plus 1, so 2×3×4
            // gives 24. Any exception yields 0, and the long product is cast to int on return.
            int vrank = 0;
            long vlength = 0;
            int k;
            int nx = 0;
            // get length 
            try
            {
                vrank = MA.Rank;
                // dimensioni
                vlength = 1;
                if (vrank > 0)
                {
                    for (k = 0; k < vrank; k++)
                    {
                        nx = MA.GetUpperBound(k);
                        vlength = vlength * (nx + 1);
                    }
                }
            }
            catch (Exception)
            {
                vlength = 0;
            }
            return (int)vlength;
        }

        // return X, Y Z string
        public static string[] MNames(int rank)
        {
            // Axis letters for the first six dimensions, in the order x, y, z, t, w, u; positions
            // from index 6 on stay null.
            string[] nomi = new string[rank];
            for (int k = 0; k < rank; k++)
            {
                switch (k)
                {
                    case 0:
                        nomi[k] = "x";
                        break;
                    case 1:
                        nomi[k] = "y";
                        break;
                    case 2:
                        nomi[k] = "z";
                        break;
                    case 3:
                        nomi[k] = "t";
                        break;
                    case 4:
                        nomi[k] = "w";
                        break;
                    case 5:
                        nomi[k] = "u";
                        break;
                }

            }
            return nomi;
        }

        // return matrix descriptoin 
        public static string MDesc(int rank, int[] nx, string name)
        {
            // Formats the name followed by the first rank lengths, so MDesc(2, {3,4}, "A") gives
            // "A (3,4)". nx[0] is read even when rank is below 1.
            string desc = string.Empty;
            desc = name + " (" + nx[0].ToString();
            if (rank > 1)
            {
                for (int k = 1; k < rank; k++)
                {
                    desc = desc + "," + nx[k].ToString();
                }
            }
            desc = desc + ")";
            return desc;
        }

        // return array orders
        public static int[] MOrders(Array MA)
        {
            // Each dimension's length is its upper bound plus 1, which equals its element count
            // for zero-based arrays such as those MCreate builds. Returns null if a bound query
            // throws.
            int vrank = MA.Rank;
            if (vrank == 0)
            {
                vrank = 1;
            }
            int[] vdims = new int[vrank];
            int k = 0;
            // get orders
            // get length 
            try
            {
                for (k = 0; k < vrank; k++)
                {
                    vdims[k] = MA.GetUpperBound(k) + 1;
                }
            }
            catch (Exception)
            {
                return null;
            }
            return vdims;
        }

        // return vector univalue
        public static bool MUnivalue(Array MA)
        {
            // True when no dimension is longer than 1, meaning the array holds at most one
            // element: 1×1×1 is true and 1×3 is false. A dimension of length 0 also passes.
            bool vret = true;
            int k = 0;
            // get orders
            int[] vdims = MOrders(MA);
            // every order must be one
            for (k = 0; k < MA.Rank; k++)
            {
                if (vdims[k] > 1)
                {
                    vret = false;
                    break;
                }
            }
            return vret;
        }

        // create new N rank array where N is given
        public static Array MCreate(int vrank, int[] nd)
        {
            // Creates a zero-filled double array. vrank must be between 0 and 50, and nd must have
            // at least vrank entries. Only the first vrank lengths are checked, while the created
            // array takes one dimension per entry of nd. A negative length among the checked ones
            // returns null without an error code.
            Array M = null;
            int k;
            if (vrank > nmax)
            {
                errloc = "DimSmax";
                return null;
            }
            if (vrank < 0 || nd.GetUpperBound(0) < vrank - 1)
            {
                errloc = "DimErrs";
                return null;
            }
            // check if dimensions valid
            if (vrank > 0)
            {
                for (k = 0; k < vrank; k++)
                {
                    if (!IsNumeric(nd[k].ToString())) { return null; }
                    if (nd[k] < 0) { return null; }
                }
            }
            M = Array.CreateInstance(typeof(double), nd);
            return M;
        }

        // duplicate array
        public static Array MCopy(Array MA)
        {
            // Returns a new array of the same shape for ranks 1 to 5. MA is flattened and the copy
            // refilled in the same element order, so each value stays at its index; all values
            // become double. A rank above 50 fails with DimSmax.
            int rank = 0;
            Array DMA;
            int[] ndim;
            Array MV = null;
            // get rank
            try
            {
                rank = MA.Rank;
                if (rank > nmax)
                {
                    errloc = "DimSmax";
                    errmsg = "Matrix with rank > 50";
                    return null;
                }
                // when zero return self
                if (rank == 0)
                {
                    return MA;
                }
                // get dimensions
                ndim = MOrders(MA);
                // distribute
                DMA = MCreate(rank, ndim);
                if (!MVector(ref MA, ref MV, true))
                {
                    return null;
                }
                if (!MVector(ref DMA, ref MV, false))
                {
                    return null;
                }
                return DMA;
            }
            catch (Exception e)
            {
                errmsg = "errmsg in funzione MCopy " + e.Message;
                return null;
            }
        }

        // multiply all array element by a scalar
        public static bool MScalar(ref Array MA, double scalarValue)
        {
            // Multiplies each element of a rank 1 to 5 array in place and writes any result below
            // 1e-12 in magnitude as 0. With a scalar of 0.5, an element 3 becomes 1.5 and 2e-12
            // becomes 0. The caller's array object itself changes, so MMultiProd passes it a copy
            // made by MCopy and its inputs stay as they were.
            int k = 0;
            int vrank;
            long vlength;
            Array MV = null;
            double valarray;
            try
            {
                vrank = MA.Rank;
                vlength = MA.Length;
                if (vrank > nmax)
                {
                    errloc = "DimSmax";
                    errmsg = "Matrix with rank > 50";
                    return false;
                }
                if (vrank == 0)
                {
                    MA.SetValue(0, 0);
                    return true;
                }

                // set vector
                if (!MVector(ref MA, ref MV, true))
                {
                    return false;
                }
                // process vector
                for (k = 0; k < vlength; k++)
                {
                    valarray = Convert.ToDouble(MV.GetValue(k));
                    valarray = valarray * scalarValue;
                    MV.SetValue(valarray, k);
                    if (Math.Abs(valarray) < epsyln)
                    {
                        MV.SetValue(0, k);
                    }
                    else
                    {
                        MV.SetValue(valarray, k);
                    }
                }
                // set results
                if (!MVector(ref MA, ref MV, false))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                errmsg = "ERROR MScalar ";
                return false;
            }
        }
        // convert N rank Array to vector or vice versa
        public static bool MVector(ref Array MA, ref Array MB, bool MtoVector, int[] dimt = null)
        {
            // Moves values in either direction between an array of rank 1 to 5 and a flat double
            // vector, along one fixed walk. With MtoVector true, MB is allocated with MA's element
            // count and filled. With false, MB is read into MA's existing shape and must be at
            // least that long. The walk steps dimension nd[0] fastest, then nd[1], and so on. For
            // a 2×3 array [[a,b,c],[d,e,f]] the default gives a,d,b,e,c,f, and dimt {1,2} gives
            // a,b,c,d,e,f.
            int k;
            int vrank;
            long vlength;

            if (MtoVector)
            {
                if (MA == null) { return false; }
            }
            else
            {
                if (MB == null) { return false; }
            }

            // get rank
            vrank = MA.Rank;
            // get length
            vlength = MA.Length;

            // get orders
            int[] ndim = new int[vrank];
            int[] vdim = new int[vrank];
            int[] nd = new int[vrank];
            long vcount = 0;
            // get orders
            // get length 
            try
            {
                // set if vector mode
                if (MtoVector)
                {
                    MB = Array.CreateInstance(typeof(double), new long[] { vlength });
                }
                // is scalar
                if (vrank == 0)
                {
                    errmsg = "Input Object not an array";
                    return false;
                }
                // is vector
                if (vrank == 1)
                {
                    if (MtoVector)
                    {
                        // Rank 1 needs no index walk: vlength elements are copied straight across
                        // in the chosen direction.
                        Array.Copy(MA, MB, vlength);
                    }
                    else
                    {
                        Array.Copy(MB, MA, vlength);
                    }
                    return true;
                }
                // process matrix
                // get dimensions
                ndim = MOrders(MA);
                // azzera vettori
                for (k = 0; k < vrank; k++)
                {
                    vdim[k] = 0;
                }
                // verify traslated dimensions
                if (dimt != null)
                {
                    if (!MdimIndex(vrank, ref dimt))
                    {
                        return false;
                    }
                }
                // define returning dimensions
                for (k = 0; k < vrank; k++)
                {
                    // nd maps each loop level to a dimension. It starts as the identity, and a
                    // dimt pair swaps two levels. For rank 3 with dimt {1,3}, nd is {2,1,0}, so
                    // the last dimension moves fastest.
                    nd[k] = k;
                    if (dimt != null)
                    {
                        // a new matrix
                        if (k == dimt[0] - 1)
                        {
                            nd[k] = dimt[1] - 1;
                        }
                        else if (k == dimt[1] - 1)
                        {
                            nd[k] = dimt[0] - 1;
                        }
                    }
                }

                // get vector
                // rank 2
                if (vrank == 2)
                {
                    vdim[nd[1]] = 0;
                    while (vdim[nd[1]] <= ndim[nd[1]] - 1)
                    {
                        vdim[nd[0]] = 0;
                        while (vdim[nd[0]] <= ndim[nd[0]] - 1)
                        {
                            if (MtoVector)
                            {
                                // vdim holds the full index of the current element and vcount its
                                // position in the vector. They advance together, so flattening and
                                // refilling with the same dimt restore the same layout.
                                MB.SetValue(MA.GetValue(vdim), vcount);
                            }
                            else
                            {
                                MA.SetValue(MB.GetValue(vcount), vdim);
                            }
                            vcount = vcount + 1;
                            vdim[nd[0]] = vdim[nd[0]] + 1;
                        }
                        vdim[nd[1]] = vdim[nd[1]] + 1;
                    }
                }
                // rank 3
                else if (vrank == 3)
                {
                    while (vdim[nd[2]] <= ndim[nd[2]] - 1)
                    {
                        vdim[nd[1]] = 0;
                        while (vdim[nd[1]] <= ndim[nd[1]] - 1)
                        {
                            vdim[nd[0]] = 0;
                            while (vdim[nd[0]] <= ndim[nd[0]] - 1)
                            {
                                if (MtoVector)
                                {
                                    MB.SetValue(MA.GetValue(vdim), vcount);
                                }
                                else
                                {
                                    MA.SetValue(MB.GetValue(vcount), vdim);
                                }
                                vcount = vcount + 1;
                                vdim[nd[0]] = vdim[nd[0]] + 1;
                            }
                            vdim[nd[1]] = vdim[nd[1]] + 1;
                        }
                        vdim[nd[2]] = vdim[nd[2]] + 1;
                    }
                }
                // rank 4
                else if (vrank == 4)
                {
                    while (vdim[nd[3]] <= ndim[nd[3]] - 1)
                    {
                        vdim[nd[2]] = 0;
                        while (vdim[nd[2]] <= ndim[nd[2]] - 1)
                        {
                            vdim[nd[1]] = 0;
                            while (vdim[nd[1]] <= ndim[nd[1]] - 1)
                            {
                                vdim[nd[0]] = 0;
                                while (vdim[nd[0]] <= ndim[nd[0]] - 1)
                                {
                                    if (MtoVector)
                                    {
                                        MB.SetValue(MA.GetValue(vdim), vcount);
                                    }
                                    else
                                    {
                                        MA.SetValue(MB.GetValue(vcount), vdim);
                                    }
                                    vcount = vcount + 1;
                                    vdim[nd[0]] = vdim[nd[0]] + 1;
                                }
                                vdim[nd[1]] = vdim[nd[1]] + 1;
                            }
                            vdim[nd[2]] = vdim[nd[2]] + 1;
                        }
                        vdim[nd[3]] = vdim[nd[3]] + 1;
                    }
                }
                // rank 5
                else if (vrank == 5)
                {
                    while (vdim[nd[4]] <= ndim[nd[4]] - 1)
                    {
                        vdim[nd[3]] = 0;
                        while (vdim[nd[3]] <= ndim[nd[3]] - 1)
                        {
                            vdim[nd[2]] = 0;
                            while (vdim[nd[2]] <= ndim[nd[2]] - 1)
                            {
                                vdim[nd[1]] = 0;
                                while (vdim[nd[1]] <= ndim[nd[1]] - 1)
                                {
                                    vdim[nd[0]] = 0;
                                    while (vdim[nd[0]] <= ndim[nd[0]] - 1)
                                    {
                                        if (MtoVector)
                                        {
                                            MB.SetValue(MA.GetValue(vdim), vcount);
                                        }
                                        else
                                        {
                                            MA.SetValue(MB.GetValue(vcount), vdim);
                                        }
                                        vcount = vcount + 1;
                                        vdim[nd[0]] = vdim[nd[0]] + 1;
                                    }
                                    vdim[nd[1]] = vdim[nd[1]] + 1;
                                }
                                vdim[nd[2]] = vdim[nd[2]] + 1;
                            }
                            vdim[nd[3]] = vdim[nd[3]] + 1;
                        }
                        vdim[nd[4]]++;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                errmsg = "ERROR MVector " + e.Message;
                return false;
            }
        }

        // convert N rank Array to vector or vice versa
        public static bool MVectorV(ref Array MA, ref double[] MB, bool MtoVector, bool reverseRowCol = false)
        {
            int k;
            int vrank;
            long vlength;

            if (MtoVector)
            {
                if (MA == null) { return false; }
            }
            else
            {
                if (MB == null) { return false; }
            }

            // get rank
            vrank = MA.Rank;
            // get length
            vlength = MA.Length;

            // set if vector mode
            if (MtoVector)
            {
                // On the reverse path MB is only read, and it must hold at least MA's element
                // count; a shorter MB throws inside the walk and returns false.
                MB = new double[vlength];
            }

            // get orders
            int[] ndim = new int[vrank];
            int[] vdim = new int[vrank];
            long vcount = 0;
            // get orders
            // get length 
            try
            {
                // is scalar
                if (vrank == 0)
                {
                    errmsg = "Input Object not an array";
                    return false;
                }
                // is vector
                if (vrank == 1)
                {
                    if (MtoVector)
                    {
                        for (k = 0; k < vlength; k++)
                        {
                            MB[k] = Convert.ToDouble(MA.GetValue(k));
                        }
                    }
                    else
                    {
                        for (k = 0; k < vlength; k++)
                        {
                            MA.SetValue(MB[k], k);
                        }
                    }
                    return true;
                }
                // process matrix
                // get dimensions
                ndim = MOrders(MA);
                // azzera vettori
                for (k = 0; k < vrank; k++)
                {
                    vdim[k] = 0;
                }
                // get vector
                // rank 2
                if (vrank == 2)
                {
                    if (reverseRowCol)
                    {
                        vdim[0] = 0;
                        while (vdim[0] <= ndim[0] - 1)
                        {
                            vdim[1] = 0;
                            while (vdim[1] <= ndim[1] - 1)
                            {
                                if (MtoVector)
                                {
                                    MB[vcount] = Convert.ToDouble(MA.GetValue(vdim));
                                }
                                else
                                {
                                    MA.SetValue(MB[vcount], vdim);
                                }
                                vcount++;
                                vdim[1]++;
                            }
                            vdim[0]++;
                        }
                    }
                    else
                    {
                        vdim[1] = 0;
                        while (vdim[1] <= ndim[1] - 1)
                        {
                            vdim[0] = 0;
                            while (vdim[0] <= ndim[0] - 1)
                            {
                                if (MtoVector)
                                {
                                    MB[vcount] = Convert.ToDouble(MA.GetValue(vdim));
                                }
                                else
                                {
                                    MA.SetValue(MB[vcount], vdim);
                                }
                                vcount++;
                                vdim[0]++;
                            }
                            vdim[1]++;
                        }
                    }
                }
                // rank 3
                else if (vrank == 3)
                {
                    while (vdim[2] <= ndim[2] - 1)
                    {
                        if (reverseRowCol)
                        {
                            vdim[0] = 0;
                            while (vdim[0] <= ndim[0] - 1)
                            {
                                vdim[1] = 0;
                                while (vdim[1] <= ndim[1] - 1)
                                {
                                    if (MtoVector)
                                    {
                                        MB[vcount] = Convert.ToDouble(MA.GetValue(vdim));
                                    }
                                    else
                                    {
                                        MA.SetValue(MB[vcount], vdim);
                                    }
                                    vcount++;
                                    vdim[1]++;
                                }
                                vdim[0]++;
                            }
                        }
                        else
                        {
                            vdim[1] = 0;
                            while (vdim[1] <= ndim[1] - 1)
                            {
                                vdim[0] = 0;
                                while (vdim[0] <= ndim[0] - 1)
                                {
                                    if (MtoVector)
                                    {
                                        MB[vcount] = Convert.ToDouble(MA.GetValue(vdim));
                                    }
                                    else
                                    {
                                        MA.SetValue(MB[vcount], vdim);
                                    }
                                    vcount++;
                                    vdim[0]++;
                                }
                                vdim[1]++;
                            }
                        }
                        vdim[2]++;
                    }
                }
                // rank 4
                else if (vrank == 4)
                {
                    while (vdim[3] <= ndim[3] - 1)
                    {
                        vdim[2] = 0;
                        while (vdim[2] <= ndim[2] - 1)
                        {
                            if (reverseRowCol)
                            {
                                vdim[0] = 0;
                                while (vdim[0] <= ndim[0] - 1)
                                {
                                    vdim[1] = 0;
                                    while (vdim[1] <= ndim[1] - 1)
                                    {
                                        if (MtoVector)
                                        {
                                            MB[vcount] = Convert.ToDouble(MA.GetValue(vdim));
                                        }
                                        else
                                        {
                                            MA.SetValue(MB[vcount], vdim);
                                        }
                                        vcount++;
                                        vdim[1]++;
                                    }
                                    vdim[0]++;
                                }
                            }
                            else
                            {
                                vdim[1] = 0;
                                while (vdim[1] <= ndim[1] - 1)
                                {
                                    vdim[0] = 0;
                                    while (vdim[0] <= ndim[0] - 1)
                                    {
                                        if (MtoVector)
                                        {
                                            MB[vcount] = Convert.ToDouble(MA.GetValue(vdim));
                                        }
                                        else
                                        {
                                            MA.SetValue(MB[vcount], vdim);
                                        }
                                        vcount++;
                                        vdim[0]++;
                                    }
                                    vdim[1]++;
                                }
                            }
                            vdim[2]++;
                        }
                        vdim[3]++;
                    }
                }
                // rank 5
                else if (vrank == 5)
                {
                    while (vdim[4] <= ndim[4] - 1)
                    {
                        vdim[3] = 0;
                        while (vdim[3] <= ndim[3] - 1)
                        {
                            vdim[2] = 0;
                            while (vdim[2] <= ndim[2] - 1)
                            {
                                if (reverseRowCol)
                                {
                                    vdim[0] = 0;
                                    while (vdim[0] <= ndim[0] - 1)
                                    {
                                        vdim[1] = 0;
                                        while (vdim[1] <= ndim[1] - 1)
                                        {
                                            if (MtoVector)
                                            {
                                                MB[vcount] = Convert.ToDouble(MA.GetValue(vdim));
                                            }
                                            else
                                            {
                                                MA.SetValue(MB[vcount], vdim);
                                            }
                                            vcount++;
                                            vdim[1]++;
                                        }
                                        vdim[0]++;
                                    }
                                }
                                else
                                {
                                    vdim[1] = 0;
                                    while (vdim[1] <= ndim[1] - 1)
                                    {
                                        vdim[0] = 0;
                                        while (vdim[0] <= ndim[0] - 1)
                                        {
                                            if (MtoVector)
                                            {
                                                MB[vcount] = Convert.ToDouble(MA.GetValue(vdim));
                                            }
                                            else
                                            {
                                                MA.SetValue(MB[vcount], vdim);
                                            }
                                            vcount++;
                                            vdim[0]++;
                                        }
                                        vdim[1]++;
                                    }
                                }
                                vdim[2]++;
                            }
                            vdim[3]++;
                        }
                        vdim[4]++;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                errmsg = "ERROR MVectorx " + e.Message;
                return false;
            }
        }

        // multiply two bi-dimensional arrays
        public static Array MProduct(ref Array MA, ref Array MB)
        {
            // Multiplies two 2-D arrays. A is n×m, B must be m×p, and the result is n×p with
            // C[i,j] = Σk A[i,k]·B[k,j], so a 2×3 A times a 3×4 B gives 2×4. Sums below 1e-12 in
            // magnitude are stored as 0. A wrong rank or a mismatched inner length sets DimErrs
            // and returns null.
            int k = 0;
            int vrank;
            int vrankB;
            int i;
            int j;
            double sumProd;
            double valueA;
            double valueB;
            int[] ndimA;
            int[] ndimB;
            int[] edim = new int[2];
            try
            {
                vrank = MA.Rank;
                vrankB = MB.Rank;
                if (vrank != 2)
                {
                    errloc = "DimErrs";
                    errmsg = "Matrix A not a 2 dimension array";
                    return null;
                }
                if (vrankB != 2)
                {
                    errloc = "DimErrs";
                    errmsg = "Matrix B not a 2 dimension array";
                    return null;
                }
                // get orders
                ndimA = MOrders(MA);
                ndimB = MOrders(MB);
                if (ndimB[0] != ndimA[1])
                {
                    errloc = "DimErrs";
                    errmsg = "Dimensions not simmetric";
                    return null;
                }
                // set matrix
                edim[0] = ndimA[0];
                edim[1] = ndimB[1];
                Array MP = MCreate(vrank, edim);
                // start process  
                for (i = 0; i < edim[0]; i++)
                {
                    for (j = 0; j < edim[1]; j++)
                    {
                        sumProd = 0;
                        for (k = 0; k < ndimA[1]; k++)
                        {
                            valueA = Convert.ToDouble(MA.GetValue(i, k));
                            valueB = Convert.ToDouble(MB.GetValue(k, j));
                            sumProd = sumProd + (valueA * valueB);
                        }
                        if (Math.Abs(sumProd) < epsyln)
                        {
                            sumProd = 0;
                        }
                        MP.SetValue(sumProd, i, j);
                    }
                }
                // result array
                return MP;
            }
            catch (Exception e)
            {
                errmsg = "errmsg Mproduct " + e.Message;
                return null;
            }
        }

        // matrix operation between different rank
        public static Array MMultiProd(Array MA, Array MB, int[] dimt)
        {
            // Contracts two arrays of rank 2 to 5 along a pair of dimensions. Dimension dimt[1] of
            // A is summed against dimension dimt[0] of B, and every other index is shared by A, B
            // and the result. If either side holds a single element, a scaled copy of the other
            // side is returned instead. Rank 2 is handed to MProduct, while ranks 3 to 5 use
            // nested loops over the output shape.
            int i;
            int j;
            int nrankA;
            int nrankB;
            double proA;
            double proB;
            double proC;
            Array MC = null;
            nrankA = MA.Rank;
            nrankB = MB.Rank;

            // add one dimension to adjust rank
            if (nrankA == nrankB - 1)
            {
                // When the ranks differ by one, the lower-ranked array gets a trailing dimension
                // of length 1, so a 4×3 A paired with a rank-3 B is treated as 4×3×1.
                MA = MdimAdd(MA, true);
                if (MA == null) { return null; }
                nrankA = MA.Rank;
            }
            if (nrankA == nrankB + 1)
            {
                MB = MdimAdd(MB, true);
                if (MB == null) { return null; }
                nrankB = MB.Rank;
            }
            if (nrankA > 5 || nrankB > 5)
            {
                errloc = "DimSmax";
                errmsg = "Matrix with rank > 5";
                return null;
            }
            if (nrankA < 1 || nrankB < 1)
            {
                errloc = "DimErrs";
                errmsg = "Matrix with rank < 1";
                return null;
            }
            if (nrankA != nrankB)
            {
                errloc = "DimErrs";
                errmsg = "Matrix A with rank <> B";
                return null;
            }
            // verify index values
            if (!MdimIndex(nrankA, ref dimt)) { return null; }

            int[] nda = MOrders(MA);
            int[] ndb = MOrders(MB);

            // get dimensions
            int[] ndout = new int[nrankA];
            int[] vectida = new int[nrankA];
            int[] vectidb = new int[nrankA];
            int[] maptrs = new int[nrankA];
            // univalue support send scalar
            if (MUnivalue(MA))
            {
                // Setting every entry of nda or ndb to zero turns it into the index of the single
                // element; these length arrays are not read again because this path returns at
                // once.
                for (i = 0; i <= nda.GetUpperBound(0); i++)
                {
                    nda[i] = 0;
                }
                proA = Convert.ToDouble(MA.GetValue(nda));
                MB = MCopy(MB);
                if (!MScalar(ref MB, proA)) { return null; }
                return MB;
            }
            if (MUnivalue(MB))
            {
                for (i = 0; i <= ndb.GetUpperBound(0); i++)
                {
                    ndb[i] = 0;
                }
                proB = Convert.ToDouble(MB.GetValue(ndb));
                MA = MCopy(MA);
                if (!MScalar(ref MA, proB)) { return null; }
                return MA;
            }

            // check for dimensions must be different from one
            if (nrankA == 1 || nrankB == 1)
            {
                errloc = "DimErrs";
                errmsg = "Dimensions not simmetric";
                return null;
            }

            // The lengths must agree along the contracted pair: B's dimension dimt[0] against A's
            // dimension dimt[1]. With the default {1,2}, an A of shape (p,q,s) needs a B whose
            // first length is q.
            if (ndb[dimt[0] - 1] != nda[dimt[1] - 1])
            {
                errloc = "DimErrs";
                errmsg = "Dimensions not simmetric";
                return null;
            }

            // make dimensione
            for (i = 0; i < nrankA; i++)
            {
                // The output takes A's shape, except at dimension dimt[1], which takes B's length.
                // With the default {1,2}, A (p,q,s) and B (q,r,s) give (p,r,s).
                ndout[i] = nda[i];
                // a new matrix
                if (i == dimt[1] - 1)
                {
                    ndout[i] = ndb[i];
                }
            }

            // apply operation
            try
            {
                // create new array 
                MC = MCreate(nrankA, ndout);
                // rank 2
                if (nrankA == 2)
                {
                    // For rank 2, MProduct multiplies rows of A by columns of B without reading
                    // dimt, and its result replaces the array just created.
                    MC = MProduct(ref MA, ref MB);
                }
                // rank 3
                else if (nrankA == 3)
                {
                    maptrs[2] = 0;
                    while (maptrs[2] <= ndout[2] - 1)
                    {
                        maptrs[1] = 0;
                        while (maptrs[1] <= ndout[1] - 1)
                        {
                            maptrs[0] = 0;
                            while (maptrs[0] <= ndout[0] - 1)
                            {
                                // For each output index maptrs, A and B start from that same
                                // index, and then their contracted positions sweep together from 0
                                // to the shared length. With the default pair this gives C[x,y,z]
                                // = Σi A[x,i,z]·B[i,y,z], a separate matrix product for each z.
                                proC = 0;
                                for (i = 0; i < nrankA; i++)
                                {
                                    vectida[i] = maptrs[i];
                                    vectidb[i] = maptrs[i];
                                }
                                for (i = 0; i < nda[dimt[1] - 1]; i++)
                                {
                                    // valore di ricerca
                                    vectida[dimt[1] - 1] = i;
                                    vectidb[dimt[0] - 1] = i;
                                    proA = Convert.ToDouble(MA.GetValue(vectida));
                                    proB = Convert.ToDouble(MB.GetValue(vectidb));
                                    proC = proC + (proA * proB);
                                }
                                if (Math.Abs(proC) < epsyln)
                                {
                                    proC = 0;
                                }
                                MC.SetValue(proC, maptrs);
                                maptrs[0]++;
                            }
                            maptrs[1]++;
                        }
                        maptrs[2]++;
                    }
                }
                else if (nrankA == 4)
                {
                    // Rank 4 does the same contraction as rank 3, with one more outer counter.
                    maptrs[3] = 0;
                    while (maptrs[3] <= ndout[3] - 1)
                    {
                        maptrs[2] = 0;
                        while (maptrs[2] <= ndout[2] - 1)
                        {
                            maptrs[1] = 0;
                            while (maptrs[1] <= ndout[1] - 1)
                            {
                                maptrs[0] = 0;
                                while (maptrs[0] <= ndout[0] - 1)
                                {
                                    proC = 0;
                                    for (i = 0; i < nrankA; i++)
                                    {
                                        vectida[i] = maptrs[i];
                                        vectidb[i] = maptrs[i];
                                    }
                                    for (i = 0; i < nda[dimt[1] - 1]; i++)
                                    {
                                        // valore di ricerca
                                        vectida[dimt[1] - 1] = i;
                                        vectidb[dimt[0] - 1] = i;
                                        proA = Convert.ToDouble(MA.GetValue(vectida));
                                        proB = Convert.ToDouble(MB.GetValue(vectidb));
                                        proC = proC + (proA * proB);
                                    }
                                    if (Math.Abs(proC) < epsyln)
                                    {
                                        proC = 0;
                                    }
                                    MC.SetValue(proC, maptrs);
                                    maptrs[0]++;
                                }
                                maptrs[1]++;
                            }
                            maptrs[2]++;
                        }
                        maptrs[3]++;
                    }
                }
                else if (nrankA == 5)
                {
                    // For rank 5, maptrs starts at all zeros from its allocation, so the outermost
                    // counter needs no explicit reset.
                    while (maptrs[4] <= ndout[4] - 1)
                    {
                        maptrs[3] = 0;
                        while (maptrs[3] <= ndout[3] - 1)
                        {
                            maptrs[2] = 0;
                            while (maptrs[2] <= ndout[2] - 1)
                            {
                                maptrs[1] = 0;
                                while (maptrs[1] <= ndout[1] - 1)
                                {
                                    maptrs[0] = 0;
                                    while (maptrs[0] <= ndout[0] - 1)
                                    {
                                        proC = 0;
                                        for (i = 0; i < nrankA; i++)
                                        {
                                            vectida[i] = maptrs[i];
                                            vectidb[i] = maptrs[i];
                                        }
                                        for (i = 0; i < nda[dimt[1] - 1]; i++)
                                        {
                                            // valore di ricerca
                                            vectida[dimt[1] - 1] = i;
                                            vectidb[dimt[0] - 1] = i;
                                            proA = Convert.ToDouble(MA.GetValue(vectida));
                                            proB = Convert.ToDouble(MB.GetValue(vectidb));
                                            proC = proC + (proA * proB);
                                        }
                                        if (Math.Abs(proC) < epsyln)
                                        {
                                            proC = 0;
                                        }
                                        MC.SetValue(proC, maptrs);
                                        maptrs[0]++;
                                    }
                                    maptrs[1]++;
                                }
                                maptrs[2]++;
                            }
                            maptrs[3]++;
                        }
                        maptrs[4]++;
                    }
                }
                return MC;
            }
            catch (Exception e)
            {
                errmsg = "errmsg Mproduct " + e.Message;
                return null;
            }
        }

        // multi operation
        public static bool MMultiOperation(Array MA, ref Array MD, string operation, int[] dimt = null)
        {
            // Applies a whole-matrix operation to an array of rank 1 to 5. Rank 1 is first
            // reshaped to n×1, and rank 2 goes straight to MOperation. Ranks 3 to 5 are cut into
            // 2-D slices along the pair dimt (default {1,2}): MTo2 extracts each slice, MOperation
            // transforms it, and the result is written back into MD at the same outer indices.
            // Returns false on an unknown name, an invalid dimt, or the first failing slice.
            int k = 0;
            Array MM = null;
            Array MR = null;
            int[] ndim = null;
            int[] cn = null;
            int[] maptrs = null;
            int[] nd = null;
            int[] dimto = null;
            int vrank = 0;
            int sumrank = 0;
            double val=0;
            // Only the names listed below are accepted. abs and inv+, which operationMath also
            // handles, fall to the default case here.
            switch (operation)
            {
                case "exp":        // Esponential
                case "sqr":        // square root
                case "erf":        // Normal distribution
                case "inv":        // Invert matrix by Gauss-Jordan
                case "adj":        // calculate reference matrix by add unit and inversion
                case "ref":        // set reference matrix 
                case "lne":        // natural logarithm
                case "log":        // decimal logaritm
                case "equal0":     // set matrix row to 0.0000001
                case "unit":       // set Unit  matrix or vector to 1
                case "eigen":      // Eigen value of matrix or vector
                case "evect":      // Eigen vector matrix
                case "singv":      // singole values vector
                case "uvect":      // U Singular value vector
                case "vvect":      // V Singular value vector
                case "psinv":      // pseudoinversa MP - Vedi operatore
                case "sin":        // Seno
                case "cos":        // Coseno
                case "tan":        // Tangente
                case "ctg":        // Cotangente
                case "sec":        // Secante
                case "asin":       // Arco senoidale
                case "acos":       // Arco coseno
                case "atan":       // Arco tangente
                case "actg":       // Arco cotangente
                case "asec":       // Arco secante
                case "sinh":       // Seno Iperbolico
                case "cosh":       // Coseno Iperbolico
                case "tanh":       // Tangente Iperbolica
                case "ctgh":       // Cotangente Iperbolica
                case "sech":       // Secante Iperbolica
                case "asinh":      // Arco senoidale Iperbolico
                case "acosh":      // Arco coseno Iperbolico
                case "atanh":      // Arco tangente Iperbolico
                case "actgh":      // Arco cotangente Iperbolico
                case "asech":      // Arco secante Iperbolico
                    if (MA == null)
                    {
                        return false;
                    }
                    // get parameters
                    if (dimt == null)
                    {
                        dimt = new int[2] { 1, 2 };
                    }
                    // get rank
                    vrank = MA.Rank;
                    long vlength = MA.Length;
                    // verify index
                    if (!MdimIndex(vrank, ref dimt))
                    {
                        return false;
                    }
                    // get translated dimensions
                    int[] ind_trasl = MdimT(vrank, dimt);
                    // process operation
                    try
                    {
                        // not array
                        if (vrank == 0)
                        {
                            return false;
                        }
                        // is a vector
                        if (vrank == 1)
                        {
                            // A rank-1 input is reshaped to n×1 so the rank-2 path can take it,
                            // with the translated dimensions of a rank-2 array.
                            MA = MdimAdd(MA, true);
                            vrank = 2;
                            ind_trasl = MdimT(vrank, new int[2] { 1, 2 });
                        }
                        // get orders
                        ndim = MOrders(MA);
                        // cn starts as a copy of the input lengths and becomes the output shape
                        // once the first slice result is known.
                        cn = MOrders(MA);
                        // rank 2 
                        int nr = ndim[0];
                        int nc = ndim[1];
                        // An input with zero rows returns false before any operation runs.
                        if (nr == 0)
                        {
                            return false;
                        }
                        // init vars
                        maptrs = new int[1];
                        nd = new int[ind_trasl[1]];
                        sumrank = 1;
                        // set dim
                        maptrs[0] = 1;
                        // For ranks above 2, maptrs becomes a two-element index into each slice
                        // result, and nd becomes a full-rank index used both for MTo2 reads and
                        // for MD writes.
                        if (vrank > 2)
                        {
                            // estension
                            nd = new int[vrank];
                            maptrs = new int[2];
                            for (k = 0; k <= 1; k++)
                            {
                                sumrank = sumrank * ndim[k];
                                maptrs[k] = ndim[k];
                            }
                            // because 2 dimensioni
                        }
                        // create support array
                        MM = Array.CreateInstance(typeof(double), maptrs);
                        // MD is cleared so the slice loops can recognise their first result by MD
                        // == null. A failure after the first slice leaves MD partly filled.
                        MD = null;
                        // scomponi operazioni da 3 a 5 elementi
                        if (vrank == 2)
                        {
                            // operate
                            MD = MOperation(MA, operation);
                            if (MD == null)
                            {
                                return false;
                            }
                        }
                        // three dimensions
                        else if (vrank == 3)
                        {
                            // nd holds the current outer index. MTo2 copies it instead of changing
                            // it, so the slice positions of nd can be reused below to address MD.
                            nd[ind_trasl[2] - 1] = 0;
                            while (nd[ind_trasl[2] - 1] <= ndim[ind_trasl[2] - 1] - 1)
                            {
                                MM = MTo2(MA, nd, dimt);
                                if (MM == null)
                                {
                                    return false;
                                }
                                // operate
                                MR = MOperation(MM, operation);
                                if (MR == null)
                                {
                                    return false;
                                }
                                // alloca nuova matrice se è la prima volta
                                if (MD == null)
                                {
                                    dimto = MOrders(MR);
                                    cn[ind_trasl[0] - 1] = dimto[0];
                                    cn[ind_trasl[1] - 1] = dimto[1];
                                    cn[ind_trasl[2] - 1] = ndim[ind_trasl[2] - 1];
                                    MD = Array.CreateInstance(typeof(double), cn);
                                }
                                // ricopia le colonne e le righe
                                nd[ind_trasl[1] - 1] = 0;
                                maptrs[1] = 0;
                                while (nd[ind_trasl[1] - 1] <= cn[ind_trasl[1] - 1] - 1)
                                {
                                    nd[ind_trasl[0] - 1] = 0;
                                    maptrs[0] = 0;
                                    while (nd[ind_trasl[0] - 1] <= cn[ind_trasl[0] - 1] - 1)
                                    {
                                        val = Convert.ToDouble(MR.GetValue(maptrs));
                                        MD.SetValue(val, nd);
                                        nd[ind_trasl[0] - 1]++;
                                        maptrs[0]++;
                                    }
                                    nd[ind_trasl[1] - 1]++;
                                    maptrs[1]++;
                                }
                                nd[ind_trasl[2] - 1]++;
                            }
                        }
                        // four dimensions
                        else if (vrank == 4)
                        {
                            // Two loop dimensions: ind_trasl[3] is outermost and ind_trasl[2] sits
                            // inside it. Each slice is handled as in the rank-3 case.
                            nd[ind_trasl[3] - 1] = 0;
                            while (nd[ind_trasl[3] - 1] <= ndim[ind_trasl[3] - 1] - 1)
                            {
                                nd[ind_trasl[2] - 1] = 0;
                                while (nd[ind_trasl[2] - 1] <= ndim[ind_trasl[2] - 1] - 1)
                                {
                                    MM = MTo2(MA, nd, dimt);
                                    if (MM == null)
                                    {
                                        return false;
                                    }
                                    // operate
                                    MR = MOperation(MM, operation);
                                    if (MR == null)
                                    {
                                        return false;
                                    }
                                    // alloca nuova matrice se è la prima volta
                                    if (MD == null)
                                    {
                                        dimto = MOrders(MR);
                                        cn[ind_trasl[0] - 1] = dimto[0];
                                        cn[ind_trasl[1] - 1] = dimto[1];
                                        cn[ind_trasl[2] - 1] = ndim[ind_trasl[2] - 1];
                                        cn[ind_trasl[3] - 1] = ndim[ind_trasl[3] - 1];
                                        MD = Array.CreateInstance(typeof(double), cn);
                                    }
                                    // ricopia le colonne e le righe
                                    nd[ind_trasl[1] - 1] = 0;
                                    maptrs[1] = 0;
                                    while (nd[ind_trasl[1] - 1] <= cn[ind_trasl[1] - 1] - 1)
                                    {
                                        nd[ind_trasl[0] - 1] = 0;
                                        maptrs[0] = 0;
                                        while (nd[ind_trasl[0] - 1] <= cn[ind_trasl[0] - 1] - 1)
                                        {
                                            val = Convert.ToDouble(MR.GetValue(maptrs));
                                            MD.SetValue(val, nd);
                                            nd[ind_trasl[0] - 1]++;
                                            maptrs[0]++;
                                        }
                                        nd[ind_trasl[1] - 1]++;
                                        maptrs[1]++;
                                    }
                                    nd[ind_trasl[2] - 1]++;
                                }
                                nd[ind_trasl[3] - 1]++;
                            }
                        }
                        // five dimensions
                        else if (vrank == 5)
                        {
                            // Three loop dimensions, nested from ind_trasl[4] outermost down to
                            // ind_trasl[2], with the same per-slice steps.
                            nd[ind_trasl[4] - 1] = 0;
                            while (nd[ind_trasl[4] - 1] <= ndim[ind_trasl[4] - 1] - 1)
                            {
                                nd[ind_trasl[3] - 1] = 0;
                                while (nd[ind_trasl[3] - 1] <= ndim[ind_trasl[3] - 1] - 1)
                                {
                                    nd[ind_trasl[2] - 1] = 0;
                                    while (nd[ind_trasl[2] - 1] <= ndim[ind_trasl[2] - 1] - 1)
                                    {
                                        MM = MTo2(MA, nd, dimt);
                                        if (MM == null)
                                        {
                                            return false;
                                        }
                                        // operate
                                        MR = MOperation(MM, operation);
                                        if (MR == null)
                                        {
                                            return false;
                                        }
                                        // alloca nuova matrice se è la prima volta
                                        if (MD == null)
                                        {
                                            dimto = MOrders(MR);
                                            cn[ind_trasl[0] - 1] = dimto[0];
                                            cn[ind_trasl[1] - 1] = dimto[1];
                                            cn[ind_trasl[2] - 1] = ndim[ind_trasl[2] - 1];
                                            cn[ind_trasl[3] - 1] = ndim[ind_trasl[3] - 1];
                                            cn[ind_trasl[4] - 1] = ndim[ind_trasl[4] - 1];
                                            MD = Array.CreateInstance(typeof(double), cn);
                                        }
                                        // ricopia le colonne e le righe
                                        nd[ind_trasl[1] - 1] = 0;
                                        maptrs[1] = 0;
                                        while (nd[ind_trasl[1] - 1] <= cn[ind_trasl[1] - 1] - 1)
                                        {
                                            nd[ind_trasl[0] - 1] = 0;
                                            maptrs[0] = 0;
                                            while (nd[ind_trasl[0] - 1] <= cn[ind_trasl[0] - 1] - 1)
                                            {
                                                val = Convert.ToDouble(MR.GetValue(maptrs));
                                                MD.SetValue(val, nd);
                                                nd[ind_trasl[0] - 1]++;
                                                maptrs[0]++;
                                            }
                                            nd[ind_trasl[1] - 1]++;
                                            maptrs[1]++;
                                        }
                                        nd[ind_trasl[2] - 1]++;
                                    }
                                    nd[ind_trasl[3] - 1]++;
                                }
                                nd[ind_trasl[4] - 1]++;
                            }
                        }
                        return true;
                    }
                    catch (Exception e)
                    {
                        errmsg = e.Message;
                        return false;
                    }
                // Any other name sets errmsg and returns false without touching MD.
                default:
                    errmsg = "Operazione non supportata";
                    return false;
            }
        }

        // return two rank matrix from N rank matrix
        public static Array MTo2(Array MA, int[] ka, int[] dimt = null)
        {
            // Extracts one 2-D slice from an array of rank 3 or more. Dimensions dimt[0] and
            // dimt[1] (1-based, default {1,2}) become rows and columns, and every other index is
            // fixed at its value in ka; the entries of ka at the slice dimensions are ignored.
            // Example: for MA of 2×3×4, ka {0,0,2} gives the 2×3 slice MA[*,*,2], and dimt {2,1}
            // gives the same slice transposed as 3×2.
            int k;
            int vrank;
            int[] nd;
            int[] vdim;
            int[] nda;
            int[] nda_val;
            if (MA == null) { return null; }
            if (ka == null) { return null; }
            if (dimt == null)
            {
                dimt = new int[2] { 1, 2 };
            }
            vrank = MA.Rank;
            if (vrank < 3)
            {
                errloc = "DimErrs";
                errmsg = "Input Object not an array > 2 dimensions";
                return null;
            }
            if (ka.Length != vrank)
            {
                errmsg = "Vettore indici di lunghezza errata";
                return null;
            }
            if (!MdimIndex(vrank, ref dimt))
            {
                return null;
            }

            // get orders
            nd = new int[vrank];
            vdim = new int[vrank];
            nda = new int[2];
            nda_val = new int[2];
            // get dims
            try
            {
                nd = MOrders(MA);
                // ka is copied into vdim so the caller's index array stays unchanged;
                // MMultiOperation relies on this when it reuses nd.
                for (k = 0; k < vrank; k++)
                {
                    vdim[k] = ka[k];
                }
                // set dimension
                nda[0] = nd[dimt[0] - 1];
                nda[1] = nd[dimt[1] - 1];
                Array MC = Array.CreateInstance(typeof(double), nda);
                // copy
                vdim[dimt[1] - 1] = 0;
                nda_val[1] = 0;
                while (vdim[dimt[1] - 1] <= nd[dimt[1] - 1] - 1)
                {
                    vdim[dimt[0] - 1] = 0;
                    nda_val[0] = 0;
                    while (vdim[dimt[0] - 1] <= nd[dimt[0] - 1] - 1)
                    {
                        MC.SetValue(MA.GetValue(vdim), nda_val);
                        vdim[dimt[0] - 1]++;
                        nda_val[0]++;
                    }
                    vdim[dimt[1] - 1]++;
                    nda_val[1]++;
                }
                return MC;
            }
            catch (Exception e)
            {
                errmsg = "ERROR MTo2 " + e.Message;
                return null;
            }
        }

        // matrix simple operations
        public static Array MOperation(Array MA, string operation)
        {
            // Runs a named operation on a square 2-D array and returns a new array. A non-square
            // input sets NotSqrM and returns null. inv is handed to MinvRef, and a 1×1 array has
            // its single element passed through operationMath.
            double val;
            double vret = 0;
            int[] ndim = MOrders(MA);
            Array MB = MCreate(MA.Rank, ndim);
            Array MV;

            // check if is squared
            MV = MCreate(MA.Rank, ndim);
            if (ndim[0] != ndim[1])
            {
                errloc = "NotSqrM";
                return null;
            }

            // matrice inversa
            if (operation == "inv")
            {
                // inv goes through the augmented reduction even for a 1×1 input: [[4]] is widened
                // to [[4,1]], scaled to [[1,0.25]], and gives [[0.25]].
                if (MinvRef(ref MA, ref MB))
                {
                    return MB;
                }
                else
                {
                    return null;
                }
            }

            // single value operations
            if (MUnivalue(MA))
            {
                // A 1×1 matrix is treated as a scalar: sqr on [[9]] gives [[3]], while lne on
                // [[0]] returns null with errloc ValZero.
                val = Convert.ToDouble(MA.GetValue(0, 0));
                if (operationMath(operation, val, ref vret))
                {
                    MB.SetValue(vret, 0, 0);
                    return MB;
                }
                else
                {
                    return null;
                }
            }
            return MB;
        }

        // create matrix reference by multiply unit matrix and invert
        public static bool MinvRef(ref Array MA, ref Array MB)
        {
            // Gauss-Jordan inverse. A is widened to [A | I], MREF reduces it to reduced row
            // echelon form, and MMinusUnit returns the right half if the left half has become the
            // identity. For [[1,2],[3,4]] the reduced form is [[1,0,-2,1],[0,1,1.5,-0.5]], so MB
            // is [[-2,1],[1.5,-0.5]]. A singular A such as [[1,2],[2,4]] leaves [[1,2],[0,0]] on
            // the left and gives false.
            int[] nunit;

            // return null array
            MB = null;

            try
            {
                // order matrix
                nunit = MOrders(MA);

                // for inverting matrix, turn and add unit matrix
                Array Mu = MPlusUnit(MA);
                // reference
                Array MR = MPlusUnit(MA);
                // get inverse
                if (!MREF(Mu, ref MR, 2)) { return false; }

                // substract row and try invert parallel
                MB = MMinusUnit(MR);
                // MREF has replaced MR with its own reduced copy; MMinusUnit gives null when the
                // left half is not the identity.
                if (MB == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        // add unit matrix to valorize inverse matrix
        public static Array MPlusUnit(Array MA)
        {
            // Builds the n×2n array [A | I] from a square 2-D A, placing the 1 of row k at column
            // k + n. [[1,2],[3,4]] gives [[1,2,1,0],[3,4,0,1]]. An input that is not 2-D sets
            // DimErrs, and a non-square input sets NotSqrM.
            int vrank = 0;
            int k = 0;
            int i = 0;
            double val;
            try
            {
                vrank = MA.Rank;
                if (vrank != 2)
                {
                    errloc = "DimErrs";
                    return null;
                }
                int[] nd = MOrders(MA);
                int[] ndout = new int[2];
                if (nd[1] != nd[0])
                {
                    errloc = "NotSqrM";
                    return null;
                }
                ndout[0] = nd[0];
                ndout[1] = nd[1] * 2;

                Array MB = MCreate(vrank, ndout);
                for (k = 0; k < ndout[0]; k++)
                {
                    for (i = 0; i < ndout[1]; i++)
                    {
                        if (i > nd[1] - 1)
                        {
                            if (i == k + ndout[0])
                            {
                                MB.SetValue(1, k, i);
                            }
                            else
                            {
                                MB.SetValue(0, k, i);
                            }
                        }
                        else
                        {
                            val = Convert.ToDouble(MA.GetValue(k, i));
                            MB.SetValue(val, k, i);
                        }
                    }
                }
                return MB;
            }
            catch (Exception e)
            {
                errmsg = "ERROR MPlusUnit " + e.Message;
                return null;
            }
        }

        // extract matrix splitted the last matrix half
        public static Array MMinusUnit(Array MA)
        {
            // Takes the n×2n output of the reduction. The left n×n half must be the identity:
            // entries within 1e-12 of 0 or 1 count as exact, and those cleaned values are written
            // back into MA. The right half is then copied into a new n×n array.
            int vrank = 0;
            int k = 0;
            int i = 0;
            double val;
            try
            {
                vrank = MA.Rank;
                if (vrank != 2)
                {
                    errloc = "DimErrs";
                    return null;
                }
                // init
                int[] nd = MOrders(MA);
                int[] ndout = new int[2];
                if (nd[1] != nd[0] * 2)
                {
                    errloc = "DimErrs";
                    return null;
                }
                ndout[0] = nd[0];
                ndout[1] = nd[0];
                // create matrix
                Array MB = MCreate(vrank, ndout);
                // get corrent result
                int imax = nd[0];
                int jmax = nd[1];
                for (k = 0; k < imax; k++)
                {
                    for (i = 0; i < imax; i++)
                    {
                        val = Convert.ToDouble(MA.GetValue(k, i));
                        if (Math.Abs(val) < epsyln)
                        {
                            val = 0;
                            MA.SetValue(0, k, i);
                        }
                        else if (Math.Abs(1 - val) < epsyln)
                        {
                            val = 1;
                            MA.SetValue(1, k, i);
                        }

                        // Any diagonal entry other than 1, or off-diagonal entry other than 0,
                        // means the reduction did not reach the identity, as happens with a
                        // singular input, and null is returned.
                        if (k == i && val != 1)
                        {
                            return null;
                        }
                        if (k != i && val != 0)
                        {
                            return null;
                        }
                    }
                }
                // inverted matrix
                for (k = 0; k < imax; k++)
                {
                    for (i = nd[0]; i < jmax; i++)
                    {
                        val = Convert.ToDouble(MA.GetValue(k, i));
                        MB.SetValue(val, k, i - nd[0]);
                    }
                }

                return MB;
            }
            catch (Exception e)
            {
                errmsg = "ERROR MMinusUnit " + e.Message;
                return null;
            }
        }

        // extract reference matrix
        public static bool MREF(Array MA, ref Array MB, int nrDim)
        {

            // Reduces MA to reduced row echelon form in MB, a fresh copy. MREFERENCE holds the
            // rows not yet used as pivots. Each round finds the block's leftmost column with a
            // non-zero value and moves the first such row to the top, scaling it so its lead is 1.
            // The block is written back into MB from row kt, that column is cleared in every other
            // MB row, and the MB rows below kt become the next block.
            int i, k, kt, ct, nrc = 0;
            int nextrow, nleftrows;
            double reciproco, valore, leadentry = 0;
            nrDim = 0;
            Array MREFERENCE = null;
            bool allZero;

            try
            {
                int[] nd = MOrders(MA);
                int nr = nd[0];
                int nc = nd[1];
                int rank = MA.Rank;

                // init dims
                MB = MCopy(MA);
                MCreate(rank, nd);
                MREFERENCE = MCreate(rank, nd);
                MREFERENCE = MCopy(MA);
                int[] mord = MOrders(MREFERENCE);
                // determine reference
                for (kt = 1; kt <= nr; kt++)
                {
                    // The reduction stops once every remaining entry is within 1e-11 of zero; the
                    // rows already placed in MB stay as they are.
                    if (MEqual0(ref MREFERENCE))
                    {
                        break;
                    }
                    // search row at left 0
                    int nrit = mord[0];
                    int nlit = mord[1];
                    // Finds the leftmost column ct that has a non-zero value in the working block,
                    // snapping values below 1e-12 to 0 during the scan. When a column has none, i
                    // runs past the end and is pulled back to the last row before the check that
                    // ends the column loop.
                    for (ct = 0; ct < nlit; ct++)
                    {
                        for (i = 0; i < nrit; i++)
                        {
                            valore = Convert.ToDouble(MREFERENCE.GetValue(i, ct));
                            if (valore != 0 && Math.Abs(valore) < epsyln) // rounding 1.000E-12
                            {
                                valore = 0;
                                MREFERENCE.SetValue(0, i, ct);
                            }
                            if (valore != 0)
                            {
                                break;
                            }
                        }
                        // if exceed end of rows assing last row
                        if (i == nrit)
                        {
                            i = i - 1;
                        }
                        valore = Convert.ToDouble(MREFERENCE.GetValue(i, ct));
                        if (valore != 0 && Math.Abs(valore) < epsyln) // rounding 1.000E-12
                        {
                            valore = 0;
                            MREFERENCE.SetValue(0, i, ct);
                        }
                        if (valore != 0)
                        {
                            break;
                        }
                    }
                    // search value
                    for (i = 0; i < nrit; i++)
                    {
                        // The first row with a non-zero value in column ct becomes the pivot row.
                        valore = Convert.ToDouble(MREFERENCE.GetValue(i, ct));
                        if (valore != 0)
                        {
                            break;
                        }
                    }
                    // change row whit current if found 0 in first position
                    if (i > 0)
                    {
                        // The pivot row is swapped to the top of the working block, so it is the
                        // row written at MB row kt.
                        if (!MChangeRow(ref MREFERENCE, 0, i))
                        {
                            return false;
                        }
                    }

                    // multiply row lead entry
                    if (!MleadEntryRow(MREFERENCE, 0, ref leadentry, ref nrc))
                    {
                        return false;
                    }

                    // set first column become leadentry
                    if (leadentry != 1)
                    {
                        // The lead entry is the first non-zero value in the top row, which lies in
                        // column ct because every earlier column is zero; dividing by it makes the
                        // pivot 1. A top row of [0,-2,-3,1] is scaled by -0.5 to [0,1,1.5,-0.5].
                        reciproco = 1 / leadentry;
                        if (!MScalarRow(ref MREFERENCE, 0, reciproco))
                        {
                            return false;
                        }
                    }

                    // assign new row to mb
                    if (!MAssign(ref MREFERENCE, ref MB, kt, 1, nr, nc, true))
                    {
                        return false;
                    }

                    // and subtract row to MB
                    for (k = 1; k <= nr; k++)
                    {
                        if (k != kt)
                        {
                            // The block was written into MB starting at row kt (1-based) and
                            // column 1, so MB row kt-1 (0-based) is now the pivot row. Every other
                            // row subtracts valore times that row, where valore is its own entry
                            // in column ct, leaving column ct as a unit column. With pivot
                            // [1,2,1,0] and row [3,4,0,1], valore is 3 and the row becomes
                            // [0,-2,-3,1].
                            valore = Convert.ToDouble(MB.GetValue(k - 1, ct));
                            if (valore != 0)
                            {
                                if (!MAddScalarRow(ref MB, kt - 1, k - 1, -valore))
                                {
                                    return false;
                                }
                            }
                        }
                    }

                    // exit when kt >= nr
                    if (kt == nr)
                    {
                        // After the last row has been used as a pivot, no rows remain to
                        // partition.
                        break;
                    }
                    // partition array
                    nextrow = kt + 1;
                    // The next working block is MB rows kt+1 to nr (1-based) with all nc columns,
                    // so its row 0 is MB row kt (0-based).
                    nleftrows = nr - kt;
                    if (!MPartition(MB, ref MREFERENCE, nextrow, nleftrows, 1, nc))
                    {
                        return false;
                    }
                    // get new order of indexes
                    mord = MOrders(MREFERENCE);
                }
                nrDim = nr;
                for (k = 0; k < nr; k++)
                {
                    allZero = true;
                    for (i = 0; i < nc; i++)
                    {
                        valore = Convert.ToDouble(MB.GetValue(k, i));
                        if (valore != 0)
                        {
                            allZero = false;
                        }
                    }
                    if (allZero)
                    {
                        nrDim--;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                errmsg = e.Message;
                return false;
            }
        }

        // add to destination row the source row multiplied for a scalar
        public static bool MAddScalarRow(ref Array MA, int ri, int pi, double sc)
        {
            // Row operation pi ← pi + sc·ri across every column of a 2-D array; results below
            // 1e-12 in magnitude are written as 0. MREF passes sc = −valore to clear one column.
            // Any exception, such as a row index out of range, returns false.
            int ncol;
            int rmax;
            double rval;
            double ival;
            double val;
            try
            {
                rmax = MA.GetUpperBound(0);
                ncol = MA.GetUpperBound(1);
                for (int i = 0; i <= ncol; i++)
                {
                    rval = Convert.ToDouble(MA.GetValue(ri, i));
                    ival = Convert.ToDouble(MA.GetValue(pi, i));
                    val = sc * rval + ival;
                    if (val != 0 && Math.Abs(val) < epsyln)
                    {
                        MA.SetValue(0, pi, i);
                    }
                    else
                    {
                        MA.SetValue(val, pi, i);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // return first row != 0 and column
        public static bool MleadEntryRow(Array MA, int nrow, ref double leadentry, ref int ncol)
        {
            // Scans row nrow from the left and returns the first non-zero value, with its column
            // in ncol. An all-zero row returns false and leaves leadentry at 0, the last value
            // read.
            int i;
            int cmax;
            try
            {
                MA.GetUpperBound(0);
                cmax = MA.GetUpperBound(1);
                for (i = 0; i <= cmax; i++)
                {
                    leadentry = Convert.ToDouble(MA.GetValue(nrow, i));
                    if (leadentry != 0)
                    {
                        ncol = i;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // return first row != 0 and column
        public static bool MleadEntryCol(Array MA, int ncol, ref double leadentry, ref int riga)
        {
            // Column counterpart of MleadEntryRow: finds the first non-zero value in column ncol
            // from the top and returns its row in riga. An all-zero column returns false.
            int i;
            int rmax;
            try
            {
                rmax = MA.GetUpperBound(0);
                MA.GetUpperBound(1);
                for (i = 0; i <= rmax; i++)
                {
                    leadentry = Convert.ToDouble(MA.GetValue(i, ncol));
                    if (leadentry != 0)
                    {
                        riga = i;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // return if Matrix return equal zero
        public static bool MEqual0(ref Array MA)
        {
            // True when every element of a 2-D array is within 1e-11 of zero. This uses the local
            // threshold, not the class constant with the same name. Each entry checked before the
            // first larger one is set to exactly 0, so even a false result may have changed
            // leading entries.
            int ny;
            int nx;
            double epz = 0.00000000001;
            try
            {
                // verify if matrix
                if (MA.Rank != 2)
                {
                    errloc = "DimErrs";
                    return false;
                }
                // get orders
                ny = MA.GetUpperBound(0);
                nx = MA.GetUpperBound(1);
                for (int i = 0; i <= ny; i++)
                {
                    for (int k = 0; k <= nx; k++)
                    {
                        if (Math.Abs(Convert.ToDouble(MA.GetValue(i, k))) > epz) { return false; }
                        MA.SetValue(0, i, k);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // swap row index ri with pi
        public static bool MChangeRow(ref Array MA, int ri, int pi)
        {
            // Swaps rows ri and pi of a 2-D array element by element. Input that is not 2-D, or an
            // index out of range, returns false.
            int ncol;
            int i;
            double val;
            double ival;
            try
            {
                if (MA.Rank != 2)
                {
                    return false;
                }

                MA.GetUpperBound(0);
                ncol = MA.GetUpperBound(1);
                for (i = 0; i <= ncol; i++)
                {
                    ival = Convert.ToDouble(MA.GetValue(pi, i));
                    val = Convert.ToDouble(MA.GetValue(ri, i));
                    MA.SetValue(val, pi, i);
                    MA.SetValue(ival, ri, i);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // multiply row ri for a scalar sc
        public static bool MScalarRow(ref Array MA, int ri, double sc)
        {
            // Multiplies row ri by sc across the column count from MOrders, writing products below
            // 1e-12 in magnitude as 0.
            int i;
            int ncol;
            double val;
            try
            {
                ncol = MOrders(MA)[1];
                for (i = 0; i < ncol; i++)
                {
                    val = Convert.ToDouble(MA.GetValue(ri, i)) * sc;
                    if (val != 0 && Math.Abs(val) < epsyln)
                    {
                        MA.SetValue(0, ri, i);
                    }
                    else
                    {
                        MA.SetValue(val, ri, i);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                errmsg = "errmsg MScalarRow";
                return false;
            }
        }

        // assign new matrix
        public static bool MAssign(ref Array MA, ref Array MB, int nrow, int ncol, int drow, int dcol, bool preserv)
        {
            // Copies all of MA into MB with its top-left corner at 1-based row nrow and column
            // ncol. With preserv false, MB is first replaced by a zero-filled drow×dcol array;
            // with true, MB is kept and only the covered cells change. MB must be at least as
            // large as MA and the start must lie inside it. A block that runs past MB's edge
            // throws during the copy and returns false.
            int k;
            int i;
            int rmax;
            int cmax;
            int rdmax;
            int cdmax;
            int pr;
            int pc;
            double val;
            int[] dims = new int[2];
            try
            {
                if (!preserv)
                {
                    dims[0] = drow;
                    dims[1] = dcol;
                    MB = MCreate(2, dims);
                }
                rmax = MA.GetUpperBound(0) + 1;
                cmax = MA.GetUpperBound(1) + 1;
                rdmax = MB.GetUpperBound(0) + 1;
                cdmax = MB.GetUpperBound(1) + 1;
                if (rdmax < rmax || cdmax < cmax)
                {
                    return false;
                }
                if (nrow > rdmax || ncol > cdmax)
                {
                    return false;
                }
                if (nrow < 0 || drow < 0 || ncol < 0 || dcol < 0)
                {
                    return false;
                }
                for (pr = 0; pr < rmax; pr++)
                {
                    for (pc = 0; pc < cmax; pc++)
                    {
                        // The 1-based offsets are applied here: source (pr,pc) goes to (pr+nrow−1,
                        // pc+ncol−1). In MREF, a 1×4 block placed at nrow 2 fills row index 1 of a
                        // 2×4 MB.
                        k = pr + nrow - 1;
                        i = pc + ncol - 1;
                        val = Convert.ToDouble(MA.GetValue(pr, pc));
                        MB.SetValue(val, k, i);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // extract a portion of array
        public static bool MPartition(Array MA, ref Array MB, int inir, int nrow, int inic, int ncol)
        {
            // Copies a block of nrow rows and ncol columns, starting at 1-based row inir and
            // column inic, into a new MB. The start and the size are each checked against the
            // source size, but their sum is not. A block that reaches past the edge therefore
            // throws during the copy and returns false with an ERROR MPartition message. On a 3×4
            // array, inir 2, nrow 2, inic 1 and ncol 4 give rows 2 and 3 as a 2×4 array.
            int k;
            int i;
            double val;
            int vrank = 0;
            try
            {
                // get rank
                vrank = MA.Rank;
                if (vrank != 2)
                {
                    errloc = "DimErrs";
                    errmsg = "Input Object not 2 dimension array";
                    return false;
                }
                // dims
                if (nrow < 1 || inir < 1)
                {
                    errmsg = "Number of first partition elements < 1 ; must be > 0";
                    return false;
                }
                if (ncol < 1 || inic < 1)
                {
                    errmsg = "Number of second partition elements < 1 ; must be > 0";
                    return false;
                }
                int[] order = MOrders(MA);
                int[] nd = new int[2];
                if (inir > order[0])
                {
                    errmsg = "Number of initial first partition elements (" + inir.ToString() + ") > input elements (" + order[0].ToString() + ")";
                    return false;
                }
                if (nrow > order[0])
                {
                    errmsg = "Number of first partition elements (" + nrow.ToString() + ") > input elements (" + order[0].ToString() + ")";
                    return false;
                }
                if (inic > order[1])
                {
                    errmsg = "Number of initial second partition elements (" + inic.ToString() + ") > input elements (" + order[1].ToString() + ")";
                    return false;
                }
                if (ncol > order[1])
                {
                    errmsg = "Number of second partition elements (" + ncol.ToString() + ") > input elements (" + order[1].ToString() + ")";
                    return false;
                }
                nd[0] = nrow;
                nd[1] = ncol;
                MB = MCreate(vrank, nd);
                // copy portion array
                int rmax = inir - 1 + nrow;
                for (k = inir - 1; k < rmax; k++)
                {
                    int cmax = inic - 1 + ncol;
                    for (i = inic - 1; i < cmax; i++)
                    {
                        val = Convert.ToDouble(MA.GetValue(k, i));
                        MB.SetValue(val, k - inir + 1, i - inic + 1);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                errmsg = "ERROR MPartition " + e.Message;
                return false;
            }
        }
    }
}
