/*
 * Holds the datum and projection tables used to set up the shared static Geo3D state.
 * Load_DatumGPS gives callers three parallel arrays of datum names, descriptions and codes to
 * choose from. DatumGPS then writes the chosen datum's ellipsoid axes, the Conv fields and the
 * projection constants into Geo3D. It sets Geo3D.Method before calling DatumMethod, which turns
 * that code into the Metdes, Metutm and Requtm fields.
 */
namespace MelraRen
{
  partial class GeoDatum
  {
    public const string unitMeter = "m";
    public const string unitFeets = "f";

    /// <summary>
    /// Maps a numeric projection method code to a description in Geo3D.Metdes, and updates the UTM
    /// fields where needed. For example, 9808 gives "Trasverse Mercator - South oriented", with
    /// Metutm "STM" and Requtm true.
    /// </summary>
    public static void DatumMethod(int method)
    {

      // Resetting both fields first keeps the flags of the previous method from carrying over.
      // Only 9807 and 9808 set Requtm back to true, and only 9824 and 9808 change Metutm.
      Geo3D.Requtm = false;
      Geo3D.Metutm = "UTM";


      switch (method)
      {
      
        case 9801:
          Geo3D.Metdes = "Lambert Conic Conformal - 1SP";
          break;
        case 9802:
          Geo3D.Metdes = "Lambert Conic Conformal - 2SP";
          break;
        case 9803:
          Geo3D.Metdes = "Lambert Conic Conformal - 2SP Belgium";
          break;
        case 9826:
          Geo3D.Metdes = "Lambert Conic Conformal - 1SP West Orientated";
          break;
        case 9817:
          Geo3D.Metdes = "Lambert Conic Near-Conformal";
          break;
        case 9819:
          Geo3D.Metdes = "Krovak Oblique Conic Conformal";
          break;



        case 9804:
          Geo3D.Metdes = "Mercator 1SP";
          break;
        case 9805:
          Geo3D.Metdes = "Mercator 2SP";
          break;



        case 9806:
          Geo3D.Metdes = "Cassini-Soldner";
          break;
        case 9807:
          Geo3D.Metdes = "Trasverse Mercator";
          Geo3D.Requtm = true;
          break;
        case 9824:
          Geo3D.Metdes = "Trasverse Mercator - Gauss Kruger";
          Geo3D.Metutm = "ZON";
          break;
        case 9808:
          Geo3D.Metdes = "Trasverse Mercator - South oriented";
          Geo3D.Metutm = "STM";
          Geo3D.Requtm = true;
          break;



        case 9812:
          Geo3D.Metdes = "Hotine Oblique Mercator";
          break;
        case 9815:
          Geo3D.Metdes = "Oblique Mercator";
          break;
        case 9809:
          Geo3D.Metdes = "Oblique & Equatorial Stereographic";
          break;
        // Two codes share one description here, and the same holds for 9823 and 9825 below.
        case 9810:
        case 9829:
          Geo3D.Metdes = "Polar Stereographic";
          break;
        case 9811:
          Geo3D.Metdes = "New Zealand Map Grid";
          break;
        case 9818:
          Geo3D.Metdes = "American Polyconic";
          break;


        case 9820:
          Geo3D.Metdes = "Lambert Azimuthal Equal Area";
          break;
        case 9822:
          Geo3D.Metdes = "Albers Equal Area";
          break;


        case 9823:
        case 9825:
          Geo3D.Metdes = "Equidistant Cylindrical (Plate Carrée)";
          break;


        case 9827:
          Geo3D.Metdes = "Bonne";
          break;

        case 9816:
          Geo3D.Metdes = "Tunisia Mining Grid";
          break;

        // An unknown code leaves Metdes empty, with Requtm false and Metutm "UTM" from the reset
        // above.
        default:
          Geo3D.Metdes = string.Empty;
          break;
      }
    }


    /// <summary>
    /// Replaces all three caller arrays with new ones, so earlier arrays held elsewhere are not
    /// changed. The arrays are positional: index i in each refers to the same datum.
    /// </summary>
    public static void Load_DatumGPS(ref string[] datumlist, ref string[] datumdesc, ref string[] datumCode)
    {
      datumlist = new string[] { "WGS72", "WGS84", "ED50", "ITALY", "FRANCE", "GERMANY", "DENMARK", "KKJ", "CANADA", "U.S.A.", "SAD69", "TM75", "ISN93", "ST74", "POLAND", "AMERS", "MAD70", "CH1903", "OSGB36", "BELGE72", "MGI-AL", "AGD66", "AGD84", "GGRS87", "BJ54", "BOGOTA", "BRAZIL", "CAPE", "HARTK94", "CARTHAGE", "EGYPT", "ELD79", "HD72", "ID74", "ISRAEL", "NEWZEL", "PSAD56", "JAD69", "LACANOA", "LUX30", "LUZON", "S-JTSK", "OCOTEPEQUE", "PANAMA", "CUBA", "ZANDERIJ", "PERU", "ARGENTINA", "NGO48", "DATUM73", "RT90", "HK80", "TIMB48", "GR96", "PK-42", "MAKASSAR", "KALIAMPUR", "PZ-90", "PZ-90.02"};


      // Each code sits at the same index as its name; for example, ED50 at index 2 has code "01",
      // and BOGOTA at index 25 has "17".
      datumCode = new string[] { "00", "00", "01", "02", "07", "08", "09", "05", "16", "03", "04", "00", "00", "00", "11", "00", "00", "00", "00", "00", "00", "00", "00", "00", "00", "17", "20", "00", "00", "00", "00", "00", "00", "00", "00", "13", "00", "00", "00", "00", "00", "00", "14", "21", "15", "00", "18", "19", "00", "00", "00", "00", "00", "00", "06", "10", "12", "00", "00" };




      // Descriptions follow the same order; index 2 here is "Europe 1950".
      datumdesc = new string[] { "World Standard 1972", "World Standard 1984", "Europe 1950", "Italia", "France", "Deutchland", "Danmark", "Finland KKJ", "Canada", "United States of America", "South America 1969", "TM75 / Irish Grid", "Iceland Net 1993", "Sweden SWEREF99", "Pulkovo / Poland", "Amersfoort / RD New", "Madrid 1970", "Swiss CH1903 / LV03", "Great Britain 1936", "Belge Lambert 1972", "MGI - Austria Lambert", "Australia 1966 / ACT standard grid", "Australia 1984", "Greek Geodetic Reference System 1987", "Beijing 1954", "Colombia", "Brazil", "Cape / Loxx - South Africa, Lesotho, Swaziland", "Hartebeesthoek94 / Loxx - South Africa, Lesotho, Swaziland", "Tunisia Carthage / UTM", "Egypt 1907 / Red Belt", "Libya 1979", "Hungarian Datum 1972 / EOV", "Indonesian Datum 1974", "Israel 1993 - Middle East", "New Zealand", "Provisional South American Datum 1956", "Jamaica 1969 National Grid", "Venezuela - La Canoa", "Luxembourg 1930", "Luzon 1911 - Philippines", "S-JTSK / Krovak Czechoslovakia", "Ocotepeque 1935", "Panama", "Cuba", "Zanderij / Suriname TM 54 NW", "Perù", "Argentina", "Norway 1948", "Portugal 1973", "Sweden Rikets 1990", "Hong Kong 1980", "Timbalay 1948 - R.S.O.Borneo", "Greenland 1996", "Pulkovo (Пулково) 1942", "Makassar / Indonesia", "Kalianpur 1975 / India", "Glonass (ГЛОНАСС) ПЗ-90)", "Glonass (ГЛОНАСС) ПЗ-90.02" };

    }


    /// <summary>
    /// Loads a datum's ellipsoid, shift parameters and projection constants into Geo3D. Only
    /// WGS84 is known here, projected as transverse Mercator with the UTM constants. Returns 0
    /// when loaded; an unknown name returns 1 and leaves the active datum as it was.
    /// </summary>
    public static int DatumGPS(string datum)
    {
      // Trim lets padded input such as " WGS84 " match, but the comparison is case-sensitive, so
      // "wgs84" returns 1. A null argument throws when Trim is called.
      switch (datum.Trim())
      {
        case "WGS84":
          // Semi-major and semi-minor axes of the WGS84 ellipsoid, in meters.
          Geo3D.Ragmax = 6378137.000;
          Geo3D.Ragmin = 6356752.314245;
          // Zeroing every Conv field clears any values an earlier datum left in the shared Geo3D
          // state.
          Geo3D.Conv_X = 0; Geo3D.Conv_Y = 0; Geo3D.Conv_Z = 0;
          Geo3D.ConvEx = 0; Geo3D.ConvEy = 0; Geo3D.ConvEz = 0; Geo3D.ConvMu = 0;
          Geo3D.ConvLn = 0; Geo3D.CnvLn0 = 0; Geo3D.CnvLt0 = 0;
          // These are the UTM constants: a scale factor of 0.9996, a false easting of 500000 m,
          // and no false northing.
          Geo3D.ScaleF = 0.9996;
          Geo3D.FalseE = 500000;
          Geo3D.FalseN = 0;
          // Method must be set before the call, which reads it. Code 9807 yields "Trasverse
          // Mercator" with Requtm true.
          Geo3D.Method = 9807;
          DatumMethod(Geo3D.Method);
          // Stores the argument untrimmed, so any padding in the caller's string is kept in
          // DatumP.
          Geo3D.DatumP = datum;
          return 0;
        default:
          // Returns without writing to Geo3D, so the previously loaded datum stays active.
          return 1;
      }
    }
  }
}
