/*
 * Receives fused location updates and passes availability changes and a single chosen position to
 * MainActivity. A batch with one fix is forwarded as is. With several fixes, Location_accuracy
 * picks the fix with the smallest accuracy radius, else the first fused or gps fix, else the
 * result of Location_meanPntIWD. That method projects every fix to UTM in geoMeanW and calls
 * Location_meanCalculate repeatedly. Each call moves the shared estimate stored at the end of
 * geoMeanW toward the fixes using inverse-distance weights, until the step size settles; the
 * estimate is then projected back to latitude and longitude.
 */
using System;
using System.Linq;
using Android.Locations;
using Android.Gms.Location;

namespace MelraRen
{
    class FusedLocationProviderCallback : LocationCallback
    {
        readonly MainActivity activity;
        PointLocation[] pointlist;
        /// <summary>
        /// Count of fixes in the batch being averaged; both averaging methods use it to locate the
        /// two estimate slots in geoMeanW.
        /// </summary>
        int numLocations;
        /// <summary>
        /// Slots 0..numLocations-1 hold the fixes in UTM, slot numLocations the current estimate
        /// and slot numLocations+1 the estimate before the latest step.
        /// </summary>
        PointW[] geoMeanW;

        public FusedLocationProviderCallback(MainActivity activity)
        {
            this.activity = activity;
        }

        public override void OnLocationAvailability(LocationAvailability locationAvailability)
        {
            if (locationAvailability.IsLocationAvailable)
            {
                activity.HandleProviderEnabled();
            }
            else
            {
                activity.HandleProviderDisabled();
            }
        }

        public override void OnLocationResult(LocationResult result)
        {
            // An empty batch is ignored, so MainActivity gets no call for it.
            if (result.Locations.Any())
            {
                if (result.Locations.Count == 1)
                    activity.HandleLocationResult(result.Locations.First());
                else
                    activity.HandleLocationResult (Location_accuracy (result));
            }
        }

        Location Location_accuracy(LocationResult result)
        {
            //  The function selects the most accurate available location and passes it to the processing procedure
            //  if there are more than two locations available in list
            //  selects the coordinate closest to the mean calculated with the iteratively weighted meam
            //  see: hydrographic survey, Hoar & Stocking, London 1976

            float accuracymin = 10000.0f;
            // Starting at 10000 lets any fix with an accuracy below 10000 m win; flagaccuracy
            // records that one did, because index 0 is also the default.
            int accuracyminindex = 0;
            bool flagaccuracy = false;

            //  selects the coordinate with the maximum value of accuracy
            for (int i = 0; i < result.Locations.Count; i++)
            {
                if (result.Locations[i].HasAccuracy)
                {
                    // The strict comparison keeps the earlier fix on ties: accuracies 12, 5, 5
                    // select index 1.
                    if (result.Locations[i].Accuracy < accuracymin)
                    {
                        accuracymin = result.Locations[i].Accuracy;
                        accuracyminindex = i;
                        flagaccuracy = true;
                    }
                }
            }
            if (flagaccuracy)
            {
                return result.Locations[accuracyminindex];
            }

            //  select a fused or gps position
            for (int i = 0; i < result.Locations.Count; i++)
            {
                // Reached only when no fix reported a usable accuracy.
                if (result.Locations [i].Provider == "fused" || result.Locations [i].Provider == "gps")
                {
                    return result.Locations [i];
                }
            }

            ////calculate statistic an return one position, "the gravity mean"
            return Location_meanPntIWD(result);
        }

        Location Location_meanPntIWD(LocationResult result)
        {
            /// <summary>
            /// It calculates the mean value between the n coordinates checking precision of each measurement 
            /// </summary>
            /// <returns>The point.</returns>
            /// see: hydrographic survey, Hoar & Stocking, London 1976


            Location lM = result.Locations.First();

            // The first fix is the starting estimate and also sets the UTM zone and hemisphere for
            // the whole batch.
            PointLocation geoM = new PointLocation(lM.Latitude, lM.Longitude, lM.Altitude);

            int imisure = result.Locations.Count();
            pointlist = new PointLocation[result.Locations.Count + 1];

            GeoDatum.DatumGPS("WGS84");
            int meridianO = 0;
            string zonaLat = string.Empty;
            // meridianO from the first fix is also passed to GeoFromUTM for the back projection,
            // so the estimate returns through the same zone.
            Geo3D.ZonaUTM(geoM, ref meridianO, ref zonaLat, "WGS84");
            Geo3D.Merid0 = meridianO;
            Geo3D.Zonalt = zonaLat;

            numLocations = imisure;
            bool southHEmisphere = false;
            if (geoM.Latitude < 0)
            {
                southHEmisphere = true;
            }

            PointLocation[] ptGeo = new PointLocation[numLocations];

            int k;
            geoMeanW = new PointW[numLocations + 2];

            for (int i = 0; i < result.Locations.Count; i++)
            {
                ptGeo[i] = new PointLocation (result .Locations [i].Latitude , result .Locations [i].Longitude , result .Locations [i].Altitude);
            }

            for (int i = 0; i < numLocations; i++)
            {
                geoMeanW[i] = Geo3D.GeoToUTM(ptGeo[i],0,"WGS84");
            }

            // The estimate slot starts at the first fix.
            geoMeanW[numLocations] = Geo3D.GeoToUTM (geoM, 0, "WGS84");

            // The previous-estimate slot is overwritten by Location_meanCalculate before it is
            // read.
            geoMeanW[numLocations + 1] = new PointW();


            double diffmean = 0.0;
            // diffmean is the length of the latest step; starting diffmeanpre at 100 makes the
            // first change large unless the first step is close to 100.
            double diffmeanpre = 100.0;
            double precision = 0.05;
            double deltaprecision = 0.0;
            k = 0;
            while (true)
            {


                Location_meanCalculate ();


                diffmean = Math.Sqrt(Math.Pow((geoMeanW[numLocations].X - geoMeanW[numLocations + 1].X), 2) +
                                     Math.Pow((geoMeanW[numLocations].Y - geoMeanW[numLocations + 1].Y), 2) +
                                     Math.Pow((geoMeanW[numLocations].Z - geoMeanW[numLocations + 1].Z), 2));

                k++;

                deltaprecision = Math.Abs(diffmeanpre - diffmean);
                // After the second pass the threshold tightens from 0.05 to 0.02 if the step
                // length has already settled. Example: steps 3.00 then 3.01 give changes of 97 and
                // 0.01; 0.01 is below 0.05, so precision becomes 0.02, and 0.01 is still below it,
                // so the loop stops.
                if (k == 2)
                {
                    if (deltaprecision  < precision)
                    {
                        precision = 0.02;
                    }
                }
                if (deltaprecision < precision) break;
                // Caps the loop at 11 passes when the step length keeps changing.
                if (k>10) break;
                diffmeanpre = diffmean;
            }


            geoM = Geo3D.GeoFromUTM(geoMeanW[numLocations], 0, meridianO, southHEmisphere, "WGS84");

            // The result is written into the first Location object, so its other fields, such as
            // time and provider, stay those of the first fix.
            lM.Latitude  = geoM.Latitude;
            lM.Longitude  = geoM.Longitude;
            lM.Altitude  = geoM.Altitude;
            return lM;
        }

        /// <summary>
        /// Performs one inverse-distance step: the new estimate equals sum(p/d) divided by sum(1/d)
        /// over the fixes, where d is each fix's distance from the current estimate. Example in one
        /// axis: estimate 0 and fixes at 1 and 3 give (1/1 + 3/3) / (1 + 1/3) = 1.5, so the
        /// estimate moves to 1.5.
        /// </summary>
        void Location_meanCalculate()
        {
            /// <summary>
            /// It calculates the mean value between the n coordinates 
            /// </summary>
            /// see: hydrographic survey, Hoar & Stocking, London 1976

            double X_mean = 0;
            double Y_mean = 0;
            double Z_mean = 0;

            double dist;

            double W = 0;

            // Copied field by field so that slot numLocations+1 keeps the values from before this
            // step while slot numLocations moves.
            geoMeanW[numLocations + 1].X = geoMeanW[numLocations].X;
            geoMeanW[numLocations + 1].Y = geoMeanW[numLocations].Y;
            geoMeanW[numLocations + 1].Z = geoMeanW[numLocations].Z;

            for (int i = 0; i < numLocations; i++)
            {
                // A fix that coincides with the estimate is skipped, since its distance would be
                // zero and the division would fail.
                if ((geoMeanW[i].X - geoMeanW[numLocations].X != 0) || (geoMeanW[i].Y - geoMeanW[numLocations].Y != 0) || (geoMeanW[i].Z - geoMeanW[numLocations].Z != 0))
                {
                    dist = Math.Sqrt(Math.Pow((geoMeanW[i].X - geoMeanW[numLocations].X), 2) +
                                     Math.Pow((geoMeanW[i].Y - geoMeanW[numLocations].Y), 2) +
                                     Math.Pow((geoMeanW[i].Z - geoMeanW[numLocations].Z), 2));
                    if (geoMeanW[i].X - geoMeanW[numLocations].X != 0)
                    {

                        X_mean += ((geoMeanW[i].X - geoMeanW[numLocations].X) / dist);
                    }
                    if (geoMeanW[i].Y - geoMeanW[numLocations].Y != 0)
                    {

                        Y_mean += ((geoMeanW[i].Y - geoMeanW[numLocations].Y) / dist);
                    }
                    if (geoMeanW[i].Z - geoMeanW[numLocations].Z != 0)
                    {

                        Z_mean += ((geoMeanW[i].Z - geoMeanW[numLocations].Z) / dist);
                    }
                    W = W + 1.0 / dist;
                }
            }

            // W stays 0 only when every fix equals the estimate; the sums are then zero and the
            // estimate does not move.
            if (W > 0)
            {
                X_mean = X_mean / W;
                Y_mean = Y_mean / W;
                Z_mean = Z_mean / W;
            }


            geoMeanW[numLocations].X += X_mean;
            geoMeanW[numLocations].Y += Y_mean;
            geoMeanW[numLocations].Z += Z_mean;

        }
    }
}
