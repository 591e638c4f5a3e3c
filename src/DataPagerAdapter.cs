/*
 * Feeds the data view pager. The page count comes from the shared DataClass, and each page is
 * created as a DataFragment with its index and the title list. Existing pages redraw whenever the
 * pager re-queries their positions.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using Android.Support.V4.App;

namespace MelraRen
{
    class DataPagerAdapter : FragmentPagerAdapter
    {//For device data pages - ok 
        public DataClass myDataclass;
        public DataPagerAdapter(Android.Support.V4.App.FragmentManager fm, DataClass mydata) : base(fm)
        {
            myDataclass = mydata;
        }
        public override int Count
        {
            get { return myDataclass.NumPages; }
        }
        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            return DataFragment.NewInstance(position, myDataclass.Title);
        }

        /// <summary>
        /// Redraws the page, then returns the base answer so it stays in place instead of being
        /// recreated. Any non-DataFragment object makes the cast throw.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object @object)
        {
            DataFragment myFragment = (DataFragment)@object;
            if (myFragment != null)
            {
                myFragment.Update();
            }
            return base.GetItemPosition(@object);
        }
    }
}
