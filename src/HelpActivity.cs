using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace MelraRen
{
    /// <summary>
    /// The help screen: what the buttons of the main screen do, and the way to AboutActivity
    /// (version and the publisher's other apps).
    /// </summary>
    [Activity(Label = "HelpActivity")]
    public class HelpActivity : Activity
    {
        TextView TxtHelp;
        Button BtnAbout;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.View_Help);
            try
            {
                TxtHelp = FindViewById<TextView>(Resource.Id.TxtHelp);
                TxtHelp.Text = Resources.GetString(Resource.String.HelpText);
                BtnAbout = FindViewById<Button>(Resource.Id.BtnAbout);
                BtnAbout.Click += BtnAbout_Click;
            }
            catch (Exception ex)
            {
                string a = ex.Message;
            }
        }

        private void BtnAbout_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(AboutActivity));
            StartActivity(intent);
        }
    }
}
