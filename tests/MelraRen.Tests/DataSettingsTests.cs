/*
 * Drives the app end to end through the phone runner to check the trip-data pager, the compass,
 * the settings screen, help and About, and the trial and Pro purchase flow. Most tests start the
 * app, give it a first GPS fix with Fix, press a main-screen button with Click, and then compare
 * the texts on screen with strings formatted inside Ui, so that number and date formats follow the
 * culture the app has set. StartWithSettings plants a stored BoatState before the start under
 * test. FixAndBillingCheck holds each trial and Pro test until the store check has run, because
 * BoatPilotPro is only meaningful after it. Every test begins with its own Start or
 * StartWithSettings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Android;
using Android.App;
using Android.Content;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Xamarin.InAppBilling;
using Xunit;
using static MelraRen.Tests.PhoneRunner;

namespace MelraRen.Tests
{
    /// <summary>
    /// Trip data, compass, settings, help and About, trial and Pro, from the main screen.
    /// </summary>
    public class DataSettingsTests
    {
        /// <summary>
        /// Runs the app once so that it writes its settings, changes them as an earlier run would
        /// have left them, and starts it again on the same storage.
        /// </summary>
        static void StartWithSettings(Action<BoatState> change)
        {
            Start();
            var settings = new StorageHelper();
            // The first start must have written the settings file, or there would be no BoatState
            // to change and the test stops here.
            Assert.True(settings.GetFileObject<BoatState>("BoatPilot", "Settings"));
            var state = (BoatState)settings.Data;
            change(state);
            // The edited state is written back under the same folder and file name that were read,
            // so the next start reads it in place of the defaults.
            Assert.True(settings.SaveFileObject("BoatPilot", "Settings", state));
            Start(keepStorage: true);
        }

        /// <summary>A date as the app writes it (on its UI thread, in the culture it has set).</summary>
        static string DaysAgo(int days)
        {
            string s = null;
            // The local is read after Ui returns, so the lambda has already run by then; the same
            // pattern is used by OnUi.
            Ui(() => s = DateTime.Now.AddDays(-days).ToShortDateString());
            return s;
        }

        /// <summary>
        /// Used for every expected number, so that a format such as "0.0" gives the same decimal
        /// separator as the app's own text.
        /// </summary>
        static string OnUi(Func<string> f) { string s = null; Ui(() => s = f()); return s; }

        /// <summary>
        /// Settle lets the activity change or dialog that the back press causes finish before the
        /// caller asserts on it.
        /// </summary>
        static void Back() { Ui(() => Current.OnBackPressed()); Settle(); }

        /// <summary>The first fix, then the billing check that the main timer starts.</summary>
        static void FixAndBillingCheck()
        {
            Fix(44.40, 8.93);
            // WaitFor polls until the store check has set playStore; if it never does, Assert.True
            // fails the test instead of letting later steps read stale Pro state.
            Assert.True(WaitFor(() => ModMain.playStore));
            Settle();
        }

        /// <summary>
        /// CurrentItem is set on the UI thread, and the short Settle gives the chosen page time to
        /// appear before its views are read.
        /// </summary>
        static void Page(int n) { Ui(() => View<ViewPager>(Resource.Id.DataPager).CurrentItem = n); Settle(100); }

        [Fact]
        public void TripDataShowsSensorPageAndFollowsNewTrackPoints()
        {
            Start();
            // Both sensors are set before the data screen opens, so the pager is built with the
            // third, sensor page and both humidity and temperature lines.
            Phone.SetSensor("temperature", 20);
            Phone.SetSensor("humidity", 50);
            Fix(44.40, 8.93);
            Click(Resource.Id.BtnRoutes);

            Assert.IsType<DataActivity>(Current);
            // Two fixed pages plus the sensor page; SensorPageOnlyWhenThePhoneHasASensor shows
            // that the count drops to 2 without a sensor.
            Assert.Equal(3, View<ViewPager>(Resource.Id.DataPager).Adapter.Count);
            Page(2);
            Assert.Equal(Str(Resource.String.DataSensors), Text(Resource.Id.BarometerTitle));
            // 50 is formatted as "0.0" on the UI thread, for example "50.0 %" or "50,0 %"
            // depending on the culture.
            Assert.Equal(OnUi(() => 50.0.ToString("0.0")) + " %", Text(Resource.Id.TxtHumidity));
            Assert.Contains(Str(Resource.String.DewPoint), Text(Resource.Id.TxtTemperature));

            Page(0);
            Thread.Sleep(5100); // a track point needs 5 s and 5 m since the last one
            // A second fix 0.01° north and 0.01° east of the first, far more than 5 m away, so
            // after the wait it becomes a new track point.
            Fix(44.41, 8.94);
            Assert.Equal(OnUi(() => ModUtil.DegreeConvert(44.41, "0.000000")), Text(Resource.Id.TxtLatitudes));
            Page(1); // the leg and the whole trip head north-east, 36°
            // Both wind fields are compared as one tuple, so a failure shows both values at once.
            Assert.Equal(("EN", "EN"), (Text(Resource.Id.TxtTrueWind), Text(Resource.Id.TxtAvgWind)));
        }

        [Theory]
        [InlineData(null, 2)]
        [InlineData("pressure", 3)]
        public void SensorPageOnlyWhenThePhoneHasASensor(string sensor, int pages)
        {
            Start();
            // With a null sensor nothing is set, and the pager must keep only its two fixed pages.
            if (sensor != null) Phone.SetSensor(sensor, 1013);
            Fix(44.40, 8.93);
            Click(Resource.Id.BtnRoutes);

            Assert.Equal(pages, View<ViewPager>(Resource.Id.DataPager).Adapter.Count);
            if (pages == 3)
            {
                Page(2);
                Assert.Equal(OnUi(() => 1013.0.ToString("0.0")) + " hPa", Text(Resource.Id.TxtPressure));
                // Only pressure was given, so the temperature panel on the sensor page is hidden.
                Assert.Equal(ViewStates.Gone, View<LinearLayout>(Resource.Id.PnlTemperature).Visibility);
            }
        }

        [Fact]
        public void CompassShowsMagneticAndTrueHeadingInTheUsersAngleFormat()
        {
            // "s" is the degrees, minutes and seconds format: 90.5° is shown as 90° 30', since
            // 0.5° is 30 minutes.
            StartWithSettings(s => s.InitDegree = "s");
            Phone.SetSensor("orientation", 90.5f);
            Fix(44.40, 8.93);
            // The declination stays NaN until the fix lets the app compute it; the expected true
            // heading below needs it.
            Assert.True(WaitFor(() => !double.IsNaN(ModMain.magnDecl)));
            Click(Resource.Id.BtnCompss);

            Assert.Contains("90° 30' ", Text(Resource.Id.TxtHeading));
            // True heading is magnetic plus declination converted from radians; adding 360 before
            // % 360 keeps the result between 0 and 360, for example 90.5 + 2 = 92.5, while 359 + 3
            // gives 2.
            string trueHeading = OnUi(() => ModUtil.DegreeConvert((90.5 + ModUtil.Rad2deg(ModMain.magnDecl) + 360) % 360, "0.0").Trim());
            Assert.Equal(Str(Resource.String.CompassTrue) + ": " + trueHeading, Text(Resource.Id.TxtTrueHeading));
        }

        [Fact]
        public void SettingsSaveStoresThemAndTheMainScreenAppliesThem()
        {
            // Known starting values give each button press a known result: m to km, degrees to
            // rad, °C to °F and north off.
            StartWithSettings(s => { s.InitUnit = "m"; s.InitDegree = "d"; s.InitTempBrit = false; s.InitNorth = false; });
            FixAndBillingCheck();
            // The folder is created so that the test can check that saving the settings removes
            // it.
            Directory.CreateDirectory(Path.Combine(Storage, "BoatPilotMeteo"));
            Click(Resource.Id.BtnSettin);

            Click(Resource.Id.BtnUnit);    // m -> km
            Click(Resource.Id.BtnDegree);  // degrees -> rad
            Click(Resource.Id.BtnTemper);  // °C -> °F
            Ui(() => { View<EditText>(Resource.Id.EdtDistance).Text = "10"; View<CheckBox>(Resource.Id.ChkNorth).Checked = true; });
            Click(Resource.Id.BtnSave);

            Assert.IsType<MainActivity>(Current);
            Assert.False(ModMain.newParams);
            var settings = new StorageHelper();
            Assert.True(settings.GetFileObject<BoatState>("BoatPilot", "Settings"));
            var saved = (BoatState)settings.Data;
            // The stored file must hold the new unit "k", angle "r", °F, the 10 typed into the
            // distance field and the north flag.
            Assert.Equal(("k", "r", true, 10.0, true), (saved.InitUnit, saved.InitDegree, saved.InitTempBrit, saved.InitDistance, saved.InitNorth));
            Assert.False(Directory.Exists(Path.Combine(Storage, "BoatPilotMeteo")));

            // A slightly different longitude makes the main screen write its message again with
            // the new settings.
            Fix(44.40, 8.931);
            Assert.Contains(OnUi(() => ModUtil.DegreeConvert(44.40, "0.00000")), Text(Resource.Id.TxtMessage));
            // The latitude must appear converted to the new angle format, not as plain decimal
            // degrees.
            Assert.DoesNotContain("44.40000", Text(Resource.Id.TxtMessage));
        }

        [Theory]
        [InlineData("10", true)]
        [InlineData("30", false)]
        public void SavedSettingsReCheckTheAnchorAlarm(string distance, bool alarm)
        {
            Start();
            FixAndBillingCheck();
            // The boat lies at anchor, 20 m from where the anchor was dropped.
            Ui(() => { ModMain.anchorStart = true; ModMain.ancDistance = 20; });
            Click(Resource.Id.BtnSettin);
            Ui(() => View<EditText>(Resource.Id.EdtDistance).Text = distance);
            Click(Resource.Id.BtnSave);

            Assert.IsType<MainActivity>(Current);
            Assert.Equal(alarm, Phone.SoundsPlayed.Contains("uboat"));
        }

        [Theory]
        [InlineData("abc", false)]
        [InlineData("12,5", true)]
        [InlineData("12.5", true)]
        public void AlarmDistanceThatIsNotANumberIsRefused(string typed, bool saved)
        {
            // The stored distance starts at 5, so a refused entry can be recognised because 5 is
            // still in force.
            StartWithSettings(s => s.InitDistance = 5);
            FixAndBillingCheck();
            Click(Resource.Id.BtnSettin);
            Ui(() => View<EditText>(Resource.Id.EdtDistance).Text = typed);
            Click(Resource.Id.BtnSave);

            if (saved)
            {
                Assert.IsType<MainActivity>(Current);
                // Both "12,5" and "12.5" must be read as 12.5, whatever the decimal separator
                // typed.
                Assert.Equal(12.5, ModMain.MinitDistance);
            }
            else
            {
                // A refused value keeps the settings screen open with the error message instead of
                // returning to the main screen.
                Assert.IsType<SettingsActivity>(Current);
                Assert.StartsWith(Str(Resource.String.errNotNumber), Text(Resource.Id.TxtSetMessage));
                Assert.Equal(5, ModMain.MinitDistance);
            }
        }

        [Fact]
        public void HelpLeadsToAboutWhoseLinksOpenTheStore()
        {
            Start();
            Fix(44.40, 8.93);
            Click(Resource.Id.BtnHelpAp);
            Assert.Equal(Str(Resource.String.HelpText), Text(Resource.Id.TxtHelp));

            Click(Resource.Id.BtnAbout);
            Assert.IsType<AboutActivity>(Current);
            Assert.Equal("Version nr: 1.0", Text(Resource.Id.textViewAbout));
            Click(Resource.Id.buttonAppWorldWeather);
            // Assert.Single requires that exactly one page was opened and returns it; it must be a
            // store details link.
            Assert.StartsWith("android.intent.action.VIEW market://details?id=", Assert.Single(Phone.PagesOpened));
        }

        [Theory]
        [InlineData(7, false)]
        [InlineData(8, true)]
        public void BackOnTheMainScreenAsksToBuyProOnlyAfterSevenDays(int daysAgo, bool asked)
        {
            // The trial start date is written in the app's own short date format; 7 days ago must
            // not yet ask, 8 days ago must.
            StartWithSettings(s => s.InitDatTrial = DaysAgo(daysAgo));
            FixAndBillingCheck();
            Click(Resource.Id.BtnCompss);
            // Coming back from the compass returns to the main screen, where the purchase question
            // may be shown.
            Back();

            Assert.IsType<MainActivity>(Current);
            Assert.Equal(asked ? Str(Resource.String.AskPurchase) : null, DialogMessage);
        }

        [Fact]
        public void ExpiredTrialYesTriesThePurchaseNoClosesTheApp()
        {
            StartWithSettings(s => s.InitDatTrial = DaysAgo(10));
            FixAndBillingCheck();
            Assert.False(ModMain.BoatPilotPro);

            Click(Resource.Id.BtnCompss);
            Back();
            // Answering Yes closes the dialog and leaves the app on the main screen, still without
            // Pro, since no purchase is recorded.
            Dialog("Yes");
            Assert.IsType<MainActivity>(Current);
            Assert.Null(DialogMessage);
            Assert.False(ModMain.BoatPilotPro);

            Click(Resource.Id.BtnCompss);
            Back();
            Dialog("No");
            // Answering No closes the app, so no activity is current.
            Assert.Null(Current);
        }

        [Theory]
        [InlineData(true, false, true)]   // a purchase the store knows
        [InlineData(false, true, false)]  // only a stored Pro setting
        public void OnlyARecordedPurchaseLiftsTheTrial(bool purchase, bool storedPro, bool pro)
        {
            // The trial is 10 days old, past the 7-day limit, so without Pro the purchase question
            // must be asked.
            StartWithSettings(s => { s.InitDatTrial = DaysAgo(10); s.InitPro = storedPro; });
            // The purchase is recorded before the billing check runs, so that the check finds it.
            if (purchase) InAppBillingServiceConnection.RecordPurchaseForTest("pro01");
            FixAndBillingCheck();
            Assert.Equal(pro, ModMain.BoatPilotPro);

            Click(Resource.Id.BtnCompss);
            Back();
            // With Pro no dialog appears; a stored InitPro alone still leads to the purchase
            // question.
            Assert.Equal(pro ? null : Str(Resource.String.AskPurchase), DialogMessage);
        }
    }
}
