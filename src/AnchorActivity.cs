/*
 * Plays a five-second vertical slide of the anchor image and closes the activity when the slide
 * ends. ModMain.anchorStart picks the direction: when set, the image slides from above the screen
 * to its place and the splash text shows; otherwise it slides from its place up off the screen
 * under " . . . ".
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using Android.Views.Animations;

namespace MelraRen
{
    [Activity(Label = "AnchorActivity")]
    public class AnchorActivity : Activity
    {
        TextView TxtAnchor;
        ImageView SplashAnchor;
        RelativeLayout PnlImage;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.View_Anchor);

                TxtAnchor = FindViewById<TextView>(Resource.Id.TxtAnchor);
                PnlImage = FindViewById<RelativeLayout>(Resource.Id.pnlImage);
                SplashAnchor = FindViewById<ImageView>(Resource.Id.SplashAnchor);

                if (ModMain.anchorStart)
                {
                    MoveViewToScreen(SplashAnchor, true);
                    TxtAnchor.Text = ModUtil.StringLoader("SplashText");
                }
                else
                {
                    MoveViewToScreen(SplashAnchor, false);
                    TxtAnchor.Text = " . . . ";
                }

        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
        }
        /// <summary>
        /// The off-screen offset is minus the display height less PnlImage's measured height.
        /// TranslateAnimation takes pixel deltas from the view's laid-out position, and FillAfter
        /// keeps the view at the end point.
        /// </summary>
        private void MoveViewToScreen(View view, bool anchor)
        {
            DisplayMetrics displayMetrics = new DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(displayMetrics);

            int screenBottom = displayMetrics.HeightPixels - PnlImage.MeasuredHeight;

            int[] location = new int[2];
            view.GetLocationOnScreen(location);

            int yInitPoint = -screenBottom;

            TranslateAnimation animate = null;
            if (anchor)
            {
                animate = new TranslateAnimation(0, 0, yInitPoint, location[1]);
            }
            else
            {
                animate = new TranslateAnimation(0, 0, location[1], yInitPoint);
            }
            animate.Duration = 5000;
            animate.FillAfter = true;
            view.StartAnimation(animate);
            // The handler is attached just after the start; AnimationEnd fires later on the UI
            // thread, so it is still caught and finishes the activity.
            animate.AnimationEnd += Anim_AnimationEnd;

        }
        private void Anim_AnimationEnd(object sender, global::Android.Views.Animations.Animation.AnimationEndEventArgs e)
        {
            this.Finish();
        }

    }
}
