/*
 * Wraps an observable list of route points so XmlSerializer writes it under the ArrayOfRoutePoints
 * root element.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System;

namespace MelraRen
{
	[Serializable()]
	[XmlRoot(ElementName = "ArrayOfRoutePoints")]
    public class MemoryClass
    {

		public ObservableCollection<RoutePoints> MemoryList { get; set; }
		public MemoryClass()
		{
			// Created in the constructor so each new instance starts with an empty, non-null list.
			MemoryList = new ObservableCollection<RoutePoints>();
		}

	}
}
