// Stand-in for Mono.Android (Android.Widget): the widgets the layouts name, list views whose rows
// come from their adapter, popup menus and toasts kept as state the Launcher shows and picks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Android.Content.Context context) : base(context) { }
        string text = "";
        public string Text { get { return text; } set { text = value ?? ""; } }
        public float TextSize { get; set; } = 14;
        public string Hint { get; set; }
        public Android.Graphics.Typeface Typeface { get; set; }
        public Android.Text.InputTypes InputType { get; set; }
        public void SetWidth(int pixels) { LayoutParameters.Width = pixels; }
        /// <summary>
        /// Does nothing here, where Android limits the view to one line of text.
        /// </summary>
        public void SetSingleLine(bool singleLine) { }
        /// <summary>
        /// The colour is ignored here, where Android redraws the text in it.
        /// </summary>
        public void SetTextColor(Android.Graphics.Color color) { }
        /// <summary>
        /// The style is ignored here, where Android applies bold or italic from it.
        /// </summary>
        public void SetTypeface(Android.Graphics.Typeface tf, Android.Graphics.TypefaceStyle style) { Typeface = tf; }

    }

    public class EditText : TextView { public EditText(Android.Content.Context context) : base(context) { } }
    public class Button : TextView { public Button(Android.Content.Context context) : base(context) { } }
    public class CheckBox : Button
    {
        public CheckBox(Android.Content.Context context) : base(context) { }
        public bool Checked { get; set; }
    }

    public class ImageView : View
    {
        public ImageView(Android.Content.Context context) : base(context) { }
        public int ImageResource { get; private set; }
        public void SetImageResource(int resId) { ImageResource = resId; }
    }

    public class ImageButton : ImageView { public ImageButton(Android.Content.Context context) : base(context) { } }

    public class ProgressBar : View
    {
        public ProgressBar(Android.Content.Context context) : base(context) { }
        public bool Indeterminate { get; set; } = true;
        public int Max { get; set; } = 100;
    }

    public class LinearLayout : ViewGroup { public LinearLayout(Android.Content.Context context) : base(context) { } }
    public class RelativeLayout : ViewGroup { public RelativeLayout(Android.Content.Context context) : base(context) { } }
    public class FrameLayout : ViewGroup { public FrameLayout(Android.Content.Context context) : base(context) { } }
    public class ScrollView : FrameLayout { public ScrollView(Android.Content.Context context) : base(context) { } }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Android.Content.Context context) : base(context) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>Picks a row: the Launcher's "select".</summary>
        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Android.Content.Context context) : base(context) { }
        public IListAdapter Adapter { get; set; }
        public ChoiceMode ChoiceMode { get; set; }

        /// <summary>The rows the adapter gives now, as their views.</summary>
        public List<View> Rows()
        {
            var rows = new List<View>();
            if (Adapter != null)
                for (int i = 0; i < Adapter.Count; i++) rows.Add(Adapter.GetView(i, null, this));
            return rows;
        }

        public bool Select(int position)
        {
            if (Adapter == null || position < 0 || position >= Adapter.Count) return false;
            return PerformItemClick(Adapter.GetView(position, null, this), position, Adapter.GetItemId(position));
        }
    }

    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

    public interface IListAdapter
    {
        int Count { get; }
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        /// <summary>
        /// Empty here, where Android tells the adapter's observers to refresh. Rows asks the
        /// adapter afresh each time, so no change is missed.
        /// </summary>
        public void NotifyDataSetChanged() { }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }



    /// <summary>A popup menu: kept as state that the Launcher shows and picks by title.</summary>
    public class PopupMenu : Java.Lang.Object
    {
        public static PopupMenu Showing;
        readonly MenuImpl menu = new MenuImpl();
        public PopupMenu(Android.Content.Context context, View anchor) { }
        public IMenu Menu { get { return menu; } }
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;
        public class DismissEventArgs : EventArgs { }

        public void Inflate(int menuRes)
        {
            XNamespace a = "http://schemas.android.com/apk/res/android";
            int order = 0;
            // Only direct item elements and their title and id are read, unlike Android's
            // MenuInflater, which also handles groups, submenus, icons and visibility.
            foreach (var item in XDocument.Load(Android.Content.Res.Resources.FileOf(menuRes)).Root.Elements("item"))
            {
                string title = (string)item.Attribute(a + "title") ?? "";
                if (title.StartsWith("@string/")) title = Android.App.Application.Context.Resources.GetString(Android.Content.Res.Resources.IdOf("string", title.Substring(8)));
                string id = (string)item.Attribute(a + "id");
                menu.Items.Add(new MenuItemImpl(id == null ? 0 : Android.Content.Res.Resources.IdOf("id", id.Substring(id.IndexOf('/') + 1)), order++, title));
            }
        }

        /// <summary>
        /// Only records this as the one menu showing, where Android draws a popup at the anchor.
        /// </summary>
        public void Show() { Showing = this; }
        public void Dismiss() { if (Showing == this) { Showing = null; DismissEvent?.Invoke(this, new DismissEventArgs()); } }

        public IEnumerable<string> Titles { get { return menu.Items.Select(i => i.Title); } }

        /// <summary>Picks an item by its title: the Launcher's "menu".</summary>
        public bool Pick(string title)
        {
            var item = menu.Items.FirstOrDefault(i => string.Equals(i.Title, title, StringComparison.OrdinalIgnoreCase));
            if (item == null) return false;
            Dismiss();
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs { Item = item });
            return true;
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public IMenuItem Item { get; set; }
            public bool Handled { get; set; } = true;
        }

        class MenuImpl : Java.Lang.Object, IMenu
        {
            public readonly List<MenuItemImpl> Items = new List<MenuItemImpl>();
            public int Size() { return Items.Count; }
            public IMenuItem GetItem(int index) { return Items[index]; }
        }

        class MenuItemImpl : Java.Lang.Object, IMenuItem
        {
            public MenuItemImpl(int id, int order, string title) { ItemId = id; Order = order; Title = title; }
            public int ItemId { get; }
            public int Order { get; }
            public string Title { get; }
            public Java.Lang.ICharSequence TitleFormatted { get { return new Java.Lang.CharSequence(Title); } }
        }
    }
}
