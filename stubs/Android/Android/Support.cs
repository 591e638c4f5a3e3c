// Stand-in for Xamarin.Android.Support.v4 (Android.Support.V4.App): fragment activities,
// fragments, the fragment manager and the pager adapter whose pages the Launcher shows.
using System;
using System.Collections.Generic;
using System.Linq;
using LayoutInflater = Android.Views.LayoutInflater;
using ViewGroup = Android.Views.ViewGroup;


namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        public Android.OS.Bundle Arguments { get; set; }
        public Android.App.Activity Activity { get; internal set; }
        public Android.Content.Context Context { get { return Activity; } }
        public Android.Views.View View { get; internal set; }
        public Android.Content.Res.Resources Resources { get { return Android.App.Application.Context.Resources; } }
        public LayoutInflater LayoutInflater { get { return new LayoutInflater(Activity); } }
        public string Tag { get; internal set; }

        public virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        public void StartActivity(Android.Content.Intent intent) { Activity.StartActivity(intent); }
        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState) { return null; }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnDestroy() { }

        /// <summary>Attaches the fragment to its activity and builds its view, as the manager does.</summary>
        internal void Attach(Android.App.Activity activity, ViewGroup container)
        {
            Activity = activity;
            // Only OnCreate (with no saved state), OnCreateView and OnResume run; OnPause and
            // OnDestroy are never called here, and Android's other lifecycle steps are skipped.
            OnCreate(null);
            View = OnCreateView(new LayoutInflater(activity), container, null);
            if (View != null && container != null) container.AddView(View);
            OnResume();
        }
    }

    public class FragmentActivity : Android.App.Activity
    {
        readonly FragmentManager manager;
        public FragmentActivity() { manager = new FragmentManager(this); }
        public FragmentManager SupportFragmentManager { get { return manager; } }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        internal readonly List<Fragment> Fragments = new List<Fragment>();
        internal FragmentManager(FragmentActivity activity) { this.activity = activity; }
        public Fragment FindFragmentByTag(string tag) { return Fragments.FirstOrDefault(f => f.Tag == tag); }
        public FragmentTransaction BeginTransaction() { return new FragmentTransaction(this, activity); }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly FragmentActivity activity;
        readonly List<Action> work = new List<Action>();
        internal FragmentTransaction(FragmentManager manager, FragmentActivity activity) { this.manager = manager; this.activity = activity; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            work.Add(() =>
            {
                fragment.Tag = tag;
                manager.Fragments.Add(fragment);
                fragment.Attach(activity, activity.FindViewById<ViewGroup>(containerViewId));
            });
            return this;
        }

        /// <summary>
        /// Running the queued work on each call means a second commit adds the fragments again,
        /// unlike Android, which throws IllegalStateException on a second commit.
        /// </summary>
        public void CommitNowAllowingStateLoss() { foreach (var w in work) w(); }
    }

    /// <summary>Pages made with GetItem and built with OnCreateView; NotifyDataSetChanged asks GetItemPosition of each.</summary>
    public abstract class FragmentPagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        readonly FragmentManager manager;
        readonly Dictionary<int, Fragment> pages = new Dictionary<int, Fragment>();
        protected FragmentPagerAdapter(FragmentManager fm) { manager = fm; }

        public abstract int Count { get; }
        public abstract Fragment GetItem(int position);
        public virtual int GetItemPosition(Java.Lang.Object @object) { return PositionUnchanged; }

        /// <summary>The page at a position, made and attached the first time it is shown.</summary>
        public Fragment Page(int position, Android.App.Activity activity)
        {
            if (!pages.TryGetValue(position, out var page))
            {
                page = GetItem(position);
                pages[position] = page;
                page.Attach(activity, null);
            }
            return page;
        }

        public void NotifyDataSetChanged()
        {
            // The positions returned are discarded, so no page is ever removed or rebuilt, unlike
            // Android's pager, which recreates a page that reports a position of none.
            foreach (var page in pages.Values.ToList()) GetItemPosition(page);
        }
    }
}

namespace Android.Support.V4.View
{
    /// <summary>A pager: shows one page of its adapter; the Launcher's "page n" selects one.</summary>
    public class ViewPager : Android.Widget.FrameLayout
    {
        public ViewPager(Android.Content.Context context) : base(context) { }
        Android.Support.V4.App.FragmentPagerAdapter adapter;
        public Android.Support.V4.App.FragmentPagerAdapter Adapter
        {
            get { return adapter; }
            set { adapter = value; CurrentItem = 0; }
        }
        int current;
        public int CurrentItem
        {
            get { return current; }
            set
            {
                current = value;
                // The value is stored even when it is out of range, unlike Android, which clamps
                // it to the pages available; then no page is shown and PageSelected is not raised.
                if (adapter == null || value >= adapter.Count) return;
                var page = adapter.Page(value, Context as Android.App.Activity);
                RemoveAllViews();
                if (page.View != null) AddView(page.View);
                PageSelected?.Invoke(this, new PageSelectedEventArgs(value));
            }
        }
        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }
}
