/*
 * Defines XML-serializable route point records and a root wrapper that keeps them in an observable
 * list under the ArrayOfRoutePointInfo element.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace MelraRen
{
	[Serializable()]
	[XmlRoot(ElementName = "ArrayOfRoutePointInfo")]
	public class RouteListInfo
	{

		public ObservableCollection<RoutePointInfo> ListInfo { get; set; }

		public RouteListInfo()
		{
			// Created up front so a new wrapper always exposes an empty, non-null list.
			ListInfo = new ObservableCollection<RoutePointInfo>();
		}

	}

	[Serializable()]
	[XmlRoot(ElementName = "RoutePointInfo")]
	public class RoutePointInfo
	{
		public int Indexname { get; set; }
		public PointLocation MapsPoint { get; set; }
		public double Pdistance { get; set; }
		public double Tdistance { get; set; }
		public double Route_dir { get; set; }

		public double Route_inv { get; set; }
		public bool MapsPntUp { get; set; }


		/// <summary>
		/// Route_inv starts at Math.PI while Route_dir starts at 0, so the two defaults differ by
		/// exactly pi.
		/// </summary>
		public RoutePointInfo() {
				Indexname = 0;
				Pdistance = 0d;
				Tdistance = 0d;
				Route_dir = 0;
				Route_inv = Math.PI;
				// Starts null, so callers must assign a point before reading its coordinates.
				MapsPoint = null;
				MapsPntUp = true;
		}

	}

}
