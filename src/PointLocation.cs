/*
 * Holds a latitude, longitude and altitude, set through the three-value constructor or the
 * properties.
 */
namespace MelraRen
{
	public class PointLocation
	{
		public PointLocation(double Latitude, double Longitude, double Altitude)
		{
			this.Latitude = Latitude;
			this.Longitude = Longitude;
			this.Altitude = Altitude;
		}

		public PointLocation(){ }

		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public double Altitude { get; set; }

		public override string ToString()
		{
			// Uses each double's culture-dependent ToString, so (45.5, 9.2, 120) gives
			// "45.5,9.2,120" where the decimal separator is a period.
			return Latitude.ToString() + "," + Longitude.ToString() + "," + Altitude.ToString();
		}
	}
}
