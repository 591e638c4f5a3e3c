/*
 * Shows the app's installed version and a set of text views that each open a store page for
 * another app. Each click handler writes a package id into packageName and then calls
 * StartPlayStore, which builds the link from that field, so the field must be set before the call.
 * StartPlayStore tries the market: scheme first and falls back to a web link.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using System;

namespace MelraRen
{
   /// <summary>
   /// NoHistory keeps this screen off the back stack, so it is finished once the user leaves it.
   /// </summary>
   [Activity(Label = "AboutActivity", NoHistory =true)]
	public class AboutActivity : Activity
	{
		/// <summary>
		/// These text views act as buttons; each has its own Click handler that supplies a
		/// different package id.
		/// </summary>
		TextView AppGraphicAltimeter;
		TextView AppGPSConverter;
        TextView AppWorldWeather;
        TextView AppMatrixCalc;
        TextView AppTotalStation;

        TextView AboutText;

		/// <summary>
		/// Written by each click handler and read right after by StartPlayStore; it holds only the
		/// id of the last tapped entry.
		/// </summary>
		private string packageName;
  
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.layout_about);

			AboutText = FindViewById<TextView>(Resource.Id.textViewAbout);
			// get the Context of the application 
			Context ctx = this.ApplicationContext;

			// get the PackageInfo of your application 
			PackageInfo packageInfo = ctx.PackageManager.GetPackageInfo(ctx.PackageName, 0);

			AboutText.Text = "Version nr: " + packageInfo.VersionName;



			AppGraphicAltimeter = FindViewById<TextView>(Resource.Id.buttonAppGraphicAltimeter);
			AppGraphicAltimeter.Click += AppGraphicAltimeter_Click;

			AppGPSConverter = FindViewById<TextView>(Resource.Id.buttonAppGPSConverter);
			AppGPSConverter.Click += AppGPSConverter_Click;

            AppWorldWeather = FindViewById<TextView>(Resource.Id.buttonAppWorldWeather);
            AppWorldWeather.Click += AppWorldWeather_Click;

            AppTotalStation = FindViewById<TextView>(Resource.Id.buttonAppTotalStation);
            AppTotalStation.Click += AppTotalStation_Click;

            AppMatrixCalc = FindViewById<TextView>(Resource.Id.buttonAppMatrixCalc);
            AppMatrixCalc.Click += AppMatrixCalc_Click;


        }

        void AppMatrixCalc_Click(object sender, EventArgs e)
        {
            packageName = "it.albetec.AndroidMatrixCalc";
            StartPlayStore();
        }
			
        void AppTotalStation_Click(object sender, EventArgs e)
        {
            packageName = "it.albetec.AndroidTotalStation";
            StartPlayStore();
        }

        void AppWorldWeather_Click(object sender, EventArgs e)
        {
            packageName = "it.albetec.AndroidWorldWeather";
            StartPlayStore();
        }

        void AppGPSConverter_Click(object sender, EventArgs e)
        {
            packageName = "it.albetec.AndroidGpsConverter";
            StartPlayStore();
        }

        void AppGraphicAltimeter_Click(object sender, EventArgs e)
        {
            packageName = "it.albetec.AndroidAltMetro";
            StartPlayStore();
        }
			
        void StartPlayStore()
        {
            try
            {
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" +packageName));
                // The activity is started through the application context rather than this
                // activity, and Android requires NewTask when starting an activity from a
                // non-activity context.
                intent.AddFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(intent);
            }
            catch (Android.Content.ActivityNotFoundException)
            {
                // Reached when no installed app handles the market: scheme; the same id is then
                // opened as a web page, started from this activity.
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(
                    "http://play.google.com/store/apps/details?id="+packageName)));
            }

        }
	}

}
