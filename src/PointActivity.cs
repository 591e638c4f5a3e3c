using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace MelraRen
{
    /// <summary>
    /// A route point typed by hand, in the user's angle format, or a place searched by name
    /// through LocationActivity. The point goes back in ModMain.geoManual with tryManual set, and
    /// the main screen adds it to the route when it resumes. Not NoHistory: it must still be there
    /// when LocationActivity returns.
    /// </summary>
    [Activity(Label = "PointActivity")]
    public class PointActivity : Activity
    {
        TextView lblPointDegree, TxtPointMsg;
        EditText TxtLatDeg, TxtLatMin, TxtLatSec;
        EditText TxtLonDeg, TxtLonMin, TxtLonSec;
        EditText TxtPlace, TxtCountry;
        Button BtnPointOk, BtnPointSearch;
        bool dmsFormat = false;
        bool placeSearch = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.layout_point);
                lblPointDegree = FindViewById<TextView>(Resource.Id.lblPointDegree);
                TxtPointMsg = FindViewById<TextView>(Resource.Id.TxtPointMsg);
                TxtLatDeg = FindViewById<EditText>(Resource.Id.TxtLatDeg);
                TxtLatMin = FindViewById<EditText>(Resource.Id.TxtLatMin);
                TxtLatSec = FindViewById<EditText>(Resource.Id.TxtLatSec);
                TxtLonDeg = FindViewById<EditText>(Resource.Id.TxtLonDeg);
                TxtLonMin = FindViewById<EditText>(Resource.Id.TxtLonMin);
                TxtLonSec = FindViewById<EditText>(Resource.Id.TxtLonSec);
                TxtPlace = FindViewById<EditText>(Resource.Id.TxtPlace);
                TxtCountry = FindViewById<EditText>(Resource.Id.TxtCountry);

                BtnPointOk = FindViewById<Button>(Resource.Id.BtnPointOk);
                BtnPointOk.Click += BtnPointOk_Click;
                BtnPointSearch = FindViewById<Button>(Resource.Id.BtnPointSearch);
                BtnPointSearch.Click += BtnPointSearch_Click;

                lblPointDegree.Text = Resources.GetString(Resource.String.TxtLatitude) + " / " + Resources.GetString(Resource.String.TxtLongitude)
                                    + " (" + ModUtil.DegrDisplay(ModMain.MInitDegree) + ")";

                // The minute and second fields appear only in degree-minute-second mode.
                dmsFormat = (ModMain.MInitDegree.Trim() == ModUtil.StringLoader("UnitD3").Substring(0, 1));
                ViewStates minSec = dmsFormat ? ViewStates.Visible : ViewStates.Gone;
                TxtLatMin.Visibility = minSec;
                TxtLatSec.Visibility = minSec;
                TxtLonMin.Visibility = minSec;
                TxtLonSec.Visibility = minSec;

                TxtPointMsg.Text = string.Empty;
            }
            catch (Exception ex)
            {
                string a = ex.Message;
            }
        }

        /// <summary>
        /// Back from LocationActivity: in route mode it leaves the picked place in geoWeathr and sets
        /// tryManual; viewList set instead means the search failed.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (!placeSearch) return;
            placeSearch = false;
            if (ModMain.tryManual)
            {
                ModMain.geoManual = ModMain.geoWeathr;
                Finish();
            }
            else if (ModMain.viewList)
            {
                ModMain.viewList = false;
                ShowMessage(Resources.GetString(Resource.String.PointNotFound));
            }
        }

        private void BtnPointOk_Click(object sender, EventArgs e)
        {
            double latitude = 0, longitude = 0;
            try
            {
                TxtPointMsg.SetBackgroundColor(Android.Graphics.Color.White);
                TxtPointMsg.Text = string.Empty;

                if (!ReadAngle(TxtLatDeg, TxtLatMin, TxtLatSec, ref latitude)) return;
                if (!ReadAngle(TxtLonDeg, TxtLonMin, TxtLonSec, ref longitude)) return;

                if (latitude < -90 || latitude > 90)
                {
                    TxtLatDeg.SetBackgroundColor(Android.Graphics.Color.Red);
                    ShowMessage(Resources.GetString(Resource.String.PointErrRange));
                    return;
                }
                if (longitude < -180 || longitude > 180)
                {
                    TxtLonDeg.SetBackgroundColor(Android.Graphics.Color.Red);
                    ShowMessage(Resources.GetString(Resource.String.PointErrRange));
                    return;
                }

                ModMain.geoManual = new PointLocation(latitude, longitude, double.NaN);
                ModMain.tryManual = true;
                Finish();
            }
            catch (Exception ex)
            {
                string a = ex.Message;
            }
        }

        private void BtnPointSearch_Click(object sender, EventArgs e)
        {
            ModMain.loc_Name = TxtPlace.Text.Trim();
            ModMain.loc_Ctry = TxtCountry.Text.Trim();
            ModMain.viewList = false;
            ModMain.tryManual = false;
            placeSearch = true;
            TxtPointMsg.SetBackgroundColor(Android.Graphics.Color.White);
            TxtPointMsg.Text = string.Empty;

            Intent intent = new Intent(this, typeof(LocationActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// Reads one angle from its degree, minute and second fields, as the altimeter reads its
        /// heading: an empty degree field or a text that is not a number is refused, empty minutes
        /// and seconds count as 0; in degree-minute-second mode degrees and minutes must be whole
        /// numbers and minutes and seconds at most 60. The result is in decimal degrees. A refused
        /// field turns red and the message tells why.
        /// </summary>
        private bool ReadAngle(EditText txtDeg, EditText txtMin, EditText txtSec, ref double angle)
        {
            double appoG = 0, appoM = 0, appoS = 0;

            txtDeg.SetBackgroundColor(Android.Graphics.Color.White);
            txtMin.SetBackgroundColor(Android.Graphics.Color.White);
            txtSec.SetBackgroundColor(Android.Graphics.Color.White);

            if (String.IsNullOrEmpty(txtDeg.Text.Trim()) || !ModUtil.Enumerico(txtDeg.Text.Trim(), ref appoG))
            {
                return RefuseField(txtDeg, Resource.String.PointErrNumber);
            }

            if (dmsFormat)
            {
                if (String.IsNullOrEmpty(txtMin.Text.Trim())) { txtMin.Text = "0"; }
                if (String.IsNullOrEmpty(txtSec.Text.Trim())) { txtSec.Text = "0"; }

                if (System.Math.Truncate(appoG) != appoG)
                {
                    return RefuseField(txtDeg, Resource.String.PointErrNumber);
                }
                if (!ModUtil.Enumerico(txtMin.Text.Trim(), ref appoM) || System.Math.Truncate(appoM) != appoM)
                {
                    return RefuseField(txtMin, Resource.String.PointErrNumber);
                }
                if (appoM > 60)
                {
                    return RefuseField(txtMin, Resource.String.PointErrRange);
                }
                if (!ModUtil.Enumerico(txtSec.Text.Trim(), ref appoS))
                {
                    return RefuseField(txtSec, Resource.String.PointErrNumber);
                }
                if (appoS > 60)
                {
                    return RefuseField(txtSec, Resource.String.PointErrRange);
                }
            }

            // Radians and grads are turned into degrees; degrees, minutes and seconds are joined.
            angle = ModUtil.DegreeUnConvert(appoG, appoM, appoS);
            return true;
        }

        private bool RefuseField(EditText field, int message)
        {
            field.SetBackgroundColor(Android.Graphics.Color.Red);
            ShowMessage(Resources.GetString(message));
            return false;
        }

        private void ShowMessage(string message)
        {
            TxtPointMsg.SetBackgroundColor(Android.Graphics.Color.Red);
            TxtPointMsg.Text = message;
        }
    }
}
