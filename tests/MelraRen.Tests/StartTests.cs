using System.Linq;
using Android.Gms.Maps;
using Xunit;
using static MelraRen.Tests.PhoneRunner;

namespace MelraRen.Tests
{
    public class StartTests
    {
        [Fact]
        public void AllowedStartAndFirstFixShowBoatStartTrackAndPosition()
        {
            Start();
            Fix(44.40, 8.93);
            Assert.True(WaitFor(() => GoogleMap.Current.Markers.Any(m => m.Title == "Boat")));
            var titles = GoogleMap.Current.Markers.Select(m => m.Title).ToList();
            Assert.Contains("Start", titles);
            Assert.Contains(Str(Resource.String.TxtLatitude), Text(Resource.Id.TxtMessage));
            Assert.Single(GoogleMap.Current.Polylines);
        }
    }
}
