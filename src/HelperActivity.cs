/*
 * Shows the route help: OnCreate sets the layout, finds its single text view and fills it from a
 * string resource, all inside one try, so a failure at any step skips the steps after it.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace MelraRen
{
    /// <summary>
    /// Help for the buttons of the route panel: one text. Back closes it.
    /// </summary>
    [Activity(Label = "HelperActivity", NoHistory = true)]
    public class HelperActivity : Activity
    {
        TextView TxtHelper;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // Inside the try, unlike in HelpActivity, so an error while inflating the layout
                // is caught too.
                SetContentView(Resource.Layout.layout_helper);
                TxtHelper = FindViewById<TextView>(Resource.Id.txtHelper);
                TxtHelper.Text = Resources.GetString(Resource.String.HelpRoute);
            }
            catch (Exception ex)
            {
                string a = ex.Message;
            }
        }
    }
}
