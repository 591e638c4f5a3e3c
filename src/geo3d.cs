/*
 * Converts positions between geographic latitude, longitude and height, Earth-centred Cartesian
 * coordinates and a set of map-projection grids, and computes spherical distances, bearings and
 * points along a route. Every conversion reads one shared set of static parameters: ellipsoid
 * axes, datum shift, projection origin, false offsets, scale and the Method code. The conversion
 * methods call GeoDatum.DatumGPS with a datum name before reading them, so the datum active at
 * call time decides the ellipsoid and projection used. GeoToUTM and GeoFromUTM dispatch on Method
 * to a forward and inverse formula pair per projection, and ZonaUTM supplies the zone and central
 * meridian they need. Because some methods write back CnvLn0 and Ragmed, results can depend on
 * earlier calls.
 */
using System;
using Android.Content.Res;
using Android.Locations;
using Android.Gms.Maps.Model;

namespace MelraRen
{
     public static class Geo3D
    {
        /// <summary>
        /// Projection method codes compared with the shared Method. Each forward case in GeoToUTM
        /// and each inverse case in GeoFromUTM is selected by one or more of them. ZonaUTM has no
        /// case for NewZealandMapGrid, AmericanPolyconic, AlbersEqualArea or
        /// TransverseMercatorSeries, so for those codes it leaves its ref outputs as they were
        /// passed in.
        /// </summary>
        private const int LambertConic1SP = 9801;
        private const int LambertConic2SP = 9802;
        private const int LambertConic2SPBelgium = 9803;
        private const int MercatorVariantA = 9804;
        private const int MercatorVariantB = 9805;
        private const int TransverseMercator = 9807;
        private const int TransverseMercatorSouth = 9808;
        private const int ObliqueStereographic = 9809;
        private const int NewZealandMapGrid = 9811;
        private const int HotineObliqueMercatorA = 9812;
        private const int HotineObliqueMercatorB = 9815;
        private const int AmericanPolyconic = 9818;
        private const int Krovak = 9819;
        private const int AlbersEqualArea = 9822;
        private const int TransverseMercatorZoned = 9824;
        private const int LambertConicWest = 9826;
        private const int TransverseMercatorSeries = 98240;

        /// <summary>
        /// Every conversion copies both axes into locals on entry and recomputes e² = (a² − b²)/a²
        /// from them, so the eccentricity always matches the axes active at call time.
        /// </summary>
        public static double Ragmin { get; set; } = 6356752.314245; // semi-minor axis in metres
        public static double Ragmax { get; set; } = 6378137.000; // semi-major axis in metres
        /// <summary>
        /// Datum-shift translation in Cartesian units. ConvertPointDatum adds it after the rotation
        /// when converting toward WGS84 and subtracts it before the inverse rotation when
        /// converting away.
        /// </summary>
        public static double Conv_X { get; set; } = 0;
        public static double Conv_Y { get; set; } = 0;
        public static double Conv_Z { get; set; } = 0;
        /// <summary>
        /// Datum-shift rotations about X, Y and Z in arcseconds. ConvertPointDatum divides them by
        /// 206264.80625 to get radians, so a value of 1 becomes about 4.848e-6.
        /// </summary>
        public static double ConvEx { get; set; } = 0;
        public static double ConvEy { get; set; } = 0;
        public static double ConvEz { get; set; } = 0;
        /// <summary>
        /// Datum-shift scale in parts per million, applied as Mu = 1 + ConvMu/1e6; for example, 2
        /// gives 1.000002. A value of zero skips the scaling step entirely.
        /// </summary>
        public static double ConvMu { get; set; } = 0;
        /// <summary>
        /// Longitude offset in degrees. It is added before the forward conversions in GeoToPointW,
        /// ZonaUTM and the transverse Mercator case, and subtracted after the matching inverse
        /// conversions, so a forward step followed by its inverse cancels it.
        /// </summary>
        public static double ConvLn { get; set; } = 0;
        /// <summary>
        /// Zone width in degrees for the zoned transverse Mercator and series methods. Together
        /// with CnvLn1 it turns a longitude into a zone number and a central meridian.
        /// </summary>
        public static double ConvWl { get; set; } = 0;
        /// <summary>
        /// Origin longitude in degrees. The zoned and series transverse Mercator cases treat zero
        /// as unset and fill it from the computed zone. Because the field is static, that written
        /// value stays in force for later calls until something sets it back to zero.
        /// </summary>
        public static double CnvLn0 { get; set; } = 0;
        public static double CnvLt0 { get; set; } = 0;
        /// <summary>
        /// False easting and northing. The conversions copy them into locals on each call. In the
        /// transverse Mercator cases other than the South form, a zero false northing is raised to
        /// 10,000,000 in that local copy for southern points.
        /// </summary>
        public static double FalseE { get; set; } = 0;
        public static double FalseN { get; set; } = 0;
        /// <summary>
        /// Scale factor at the origin. Mercator variant B ignores it and derives its own scale from
        /// CnvLt0.
        /// </summary>
        public static double ScaleF { get; set; } = 0;
        /// <summary>
        /// Standard parallels in degrees for the two-parallel Lambert and Albers forms. Krovak
        /// reads CnvLt1 as the parallel that sets its cone constant n = sin φ1 and its cone radius.
        /// </summary>
        public static double CnvLt1 { get; set; } = 0;
        public static double CnvLt2 { get; set; } = 0;
        /// <summary>
        /// Longitude in degrees from which the zoned formulas count zones: zone = round((λ + ConvWl
        /// − CnvLn1)/ConvWl).
        /// </summary>
        public static double CnvLn1 { get; set; } = 0;
        public static double CnvLn2 { get; set; } = 0;
        /// <summary>
        /// Azimuth in degrees used by Hotine and Krovak. CnvArs is the angle in degrees by which
        /// Hotine rotates its (v, u) pair into easting and northing. A value of exactly 90 for
        /// either selects a separate branch.
        /// </summary>
        public static double CnvAzl { get; set; } = 0;
        public static double CnvArs { get; set; } = 0;
        /// <summary>
        /// Radius in metres used by GeoDistance. When it is NaN or zero, GeoDistance fills it from
        /// its first point. GetPositionPointOnRoute overwrites it on every call.
        /// </summary>
        public static double Ragmed { get; set; }
        public static double Geoids { get; set; }
        public static double Merid0 { get; set; }
        /// <summary>
        /// Projection code matched against the constants above. A value with no matching case makes
        /// GeoToUTM and GeoFromUTM return null, and makes ZonaUTM leave its outputs unchanged.
        /// </summary>
        public static int Method { get; set; } = 0;
        public static bool Requtm { get; set; }=false;
        public static string Zonalt { get; set; }
        public static string Metdes { get; set; } = string.Empty;
        public static string Metutm { get; set; } = string.Empty;
        public static string Metunt { get; set; } = string.Empty;
        public static string DatumP { get; set; }
        public static string Mcepsg { get; set; } = string.Empty;

        public static double FeetUn { get; set; } = 0.3048006096012192;
        public static double YardUn { get; set; } = 0.91440183;
        public static double MileUn { get; set; } = 1609.344;


        /// <summary>
        /// Wraps the LatLng in a PointLocation with zero altitude so that both overloads share one
        /// formula.
        /// </summary>
        public static double RagmedGPS(LatLng geopunto)
        {
            
            PointLocation p = new PointLocation(geopunto.Latitude, geopunto.Longitude, 0);
            return RagmedGPS(p);
        }

    
        /// <summary>
        /// Divides the semi-minor axis by 1 − e²·sin²(latitude), with e² taken from the current
        /// axes. With the default axes this gives b, about 6,356,752 m, at the equator. At the
        /// poles the denominator becomes b²/a², giving a²/b, about 6,399,594 m. GeoDistance uses
        /// the result through Ragmed.
        /// </summary>
        public static double RagmedGPS(PointLocation geopunto) 
        {
            double _Ragmax = Ragmax;
            double _Ragmin = Ragmin;
            double ecc2 = (_Ragmax * _Ragmax - _Ragmin * _Ragmin) / (_Ragmax * _Ragmax);
            return _Ragmin / 
                (1 - ecc2 * Math.Pow(Math.Sin(geopunto.Latitude * 0.017453292519943295), 2));
        }
    
     
        /// <summary>
        /// Multiplies by π/180 (0.0174532925…); for example, 180 gives π.
        /// </summary>
        public static double Deg2rad( double deg)
        {
            deg *= 0.017453292519943295;
            return deg;
        }


      
        /// <summary>
        /// Divides by the same π/180 constant, so Rad2deg(Deg2rad(x)) returns x up to rounding.
        /// </summary>
        public static double Rad2deg( double rad)
        {
            rad /= 0.017453292519943295;
            return rad;
        }

    
        /// <summary>
        /// Truncates toward zero. Convert.ToInt32 rounds to the nearest integer, with ties going to
        /// even, so any rounding away from zero is then undone by one step. For example, 2.7 → 3 →
        /// 2, −2.7 → −3 → −2, and 2.5 → 2 stays 2. Values outside the int range make
        /// Convert.ToInt32 throw an OverflowException.
        /// </summary>
        public static 
            int ToIntero(double num)
        {
            int intero = 0;
            intero = Convert.ToInt32(num);
            if (intero > 0)
                {
                if (intero > num)
                    intero = intero - 1;
                }
            else if(intero < 0)
                {
                if (intero < num)
                    intero = intero + 1;
            }

            return intero;
        }

        /// <summary>
        /// Finds the next index after i whose flag is true, treating indices 0..maxind as a ring.
        /// It tries i+1 first (wrapping to 0 after maxind). If that flag is false, it scans forward
        /// to maxind, then from 0 up to i−1. If no other flag is true, it returns the wrapped i+1
        /// even though that flag is false. Example: flags [T,F,F,T], i=0, maxind=3: index 1 is
        /// false, so the scan finds 3. puntoUp must hold at least maxind+1 elements.
        /// </summary>
        public static int PuntoSeguente(int i, int maxind, bool[] puntoUp)
        {
            int iseg = 0;
            int j = 0;
            bool trovato = false;
            iseg = i + 1;
            if (iseg > maxind)
                iseg = 0;
            if (!puntoUp[iseg])
            {
                trovato = false;
                for (j = i + 1; j <= maxind; j++)
                {
                    if (puntoUp[j] && j > i)
                    {
                        iseg = j;
                        trovato = true;
                        break;
                    }
                }
                if (!trovato)
                {
                    // The wrap-around scan stops before i, so neither scan ever returns i itself.
                    for (j = 0; j < i; j++)
                    {
                        if (puntoUp[j])
                        {
                            iseg = j;
                            trovato = true;
                            break;
                        }
                    }
                }
            }
            return iseg;
        }
    
        /// <summary>
        /// Mirror of PuntoSeguente, stepping backward. It tries i−1 first (maxind when i is 0),
        /// then scans down to 0, then from maxind down to i+1. Example: flags [T,F,F,T], i=3: index
        /// 2 is false, index 1 is false, index 0 is true, so it returns 0. If no scanned flag is
        /// true, it returns the wrapped i−1.
        /// </summary>
        public static int PuntoPrecedente(int i, int maxind, bool[] puntoUp)
        {
            int iprec = 0;
            int j = 0;
            bool trovato = false;
            iprec = i - 1;
            if (iprec < 0)
                iprec = maxind;
            if (!puntoUp[iprec])
            {
                for (j = iprec - 1; j >= 0; j--)
                {
                    if (puntoUp[j])
                    {
                        iprec = j;
                        trovato = true;
                        break;
                    }
                }
                if (!trovato)
                {
                    for (j = maxind; j > i; j--)
                    {
                        if (puntoUp[j])
                        {
                            iprec = j;
                            trovato = true;
                            break;
                        }
                    }
                }
            }
            return iprec;
        }
    
     
        /// <summary>
        /// Great-circle distance by the spherical law of cosines: arccos(sinφ1 sinφ2 + cosφ1 cosφ2
        /// cosΔλ) × Ragmed. Ragmed is filled from geo1 only while it is NaN or zero, so later calls
        /// reuse that first radius regardless of their own latitude. Example: two equator points 1°
        /// apart give π/180 × 6,356,752 ≈ 110,946 m with the equatorial value from RagmedGPS.
        /// </summary>
        public static double GeoDistance(LatLng geo1, LatLng geo2) 
        {
           
            // Identical points return 0 directly. For them, the cosine sum could round slightly
            // above 1, where Math.Acos returns NaN.
            if ((geo1.Latitude == geo2.Latitude) && (geo1.Longitude == geo2.Longitude)) return 0;
            if (double.IsNaN(Ragmed) || Ragmed==0) Ragmed = RagmedGPS(geo1);
            return (Math.Acos( Math.Sin(Deg2rad(geo1.Latitude)) * Math.Sin(Deg2rad(geo2.Latitude)) + 
                Math.Cos(Deg2rad(geo1.Latitude)) * Math.Cos(Deg2rad(geo2.Latitude)) 
                * Math.Cos(Deg2rad(geo1.Longitude - geo2.Longitude))) * Ragmed);
        }

     
        /// <summary>
        /// Same computation as the LatLng overload, for PointLocation inputs. Altitudes play no
        /// part.
        /// </summary>
        public static double GeoDistance(PointLocation geo1, PointLocation geo2) 
        {

            if ((geo1.Latitude == geo2.Latitude) && (geo1.Longitude == geo2.Longitude)) return 0;
            if (double.IsNaN(Ragmed) || Ragmed == 0) Ragmed = RagmedGPS(geo1);
            return (Math.Acos(Math.Sin(Deg2rad(geo1.Latitude)) * Math.Sin(Deg2rad(geo2.Latitude)) +
                Math.Cos(Deg2rad(geo1.Latitude)) * Math.Cos(Deg2rad(geo2.Latitude))
                * Math.Cos(Deg2rad(geo1.Longitude - geo2.Longitude))) * Ragmed);
        }

      
        /// <summary>
        /// Drops the altitudes and delegates to the LatLng overload.
        /// </summary>
        public static double GeoAzimut(PointLocation geo1, PointLocation geo2) 
        {
            LatLng g1 = new LatLng(geo1.Latitude, geo1.Longitude);
            LatLng g2 = new LatLng(geo2.Latitude, geo2.Longitude);
            return GeoAzimut(g1, g2);
        }

     
        /// <summary>
        /// Bearing from geo1 to geo2 in radians, clockwise from north, in the range [0, 2π). On the
        /// same meridian it returns 0 when heading north and π otherwise, including for identical
        /// points. If the latitudes agree within 1e-7 rad, it returns π/2 eastward or 3π/2
        /// westward, less the tiny latitude difference. Otherwise it uses the great-circle formula.
        /// Example: (0,0) → (0,1) takes the equal-latitude branch and returns π/2.
        /// </summary>
        public static double GeoAzimut(LatLng geo1, LatLng geo2) 
        {
            double azim = 0;
            double latrad1 = Deg2rad(geo1.Latitude);
            double latrad2 = Deg2rad(geo2.Latitude);
            // Both longitudes receive the same π shift, so only their difference affects the tests
            // and formulas below.
            double lonrad1 = Deg2rad(geo1.Longitude) + Math.PI;
            double lonrad2 = Deg2rad(geo2.Longitude) + Math.PI;
            if (lonrad2 == lonrad1)
            {
                if (latrad2 > latrad1)
                    azim = 0;
                else
                    azim = Math.PI;
                return azim;
           }
            if (Math.Abs(latrad2 - latrad1) < 0.0000001)
            {
                if (lonrad2 > lonrad1)
                    azim = Math.PI / 2 - (latrad2 - latrad1);
                else
                    azim = Math.PI * 3 / 2 - (latrad2 - latrad1);
            }
            else
            {
                // Initial great-circle bearing from its east and north components. Atan2 keeps the
                // quadrant: a long leg can start north of east and still end at a lower latitude.
                azim = Math.Atan2(Math.Cos(latrad2) * Math.Sin(lonrad2 - lonrad1),
                    Math.Cos(latrad1) * Math.Sin(latrad2) - Math.Sin(latrad1) * Math.Cos(latrad2) * Math.Cos(lonrad2 - lonrad1));
            }
            // Atan2 returns values in (−π, π]. Adding 2π maps a west-of-north result such as −π/2
            // to 3π/2.
            if (azim < 0) azim = azim + Math.PI * 2;
            return azim;
        }
        
  
        /// <summary>
        /// Converts geodetic coordinates to Earth-centred Cartesian ones with the current
        /// ellipsoid. It computes ν = a/√(1 − e² sin²φ), then X = (ν+h)cosφ cosλ, Y = (ν+h)cosφ
        /// sinλ and Z = (ν(1−e²)+h) sinφ. A null point or a NaN latitude or longitude gives null,
        /// and a NaN altitude counts as 0. Example: (0°, 0°, 0) gives X = a = 6,378,137 and Y = Z =
        /// 0.
        /// </summary>
        public static PointW GeoToPointW(PointLocation geoPunto)
        {
            PointW po = new PointW(); 
            double e = 0; 
            double n = 0; 
            double alt = 0; 
            double a1 = Ragmax; 
            double b1 = Ragmin; 
            double v = 0; 
            double den = 0; 
            double ecc2 = 0; 

            if (geoPunto == null) return null;
            if (Double.IsNaN(geoPunto.Latitude) || Double.IsNaN(geoPunto.Longitude)) return null;
            e = Deg2rad(geoPunto.Latitude);
            // ConvLn shifts the longitude before conversion. GeoFromPointW subtracts it again, so
            // the pair round-trips.
            if (ConvLn != 0) n = Deg2rad(geoPunto.Longitude + ConvLn);
            else n = Deg2rad(geoPunto.Longitude);
            if (!Double.IsNaN(geoPunto.Altitude)) alt = geoPunto.Altitude;
            else alt = 0;
            ecc2 = (a1 * a1 - b1 * b1) / (a1 * a1);
            den = Math.Sqrt(1 - ecc2 * Math.Pow(Math.Sin(e), 2));
            v = a1 / den;
          
            po.X = (v + alt) * Math.Cos(e) * Math.Cos(n);
            po.Y = (v + alt) * Math.Cos(e) * Math.Sin(n);
            po.Z = (v * (1 - ecc2) + alt) * Math.Sin(e);
            return po;
        }

      
        /// <summary>
        /// Converts Cartesian coordinates back to geodetic ones with the current ellipsoid. It
        /// finds the foot point (x, y) on the meridian ellipse nearest the point by solving F(t) =
        /// p/(a + 2t/a)² + q/(b + 2t/b)² − 1 = 0 with Newton steps. Here p and q are the squared
        /// distances from the polar axis and from the equatorial plane. Latitude is the direction
        /// of the ellipse normal at the foot point, and height is the distance to it. A null point
        /// or any NaN coordinate gives null.
        /// </summary>
        public static PointLocation GeoFromPointW(PointW geoPunto)
        {
            double xp = 0; 
            double yp = 0; 
            double zp = 0; 
            double Hcart = 0; 
            double a = Ragmax; 
            double b = Ragmin; 
            double E2 = 0; 
            double F2 = 0; 
            double p = 0; 
            double q = 0; 
            double t = 0; 
            double t0 = 0; 
            int i = 0; 
            double F0 = 0; 
            double x = 0; 
            double y = 0; 
           
            if (geoPunto == null) return null;

            if (Double.IsNaN(geoPunto.X) || Double.IsNaN(geoPunto.Y) || Double.IsNaN(geoPunto.Z)) return null;

            xp = geoPunto.X;
            yp = geoPunto.Y;
            zp = geoPunto.Z;
            Hcart = Math.Sqrt(xp * xp + yp * yp);
            
     
            E2 = a * a;
            F2 = b * b;

            p = Hcart * Hcart;
            q = zp * zp;
            double E2q = E2 * q;
            double F2p = F2 * p;

            // Closed-form starting value for t, chosen so the Newton loop below needs only a few
            // steps.
            t = ((a * b * Math.Pow((E2q + F2p), 1.5)) - (E2 * F2 * (E2q + F2p))) / (2 * (E2 * E2q + F2 * F2p));
            // Runs at most 10 Newton steps and stops once t changes by less than 1e-5. Example on
            // the equator at X = a + 100: F is zero when a + 2t/a = a + 100, so t = 50a. Then x =
            // (a + 100)/(1 + 100/a) = a, and the height is 100.
            for (i = 1; i <= 10; i++)
            {
                t0 = t;
                F0 = (p / Math.Pow((a + (2 * (t0 / a))), 2) + q / Math.Pow((b + (2 * (t0 / b))), 2) - 1);
                t = t0 - (F0 / (-4 * ((p / (a * Math.Pow((a + 2 * t0 / a), 3))) + (q / (b * Math.Pow((b + 2 * t0 / b), 3))))));
                if (Math.Abs(t - t0) < 0.00001) break;
            }

            // Foot point: the point is pulled toward the centre by dividing by 1 + 2t/a² across
            // and 1 + 2t/b² along the axis.
            x = Hcart / (1 + 2 * t / E2);
            y = zp / (1 + 2 * t / F2);

            // The normal to x²/a² + y²/b² = 1 at (x, y) has slope a²y/(b²x); its direction is the
            // geodetic latitude.
            double Lat = Rad2deg(Math.Atan2(E2 * y, F2 * x));
            double Lon = Rad2deg(Math.Atan2(yp, xp));

            double Height = Math.Sqrt(Math.Pow(Hcart - x, 2) + Math.Pow(zp - y, 2));
            // If the point's coordinates sum to less than the foot point's, the point lies inside
            // the ellipsoid, so its height is made negative.
            if (Hcart + Math.Abs(zp) < x + Math.Abs(y)) Height = -Height; 
            if (ConvLn != 0) Lon = Lon - ConvLn; 

            return new PointLocation(Lat, Lon, Height); 
        }
    

        /// <summary>
        /// Moves a point between WGS84 and the named datum through Cartesian coordinates, using a
        /// 3-translation, 3-rotation, 1-scale shift. ToWGS84 true means the input is in the named
        /// datum. Returns null if any matrix step fails. WGS84 is always the active datum on exit.
        /// </summary>
        public static PointLocation ConvertPointDatum(PointLocation geopoint,  string datum, bool ToWGS84 = false)
        {
            // Working copy for the Cartesian step. The WGS84 shortcut below returns the caller's
            // own instance instead of this copy.
            PointLocation punto = new PointLocation(geopoint.Latitude, geopoint.Longitude, geopoint.Altitude);
            PointLocation geotransf = null; 
            PointW puntoW = new PointW(); 
            PointW puntotrasf = new PointW(); 

                // datum must not be null, because Trim is called on it first. Any other name after
                // trimming, including a different spelling or case of WGS84, goes through the full
                // shift.
                if (datum.Trim() == "WGS84") return geopoint;

                // Toward WGS84, the named datum is activated first so that GeoToPointW reads the
                // axes set for it.
                if (ToWGS84 == true)
                {
                    int retc = GeoDatum.DatumGPS(datum);
                    puntotrasf = GeoToPointW(punto);
                }
                else
                {
                    // Away from WGS84, the point is converted with WGS84 active. The named datum
                    // is then activated, so the shift parameters read below belong to it in both
                    // directions.
                    int retc = GeoDatum.DatumGPS("WGS84");
                    puntotrasf = GeoToPointW(punto);

                    retc = GeoDatum.DatumGPS(datum);
                }
 
                // When all seven parameters are zero, the Cartesian point passes through
                // unchanged.
                if (ConvEx == 0 && ConvEy == 0 && ConvEz == 0 && ConvMu == 0 &&
                    Conv_X == 0 && Conv_Y == 0 && Conv_Z == 0)
                {
                    puntoW.X = puntotrasf.X;
                    puntoW.Y = puntotrasf.Y;
                    puntoW.Z = puntotrasf.Z;
                }
                else if (ConvEx == 0 && ConvEy == 0 && ConvEz == 0 && ConvMu == 0)
                {
                    if (ToWGS84)
                    {
                        puntoW.X = puntotrasf.X + Conv_X;
                        puntoW.Y = puntotrasf.Y + Conv_Y;
                        puntoW.Z = puntotrasf.Z + Conv_Z;
                    }
                    else
                    {
                        puntoW.X = puntotrasf.X - Conv_X;
                        puntoW.Y = puntotrasf.Y - Conv_Y;
                        puntoW.Z = puntotrasf.Z - Conv_Z;
                    }
                }
                else 
                {
                    // Converts arcseconds to radians (206264.80625 arcseconds per radian) and
                    // parts per million to a multiplier.
                    double Ex = ConvEx / 206264.80625;
                    double Ey = ConvEy / 206264.80625;
                    double Ez = ConvEz / 206264.80625;
                    double Mu = 1 + ConvMu / 1000000;
                    int[] dims = { 3, 3 };
                    Array matriceRot = SMatrix.MCreate(2,dims);
                    Array matriceInv = SMatrix.MCreate(2,dims);
                    // Small-angle rotation matrix written row by row. Its inverse serves the
                    // reverse direction.
                    double[] arrayV = { 1, -Ez,  Ey,
                                        Ez,  1, -Ex,
                                       -Ey, Ex,  1 };
                    bool esito = SMatrix.MVectorV(ref matriceRot, ref arrayV, false, false);

                    if (!esito) 
                        return null;
                    // Scaling is applied only when ConvMu is nonzero, so the matrix then holds
                    // Mu·R. Any failed matrix step returns null.
                    if ((ConvMu != 0) && (!SMatrix.MScalar(ref matriceRot, Mu)))
                        return null;

                    // The inverse is computed on both paths, and a failure returns null on either
                    // path.
                    if (SMatrix.MMultiOperation(matriceRot,ref matriceInv ,"inv") == false)
                        return null;
                    int[] dimsa = { 3 };
                    int[] dimsb = { 1, 2 };
                    Array vett = SMatrix.MCreate(1,dimsa);
                    Array risult = SMatrix.MCreate(1,dimsa);
                    double[] vetto = new double[3];
                    double[] vetris = new double[3];
                    // Toward WGS84, the point is rotated and scaled first and translated
                    // afterwards. Away from WGS84, the translation is removed first and the
                    // inverse matrix applied second, which reverses the forward order exactly.
                    if (ToWGS84)
                    {
                        vetto[0] = puntotrasf.X;
                        vetto[1] = puntotrasf.Y;
                        vetto[2] = puntotrasf.Z;
                    }
                    else
                    {
                        vetto[0] = puntotrasf.X - Conv_X;
                        vetto[1] = puntotrasf.Y - Conv_Y;
                        vetto[2] = puntotrasf.Z - Conv_Z;
                    }
                    esito = SMatrix.MVectorV(ref vett, ref vetto, false, false);
                    if (!esito)
                        return null;
                    // The 3×3 matrix times the 3-vector gives the shifted Cartesian point. vetris
                    // then holds the values the following lines read.
                    if (ToWGS84) risult = SMatrix.MMultiProd(matriceRot, vett, dimsb);
                    else risult = SMatrix.MMultiProd(matriceInv, vett, dimsb);
                    esito = SMatrix.MVectorV(ref risult, ref vetris, true, false);
                    if (!esito)
                        return null;
                    if (ToWGS84)
                    {
                        puntoW.X =vetris[0] + Conv_X;
                        puntoW.Y = vetris[1] + Conv_Y;
                        puntoW.Z = vetris[2] + Conv_Z;
                    }
                    else
                    {
                        puntoW.X = vetris[0];
                        puntoW.Y = vetris[1];
                        puntoW.Z = vetris[2];
                    }
                }
                // Toward WGS84, WGS84 is activated before GeoFromPointW so its axes are used. Away
                // from WGS84, GeoFromPointW still sees the named datum's axes, and the switch
                // comes afterwards.
                if (ToWGS84)
                {
                    int retc = GeoDatum.DatumGPS("WGS84");
                    geotransf = GeoFromPointW(puntoW);
                }
                else
                {
                    geotransf = GeoFromPointW(puntoW);
                    int retc = GeoDatum.DatumGPS("WGS84");
                }
            
            return geotransf; 
        }
   
        /// <summary>
        /// Activates datum, then computes a zone number or central meridian into meridm and a label
        /// into zona for the shared Method. Most conic, Mercator and oblique codes get a 6° zone
        /// with a latitude band letter and the northern exceptions. TransverseMercatorSouth gets 2°
        /// zones labelled "L" plus two digits. TransverseMercatorZoned gets zones ConvWl wide.
        /// Other codes leave both ref values as passed in.
        /// </summary>
        public static void ZonaUTM(PointLocation geopunto, ref int meridm, ref string zona, string datum = "WGS84")
        {
            int retdt = GeoDatum.DatumGPS(datum);
            int fuso = 0;
            int banda = 0;
            string bandaCH = null;
            double xpunto = geopunto.Longitude;
            double ypunto = geopunto.Latitude;
            switch (Method)
            {
                case LambertConic1SP: 
                case LambertConic2SP: 
                case LambertConic2SPBelgium: 
                case MercatorVariantA: 
                case MercatorVariantB: 
                case TransverseMercator: 
                case ObliqueStereographic:
                case HotineObliqueMercatorA: 
                case HotineObliqueMercatorB: 
                case Krovak: 
                case LambertConicWest: 
                    if (ConvLn != 0)
                        xpunto = xpunto + ConvLn;
                    // 6° zones numbered from 180°W. Example: longitude 9 gives (189)/6 = 31.5,
                    // truncated to 31, so zone 32. Truncation and flooring agree here while the
                    // longitude is −180 or more.
                    fuso = ToIntero((xpunto + 180) / 6);
                    meridm = fuso + 1;
                    // Eight-degree latitude bands counted from 56°S, each mapped to a letter. Floor,
                    // not truncation, so the bands south of 56°S come out negative (E, D, C).
                    banda = (int)Math.Floor((ypunto + 56) / 8);
                    // Turns the band number into a letter. Bands 0–2 map from code 70 to F, G, H.
                    // Bands 3–7 map from 71 to J…N, skipping I. Bands 8 and up map from 72,
                    // starting at P and skipping O. Example: latitude 45 gives (101)/8 = 12.6,
                    // floored to 12, and 72 + 12 = 84, which is 'T'.
                    if (banda >= 8)
                        bandaCH = Convert.ToChar(72 + banda).ToString();
                    else if (banda >= 3)
                        bandaCH = Convert.ToChar(71 + banda).ToString();  
                    else
                        bandaCH = Convert.ToChar(70 + banda).ToString();  
                    // Polar overrides: 80–84°N is X; 84°N and above is Y in the west and Z in the
                    // east; south of 80°S is A in the west and B in the east.
                    if (ypunto >= 80 && ypunto < 84)
                        bandaCH = "X";
                    if (ypunto >= 84)
                    {
                        if (xpunto > 0)
                            bandaCH = "Z";
                        else
                            bandaCH= "Y";
                    }
                    if (ypunto < -80)
                    {
                        if (xpunto > 0)
                            bandaCH = "B";
                        else
                            bandaCH = "A";
                    }

                    // Zone 32 is widened into zone 31 for band V east of 3°. In band X, 0–42°E is
                    // covered by zones 31, 33, 35 and 37. Example: latitude 75 gives band 16,
                    // which is 'X', and longitude 10 then gives zone 33.
                    if (meridm == 31 && bandaCH == "V" && xpunto > 3)
                        meridm = 32;
                    if (bandaCH == "X")
                    {
                        if (xpunto >= 0 && xpunto < 9)
                            meridm = 31;
                        if (xpunto >= 9 && xpunto < 21)
                            meridm = 33;
                        if (xpunto >= 21 && xpunto < 33)
                            meridm = 35;
                        if (xpunto >= 33 && xpunto < 42)
                            meridm = 37; 
                    }
                    // The label is the zone number followed by the letter; for example, 45°N 9°E
                    // gives "32T".
                    zona = meridm.ToString() + bandaCH;
                    break;
                // 2° zones. Example: longitude 25.3 gives ToIntero(12.65) = 12, so the meridian is
                // 25 and the label is "L25". Negative longitudes truncate toward zero: −25.3 gives
                // −12, meridian −23, label "L-23".
                case TransverseMercatorSouth:
                    fuso = ToIntero(xpunto / 2);
                    meridm = fuso * 2 + 1;
                    zona = "L" + meridm.ToString("00");
                    break;
                // Convert.ToInt32 rounds here rather than truncating, and longitudes at or west of
                // 0 are taken 360 higher. Example with ConvWl 3, CnvLn1 0 and longitude 10: 13/3 =
                // 4.33 rounds to 4, meridm = (int)(12 − 1.5) = 10, and the label is " 04".
                case TransverseMercatorZoned: 
                    if (xpunto > 0)
                        fuso = Convert.ToInt32((xpunto + ConvWl - CnvLn1) / ConvWl);
                    else
                        fuso = Convert.ToInt32((xpunto + 360 + ConvWl - CnvLn1) / ConvWl);
                    meridm = (int)(fuso * ConvWl + CnvLn1 - ConvWl / 2);
                   zona = " " + fuso.ToString("00");
                    break;
                default:
                    break;
            }
       }
            
       /// <summary>
       /// Finds the point at a ground distance along a fixed azimuth (radians clockwise from north)
       /// from geopunto1. The step is taken as a straight line in the WGS84 grid: project the
       /// start, add dx and dy, and project back with the same zone and hemisphere. Any exception
       /// returns null, including the null-dereference when GeoToUTM returns null for an unmatched
       /// Method.
       /// </summary>
       public static PointLocation GetPositionPointOnRoute(PointLocation geopunto1, double azimuthRoute, double distanza)
        {
            double dx = 0;
            double dy = 0;
            double scale = 0;
            double meridm = 0;
            try
            {
                string zona = string.Empty;
                int meridc = 0;
                // Also refreshes the shared Ragmed that GeoDistance uses.
                Ragmed = RagmedGPS(geopunto1);
                ZonaUTM(geopunto1, ref meridc, ref zona, "WGS84");
                // Converts the zone number to its central meridian; for example, zone 32 gives 9°.
                meridm = (meridc - 31) * 6   + 3;
                // Converts ground distance to grid distance with a scale of 0.9996 × (1 + ½(Δλ
                // cosφ)²), Δλ in radians. Example at 45°N, 1° off the meridian: Δλ cosφ ≈ 0.01234,
                // half its square ≈ 7.6e-5, so the scale ≈ 0.999676.
                scale = 0.9996 * (1 + 0.5 * Math.Pow(((geopunto1.Longitude - meridm) * 
                        Math.PI/180) * Math.Cos(geopunto1.Latitude * Math.PI / 180), 2));
                double d1 = distanza * scale;
                dy = d1 * Math.Cos(azimuthRoute);
                dx = d1 * Math.Sin(azimuthRoute);
                // dx is made negative for azimuths past π, and dy negative for azimuths between
                // π/2 and 3π/2.
                if ((azimuthRoute > Math.PI) && (dx > 0))
                    dx = -dx;
                if ((azimuthRoute > Math.PI/2 && (azimuthRoute < Math.PI* 3/2)) && (dy > 0))
                    dy = -dy;
                PointW p1 = GeoToUTM(geopunto1, 0.0);
                PointW p2 = new PointW(p1.Z, p1.X + dx, p1.Y + dy);
                // The hemisphere flag comes from the start point only, so a step that crosses the
                // equator is still converted back with the starting hemisphere.
                bool south = false;
                if (geopunto1.Latitude < 0)
                    south = true;
                return GeoFromUTM(p2, 0.0, meridc, south);

            }
            catch (Exception exc)
            {
                string errore = exc.Message;
            }
            return null;
        }

      
        /// <summary>
        /// Forward projection from geographic coordinates to grid easting (X), northing (Y) and
        /// height (Z) for the shared Method, after activating datum. Ellipsoid constants, scale and
        /// false offsets are read once into locals at entry, and each case returns its own point.
        /// ingeoid is subtracted from the height in every case so that GeoFromUTM can add it back.
        /// An unmatched Method or any exception gives null. The zoned and series transverse
        /// Mercator cases can write CnvLn0.
        /// </summary>
        public static PointW GeoToUTM(PointLocation geoPunto, double ingeoid, string datum = "WGS84")
        {
            PointW GetUTM = new PointW(); 
            double lat = 0; 
            double dlon = 0; 
            double lon = 0; 
            double alt = 0; 
            int fuso = 0; 
            double lat0 = 0; 
            double phi1 = 0; 
            double phi2 = 0; 
            double phiOrig = 0; 
            double lonOrig = 0; 
            // The datum is activated first; the axes, scale and false offsets read just below must
            // come after it.
            int ret = GeoDatum.DatumGPS(datum); 
            double a1 = Ragmax; 
            double b1 = Ragmin; 
            int meridm = 0; 
            string zona = string.Empty; 
            double scale = ScaleF; 
            double zoneOffset = 0; 
            // e², its powers, e, 1 − e², the second eccentricity squared e²/(1 − e²) and n = (a −
            // b)/(a + b) feed the series in the cases below.
            double ecc2 = (a1 * a1 - b1 * b1) / (a1 * a1); 
            double ecc4 = ecc2 * ecc2; 
            double ecc6 = ecc4 * ecc2; 
            double ecc8 = ecc6 * ecc2; 
            double ecc = Math.Sqrt(ecc2); 
            double compe = 1 - ecc2; 
            double eccp2 = ecc2 / compe; 
            double n = (a1 - b1) / (a1 + b1); 
            const double sec2rad = 4.84813681109536E-06; 
            // 29.2985 arcseconds expressed in radians. The Belgian Lambert form subtracts it from
            // the cone angle.
            const double p1 = 29.2985 * sec2rad; 
            double falseE = FalseE; 
            double falseN = FalseN; 
            PointLocation geotemp = null;

            try
            {
                // A null geoPunto throws here and the catch returns null. The working copy turns a
                // NaN altitude into 0, and the caller's point is never changed by this method.
                if (Double.IsNaN(geoPunto.Altitude))
                    geotemp = new PointLocation(geoPunto.Latitude, geoPunto.Longitude, 0);
                else
                    geotemp = new PointLocation(geoPunto.Latitude, geoPunto.Longitude, geoPunto.Altitude);
                // Supplies meridm for the transverse Mercator cases; the zone label is not used in
                // this method.
                ZonaUTM(geotemp, ref meridm, ref zona, datum); 
                switch (Method)
                {
                    // American polyconic. Δλ is brought back within ±π. M(φ) is the meridian arc
                    // a(m1φ − m2 sin2φ + m3 sin4φ − m4 sin6φ), with M0 its value at the origin
                    // latitude.
                    case AmericanPolyconic:
                    {
                        lat = Deg2rad(geotemp.Latitude);
                        lon = Deg2rad(geotemp.Longitude);
                        alt = geotemp.Altitude;
                        phiOrig = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        double sinLat = Math.Sin(lat);
                        double sin2Lat = sinLat * sinLat;
                        dlon = lon - lonOrig;
                        if (Math.Abs(dlon) >= Math.PI)
                            dlon = dlon - Math.Sign(dlon) * 2 * Math.PI;
                        double east = 0;
                        double north = 0;
                        double m1 = 1 - 0.25 * ecc2 * (1 + ecc2 / 16 * (3 + 1.25 * ecc2));
                        double m2 = 0.375 * ecc2 * (1 + 0.25 * ecc2 * (1 + 0.46875 * ecc2));
                        double m3 = 0.05859375 * ecc4 * (1 + 0.75 * ecc2);
                        double m4 = ecc6 * 0.011393229166666666;
                        double mOrig = a1 * (m1 * phiOrig - m2 * Math.Sin(2 * phiOrig) + m3 * Math.Sin(4 * phiOrig) - m4 * Math.Sin(6 * phiOrig));
                        double mLat = a1 * (m1 * lat - m2 * Math.Sin(2 * lat) + m3 * Math.Sin(4 * lat) - m4 * Math.Sin(6 * lat));
                        // On the equator cot φ is infinite, so the easting is the arc a·Δλ and the
                        // northing is −M0.
                        if (Math.Abs(lat) <= 0.00000001)
                        {
                            east = a1 * dlon;
                            north = -mOrig;
                        }
                        else
                        {
                            // Elsewhere each parallel has its own cone, with radius ν cotφ and
                            // angle Δλ sinφ.
                            double nuCot = a1 / Math.Sqrt(1 - ecc2 * sin2Lat) / Math.Tan(lat);
                            double arc = dlon * sinLat;
                            east = nuCot * Math.Sin(arc);
                            north = mLat - mOrig + nuCot * (1 - Math.Cos(arc));
                        }
                        GetUTM.X = east + falseE;
                        GetUTM.Y = north + falseN;
                        GetUTM.Z = alt - ingeoid;
                        return GetUTM;
                    }
                    // Albers equal-area. It forms q for the origin, both standard parallels and
                    // the point, then n = (m1² − m2²)/(q2 − q1), C = m1² + n q1, ρ = a√(C − n q)/n
                    // and θ = n Δλ. The two standard parallels must differ, or q2 − q1 is zero.
                    case AlbersEqualArea:
                    {
                        lat = Deg2rad(geotemp.Latitude);
                        lon = Deg2rad(geotemp.Longitude);
                        alt = geotemp.Altitude;
                        phiOrig = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        phi1 = Deg2rad(CnvLt1);
                        phi2 = Deg2rad(CnvLt2);
                        double sinLat = Math.Sin(lat);
                        double sinOrig = Math.Sin(phiOrig);
                        double cosPhi1 = Math.Cos(phi1);
                        double sinPhi1 = Math.Sin(phi1);
                        double cosPhi2 = Math.Cos(phi2);
                        double sinPhi2 = Math.Sin(phi2);
                        double wOrig = 1 - ecc2 * Math.Pow(sinOrig, 2);
                        double w1 = 1 - ecc2 * Math.Pow(sinPhi1, 2);
                        double w2 = 1 - ecc2 * Math.Pow(sinPhi2, 2);
                        double wLat = 1 - ecc2 * Math.Pow(sinLat, 2);
                        double mm1 = cosPhi1 / Math.Sqrt(w1);
                        double mm2 = cosPhi2 / Math.Sqrt(w2);
                        double qOrig = (1 - ecc2) * (sinOrig / wOrig - Math.Log((1 - ecc * sinOrig) / (1 + ecc * sinOrig)) / (2 * ecc));
                        double q1 = (1 - ecc2) * (sinPhi1 / w1 - Math.Log((1 - ecc * sinPhi1) / (1 + ecc * sinPhi1)) / (2 * ecc));
                        double q2 = (1 - ecc2) * (sinPhi2 / w2 - Math.Log((1 - ecc * sinPhi2) / (1 + ecc * sinPhi2)) / (2 * ecc));
                        double qLat = (1 - ecc2) * (sinLat / wLat - Math.Log((1 - ecc * sinLat) / (1 + ecc * sinLat)) / (2 * ecc));
                        double nn = (mm1 * mm1 - mm2 * mm2) / (q2 - q1);
                        double cc = mm1 * mm1 + nn * q1;
                        double theta = nn * (lon - lonOrig);
                        double rho = a1 * Math.Sqrt(cc - nn * qLat) / nn;
                        double rhoOrig = a1 * Math.Sqrt(cc - nn * qOrig) / nn;
                        // Northing is measured from the origin's radius: ρ0 − ρ cosθ.
                        GetUTM.X = falseE + rho * Math.Sin(theta);
                        GetUTM.Y = rhoOrig - rho * Math.Cos(theta) + falseN;
                        GetUTM.Z = alt - ingeoid;
                        return GetUTM;
                    }
                    // New Zealand map grid. The latitude difference, in units of 100,000
                    // arcseconds, goes through a ten-term real polynomial with constM to give ψ.
                    // Then z = ψ + iΔλ goes through a six-term complex polynomial with
                    // coefficients constC + i·constD. The imaginary part times a gives the
                    // easting, and the real part times a gives the northing.
                    case NewZealandMapGrid:
                    {
                        double[] constM = {
                            0.6399175073, -0.1358797613, 0.063294409, -0.02526853,  0.0117879, -0.0055161, 0.0026906, -0.001333, 0.00067, -0.00034 };
                        double[] constC = {
                            0.7557853228, 0.249204646, -0.001541739, -0.10162907, -0.26623489, -0.6870983 };
                        double[] constD = {
                            0.0, 0.003371507, 0.04105856, 0.01727609, -0.36249218, -1.1651967 };
                        lat = Deg2rad(geotemp.Latitude);
                        lon = Deg2rad(geotemp.Longitude);
                        alt = geotemp.Altitude;
                        phiOrig = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        double lnLat = lat - phiOrig;
                        double lnLon = lon - lonOrig;
                        // Converts the latitude difference to units of 100,000 arcseconds; that
                        // amount, about 27.8°, becomes 1.
                        double unityLat = lnLat / (sec2rad * 100000);
                        double power = 1;
                        double psi = 0;
                        int j;
                        // power runs from unityLat¹ to unityLat¹⁰, so constM[0] multiplies the
                        // first power.
                        for (j = 0; j <= 9; j++)
                        {
                            power = power * unityLat;
                            psi = psi + constM[j] * power;
                        }
                        double zRe = psi;
                        double zIm = lnLon;
                        double powRe = 1;
                        double powIm = 0;
                        double tmpRe = 0;
                        double etaRe = 0;
                        double etaIm = 0;
                        // Each pass multiplies by z, so pow becomes z^(j+1), and (constC[j] +
                        // i·constD[j])·z^(j+1) is added to η.
                        for (j = 0; j <= 5; j++)
                        {
                            tmpRe = powRe * zRe - powIm * zIm;
                            double tmpIm = powIm * zRe + powRe * zIm;
                            powRe = tmpRe;
                            powIm = tmpIm;
                            etaRe = etaRe + constC[j] * powRe - constD[j] * powIm;
                            etaIm = etaIm + constD[j] * powRe + constC[j] * powIm;
                        }
                        GetUTM.X = etaIm * a1 + falseE;
                        GetUTM.Y = etaRe * a1 + falseN;
                        GetUTM.Z = alt - ingeoid;
                        return GetUTM;
                    }
                    // Hotine oblique Mercator, both variants. B, A, t0, D, F, H and G follow from
                    // the origin latitude. γ0 = asin(sin α / D) and lonc place the centre line.
                    // The block then computes u along and v across that line before rotating into
                    // easting and northing.
                    case HotineObliqueMercatorA:
                    case HotineObliqueMercatorB:
                    {
                        lat = Deg2rad(geotemp.Latitude);
                        lon = Deg2rad(geotemp.Longitude);
                        alt = geotemp.Altitude;
                        phiOrig = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        double azimrot = Deg2rad(CnvAzl);
                        double gammaC = Deg2rad(CnvArs);
                        double sinLat = Math.Sin(lat);
                        double cosOrig = Math.Cos(phiOrig);
                        double sinOrig = Math.Sin(phiOrig);
                        double sin2Orig = sinOrig * sinOrig;
                        double sinAz = Math.Sin(azimrot);
                        double cosAz = Math.Cos(azimrot);
                        double sinGamma = Math.Sin(gammaC);
                        double cosGamma = Math.Cos(gammaC);
                        double bb = Math.Sqrt(1 + ecc2 * Math.Pow(cosOrig, 4) / compe);
                        double aa = a1 * bb * scale * Math.Sqrt(compe) / (1 - ecc2 * sin2Orig);
                        double tOrig = Math.Tan(Math.PI / 4 - phiOrig / 2) / Math.Pow((1 - ecc * sinOrig) / (1 + ecc * sinOrig), ecc / 2);
                        double dd = bb * Math.Sqrt(compe) / (cosOrig * Math.Sqrt(1 - ecc2 * sin2Orig));
                        double ff = 0;
                        double dd2 = dd * dd;
                        // When D is below 1, D² is taken as 1 so that √(D² − 1) becomes 0 rather
                        // than NaN.
                        if (dd < 1)
                            dd2 = 1;
                        ff = dd + Math.Sqrt(dd2 - 1) * Math.Sign(phiOrig);
                        double hh = ff * Math.Pow(tOrig, bb);
                        double gg = (ff - 1 / ff) / 2;
                        double gamma0 = Math.Asin(sinAz / dd);
                        double lonc = lonOrig - Math.Asin(gg * Math.Tan(gamma0)) / bb;
                        double uc = 0;
                        if (CnvAzl == 90)
                            uc = aa * (lonOrig - lonc);
                        else
                            uc = aa / bb * Math.Atan2(Math.Sqrt(dd2 - 1), cosAz) * Math.Sign(phiOrig);
                        double tt = Math.Tan(Math.PI / 4 - lat / 2) / Math.Pow((1 - ecc * sinLat) / (1 + ecc * sinLat), ecc / 2);
                        double qq = hh / Math.Pow(tt, bb);
                        double ss = (qq - 1 / qq) / 2;
                        double tq = (qq + 1 / qq) / 2;
                        double vv = Math.Sin(bb * (lon - lonc));
                        double uu = (ss * Math.Sin(gamma0) - vv * Math.Cos(gamma0)) / tq;
                        double v = aa * Math.Log((1 - uu) / (1 + uu)) / (2 * bb);
                        double u = 0;
                        double sinG0 = Math.Sin(gamma0);
                        double cosG0 = Math.Cos(gamma0);
                        // The variants differ only in which sign decides the uc subtraction: lon −
                        // lonc in A, lon − lonOrig in B.
                        if (Method == HotineObliqueMercatorA)
                            u = aa * Math.Atan2(ss * cosG0 + vv * sinG0, Math.Cos(bb * (lon - lonc))) / bb - uc * Math.Sign(lon - lonc);
                        else
                            u = aa * Math.Atan2(ss * cosG0 + vv * sinG0, Math.Cos(bb * (lon - lonc))) / bb - uc * Math.Sign(lon - lonOrig);
                        // Rotation by CnvArs turns (v, u) into easting and northing.
                        GetUTM.X = v * cosGamma + u * sinGamma + falseE;
                        GetUTM.Y = u * cosGamma - v * sinGamma + falseN;
                        GetUTM.Z = alt - ingeoid;
                        return GetUTM;
                    }
                    // Lambert conformal conic in four forms. t(φ) = tan(π/4 − φ/2)/((1 − e
                    // sinφ)/(1 + e sinφ))^(e/2) is formed for the origin and the point. The radius
                    // is r = aF·tⁿ and the angle is θ = nΔλ.
                    case LambertConic1SP:
                    case LambertConic2SP:
                    case LambertConic2SPBelgium:
                    case LambertConicWest:
                    {
                        lat = Deg2rad(geotemp.Latitude);
                        lon = Deg2rad(geotemp.Longitude);
                        alt = geotemp.Altitude;
                        phi1 = Deg2rad(CnvLt1);
                        phi2 = Deg2rad(CnvLt2);
                        phiOrig = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        double sinLat = Math.Sin(lat);
                        double cosPhi1 = Math.Cos(phi1);
                        double sinPhi1 = Math.Sin(phi1);
                        double cosPhi2 = Math.Cos(phi2);
                        double sinPhi2 = Math.Sin(phi2);
                        double cosOrig = Math.Cos(phiOrig);
                        double sinOrig = Math.Sin(phiOrig);
                        double mOrig = 0;
                        double mm1 = 0;
                        double mm2 = 0;
                        double rr = 0;
                        double rOrig = 0;
                        double t1 = 0;
                        double t2 = 0;
                        double ff = 0;
                        double theta = 0;
                        double nn = 0;
                        double tOrig = Math.Tan(Math.PI / 4 - phiOrig / 2) / Math.Pow((1 - ecc * sinOrig) / (1 + ecc * sinOrig), ecc / 2);
                        double tLat = Math.Tan(Math.PI / 4 - lat / 2) / Math.Pow((1 - ecc * sinLat) / (1 + ecc * sinLat), ecc / 2);
                        // One-standard-parallel form: the cone constant is sin of the origin
                        // latitude, and the scale factor ScaleF goes into F.
                        if (Method == LambertConic1SP || Method == LambertConicWest)
                        {
                            mOrig = cosOrig / Math.Sqrt(1 - ecc2 * sinOrig * sinOrig);
                            nn = sinOrig;
                            ff = scale * mOrig / (nn * Math.Pow(tOrig, nn));
                        }
                        // With two parallels, n is the ratio of the log differences of m and t at
                        // the parallels, and F = m1/(n t1ⁿ). ScaleF is not applied in this form.
                        if (Method == LambertConic2SP || Method == LambertConic2SPBelgium)
                        {
                            mm1 = cosPhi1 / Math.Sqrt(1 - ecc2 * sinPhi1 * sinPhi1);
                            mm2 = cosPhi2 / Math.Sqrt(1 - ecc2 * sinPhi2 * sinPhi2);
                            t1 = Math.Tan(Math.PI / 4 - phi1 / 2) / Math.Pow((1 - ecc * sinPhi1) / (1 + ecc * sinPhi1), ecc / 2);
                            t2 = Math.Tan(Math.PI / 4 - phi2 / 2) / Math.Pow((1 - ecc * sinPhi2) / (1 + ecc * sinPhi2), ecc / 2);
                            nn = (Math.Log(mm1) - Math.Log(mm2)) / (Math.Log(t1) - Math.Log(t2));
                            ff = mm1 / (nn * Math.Pow(t1, nn));
                        }
                        // At the origin latitude r equals rOrig, so a point on the central
                        // meridian (θ = 0) there gets northing falseN.
                        rr = a1 * ff * Math.Pow(tLat, nn);
                        rOrig = a1 * ff * Math.Pow(tOrig, nn);
                        theta = nn * (lon - lonOrig);
                        // The West form mirrors the easting (falseE − r sinθ). The Belgian form
                        // subtracts the p1 angle from θ. All other forms use the plain formulas.
                        if (Method == LambertConicWest)
                        {
                            GetUTM.X = falseE - rr * Math.Sin(theta);
                            GetUTM.Y = falseN + rOrig - rr * Math.Cos(theta);
                        }
                        else if (Method == LambertConic2SPBelgium)
                        {
                            GetUTM.X = falseE + rr * Math.Sin(theta - p1);
                            GetUTM.Y = falseN + rOrig - rr * Math.Cos(theta - p1);
                        }
                        else
                        {
                            GetUTM.X = falseE + rr * Math.Sin(theta);
                            GetUTM.Y = falseN + rOrig - rr * Math.Cos(theta);
                        }
                        GetUTM.Z = alt - ingeoid;
                        return GetUTM;
                    }
                    // Mercator. Easting is a k Δλ, and northing is a k times the isometric
                    // latitude ln(tan(π/4 + φ/2)·((1 − e sinφ)/(1 + e sinφ))^(e/2)). Variant A
                    // uses ScaleF as k. Variant B sets k = cosφ1/√(1 − e² sin²φ1) from CnvLt0.
                    // Example: a point on the equator at λ0 gives (falseE, falseN).
                    case MercatorVariantA:
                    case MercatorVariantB:
                    {
                        lat = Deg2rad(geotemp.Latitude);
                        lon = Deg2rad(geotemp.Longitude);
                        alt = geotemp.Altitude;
                        phiOrig = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        double sinLat = Math.Sin(lat);
                        double cosOrig = Math.Cos(phiOrig);
                        double sinOrig = Math.Sin(phiOrig);
                        double sin2Orig = sinOrig * sinOrig;
                        if (Method == MercatorVariantB)
                            scale = cosOrig / Math.Sqrt(1 - ecc2 * sin2Orig);
                        GetUTM.X = falseE + a1 * scale * (lon - lonOrig);
                        GetUTM.Y = falseN + a1 * scale * Math.Log(Math.Tan(Math.PI / 4 + lat / 2) *
                            Math.Pow((1 - ecc * sinLat) / (1 + ecc * sinLat), ecc / 2));
                        GetUTM.Z = alt - ingeoid;
                        return GetUTM;
                    }
                    // Transverse Mercator and its South and zoned forms, computed by series in A =
                    // Δλ cosφ up to A⁶, with M the meridian arc.
                    case TransverseMercator:
                    case TransverseMercatorSouth:
                    case TransverseMercatorZoned:
                    {
                        lat = Deg2rad(geotemp.Latitude);
                        lon = Deg2rad(geotemp.Longitude);
                        // The offset is added to the copy's longitude, so the meridian difference
                        // below is taken from the offset longitude, as ZonaUTM takes the zone.
                        if (ConvLn != 0)
                        {
                            geotemp.Longitude = geotemp.Longitude + ConvLn;
                            lon = Deg2rad(geotemp.Longitude);
                        }
                        alt = geotemp.Altitude;
                        // Central meridian. The South form uses meridm, an odd degree from
                        // ZonaUTM, unless CnvLn0 is set. Plain TM uses 6 × zone − 183 (zone 32
                        // gives 9°) unless CnvLn0 is set.
                        if (Method == TransverseMercatorSouth)
                        {
                            if (CnvLn0 == 0)
                                dlon = geotemp.Longitude - meridm;
                            else
                                dlon = geotemp.Longitude - CnvLn0;
                        }
                        else if (Method == TransverseMercatorZoned)
                        {
                            // Zoned form with CnvLn0 unset: the zone comes from the offset
                            // longitude as in ZonaUTM, the central meridian is written into the
                            // shared CnvLn0, and zone × 1,000,000 is later added to the easting.
                            // Example with ConvWl 3, CnvLn1 0 and longitude 10: zone 4, CnvLn0 =
                            // 10.5, easting + 4,000,000. Later calls keep 10.5 and add no offset
                            // until CnvLn0 is reset to zero.
                            if (CnvLn0 == 0)
                            {
                                if (lon > 0)
                                    fuso = Convert.ToInt32((geotemp.Longitude + ConvWl - CnvLn1) / ConvWl);
                                else
                                    fuso = Convert.ToInt32((geotemp.Longitude + 360 + ConvWl - CnvLn1) / ConvWl);
                                CnvLn0 = fuso * ConvWl + CnvLn1 - ConvWl / 2;
                                zoneOffset = fuso * 1000000;
                            }
                            dlon = geotemp.Longitude - CnvLn0;
                        }
                        else if (CnvLn0 == 0)
                            dlon = geotemp.Longitude - (meridm * 6 - 180 - 3);
                        else
                            dlon = geotemp.Longitude - CnvLn0;
                        dlon = Deg2rad(dlon);
                        lat0 = Deg2rad(CnvLt0);
                        double cosLat = Math.Cos(lat);
                        double sinLat = Math.Sin(lat);
                        double tanLat = Math.Tan(lat);
                        // Southern points get a 10,000,000 false northing when none is set, except
                        // in the South form. Only the local copy changes.
                        if (Method != TransverseMercatorSouth && lat < 0 && falseN == 0)
                            falseN = 10000000;
                        double nu = a1 / Math.Sqrt(1 - ecc2 * Math.Pow(sinLat, 2));
                        // Meridian arc coefficients to e⁸. M0 stays zero when the origin latitude
                        // is zero.
                        double c0 = 1 - ecc2 / 4 - 3 * ecc4 / 64 - 5 * ecc6 / 256 - 7 * ecc8 / 1024;
                        double c2 = 3 * ecc2 / 8 + 3 * ecc4 / 32 + 45 * ecc6 / 1024;
                        double c4 = 15 * ecc4 / 256 + 45 * ecc6 / 1024;
                        double c6 = 35 * ecc6 / 3072;
                        double mLat = (c0 * lat - c2 * Math.Sin(2 * lat) + c4 * Math.Sin(4 * lat) - c6 * Math.Sin(6 * lat)) * a1;
                        double mOrig = 0;
                        if (lat0 != 0)
                            mOrig = (c0 * lat0 - c2 * Math.Sin(2 * lat0) + c4 * Math.Sin(4 * lat0) - c6 * Math.Sin(6 * lat0)) * a1;
                        // aa is A = Δλ cosφ, cc is C = e′² cos²φ, and tt is T = tan²φ.
                        double aa = cosLat * dlon;
                        double cc = eccp2 * Math.Pow(cosLat, 2);
                        double tt = Math.Pow(tanLat, 2);
                        double north1 = Math.Pow(aa, 2) / 2;
                        double north2 = (5 - tt + 9 * cc + 4 * Math.Pow(cc, 2)) * Math.Pow(aa, 4) / 24;
                        double north3 = (61 - 58 * tt + Math.Pow(tt, 2) + 600 * cc - 330 * eccp2) * Math.Pow(aa, 6) / 720;
                        double east1 = aa;
                        double east2 = (1 - tt + cc) * Math.Pow(aa, 3) / 6;
                        double east3 = (5 - 18 * tt + Math.Pow(tt, 2) + 72 * cc - 58 * eccp2) * Math.Pow(aa, 5) / 120;
                        double east = 0;
                        double north = 0;
                        // In the South-oriented form both series are subtracted from the false
                        // origin, so the grid axes run west and south.
                        if (Method == TransverseMercatorSouth)
                        {
                            east = falseE - scale * nu * (east1 + east2 + east3);
                            north = falseN - scale * (mLat - mOrig + nu * tanLat * (north1 + north2 + north3));
                        }
                        else
                        {
                            // zoneOffset is nonzero only when the zoned branch computed CnvLn0
                            // during this same call.
                            east = zoneOffset + falseE + scale * nu * (east1 + east2 + east3);
                            north = falseN + scale * (mLat - mOrig + nu * tanLat * (north1 + north2 + north3));
                        }
                        GetUTM.X = east;
                        GetUTM.Y = north;
                        GetUTM.Z = alt - ingeoid;
                        return GetUTM;
                    }
                    // Krovak. The point is mapped to a conformal sphere (B, A, γ0, t0), rotated
                    // onto an oblique sphere by the azimuth α, and projected onto a cone set by
                    // CnvLt1 and ScaleF. As written, rr cosθ goes to X and rr sinθ goes to Y.
                    case Krovak:
                    {
                        lat = Deg2rad(geotemp.Latitude);
                        lon = Deg2rad(geotemp.Longitude);
                        alt = geotemp.Altitude;
                        phi1 = Deg2rad(CnvLt1);
                        phiOrig = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        double alpha = Deg2rad(CnvAzl);
                        double sinLat = Math.Sin(lat);
                        double sinPhi1 = Math.Sin(phi1);
                        double cosOrig = Math.Cos(phiOrig);
                        double sinOrig = Math.Sin(phiOrig);
                        double sin2Orig = sinOrig * sinOrig;
                        double cos2Orig = cosOrig * cosOrig;
                        double aa = a1 * Math.Sqrt(1 - ecc2) / (1 - ecc2 * sin2Orig);
                        double bb = Math.Sqrt(1 + ecc2 * cos2Orig * cos2Orig / (1 - ecc2));
                        double gamma0 = Math.Asin(sinOrig / bb);
                        double eOrig = Math.Pow((1 + ecc * sinOrig) / (1 - ecc * sinOrig), ecc * bb / 2);
                        double tanOrig = Math.Pow(Math.Tan(Math.PI / 4 + phiOrig / 2), bb);
                        double t0 = Math.Tan(Math.PI / 4 + gamma0 / 2) * eOrig / tanOrig;
                        double nn = sinPhi1;
                        double r0 = scale * aa / Math.Tan(phi1);
                        double eLat = Math.Pow((1 + ecc * sinLat) / (1 - ecc * sinLat), ecc * bb / 2);
                        double hh = t0 * Math.Pow(Math.Tan(Math.PI / 4 + lat / 2), bb) / eLat;
                        // U is the latitude on the conformal sphere. V is the longitude difference
                        // scaled by B and taken as λ0 − λ.
                        double uu = 2 * Math.Atan(hh) - Math.PI / 2;
                        double vv = bb * (lonOrig - lon);
                        double cosU = Math.Cos(uu);
                        double sinU = Math.Sin(uu);
                        double cosV = Math.Cos(vv);
                        double sinV = Math.Sin(vv);
                        double cosAlpha = Math.Cos(alpha);
                        double sinAlpha = Math.Sin(alpha);
                        // T and D are the latitude and longitude on the oblique sphere tilted by
                        // α.
                        double tt = Math.Asin(cosAlpha * sinU + sinAlpha * cosU * cosV);
                        double dd = Math.Asin(cosU * sinV / Math.Cos(tt));
                        double theta = nn * dd;
                        double rr = r0 * Math.Pow(Math.Tan(Math.PI / 4 + phi1 / 2) / Math.Tan(tt / 2 + Math.PI / 4), nn);
                        GetUTM.X = falseE + rr * Math.Cos(theta);
                        GetUTM.Y = falseN + rr * Math.Sin(theta);
                        GetUTM.Z = alt - ingeoid;
                        return GetUTM;
                    }
                    // Transverse Mercator by series in n up to n⁸. aa scales the normalised
                    // coordinates, and alpha1…alpha8 are the series coefficients. The zone
                    // handling matches the zoned case.
                    case TransverseMercatorSeries:
                    {
                        double k0 = scale;
                        double n2 = n * n;
                        double n3 = n2 * n;
                        double n4 = n3 * n;
                        double n5 = n4 * n;
                        double n6 = n5 * n;
                        double n7 = n6 * n;
                        double n8 = n7 * n;
                        double aa = a1 / (1 + n) * (1 + n2 / 4 + n4 / 64 + n6 / 256 + 25 * n8 / 16384);
                        double alpha1 = n / 2 - 2 * n2 / 3 + 5 * n3 / 16 + 41 * n4 / 180 - 127 * n5 / 288 + 7891 * n6 / 37800 + 72161 * n7 / 387072 - 18975107.0 * n8 / 50803200.0;
                        double alpha2 = 13 * n2 / 48 - 3 * n3 / 5 + 557 * n4 / 1440 + 281 * n5 / 630 - 1983433.0 * n6 / 1935360.0 + 13769 * n7 / 28800 + 148003883.0 * n8 / 174182400.0;
                        double alpha3 = 61 * n3 / 240 - 102 * n4 / 140 + 15061 * n5 / 26880 + 167603 * n6 / 181440 - 67102379.0 * n7 / 2903400.0 + 79682437.0 * n8 / 79833600.0;
                        double alpha4 = 49561 * n4 / 161280 - 179 * n5 / 168 + 6601661.0 * n6 / 7257600.0 + 97445 * n7 / 49896 - 40176129013.0 * n8 / 7664025600.0;
                        double alpha5 = 34729 * n5 / 80640 - 3418889.0 * n6 / 1995840.0 + 14644087.0 * n7 / 9123840.0 + 2605413599.0 * n8 / 622702080.0;
                        double alpha6 = 212378941.0 * n6 / 319334400.0 - 30705481.0 * n7 / 10378368.0 + 175214326799.0 * n8 / 58118860800.0;
                        double alpha7 = 1522256789.0 * n7 / 1383782400.0 - 16759934899.0 * n8 / 3113510400.0;
                        double alpha8 = 1424729850961.0 * n8 / 743921418240.0;
                        alt = geotemp.Altitude;
                        lat = Deg2rad(geotemp.Latitude);
                        lon = Deg2rad(geotemp.Longitude);
                        // Same zone rule as the zoned case: with CnvLn0 unset, the zone and
                        // central meridian are computed, CnvLn0 is written for later calls, and
                        // the zone offset is set for this call only.
                        if (CnvLn0 == 0)
                        {
                            if (lon > 0)
                                fuso = Convert.ToInt32((geotemp.Longitude + ConvWl - CnvLn1) / ConvWl);
                            else
                                fuso = Convert.ToInt32((geotemp.Longitude + 360 + ConvWl - CnvLn1) / ConvWl);
                            CnvLn0 = fuso * ConvWl + CnvLn1 - ConvWl / 2;
                            zoneOffset = fuso * 1000000;
                        }
                        dlon = geotemp.Longitude - CnvLn0;
                        dlon = Deg2rad(dlon);
                        double tanLat = Math.Tan(lat);
                        double tan2Lat = tanLat * tanLat;
                        double cosDlon = Math.Cos(dlon);
                        double sinDlon = Math.Sin(dlon);
                        // sigma0 equals e·sinφ. sigma = sinh(e·atanh(e sinφ)), with the log form
                        // standing for atanh. tauP = tanφ√(1+σ²) − σ√(1+tan²φ) is the tangent of
                        // the conformal latitude.
                        double sigma0 = ecc * tanLat / Math.Sqrt(1 + tan2Lat);
                        double sigma = Math.Sinh(ecc * Math.Log((1 + sigma0) / (1 - sigma0)) / 2);
                        double tauP = tanLat * Math.Sqrt(1 + sigma * sigma) - sigma * Math.Sqrt(1 + tan2Lat);
                        // ξ′ = atan2(τ′, cosΔλ) and η′ = asinh(sinΔλ/√(τ′² + cos²Δλ)); the log
                        // expression is asinh. Both are multiplied by a1 and then divided by it
                        // again.
                        double xiArc = a1 * Math.Atan2(tauP, cosDlon);
                        double sinEta = sinDlon / Math.Sqrt(tauP * tauP + cosDlon * cosDlon);
                        double etaArc = a1 * Math.Log(sinEta + Math.Sqrt(sinEta * sinEta + 1));
                        double xi = xiArc / a1;
                        double eta = etaArc / a1;
                        double east = aa * (eta + alpha1 * Math.Cos(2 * xi) * Math.Sinh(2 * eta) + alpha2 * Math.Cos(4 * xi) * Math.Sinh(4 * eta) +
                            alpha3 * Math.Cos(6 * xi) * Math.Sinh(6 * eta) + alpha4 * Math.Cos(8 * xi) * Math.Sinh(8 * eta) +
                            alpha5 * Math.Cos(10 * xi) * Math.Sinh(10 * eta) + alpha6 * Math.Cos(12 * xi) * Math.Sinh(12 * eta) +
                            alpha7 * Math.Cos(14 * xi) * Math.Sinh(14 * eta) + alpha8 * Math.Cos(16 * xi) * Math.Sinh(16 * eta));
                        double north = aa * (xi + alpha1 * Math.Sin(2 * xi) * Math.Cosh(2 * eta) + alpha2 * Math.Sin(4 * xi) * Math.Cosh(4 * eta) +
                            alpha3 * Math.Sin(6 * xi) * Math.Cosh(6 * eta) + alpha4 * Math.Sin(8 * xi) * Math.Cosh(8 * eta) +
                            alpha5 * Math.Sin(10 * xi) * Math.Cosh(10 * eta) + alpha6 * Math.Sin(12 * xi) * Math.Cosh(12 * eta) +
                            alpha7 * Math.Sin(14 * xi) * Math.Cosh(14 * eta) + alpha8 * Math.Sin(16 * xi) * Math.Cosh(16 * eta));
                        // k0 is applied after the sums, and the zone offset is added to the
                        // easting as in the zoned case.
                        GetUTM.X = k0 * east + falseE + zoneOffset;
                        GetUTM.Y = k0 * north + falseN;
                        GetUTM.Z = alt - ingeoid;
                        return GetUTM;
                    }
                    // Oblique stereographic. The point moves to a conformal sphere through n, c
                    // and w, giving χ. A stereographic projection from that sphere follows, with
                    // radius R = √(ρ0 ν0) and scale k0. Example at the origin: χ = χ0 and λ = 0,
                    // so B = 2 and the result is (falseE, falseN).
                    case ObliqueStereographic:
                    {
                        alt = geotemp.Altitude;
                        lat = Deg2rad(geotemp.Latitude);
                        lon = Deg2rad(geotemp.Longitude);
                        lat0 = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        double sinLat = Math.Sin(lat);
                        double sinOrig = Math.Sin(lat0);
                        double cosOrig = Math.Cos(lat0);
                        double nn = Math.Sqrt(1 + ecc2 * Math.Pow(cosOrig, 4) / (1 - ecc2));
                        double s1 = (1 + sinOrig) / (1 - sinOrig);
                        double s2 = (1 - ecc * sinOrig) / (1 + ecc * sinOrig);
                        double w1 = Math.Pow(s1 * Math.Pow(s2, ecc), nn);
                        double sinChi00 = (w1 - 1) / (w1 + 1);
                        double cc = (nn + sinOrig) * (1 - sinChi00) / ((nn - sinOrig) * (1 + sinChi00));
                        double sinChi0 = (cc * w1 - 1) / (cc * w1 + 1);
                        // Taking Cos of Asin makes cos χ0 nonnegative, which holds for any χ0
                        // within ±90°.
                        double cosChi0 = Math.Cos(Math.Asin(sinChi0));
                        double lambda = nn * (lon - lonOrig);
                        double sa = (1 + sinLat) / (1 - sinLat);
                        double sb = (1 - ecc * sinLat) / (1 + ecc * sinLat);
                        double w = cc * Math.Pow(sa * Math.Pow(sb, ecc), nn);
                        double sinChi = (w - 1) / (w + 1);
                        double cosChi = Math.Cos(Math.Asin(sinChi));
                        double k0 = scale;
                        double rhoOrig = a1 * (1 - ecc2) / Math.Pow(1 - ecc2 * sinOrig * sinOrig, 1.5);
                        double nuOrig = a1 / Math.Pow(1 - ecc2 * sinOrig * sinOrig, 0.5);
                        double rr = Math.Sqrt(rhoOrig * nuOrig);
                        double bb = 1 + sinChi * sinChi0 + cosChi * cosChi0 * Math.Cos(lambda);
                        GetUTM.X = falseE + 2 * rr * k0 * cosChi * Math.Sin(lambda) / bb;
                        GetUTM.Y = falseN + 2 * rr * k0 * (sinChi * cosChi0 - cosChi * sinChi0 * Math.Cos(lambda)) / bb;
                        GetUTM.Z = alt - ingeoid;
                        return GetUTM;
                    }
                    // Methods without a case fall through to the final null return.
                    default:
                        break;
                }
            }
            catch (Exception exc)
            {
                // The message is kept only in a local; the caller sees null.
                string err = exc.Message;
                return null;
            }
            return null;
        }

      
        /// <summary>
        /// Inverse of GeoToUTM: grid X, Y and Z back to latitude and longitude in degrees and
        /// height plus ingeoid, for the shared Method after activating datum. lon0 is read only by
        /// the transverse Mercator cases: as a zone number in plain TM and as a meridian in degrees
        /// in the South form. south asks those cases for the southern false northing. Every case
        /// wraps longitude into ±π. An unmatched Method or an exception gives null.
        /// </summary>
        public static PointLocation GeoFromUTM(PointW geoPunto, double ingeoid, int lon0, bool south, 
            string datum = "WGS84")
        {
            PointLocation runPoint = null;  
            double lon = 0; 
            double lat = 0; 
            double lat0 = 0; 
            double phi1 = 0; 
            double phi2 = 0; 
            double phiOrig = 0; 
            double lonOrig = 0; 
            int ret = GeoDatum.DatumGPS(datum); 
            double a1 = Ragmax; 
            double b1 = Ragmin; 
            int iter; 
            double scale = ScaleF; 
            const double sec2rad = 4.84813681109536E-06; 
            const double p1 = 29.2985 * sec2rad; 
            // Tolerance for the Hotine pole tests on U.
            double soglia = 0.0000000001; 
            double lonCentral = 0; 
            double ecc2 = (a1 * a1 - b1 * b1) / (a1 * a1); 
            double ecc = Math.Sqrt(ecc2);
            double compe = 1 - ecc2; 
            double eccp2 = ecc2 / compe; 
            // e1 = (1 − √(1 − e²))/(1 + √(1 − e²)) feeds the footpoint-latitude series of the
            // transverse Mercator inverse.
            double rraizv = Math.Sqrt(compe);
            double e1 = (1 - rraizv) / (1 + rraizv);
            double ecc4 = ecc2 * ecc2;
            double ecc6 = ecc4 * ecc2;
            double ecc8 = ecc6 * ecc2;
            double n = (a1 - b1) / (a1 + b1);
            double falseE = FalseE;
            double falseN = FalseN;
            double zoneOffset = 0;
            try
            {
                switch (Method)
                {
                    // Polyconic inverse. When y + M0 is near zero the point is on the equator and
                    // the longitude is linear in x. Otherwise φ is found by Newton steps starting
                    // from A = (M0 + y)/a, with B = x²/a² + A², for up to 20 steps.
                    case AmericanPolyconic:
                    {
                        phiOrig = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        double x = geoPunto.X - falseE;
                        double y = geoPunto.Y - falseN;
                        lon = 0;
                        lat = 0;
                        double m1 = 1 - 0.25 * ecc2 * (1 + ecc2 / 16 * (3 + 1.25 * ecc2));
                        double m2 = 0.375 * ecc2 * (1 + 0.25 * ecc2 * (1 + 0.46875 * ecc2));
                        double m3 = 0.05859375 * ecc4 * (1 + 0.75 * ecc2);
                        double m4 = ecc6 * 0.011393229166666666;
                        double mOrig = a1 * (m1 * phiOrig - m2 * Math.Sin(2 * phiOrig) + m3 * Math.Sin(4 * phiOrig) - m4 * Math.Sin(6 * phiOrig));
                        if (Math.Abs(y + mOrig) <= 0.00000001)
                        {
                            lat = 0;
                            lon = lonOrig + x / a1;
                        }
                        else
                        {
                            double aa = (mOrig + y) / a1;
                            double bb = x * x / (a1 * a1) + aa * aa;
                            double phi = aa;
                            double cc = 0;
                            double mm = 0;
                            double mDeriv = 0;
                            double ma = 0;
                            double esin = 0;
                            double delta = 0;
                            for (iter = 1; iter <= 20; iter++)
                            {
                                esin = ecc * Math.Sin(phi);
                                cc = Math.Sqrt(1 - esin * esin) * Math.Tan(phi);
                                mm = a1 * (m1 * phi - m2 * Math.Sin(2 * phi) + m3 * Math.Sin(4 * phi) - m4 * Math.Sin(6 * phi));
                                mDeriv = m1 - 2 * m2 * Math.Cos(2 * phi) + 4 * m3 * Math.Cos(4 * phi) - 6 * m4 * Math.Cos(6 * phi);
                                ma = mm / a1;
                                delta = (aa * (cc * ma + 1) - ma - 0.5 * cc * (ma * ma + bb)) /
                                    (ecc2 * Math.Sin(2 * phi) * (ma * ma + bb - 2 * aa * ma) / (4 * cc) + (aa - ma) * (cc * mDeriv - 2 / Math.Sin(2 * phi)) - mDeriv);
                                phi = phi - delta;
                                // lat is assigned only when a step falls to 1e-8 or below. After
                                // 20 steps without that, it keeps its starting value of 0.
                                if (Math.Abs(delta) <= 0.00000001)
                                {
                                    lat = phi;
                                    break;
                                }
                            }
                            cc = Math.Sqrt(1 - ecc2 * Math.Pow(Math.Sin(lat), 2)) * Math.Tan(lat);
                            // Longitude is λ0 + asin(x C / a)/sinφ, where C = √(1 − e² sin²φ)
                            // tanφ.
                            lon = lonOrig + Math.Asin(x * cc / a1) / Math.Sin(lat);
                        }
                        // A longitude beyond ±π is brought back by one full turn; each case below
                        // does the same before returning.
                        if (Math.Abs(lon) >= Math.PI) lon = lon - Math.Sign(lon) * 2 * Math.PI;
                        runPoint = new PointLocation(Rad2deg(lat), Rad2deg(lon), geoPunto.Z + ingeoid);
                        return runPoint;
                    }
                    // Albers inverse. ρ and θ come from the offset grid point, with signs chosen
                    // by the sign of n. Then q = (C − (ρn/a)²)/n, and latitude is iterated from
                    // the start value asin(q/2).
                    case AlbersEqualArea:
                    {
                        phiOrig = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        phi1 = Deg2rad(CnvLt1);
                        phi2 = Deg2rad(CnvLt2);
                        double sinOrig = Math.Sin(phiOrig);
                        double cosPhi1 = Math.Cos(phi1);
                        double sinPhi1 = Math.Sin(phi1);
                        double cosPhi2 = Math.Cos(phi2);
                        double sinPhi2 = Math.Sin(phi2);
                        double wOrig = 1 - ecc2 * Math.Pow(sinOrig, 2);
                        double w1 = 1 - ecc2 * Math.Pow(sinPhi1, 2);
                        double w2 = 1 - ecc2 * Math.Pow(sinPhi2, 2);
                        double mm1 = cosPhi1 / Math.Sqrt(w1);
                        double mm2 = cosPhi2 / Math.Sqrt(w2);
                        double qOrig = (1 - ecc2) * (sinOrig / wOrig - Math.Log((1 - ecc * sinOrig) / (1 + ecc * sinOrig)) / (2 * ecc));
                        double q1 = (1 - ecc2) * (sinPhi1 / w1 - Math.Log((1 - ecc * sinPhi1) / (1 + ecc * sinPhi1)) / (2 * ecc));
                        double q2 = (1 - ecc2) * (sinPhi2 / w2 - Math.Log((1 - ecc * sinPhi2) / (1 + ecc * sinPhi2)) / (2 * ecc));
                        double nn = (mm1 * mm1 - mm2 * mm2) / (q2 - q1);
                        double cc = mm1 * mm1 + nn * q1;
                        double rhoOrig = a1 * Math.Sqrt(cc - nn * qOrig) / nn;
                        double rho = 0;
                        double theta = 0;
                        if (nn >= 0)
                        {
                            theta = Math.Atan2(geoPunto.X - falseE, rhoOrig + falseN - geoPunto.Y);
                            rho = Math.Sqrt(Math.Pow(geoPunto.X - falseE, 2) + Math.Pow(rhoOrig + falseN - geoPunto.Y, 2));
                        }
                        else
                        {
                            theta = Math.Atan2(falseE - geoPunto.X, geoPunto.Y - rhoOrig - falseN);
                            rho = -Math.Sqrt(Math.Pow(geoPunto.X - falseE, 2) + Math.Pow(rhoOrig + falseN - geoPunto.Y, 2));
                        }
                        lon = lonOrig + theta / nn;
                        double qq = (cc - Math.Pow(rho * nn / a1, 2)) / nn;
                        iter = 0;
                        double prev = 0;
                        double sinPhi = 0;
                        double ww = 0;
                        lat = Math.Asin(qq / 2);
                        // Runs up to 10 steps and stops once a step changes lat by 1e-8 or less.
                        // prev starts at 0, so a first estimate of exactly 0 (q = 0) returns the
                        // equator without iterating.
                        for (; Math.Abs(lat - prev) > 0.00000001 && iter < 10; iter++)
                        {
                            prev = lat;
                            sinPhi = Math.Sin(prev);
                            double sin2Phi = sinPhi * sinPhi;
                            ww = 1 - ecc2 * sin2Phi;
                            lat = prev + Math.Pow(ww, 2) / (2 * Math.Cos(prev)) *
                                (qq / (1 - ecc2) - sinPhi / ww + Math.Log((1 - ecc * sinPhi) / (1 + ecc * sinPhi)) / (2 * ecc));
                        }
                        if (Math.Abs(lon) >= Math.PI) lon = lon - Math.Sign(lon) * 2 * Math.PI;
                        runPoint = new PointLocation(Rad2deg(lat), Rad2deg(lon), geoPunto.Z + ingeoid);
                        return runPoint;
                    }
                    // New Zealand map grid inverse. z is built from the northing and easting
                    // offsets over a. A first θ comes from the constF + i·constN series, then two
                    // refinement passes use the constC + i·constD coefficients. Finally Re θ goes
                    // through the constR polynomial into Δφ, and Im θ gives Δλ.
                    case NewZealandMapGrid:
                    {
                        double[] constR = {
                            1.5627014243, 0.5185406398, -0.03333098, -0.1052906, -0.0368594, 0.007317, 0.0122, 0.00394, -0.0013 };
                        double[] constC = {
                            0.7557853228, 0.249204646, -0.001541739, -0.10162907, -0.26623489, -0.6870983 };
                        double[] constD = {
                            0.0, 0.003371507, 0.04105856, 0.01727609, -0.36249218, -1.1651967 };
                        double[] constF = {
                            1.3231270439, -0.577245789, 0.508307513, -0.15094762, 1.01418179, 1.9660549 };
                        double[] constN = {
                            0.0, -0.007809598, -0.112208952, 0.18200602, 1.64497696, 2.5127645 };
                        double dy = (geoPunto.Y - falseN) / a1;
                        double dx = (geoPunto.X - falseE) / a1;
                        double powRe = 1;
                        double powIm = 0;
                        double tmpRe = 0;
                        double thetaRe = 0;
                        double thetaIm = 0;
                        int j;
                        for (j = 0; j <= 5; j++)
                        {
                            tmpRe = powRe * dy - powIm * dx;
                            double tmpIm = powIm * dy + powRe * dx;
                            powRe = tmpRe;
                            powIm = tmpIm;
                            thetaRe = thetaRe + constF[j] * powRe - constN[j] * powIm;
                            thetaIm = thetaIm + constN[j] * powRe + constF[j] * powIm;
                        }
                        // Two refinement passes. Each builds a complex numerator series and a
                        // complex denominator series from θ's powers and divides one by the other.
                        for (iter = 0; iter < 2; iter++)
                        {
                            double zRe = thetaRe;
                            double zIm = thetaIm;
                            double nextRe = 0;
                            double numRe = dy;
                            double numIm = dx;
                            for (j = 1; j <= 5; j++)
                            {
                                nextRe = zRe * thetaRe - zIm * thetaIm;
                                double nextIm = zIm * thetaRe + zRe * thetaIm;
                                zRe = nextRe;
                                zIm = nextIm;
                                numRe += (j - 1) * (constC[j] * zRe - constD[j] * zIm);
                                numIm += (j - 1) * (constD[j] * zRe + constC[j] * zIm);
                            }
                            zRe = 1;
                            zIm = 0;
                            double denRe = constC[0];
                            double denIm = constD[0];
                            for (j = 1; j <= 5; j++)
                            {
                                nextRe = zRe * thetaRe - zIm * thetaIm;
                                double nextIm = zIm * thetaRe + zRe * thetaIm;
                                zRe = nextRe;
                                zIm = nextIm;
                                denRe += j * (constC[j] * zRe - constD[j] * zIm);
                                denIm += j * (constD[j] * zRe + constC[j] * zIm);
                            }
                            // Complex division: the numerator times the conjugate of the
                            // denominator, over the squared modulus.
                            double den = denRe * denRe + denIm * denIm;
                            thetaRe = (numRe * denRe + numIm * denIm) / den;
                            thetaIm = (numIm * denRe - numRe * denIm) / den;
                        }
                        double dpsi = thetaRe;
                        double power = 1;
                        double dphi = 0;
                        for (j = 0; j <= 8; j++)
                        {
                            power = power * dpsi;
                            dphi += constR[j] * power;
                        }
                        phiOrig = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        // Δφ is in units of 100,000 arcseconds and is converted back to radians
                        // here.
                        lat = phiOrig + dphi * sec2rad * 100000;
                        lon = lonOrig + thetaIm;
                        if (Math.Abs(lon) >= Math.PI) lon = lon - Math.Sign(lon) * 2 * Math.PI;
                        runPoint = new PointLocation(Rad2deg(lat), Rad2deg(lon), geoPunto.Z + ingeoid);
                        return runPoint;
                    }
                    // Hotine inverse. It rebuilds the same constants as the forward case, rotates
                    // the grid offsets by CnvArs into v and u (shifted by uc), then forms Q, S, T,
                    // V and U. U near ±1 is a pole on lonCentral. Otherwise t gives the conformal
                    // latitude χ, and a series in e² converts it to geodetic latitude.
                    case HotineObliqueMercatorA:
                    case HotineObliqueMercatorB:
                    {
                        phiOrig = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        double azimrot = Deg2rad(CnvAzl);
                        double gammaC = Deg2rad(CnvArs);
                        double cosOrig = Math.Cos(phiOrig);
                        double sinOrig = Math.Sin(phiOrig);
                        double sin2Orig = sinOrig * sinOrig;
                        double sinAz = Math.Sin(azimrot);
                        double cosAz = Math.Cos(azimrot);
                        double sinGamma = Math.Sin(gammaC);
                        double cosGamma = Math.Cos(gammaC);
                        double bb = Math.Sqrt(1 + ecc2 * Math.Pow(cosOrig, 4) / compe);
                        double aa = a1 * bb * scale * Math.Sqrt(compe) / (1 - ecc2 * sin2Orig);
                        double tOrig = Math.Tan(Math.PI / 4 - phiOrig / 2) / Math.Pow((1 - ecc * sinOrig) / (1 + ecc * sinOrig), ecc / 2);
                        double dd = bb * Math.Sqrt(compe) / (cosOrig * Math.Sqrt(1 - ecc2 * sin2Orig));
                        double ff = 0;
                        double dd2 = dd * dd;
                        if (dd < 1)
                            dd2 = 1;
                        ff = dd + Math.Sqrt(dd2 - 1) * Math.Sign(phiOrig);
                        double hh = ff * Math.Pow(tOrig, bb);
                        double gg = (ff - 1 / ff) / 2;
                        double gamma0 = Math.Asin(sinAz / dd);
                        lonCentral = lonOrig - Math.Asin(gg * Math.Tan(gamma0)) / bb;
                        double uc = 0;
                        double u = 0;
                        double v = 0;
                        if (CnvAzl == 90)
                            uc = aa * (lonOrig - lonCentral);
                        else
                            uc = aa / bb * Math.Atan2(Math.Sqrt(dd2 - 1), cosAz) * Math.Sign(phiOrig);
                        // A rotation of exactly 90 degrees uses the swapped form directly instead
                        // of the sine and cosine terms.
                        if (CnvArs == 90)
                        {
                            v = falseN - geoPunto.Y;
                            u = geoPunto.X - falseE + uc;
                        }
                        else
                        {
                            v = (geoPunto.X - falseE) * cosGamma - (geoPunto.Y - falseN) * sinGamma;
                            u = (geoPunto.Y - falseN) * cosGamma + (geoPunto.X - falseE) * sinGamma + uc;
                        }
                        double qq = Math.Exp(-bb * v / aa);
                        double ss = (qq - 1 / qq) / 2;
                        double tq = (qq + 1 / qq) / 2;
                        double vv = Math.Sin(bb * u / aa);
                        double uu = (vv * Math.Cos(gamma0) + ss * Math.Sin(gamma0)) / tq;
                        double tt = Math.Pow(hh / Math.Sqrt((1 + uu) / (1 - uu)), 1 / bb);
                        lat = 0;
                        lon = 0;
                        if (Math.Abs(uu - 1) < soglia)
                        {
                            lat = Math.PI / 2;
                            lon = lonCentral;
                        }
                        else if (Math.Abs(uu + 1) < soglia)
                        {
                            lat = -Math.PI / 2;
                            lon = lonCentral;
                        }
                        else
                        {
                            double chi = Math.PI / 2 - 2 * Math.Atan(tt);
                            // Series in e² from conformal latitude χ to geodetic latitude. The
                            // Lambert and Mercator inverses below use the same series.
                            lat = chi + Math.Sin(2 * chi) * (ecc2 / 2 + 5 * ecc4 / 24 + ecc6 / 12 + 13 * ecc8 / 360) +
                                Math.Sin(4 * chi) * (7 * ecc4 / 48 + 29 * ecc6 / 240 + 811 * ecc8 / 11520) +
                                Math.Sin(6 * chi) * (7 * ecc6 / 120 + 81 * ecc8 / 1120) +
                                Math.Sin(8 * chi) * (4279 * ecc8 / 161280);
                            lon = lonCentral - Math.Atan2(ss * Math.Cos(gamma0) - vv * Math.Sin(gamma0), Math.Cos(bb * u / aa)) / bb;
                        }
                        if (Math.Abs(lon) >= Math.PI) lon = lon - Math.Sign(lon) * 2 * Math.PI;
                        runPoint = new PointLocation(Rad2deg(lat), Rad2deg(lon), geoPunto.Z + ingeoid);
                        return runPoint;
                    }
                    // Lambert inverse. It rebuilds the same n, F and rOrig as the forward case. r
                    // and θ come from the offsets, with the West form mirroring the easting, and r
                    // takes the sign of n. Then t = (r/aF)^(1/n), χ = π/2 − 2 atan t, and the
                    // series gives latitude. Longitude is θ/n + λ0, with p1 added back to θ in the
                    // Belgian form.
                    case LambertConic1SP:
                    case LambertConic2SP:
                    case LambertConic2SPBelgium:
                    case LambertConicWest:
                    {
                        phi1 = Deg2rad(CnvLt1);
                        phi2 = Deg2rad(CnvLt2);
                        phiOrig = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        double cosPhi1 = Math.Cos(phi1);
                        double sinPhi1 = Math.Sin(phi1);
                        double cosPhi2 = Math.Cos(phi2);
                        double sinPhi2 = Math.Sin(phi2);
                        double cosOrig = Math.Cos(phiOrig);
                        double sinOrig = Math.Sin(phiOrig);
                        double mOrig = 0;
                        double mm1 = 0;
                        double mm2 = 0;
                        double rOrig = 0;
                        double t1 = 0;
                        double t2 = 0;
                        double ff = 0;
                        double theta = 0;
                        double nn = 0;
                        double rr = 0;
                        lat = 0;
                        lon = 0;
                        double tOrig = Math.Tan(Math.PI / 4 - phiOrig / 2) / Math.Pow((1 - ecc * sinOrig) / (1 + ecc * sinOrig), ecc / 2);
                        if (Method == LambertConic1SP || Method == LambertConicWest)
                        {
                            mOrig = cosOrig / Math.Sqrt(1 - ecc2 * sinOrig * sinOrig);
                            nn = sinOrig;
                            ff = scale * mOrig / (nn * Math.Pow(tOrig, nn));
                        }
                        if (Method == LambertConic2SP || Method == LambertConic2SPBelgium)
                        {
                            mm1 = cosPhi1 / Math.Sqrt(1 - ecc2 * sinPhi1 * sinPhi1);
                            mm2 = cosPhi2 / Math.Sqrt(1 - ecc2 * sinPhi2 * sinPhi2);
                            t1 = Math.Tan(Math.PI / 4 - phi1 / 2) / Math.Pow((1 - ecc * sinPhi1) / (1 + ecc * sinPhi1), ecc / 2);
                            t2 = Math.Tan(Math.PI / 4 - phi2 / 2) / Math.Pow((1 - ecc * sinPhi2) / (1 + ecc * sinPhi2), ecc / 2);
                            nn = (Math.Log(mm1) - Math.Log(mm2)) / (Math.Log(t1) - Math.Log(t2));
                            ff = mm1 / (nn * Math.Pow(t1, nn));
                        }
                        rOrig = a1 * ff * Math.Pow(tOrig, nn);
                        double x = geoPunto.X;
                        double y = geoPunto.Y;
                        if (Method == LambertConicWest)
                        {
                            theta = Math.Atan2(falseE - x, rOrig - (y - falseN));
                            rr = Math.Sign(nn) * Math.Sqrt(Math.Pow(falseE - x, 2) + Math.Pow(rOrig - (y - falseN), 2));
                        }
                        else
                        {
                            theta = Math.Atan2(x - falseE, rOrig - (y - falseN));
                            rr = Math.Sign(nn) * Math.Sqrt(Math.Pow(x - falseE, 2) + Math.Pow(rOrig - (y - falseN), 2));
                        }
                        // r of zero is the cone apex, which maps to the pole on the side given by
                        // the sign of n.
                        if (rr == 0)
                            lat = Math.Sign(nn) * Math.PI / 2;
                        else
                        {
                            double tt = Math.Pow(rr / (a1 * ff), 1 / nn);
                            double chi = Math.PI / 2 - 2 * Math.Atan(tt);
                            lat = chi + (ecc2 / 2 + 5 * ecc4 / 24 + ecc6 / 12 + 13 * ecc8 / 360) * Math.Sin(2 * chi) +
                                (7 * ecc4 / 48 + 29 * ecc6 / 240 + 811 * ecc8 / 11520) * Math.Sin(4 * chi) +
                                (7 * ecc6 / 120 + 81 * ecc8 / 1120) * Math.Sin(6 * chi) +
                                4279 * ecc8 / 161280 * Math.Sin(8 * chi);
                        }
                        if (Method == LambertConic2SPBelgium)
                            lon = (theta + p1) / nn + lonOrig;
                        else
                            lon = theta / nn + lonOrig;
                        if (Math.Abs(lon) >= Math.PI) lon = lon - Math.Sign(lon) * 2 * Math.PI;
                        runPoint = new PointLocation(Rad2deg(lat), Rad2deg(lon), geoPunto.Z + ingeoid);
                        return runPoint;
                    }
                    // Krovak inverse. The cone radius and angle give the oblique-sphere
                    // coordinates T and D. Rotating back by α gives U and V. Latitude is then
                    // found by fixed-point iteration of φ = 2 atan(hz·((1 + e sinφ)/(1 − e
                    // sinφ))^(e/2)) − π/2, starting from the origin latitude.
                    case Krovak:
                    {
                        phi1 = Deg2rad(CnvLt1);
                        phiOrig = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        double alpha = Deg2rad(CnvAzl);
                        double sinPhi1 = Math.Sin(phi1);
                        double cosOrig = Math.Cos(phiOrig);
                        double sinOrig = Math.Sin(phiOrig);
                        double sin2Orig = sinOrig * sinOrig;
                        double cos2Orig = cosOrig * cosOrig;
                        double aa = a1 * Math.Sqrt(1 - ecc2) / (1 - ecc2 * sin2Orig);
                        double bb = Math.Sqrt(1 + ecc2 * cos2Orig * cos2Orig / (1 - ecc2));
                        double gamma0 = Math.Asin(sinOrig / bb);
                        double eOrig = Math.Pow((1 + ecc * sinOrig) / (1 - ecc * sinOrig), ecc * bb / 2);
                        double tanOrig = Math.Pow(Math.Tan(Math.PI / 4 + phiOrig / 2), bb);
                        double t0 = Math.Tan(Math.PI / 4 + gamma0 / 2) * eOrig / tanOrig;
                        double nn = sinPhi1;
                        double r0 = scale * aa / Math.Tan(phi1);
                        double rr = Math.Sqrt(Math.Pow(geoPunto.X - falseE, 2) + Math.Pow(geoPunto.Y - falseN, 2));
                        double theta = Math.Atan2(geoPunto.Y - falseN, geoPunto.X - falseE);
                        double dd = theta / sinPhi1;
                        double tt = 2 * Math.Atan(Math.Pow(r0 / rr, 1 / nn) * Math.Tan(Math.PI / 4 + phi1 / 2)) - Math.PI / 2;
                        double cosT = Math.Cos(tt);
                        double sinT = Math.Sin(tt);
                        double cosD = Math.Cos(dd);
                        double sinD = Math.Sin(dd);
                        double cosAlpha = Math.Cos(alpha);
                        double sinAlpha = Math.Sin(alpha);
                        double uu = Math.Asin(cosAlpha * sinT - sinAlpha * cosT * cosD);
                        double vv = Math.Asin(cosT * sinD / Math.Cos(uu));
                        lat = phiOrig;
                        // prev starts one radian away, so the loop runs at least once. It takes up
                        // to 10 steps with a tolerance of 1e-7.
                        double prev = lat + 1;
                        iter = 0;
                        double hz = Math.Pow(Math.Tan(uu / 2 + Math.PI / 4) / t0, 1 / bb);
                        double ee = 0;
                        double sinPhi = 0;
                        for (; Math.Abs(lat - prev) > 0.0000001 && iter < 10; iter++)
                        {
                            prev = lat;
                            sinPhi = Math.Sin(lat);
                            ee = Math.Pow((1 + ecc * sinPhi) / (1 - ecc * sinPhi), ecc / 2);
                            lat = 2 * Math.Atan(hz * ee) - Math.PI / 2;
                        }
                        // V was measured as λ0 − λ, so it is subtracted here.
                        lon = lonOrig - vv / bb;
                        if (Math.Abs(lon) >= Math.PI) lon = lon - Math.Sign(lon) * 2 * Math.PI;
                        runPoint = new PointLocation(Rad2deg(lat), Rad2deg(lon), geoPunto.Z + ingeoid);
                        return runPoint;
                    }
                    // Mercator inverse. It computes t = exp((N0 − N)/(a k)), χ = π/2 − 2 atan t,
                    // then latitude by the e² series; longitude is (E − E0)/(a k) + λ0. Variant B
                    // recomputes k from CnvLt0 as the forward case does. Example: a northing equal
                    // to falseN gives t = 1, χ = 0 and latitude 0.
                    case MercatorVariantA:
                    case MercatorVariantB:
                    {
                        phiOrig = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        double cosOrig = Math.Cos(phiOrig);
                        double sinOrig = Math.Sin(phiOrig);
                        double sin2Orig = sinOrig * sinOrig;
                        if (Method == MercatorVariantB)
                            scale = cosOrig / Math.Sqrt(1 - ecc2 * sin2Orig);
                        double tt = Math.Pow(Math.E, (falseN - geoPunto.Y) / (a1 * scale));
                        double chi = Math.PI / 2 - 2 * Math.Atan(tt);
                        lat = chi + (ecc2 / 2 + 5 * ecc4 / 24 + ecc6 / 12 + 13 * ecc8 / 360) * Math.Sin(2 * chi) +
                            (7 * ecc4 / 48 + 29 * ecc6 / 240 + 811 * ecc8 / 11520) * Math.Sin(4 * chi) +
                            (7 * ecc6 / 120 + 81 * ecc8 / 1120) * Math.Sin(6 * chi) +
                            4279 * ecc8 / 161280 * Math.Sin(8 * chi);
                        lon = (geoPunto.X - falseE) / (a1 * scale) + lonOrig;
                        if (Math.Abs(lon) >= Math.PI) lon = lon - Math.Sign(lon) * 2 * Math.PI;
                        runPoint = new PointLocation(Rad2deg(lat), Rad2deg(lon), geoPunto.Z + ingeoid);
                        return runPoint;
                    }
                    // Transverse Mercator inverse by the footpoint-latitude series.
                    case TransverseMercator:
                    case TransverseMercatorSouth:
                    case TransverseMercatorZoned:
                    {
                        // Non-South forms with south set and no false northing use 10,000,000 for
                        // this call only.
                        if (Method != TransverseMercatorSouth)
                        {
                            if (south && falseN == 0)
                                falseN = 10000000;
                        }
                        // Central meridian when CnvLn0 is zero. The South form takes lon0 in
                        // degrees directly. Plain TM treats lon0 as a zone: (lon0 − 31)·6 + 3, so
                        // zone 33 gives 15°. The zoned form reads the zone from the easting offset
                        // divided by 1,000,000, rounded, and writes CnvLn0 for later calls.
                        // Example: easting 4,500,000 with falseE 500,000 gives zone 4 and
                        // zoneOffset 4,000,000.
                        if (CnvLn0 == 0)
                        {
                            if (Method == TransverseMercatorSouth)
                                lonCentral = Deg2rad(lon0);
                            else if (Method == TransverseMercatorZoned)
                            {
                                int fuso = Convert.ToInt32((geoPunto.X - falseE) / 1000000);
                                zoneOffset = fuso * 1000000;
                                CnvLn0 = fuso * ConvWl + CnvLn1 - ConvWl / 2;
                                lonCentral = Deg2rad(CnvLn0);
                            }
                            else
                                lonCentral = Deg2rad((lon0 - 31) * 6 + 3);
                        }
                        else
                            lonCentral = Deg2rad(CnvLn0);
                        lat0 = Deg2rad(CnvLt0);
                        double mOrig = 0;
                        if (lat0 != 0)
                        {
                            double m1 = (1 - ecc2 / 4 - 3 * ecc4 / 64 - 5 * ecc6 / 256 - 7 * ecc8 / 1024) * lat0;
                            double m2 = (3 * ecc2 / 8 + 3 * ecc4 / 32 + 45 * ecc6 / 1024) * Math.Sin(2 * lat0);
                            double m3 = (15 * ecc4 / 256 + 45 * ecc6 / 1024) * Math.Sin(4 * lat0);
                            double m4 = 35 * ecc6 / 3072 * Math.Sin(6 * lat0);
                            mOrig = (m1 - m2 + m3 - m4) * a1;
                        }
                        double mm = 0;
                        // M is the origin arc plus the northing offset over k0. The South form
                        // subtracts instead, because its northing runs south.
                        if (Method == TransverseMercatorSouth)
                            mm = mOrig - (geoPunto.Y - falseN) / scale;
                        else
                            mm = mOrig + (geoPunto.Y - falseN) / scale;
                        double j1 = 3 * e1 / 2 - Math.Pow(3 * e1, 3) / 32;
                        double j2 = 21 * e1 * e1 / 16 - 55 * e1 * e1 * e1 * e1 / 32;
                        double j3 = 151 * e1 * e1 * e1 / 96;
                        double j4 = 1097 * e1 * e1 * e1 * e1 / 512;
                        // μ is M divided by a times the rectifying factor, and the e1 series turns
                        // μ into the footpoint latitude φ1.
                        double mu = mm / (a1 * (1 - ecc2 / 4 - 3 * ecc2 * ecc2 / 64 - 5 * ecc2 * ecc2 * ecc2 / 256 - 7 * ecc2 * ecc2 * ecc2 * ecc2 / 1024));
                        double phiFoot = mu + j1 * Math.Sin(2 * mu) + j2 * Math.Sin(4 * mu) + j3 * Math.Sin(6 * mu) + j4 * Math.Sin(8 * mu);
                        double t1 = Math.Pow(Math.Tan(phiFoot), 2);
                        double c1 = eccp2 * Math.Pow(Math.Cos(phiFoot), 2);
                        double sin2Foot = Math.Pow(Math.Sin(phiFoot), 2);
                        double nu1 = a1 / Math.Sqrt(1 - ecc2 * sin2Foot);
                        double rho1 = a1 * compe / Math.Pow(1 - ecc2 * sin2Foot, 1.5);
                        double dd = 0;
                        // D is the easting offset over ν1·k0. The South form measures it westward
                        // from falseE. The zoned form removes zoneOffset first.
                        if (Method == TransverseMercatorSouth)
                            dd = (falseE - geoPunto.X) / (nu1 * scale);
                        else
                            dd = (geoPunto.X - falseE - zoneOffset) / (nu1 * scale);
                        double lat1 = nu1 * Math.Tan(phiFoot) / rho1;
                        double lat2 = dd * dd / 2;
                        double lat3 = (5 + 3 * t1 + 10 * c1 - 4 * c1 * c1 - 9 * eccp2) * Math.Pow(dd, 4) / 24;
                        double lat4 = (61 + 90 * t1 + 298 * c1 + 45 * t1 * t1 - 3 * c1 * c1 - 252 * eccp2) * Math.Pow(dd, 6) / 720;
                        lat = phiFoot - lat1 * (lat2 - lat3 + lat4);
                        double lon2 = (1 + 2 * t1 + c1) * Math.Pow(dd, 3) / 6;
                        double lon3 = (5 - 2 * c1 + 28 * t1 - 3 * c1 * c1 + 8 * eccp2 + 24 * t1 * t1) * Math.Pow(dd, 5) / 120;
                        lon = (dd - lon2 + lon3) / Math.Cos(phiFoot) + lonCentral;
                        if (Math.Abs(lon) >= Math.PI) lon = lon - Math.Sign(lon) * 2 * Math.PI;
                        // ConvLn is subtracted here, undoing the offset the forward case added.
                        if (ConvLn != 0)
                            runPoint = new PointLocation(Rad2deg(lat), Rad2deg(lon) - ConvLn, geoPunto.Z + ingeoid);
                        else
                            runPoint = new PointLocation(Rad2deg(lat), Rad2deg(lon), geoPunto.Z + ingeoid);
                        return runPoint;
                    }
                    case TransverseMercatorSeries:
                    {
                        // Same rule as the zoned case: with CnvLn0 unset, the zone comes from the
                        // rounded easting offset divided by 1,000,000, and CnvLn0 is written for
                        // later calls.
                        if (CnvLn0 == 0)
                        {
                            int fuso = Convert.ToInt32((geoPunto.X - falseE) / 1000000);
                            CnvLn0 = fuso * ConvWl + CnvLn1 - ConvWl / 2;
                            zoneOffset = fuso * 1000000;
                        }
                        double n2 = n * n;
                        double n3 = n2 * n;
                        double n4 = n3 * n;
                        double n5 = n4 * n;
                        double n6 = n5 * n;
                        double n7 = n6 * n;
                        double n8 = n7 * n;
                        double aa = a1 / (1 + n) * (1 + n2 / 4 + n4 / 64 + n6 / 256 + 25 * n8 / 16384);
                        double beta1 = -n / 2 + 2 * n2 / 3 - 37 * n3 / 96 + n4 / 360 + 81 * n5 / 512 - 96199 * n6 / 604800 + 5406467.0 * n7 / 38707200.0 - 7944359.0 * n8 / 67737600.0;
                        double beta2 = -n2 / 48 - n3 / 15 + 437 * n4 / 1440 - 46 * n5 / 105 + 1118711.0 * n6 / 3870720.0 - 51841 * n7 / 1209600 - 24749483.0 * n8 / 348364800.0;
                        double beta3 = -17 * n3 / 480 + 37 * n4 / 840 + 209 * n5 / 4480 - 5569 * n6 / 90720 - 9261899.0 * n7 / 58060800.0 + 6457463.0 * n8 / 17740800.0;
                        double beta4 = -4397 * n4 / 161280 + 11 * n5 / 504 + 830251 * n6 / 7257600 - 466511 * n7 / 2494800 - 324154477.0 * n8 / 7664025600.0;
                        double beta5 = -4583 * n5 / 161280 + 108847 * n6 / 3991680 + 8005831.0 * n7 / 63866880.0 - 22894433.0 * n8 / 124540416.0;
                        double beta6 = -20648693.0 * n6 / 638668800.0 + 16363163.0 * n7 / 518918400.0 + 2204645983.0 * n8 / 12915302400.0;
                        double beta7 = -219941297.0 * n7 / 5535129600.0 + 497323811.0 * n8 / 12454041600.0;
                        double beta8 = -191773887257.0 * n8 / 3719607091200.0;
                        // The encoded zone offset is removed and k0 divided out. zoneOffset stays 0
                        // when CnvLn0 was already set, so eastings that still carry a zone prefix
                        // are then read as lying far off the meridian.
                        double eta = (geoPunto.X - falseE - zoneOffset) / (scale * aa);
                        double xi = (geoPunto.Y - falseN) / (scale * aa);
                        double etaP = eta + beta1 * Math.Cos(2 * xi) * Math.Sinh(2 * eta) + beta2 * Math.Cos(4 * xi) * Math.Sinh(4 * eta) +
                            beta3 * Math.Cos(6 * xi) * Math.Sinh(6 * eta) + beta4 * Math.Cos(8 * xi) * Math.Sinh(8 * eta) +
                            beta5 * Math.Cos(10 * xi) * Math.Sinh(10 * eta) + beta6 * Math.Cos(12 * xi) * Math.Sinh(12 * eta) +
                            beta7 * Math.Cos(14 * xi) * Math.Sinh(14 * eta) + beta8 * Math.Cos(16 * xi) * Math.Sinh(16 * eta);
                        double xiP = xi + beta1 * Math.Sin(2 * xi) * Math.Cosh(2 * eta) + beta2 * Math.Sin(4 * xi) * Math.Cosh(4 * eta) +
                            beta3 * Math.Sin(6 * xi) * Math.Cosh(6 * eta) + beta4 * Math.Sin(8 * xi) * Math.Cosh(8 * eta) +
                            beta5 * Math.Sin(10 * xi) * Math.Cosh(10 * eta) + beta6 * Math.Sin(12 * xi) * Math.Cosh(12 * eta) +
                            beta7 * Math.Sin(14 * xi) * Math.Cosh(14 * eta) + beta8 * Math.Sin(16 * xi) * Math.Cosh(16 * eta);
                        double sinhEta = Math.Sinh(etaP);
                        double sinXi = Math.Sin(xiP);
                        double cosXi = Math.Cos(xiP);
                        // tauP is the tangent of the conformal latitude recovered from ξ′ and η′.
                        // tau0 is the starting guess for tanφ.
                        double tauP = sinXi / Math.Sqrt(sinhEta * sinhEta + cosXi * cosXi);
                        double tau0 = sinhEta / cosXi;
                        double sigma = 0;
                        double sigma0 = 0;
                        double tau = tau0;
                        double sigma2 = 0;
                        double tau2 = 0;
                        // prev starts one away from tau, so the loop runs at least once. It takes
                        // up to 10 steps with a tolerance of 1e-7.
                        double prev = tau + 1;
                        iter = 0;
                        for (; Math.Abs(tau - prev) > 0.0000001 && iter < 10; iter++)
                        {
                            prev = tau;
                            tau2 = tau * tau;
                            sigma0 = ecc * tau / Math.Sqrt(1 + tau2);
                            sigma = Math.Sinh(ecc * Math.Log((1 + sigma0) / (1 - sigma0)) / 2);
                            sigma2 = sigma * sigma;
                            // Newton step on f(τ) = τ√(1+σ²) − σ√(1+τ²) − τ′, where σ depends on
                            // τ. The denominator is f′(τ).
                            tau -= (tau * Math.Sqrt(1 + sigma2) - sigma * Math.Sqrt(1 + tau2) - tauP) /
                                ((Math.Sqrt(1 + sigma2) * Math.Sqrt(1 + tau2) - sigma * tau) * (1 - ecc2) * Math.Sqrt(1 + tau2) / (1 + (1 - ecc2) * tau2));
                        }
                        lat = Math.Atan(tau);
                        lon = Deg2rad(CnvLn0) + Math.Atan2(sinhEta, cosXi);
                        if (Math.Abs(lon) >= Math.PI) lon = lon - Math.Sign(lon) * 2 * Math.PI;
                        runPoint = new PointLocation(Rad2deg(lat), Rad2deg(lon), geoPunto.Z + ingeoid);
                        return runPoint;
                    }
                    // Oblique stereographic inverse. It rebuilds R, n, c and χ0 as in the forward
                    // case. The offset point gives the angles i and j and the conformal latitude
                    // χ. Longitude is (j + 2i)/n + λ0, and ψ, the isometric latitude from χ, is
                    // then iterated into geodetic latitude.
                    case ObliqueStereographic:
                    {
                        lat0 = Deg2rad(CnvLt0);
                        lonOrig = Deg2rad(CnvLn0);
                        double sinOrig = Math.Sin(lat0);
                        double cosOrig = Math.Cos(lat0);
                        double rhoOrig = a1 * (1 - ecc2) / Math.Pow(1 - ecc2 * sinOrig * sinOrig, 1.5);
                        double nuOrig = a1 / Math.Pow(1 - ecc2 * sinOrig * sinOrig, 0.5);
                        double rr = Math.Sqrt(rhoOrig * nuOrig);
                        double nn = Math.Sqrt(1 + ecc2 * Math.Pow(cosOrig, 4) / (1 - ecc2));
                        double s1 = (1 + sinOrig) / (1 - sinOrig);
                        double s2 = (1 - ecc * sinOrig) / (1 + ecc * sinOrig);
                        double w1 = Math.Pow(s1 * Math.Pow(s2, ecc), nn);
                        double sinChi00 = (w1 - 1) / (w1 + 1);
                        double cc = (nn + sinOrig) * (1 - sinChi00) / ((nn - sinOrig) * (1 + sinChi00));
                        double chi0 = Math.Asin((cc * w1 - 1) / (cc * w1 + 1));
                        double gg = 2 * rr * scale * Math.Tan(Math.PI / 4 - chi0 / 2);
                        double hh = 4 * rr * scale * Math.Tan(chi0) + gg;
                        double ii = Math.Atan2(geoPunto.X - falseE, hh + geoPunto.Y - falseN);
                        double jj = Math.Atan2(geoPunto.X - falseE, gg - geoPunto.Y + falseN) - ii;
                        double chi = chi0 + 2 * Math.Atan2(geoPunto.Y - falseN - (geoPunto.X - falseE) * Math.Tan(jj / 2), 2 * rr * scale);
                        lon = (jj + 2 * ii + lonOrig - lonOrig) / nn + lonOrig;
                        double psi = 0.5 * Math.Log((1 + Math.Sin(chi)) / (cc * (1 - Math.Sin(chi)))) / nn;
                        // Starts from the spherical inverse of ψ and runs up to 10 Newton steps
                        // until the change falls below 1e-7.
                        lat = 2 * Math.Atan(Math.Pow(Math.E, psi)) - Math.PI / 2;
                        double psiI = 0;
                        double prev = lat + 1;
                        iter = 0;
                        for (; Math.Abs(lat - prev) > 0.0000001 && iter < 10; iter++)
                        {
                            prev = lat;
                            psiI = Math.Log(Math.Tan(lat / 2 + Math.PI / 4) * Math.Pow((1 - ecc * Math.Sin(lat)) / (1 + ecc * Math.Sin(lat)), ecc / 2));
                            lat = prev - (psiI - psi) * Math.Cos(prev) * (1 - ecc2 * Math.Pow(Math.Sin(prev), 2)) / (1 - ecc2);
                        }
                        if (Math.Abs(lon) >= Math.PI) lon = lon - Math.Sign(lon) * 2 * Math.PI;
                        runPoint = new PointLocation(Rad2deg(lat), Rad2deg(lon), geoPunto.Z + ingeoid);
                        return runPoint;
                    }
                    default:
                        break;
                }
            }
            catch (Exception exc)
            {
                // The message is kept only in a local; the method then returns null below.
                string erro = exc.Message;
            }
            return null;
        }

    }
    
        
}
