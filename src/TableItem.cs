/*
 * Supplies rows of heading, subheading and icon to an Android list: TableItem holds one row's
 * values and ViewScreenAdapter binds them to the CustomView layout.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace MelraRen
{
	public class TableItem
	{
		public string Heading { get; set; }
		public string SubHeading { get; set; }
		public PointLocation GPSData { get; set; }
		public int ImageResourceId { get; set; }
	}

	public class ViewScreenAdapter : BaseAdapter<TableItem> {
		List<TableItem> items;
		Activity context;

		public ViewScreenAdapter (Activity context, List<TableItem> items) : base ()
		{
			this.context = context;
			// The caller's list object itself is kept, so rows are drawn from whatever that list
			// holds at the time.
			this.items = items;
		}

		public override long GetItemId (int position)
		{
			// Row position doubles as the id, so ids are not tied to particular items.
			return position;
		}

		public override TableItem this [int position] { 
			get { return items [position]; }
		}

		public override int Count {
			get { return items.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent) {
			TableItem item = items[position];

			View view = convertView;
			// A recycled view still shows an earlier row, so all three fields are set on every
			// call.
			if (view == null) // no view to re-use, create new
				view = context.LayoutInflater.Inflate (Resource.Layout.CustomView, null);
			view.FindViewById<TextView> (Resource.Id.Heading).Text = item.Heading;
			view.FindViewById<TextView> (Resource.Id.SubHeading).Text = item.SubHeading;
			view.FindViewById<ImageView> (Resource.Id.IconImageView).SetImageResource (item.ImageResourceId);
			return view;
		}
	}
}
