/*
 * Checks that ModUtil.Get_Data and SaveData carry settings from one run to the next. It also
 * checks how ModUtil formats distances, speeds and angles according to the unit fields on ModMain.
 * NewRun stands for a restart of the app: it stops the running one, can point the local data
 * folder at a new empty directory, and loads the settings again.
 */
using System;
using System.IO;
using Xunit;
using static MelraRen.Tests.PhoneRunner;

namespace MelraRen.Tests
{
    /// <summary>
    /// The settings kept across runs (ModUtil.Get_Data / SaveData) and the unit and angle
    /// conversions that the screens show.
    /// </summary>
    public class SettingsAndUnitsTests
    {
        /// <summary>
        /// With keepStorage false, Get_Data finds an empty folder, as on a first run; with true, it
        /// reads the folder the last SaveData wrote to.
        /// </summary>
        static void NewRun(bool keepStorage)
        {
            Stop();
            if (!keepStorage)
            {
                string dir = Path.Combine(Path.GetTempPath(), "melraren-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
            }
            ModUtil.Get_Data();
        }

        [Fact]
        public void FirstRunStoresTheDefaultsAndTheTrialDateAndTheNextRunReadsThem()
        {
            NewRun(keepStorage: false);
            Assert.Equal(DateTime.Now.ToShortDateString(), ModMain.MinitDatTrial);
            Assert.Equal("d", ModMain.MInitDegree);
            ModMain.MinitUnit = "k";
            ModMain.MinitDatTrial = DateTime.Now.AddDays(-3).ToShortDateString();
            Assert.True(ModUtil.SaveData());

            NewRun(keepStorage: true);
            Assert.Equal("k", ModMain.MinitUnit);
            Assert.Equal(DateTime.Now.AddDays(-3).ToShortDateString(), ModMain.MinitDatTrial);
        }

        [Theory]
        [InlineData(0, 300)]
        [InlineData(1, 0)]
        public void TheSonarCountResetsOnANewDay(int daysAgo, int expected)
        {
            NewRun(keepStorage: false);
            ModMain.MinitNumSonar = 300;
            ModMain.MinitDatSonar = DateTime.Now.AddDays(-daysAgo).ToShortDateString();
            ModUtil.SaveData();

            NewRun(keepStorage: true);
            // Saved today, the count of 300 survives; saved yesterday, it drops to 0. In both
            // cases the stored date becomes today.
            Assert.Equal(expected, ModMain.MinitNumSonar);
            Assert.Equal(DateTime.Now.ToShortDateString(), ModMain.MinitDatSonar);
        }

        [Theory]
        [InlineData("m", "1852.0")]
        [InlineData("k", "1.9")]
        [InlineData("f", "6076.1")]
        [InlineData("y", "2025.4")]
        [InlineData("N", "1.0")]
        public void DistancesShowInTheChosenUnit(string unit, string shown)
        {
            Stop();
            ModMain.MinitUnit = unit;
            // 1852 m is one nautical mile: it shows as 1.9 in kilometres (1.852), and the "N"
            // setting gives 1.0.
            Assert.Equal(shown, ModUtil.Unit_Convert(1852, "0.0"));
        }

        [Theory]
        [InlineData("M", "10.0")]
        [InlineData("F", "32.8")]
        [InlineData("K", "36.0")]
        [InlineData("m", "22.4")]
        public void SpeedsShowInTheChosenUnit(string unit, string shown)
        {
            Stop();
            ModMain.MinitSpeed = unit;
            // The expected values treat the input as metres per second: 10 m/s is 36 km/h, 32.8
            // ft/s and about 22.37 mph.
            Assert.Equal(shown, ModUtil.Speed_Convert(10, "0.0"));
        }

        [Theory]
        [InlineData("d", 44.5, "44.50°")]
        [InlineData("r", 180, "3.14°")]
        [InlineData("s", 44.5, " 44° 30' 00.0\"")]
        [InlineData("s", -0.545, " -0° 32' 42.0\"")] // just west of Greenwich keeps its sign
        [InlineData("s", 44, "           44°")]
        [InlineData("s", 0.9999999, "            1°")]
        public void AnglesShowInDecimalOrDegreesMinutesSeconds(string format, double degrees, string shown)
        {
            Stop();
            ModMain.MInitDegree = format;
            // Worked case: −0.545° is 32.7 minutes, that is 32' 42.0", and the minus sign stays
            // even though the whole degrees are 0. For 0.9999999° the seconds round up into a full
            // degree, shown as 1° and padded to the same width as 44°. The "r" case shows that the
            // degree sign is appended even for radians.
            Assert.Equal(shown, ModUtil.DegreeConvert(degrees, "0.00"));
        }
    }
}
