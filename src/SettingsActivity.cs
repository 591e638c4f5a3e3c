/*
 * Lets the user change the settings on a working copy. OnCreate copies the unit codes and the
 * temperature flag from ModMain into fields. Each unit button moves its code one step round its
 * list through NextCode and redraws all buttons with ShowUnits. The text fields and checkboxes are
 * read only when Save is pressed. Save checks both numbers before writing anything to ModMain,
 * then writes everything, persists it and closes.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace MelraRen
{
    /// <summary>
    /// The settings: units of distance, angle, speed and temperature, the anchor alarm distance
    /// (metres), the alarm volume, and the map and route switches. A unit is stored as the first
    /// letter of its unit string, as ModUtil compares it. Save stores them and sets
    /// ModMain.newParams, so MainActivity re-checks the anchor alarm and clears the weather cache
    /// when it comes back; back without Save keeps the old settings.
    /// </summary>
    [Activity(Label = "SettingsActivity")]
    public class SettingsActivity : Activity
    {
        Button BtnUnit, BtnDegree, BtnSpeed, BtnTemper, BtnSave;
        TextView LblDistance, LblVolume, TxtSetMessage;
        EditText EdtDistance, EdtVolume;
        CheckBox ChkCentr, ChkNorth, ChkSaveRoute, ChkSonar;

        /// <summary>
        /// The order of each list is the order its button steps through. Codes are compared by
        /// first letter only, so strings in one list that share a first letter cannot be told
        /// apart.
        /// </summary>
        readonly int[] unitStrings = { Resource.String.strMt, Resource.String.strKm, Resource.String.strFt, Resource.String.strYd, Resource.String.strMm };
        readonly int[] degreeStrings = { Resource.String.strGradi, Resource.String.strRad, Resource.String.strGrad, Resource.String.strDms };
        readonly int[] speedStrings = { Resource.String.StrMt, Resource.String.StrKm, Resource.String.StrFt, Resource.String.StrMm };

        /// <summary>
        /// Pending choices: ShowUnits reads these rather than ModMain, and ModMain receives them
        /// only in BtnSave_Click.
        /// </summary>
        string newUnit, newDegree, newSpeed;
        bool newTemperBrit;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.View_Settings);
            try
            {
                BtnUnit = FindViewById<Button>(Resource.Id.BtnUnit);
                BtnUnit.Click += BtnUnit_Click;
                BtnDegree = FindViewById<Button>(Resource.Id.BtnDegree);
                BtnDegree.Click += BtnDegree_Click;
                BtnSpeed = FindViewById<Button>(Resource.Id.BtnSpeed);
                BtnSpeed.Click += BtnSpeed_Click;
                BtnTemper = FindViewById<Button>(Resource.Id.BtnTemper);
                BtnTemper.Click += BtnTemper_Click;
                BtnSave = FindViewById<Button>(Resource.Id.BtnSave);
                BtnSave.Click += BtnSave_Click;

                LblDistance = FindViewById<TextView>(Resource.Id.LblDistance);
                LblVolume = FindViewById<TextView>(Resource.Id.LblVolume);
                TxtSetMessage = FindViewById<TextView>(Resource.Id.TxtSetMessage);
                EdtDistance = FindViewById<EditText>(Resource.Id.EdtDistance);
                EdtVolume = FindViewById<EditText>(Resource.Id.EdtVolume);
                ChkCentr = FindViewById<CheckBox>(Resource.Id.ChkCentr);
                ChkNorth = FindViewById<CheckBox>(Resource.Id.ChkNorth);
                ChkSaveRoute = FindViewById<CheckBox>(Resource.Id.ChkSaveRoute);
                ChkSonar = FindViewById<CheckBox>(Resource.Id.ChkSonar);

                newUnit = ModMain.MinitUnit;
                newDegree = ModMain.MInitDegree;
                newSpeed = ModMain.MinitSpeed;
                newTemperBrit = ModMain.MinitTemperBrit;
                // Must follow the four copies above, since it draws the buttons from them.
                ShowUnits();

                // The label always names metres, whatever distance unit is chosen, and the same
                // text is reused in the error message of BtnSave_Click.
                LblDistance.Text = ModUtil.StringLoader("TxtDistance") + " (" + Resources.GetString(Resource.String.strMt) + ")";
                LblVolume.Text = Resources.GetString(Resource.String.SetVolume);
                // "0.##" shows at most two decimals and no trailing zeros: 12.5 shows as "12.5"
                // and 50 as "50".
                EdtDistance.Text = ModMain.MinitDistance.ToString("0.##");
                EdtVolume.Text = ModMain.MinitVolume.ToString("0.##");
                ChkCentr.Checked = ModMain.MinitCentr;
                ChkNorth.Checked = ModMain.MinitNorth;
                ChkSaveRoute.Checked = ModMain.MinitSaveRoute;
                ChkSonar.Checked = ModMain.MinitSonar;
                TxtSetMessage.Text = string.Empty;
            }
            catch (Exception ex)
            {
                string a = ex.Message;
            }
        }

        private void ShowUnits()
        {
            BtnUnit.Text = Resources.GetString(Resource.String.SetUnit) + ": " + ModUtil.UnitDisplay(newUnit);
            BtnDegree.Text = Resources.GetString(Resource.String.SetDegree) + ": " + ModUtil.DegrDisplay(newDegree);
            BtnSpeed.Text = Resources.GetString(Resource.String.SetSpeed) + ": " + ModUtil.SpeedDisplay(newSpeed);
            BtnTemper.Text = Resources.GetString(Resource.String.SetTemper) + ": " + (newTemperBrit ? "°F" : "°C");
        }

        /// <summary>
        /// The code after the given one in a list of unit strings (their first letters), going
        /// round; an unknown code gives the first of the list.
        /// </summary>
        private string NextCode(int[] unitList, string code)
        {
            // With a list of five, a code found at index 4 gives (4 + 1) % 5 = 0, the first entry
            // again.
            for (int i = 0; i < unitList.Length; i++)
            {
                // A null code equals no letter, so it falls through to the first entry of the
                // list.
                if (Resources.GetString(unitList[i]).Substring(0, 1) == code)
                {
                    return Resources.GetString(unitList[(i + 1) % unitList.Length]).Substring(0, 1);
                }
            }
            return Resources.GetString(unitList[0]).Substring(0, 1);
        }

        private void BtnUnit_Click(object sender, EventArgs e)
        {
            // Each press moves one step; nothing is stored until Save.
            newUnit = NextCode(unitStrings, newUnit);
            ShowUnits();
        }

        private void BtnDegree_Click(object sender, EventArgs e)
        {
            newDegree = NextCode(degreeStrings, newDegree);
            ShowUnits();
        }

        private void BtnSpeed_Click(object sender, EventArgs e)
        {
            newSpeed = NextCode(speedStrings, newSpeed);
            ShowUnits();
        }

        private void BtnTemper_Click(object sender, EventArgs e)
        {
            // Temperature has only two states, so it toggles instead of going through NextCode.
            newTemperBrit = !newTemperBrit;
            ShowUnits();
        }

        /// <summary>
        /// Refuses a distance or volume that is not a number, marking its field red; otherwise
        /// stores every setting and goes back to the main screen.
        /// </summary>
        private void BtnSave_Click(object sender, EventArgs e)
        {
            // The zeros only make the variables definitely assigned, which C# requires before
            // passing them by ref.
            double distance = 0, volume = 0;
            try
            {
                // Every press first clears the marks of the previous one, so a field corrected
                // since then is no longer red.
                EdtDistance.SetBackgroundColor(Android.Graphics.Color.White);
                EdtVolume.SetBackgroundColor(Android.Graphics.Color.White);
                TxtSetMessage.SetBackgroundColor(Android.Graphics.Color.LightGray);
                TxtSetMessage.Text = string.Empty;
                // Distance is checked first. If both values are wrong, only distance is reported,
                // and volume is reported on the next press.
                if (!ModUtil.Enumerico(EdtDistance.Text.Trim(), ref distance))
                {
                    EdtDistance.SetBackgroundColor(Android.Graphics.Color.Red);
                    TxtSetMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                    TxtSetMessage.Text = Resources.GetString(Resource.String.errNotNumber) + ": " + LblDistance.Text;
                    return;
                }
                if (!ModUtil.Enumerico(EdtVolume.Text.Trim(), ref volume))
                {
                    EdtVolume.SetBackgroundColor(Android.Graphics.Color.Red);
                    TxtSetMessage.SetBackgroundColor(Android.Graphics.Color.Red);
                    TxtSetMessage.Text = Resources.GetString(Resource.String.errNotNumber) + ": " + LblVolume.Text;
                    return;
                }

                // Nothing reaches ModMain until both numbers have parsed, so a refused press
                // leaves the old settings intact.
                ModMain.MinitUnit = newUnit;
                ModMain.MInitDegree = newDegree;
                ModMain.MinitSpeed = newSpeed;
                ModMain.MinitTemperBrit = newTemperBrit;
                ModMain.MinitDistance = distance;
                ModMain.MinitVolume = volume;
                ModMain.MinitCentr = ChkCentr.Checked;
                ModMain.MinitNorth = ChkNorth.Checked;
                ModMain.MinitSaveRoute = ChkSaveRoute.Checked;
                ModMain.MinitSonar = ChkSonar.Checked;
                // If SaveData throws, the catch keeps the screen open with ModMain already changed
                // and newParams not set. Otherwise newParams is set after the values are saved.
                ModUtil.SaveData();
                ModMain.newParams = true;
                Finish();
            }
            catch (Exception ex)
            {
                string a = ex.Message;
            }
        }
    }
}
