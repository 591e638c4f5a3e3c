/*
 * Shows the phone's heading as text and on a rotating card, and also the true heading once a
 * declination is known. OnCreate finds the views and the orientation sensor once. OnResume
 * registers this activity as the sensor listener and OnPause unregisters it, so readings arrive
 * only while the screen is in front. Each reading goes through OnSensorChanged.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Hardware;
using Android.Widget;

namespace MelraRen
{
    /// <summary>
    /// The compass: the magnetic heading from the orientation sensor and, once the magnetic
    /// declination of the place is known (ModMain.magnDecl, in radians), the true heading; both in
    /// the user's angle format.
    /// </summary>
    [Activity(Label = "CompassActivity")]
    public class CompassActivity : Activity, ISensorEventListener
    {
        TextView TxtHeading, TxtTrueHeading, TxtDeclination;
        ImageView CompassCard;
        SensorManager mySensorManager;
        Sensor sensOrientation;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.View_Compass);
            try
            {
                TxtHeading = FindViewById<TextView>(Resource.Id.TxtHeading);
                TxtTrueHeading = FindViewById<TextView>(Resource.Id.TxtTrueHeading);
                TxtDeclination = FindViewById<TextView>(Resource.Id.TxtDeclination);
                CompassCard = FindViewById<ImageView>(Resource.Id.CompassCard);

                mySensorManager = (SensorManager)GetSystemService(SensorService);
                sensOrientation = mySensorManager.GetDefaultSensor(SensorType.Orientation);
                // Without the sensor the listener is never registered, so this message stays and
                // OnSensorChanged never runs.
                if (sensOrientation == null)
                {
                    TxtHeading.Text = Resources.GetString(Resource.String.CompassNoSensor);
                }
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (sensOrientation != null) { mySensorManager.RegisterListener(this, sensOrientation, SensorDelay.Ui); }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Unregistering with only the listener removes it from every sensor, which pairs with
            // the single registration in OnResume.
            if (mySensorManager != null) { mySensorManager.UnregisterListener(this); }
        }

        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
        }

        /// <summary>
        /// The azimuth (degrees from magnetic north) is shown as it is; the true heading adds the
        /// declination (east positive) and is kept within 0 to 360 degrees.
        /// </summary>
        public void OnSensorChanged(SensorEvent e)
        {
            try
            {
                double heading = e.Values[0];
                // The card turns against the heading so its north mark keeps pointing north: a
                // heading of 90 rotates it by -90 degrees.
                CompassCard.Rotation = -(float)heading;
                TxtHeading.Text = Resources.GetString(Resource.String.CompassMagnetic) + ": " + ModUtil.DegreeConvert(heading, "0.0").Trim();
                // NaN means the declination is not known yet; both lines show dashes until
                // ModMain.magnDecl is set.
                if (double.IsNaN(ModMain.magnDecl))
                {
                    TxtDeclination.Text = Resources.GetString(Resource.String.CompassDeclination) + ": - - -";
                    TxtTrueHeading.Text = Resources.GetString(Resource.String.CompassTrue) + ": - - -";
                }
                else
                {
                    // Adding 360 before % keeps the result positive, since C# % keeps the sign of
                    // the left side. For example, 5 + (-10) + 360 = 355, and 350 + 15 + 360 = 725,
                    // where 725 % 360 = 5.
                    double trueHeading = (heading + ModUtil.Rad2deg(ModMain.magnDecl) + 360) % 360;
                    TxtDeclination.Text = Resources.GetString(Resource.String.CompassDeclination) + ": " + ModUtil.DegreeConvert(ModUtil.Rad2deg(ModMain.magnDecl), "0.0").Trim();
                    TxtTrueHeading.Text = Resources.GetString(Resource.String.CompassTrue) + ": " + ModUtil.DegreeConvert(trueHeading, "0.0").Trim();
                }
            }
            catch (System.Exception ex)
            {
                string a = ex.Message;
            }
        }
    }
}
