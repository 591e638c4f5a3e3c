/*
 * Binds forecast periods to rows of the weather_day_cardview layout for lists inside
 * support-library fragments. Each text field goes to a fixed view id, and two icon names become
 * image resources.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using Android.Support.V4.App;

namespace MelraRen
{
	public class WeatherPageCurrentAdapter : BaseAdapter<OpenForecastPeriod> {
		List<OpenForecastPeriod> items;
		/// <summary>
		/// The host fragment is kept only for its LayoutInflater when new rows are inflated.
		/// </summary>
		Android.Support.V4.App.Fragment context;

		public WeatherPageCurrentAdapter (Android.Support.V4.App.Fragment context, List<OpenForecastPeriod> items):
        base ()
		{
			this.context = context;
			this.items = items;
		}

		public override long GetItemId (int position) {
			// Position is the id, so ids are not tied to particular periods.
			return position;
		}

		public override OpenForecastPeriod this [int position] { 
			get { return items [position]; }
		}

		public override int Count {
			get { return items.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent) {
			OpenForecastPeriod item = items[position];

			View view = convertView;
			// Every field below is assigned on each call, so a recycled row shows no values left
			// from its previous row.
			if (view == null) // no view to re-use, create new
				view = context.LayoutInflater.Inflate (Resource.Layout.weather_day_cardview, null);

			// An empty forecDate leaves this row's date blank; the fragments blank it for every
			// period after a day's first.
			view.FindViewById<TextView> (Resource.Id.DATA_1).Text = item.forecDate;
			view.FindViewById<TextView> (Resource.Id.DATA_14).Text = item.curr_time;
			view.FindViewById<TextView> (Resource.Id.DATA_31).Text = item.time_Text;
			view.FindViewById<TextView> (Resource.Id.DATA_30).Text = item.time1Text;
			view.FindViewById<TextView> (Resource.Id.DATA_24).Text = item.temperMax;
			view.FindViewById<TextView> (Resource.Id.DATA_25).Text = item.temperMin;
			view.FindViewById<TextView> (Resource.Id.DATA_13).Text = item.curr_temp;

            view.FindViewById<TextView>(Resource.Id.DATA_41).Text = item.windDegre;
            view.FindViewById<TextView>(Resource.Id.DATA_42).Text = item.windDirez;
            view.FindViewById<TextView>(Resource.Id.DATA_43).Text = item.windSpeed;

            view.FindViewById<TextView>(Resource.Id.DATA_4).Text = item.humidityv;
            view.FindViewById<TextView>(Resource.Id.DATA_20).Text = item.pressione;
            view.FindViewById<TextView>(Resource.Id.DATA_19).Text = item.precipitm;

            view.FindViewById<TextView>(Resource.Id.DATA_12).Text = item.copertura;
            view.FindViewById<TextView>(Resource.Id.DATA_6).Text = item.iRainSnow;

            // Icon names pass through ModUtil.DrawableIdLoader, and its result is used as the
            // drawable resource id.
            view.FindViewById<ImageView>(Resource.Id.icoWeat).SetImageResource (ModUtil.DrawableIdLoader(item.iconStrng));
			view.FindViewById<ImageView>(Resource.Id.icoClock).SetImageResource (ModUtil.DrawableIdLoader(item.iconClock));
			return view;
		}
	}
}
