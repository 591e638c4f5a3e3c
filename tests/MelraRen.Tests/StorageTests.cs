/*
 * Checks StorageHelper saving and reading a BoatState, both synchronously and asynchronously, and
 * what it answers for missing or damaged files. The constructor points HOME and XDG_DATA_HOME at a
 * temporary folder of the test's own, and Dispose deletes that folder.
 */
using System;
using System.IO;
using Xunit;

namespace MelraRen.Tests
{
    /// <summary>
    /// StorageHelper as the settings use it. Each test gets its own local application data folder
    /// (XDG_DATA_HOME on Linux; a phone always has it), so nothing is read from or left in the
    /// real one.
    /// </summary>
    public class StorageTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "melraren-" + Guid.NewGuid().ToString("N"));
        private readonly string data;

        public StorageTests()
        {
            data = Path.Combine(root, "share");
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("HOME", root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
        }

        /// <summary>
        /// Deletes the whole temporary tree, including whatever the test saved.
        /// </summary>
        public void Dispose() => Directory.Delete(root, true);

        [Fact]
        public void ShorterSettingsSavedOverLongerOnesReadBack()
        {
            var storage = new StorageHelper();
            storage.SaveFileObject("BoatPilot", "Settings", new BoatState { InitDatSonar = new string('x', 500) });
            // The second save is much shorter than the first, so reading it back shows that no
            // tail of the 500-character file is left behind.
            storage.SaveFileObject("BoatPilot", "Settings", new BoatState { InitDatSonar = "y" });

            Assert.True(storage.GetFileObject<BoatState>("BoatPilot", "Settings"));
            Assert.Equal("y", ((BoatState)storage.Data).InitDatSonar);
        }

        [Fact]
        public async System.Threading.Tasks.Task SettingsSavedAsyncReadBack()
        {
            var storage = new StorageHelper();
            await storage.SaveFileObjectAsync("BoatPilot", "Settings", new BoatState { InitDatSonar = "y" });

            // The async save has been awaited, so the file is complete before the synchronous
            // read.
            Assert.True(storage.GetFileObject<BoatState>("BoatPilot", "Settings"));
            Assert.Equal("y", ((BoatState)storage.Data).InitDatSonar);
        }

        [Theory]
        [InlineData(null)] // never saved
        [InlineData("<BoatState><InitNumSonar>three")] // damaged
        public void MissingOrDamagedFileReadsAsFalse(string content)
        {
            if (content != null)
            {
                Directory.CreateDirectory(Path.Combine(data, "BoatPilot"));
                File.WriteAllText(Path.Combine(data, "BoatPilot", "Settings"), content);
            }
            var storage = new StorageHelper();

            // For a missing file or truncated XML, the read returns false and leaves Data null
            // instead of throwing.
            Assert.False(storage.GetFileObject<BoatState>("BoatPilot", "Settings"));
            Assert.Null(storage.Data);
        }
    }
}
