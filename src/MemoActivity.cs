/*
 * Shows the saved routes stored under "BoatPilot"/"RouteList" as a list, with a popup menu on each
 * row to load one route, delete one, or delete all. OnCreate reads the stored collection into
 * RouteClass.MemoryList and builds the tableItems rows for the adapter. When nothing is stored or
 * the collection is empty, one placeholder row is shown and no click handler is attached. A row
 * click saves the row's heading in titleOfItem, and the menu handler uses it to find the matching
 * route by trimmed name. Loading passes the route through ModMain's static fields and finishes the
 * activity; deletes save the changed collection and rebuild the adapter.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Support.V4.App;
using Android.Content.PM;
using Android.Content.Res;

namespace MelraRen
{
    /// <summary>
    /// With NoHistory set, Android does not keep this activity in the back stack after the user
    /// leaves it.
    /// </summary>
    [Activity(Label = "MemoActivity", NoHistory = true)]
    public class MemoActivity : Activity
    {
        #region initial_variables
        private MemoryClass RouteClass;
        private StorageHelper storageHelp;
        private ListView listView;
        private List<TableItem> tableItems;
        private int listPosition;
        /// <summary>
        /// True while the list shows only the placeholder row; it decides whether row clicks get a
        /// menu.
        /// </summary>
        private bool emptyList;
        TableItem selectedItem;
        /// <summary>
        /// Heading of the tapped row, set before the menu opens so the menu handlers match the
        /// right route by name.
        /// </summary>
        string titleOfItem;
        private string subItemText;
        #endregion


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.AnchorMemo);
                listView = FindViewById<ListView>(Resource.Id.listMemo);

                RouteClass = new MemoryClass();
                storageHelp = new StorageHelper();


                // Rows are added in MemoryList order, one per route, so a row position maps to the
                // tapped entry.
                tableItems = new List<TableItem>();

                // создаём список если он пуст
                if (!storageHelp.GetFileObject<System.Collections.ObjectModel.ObservableCollection<RoutePoints>>("BoatPilot", "RouteList"))
                {
                    emptyList = true;
                    tableItems.Add(new TableItem { Heading = Resources.GetString(Resource.String.memoryEmpty), SubHeading = "", ImageResourceId = Resource.Drawable.MemoIcon });
                }
                else
                {
                    // storageHelp.Data holds the object read by the GetFileObject call above, so
                    // this cast relies on that call having returned true.
                    RouteClass.MemoryList = (System.Collections.ObjectModel.ObservableCollection<RoutePoints>)storageHelp.Data;
                    if (RouteClass.MemoryList.Count == 0)
                    {
                        emptyList = true;
                        tableItems.Add(new TableItem { Heading = Resources.GetString(Resource.String.memoryEmpty), SubHeading = "", ImageResourceId = Resource.Drawable.MemoIcon });
                    }
                    else
                    {
                        emptyList = false;
                        foreach (var item in RouteClass.MemoryList)
                        {
                            // Example: a route with 12 points and note "Bay" gives the memoPoints
                            // text, a space, "12", a line break, then "Bay".
                            subItemText = Resources.GetString(Resource.String.memoPoints) + " " + item.Nr_points.ToString() + "\n" + item.NoteRoute;
                            tableItems.Add(new TableItem { Heading = item.NameRoute, SubHeading = subItemText, ImageResourceId = Resource.Drawable.RouteMemory });
                        }
                    }
                }


                // The other methods build a new adapter after changing tableItems instead of
                // notifying this one.
                listView.Adapter = new ViewScreenAdapter(this, tableItems);

                // The placeholder row gets no handler, so tapping it opens no menu.
                if (!emptyList)
                {
                    // обработка клика по пункту меню
                    listView.ItemClick += ListView_ItemClick;
                }
            }
            catch (Exception e)
            {
                string s = e.Message;
            }
        }

        void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            listPosition = e.Position;
            selectedItem = tableItems[e.Position];
            titleOfItem = selectedItem.Heading;

            PopupMenu menu = new PopupMenu(this, e.View);
            //подключение контекстного меню на листе
            menu.Inflate(Resource.Menu.MemoryMenu);
            // добавление обработчика события нажатия пункта меню
            menu.MenuItemClick += Menu_MenuItemClick;
            menu.DismissEvent += (s2, arg2) =>
            {
            };
            // показываем меню
            menu.Show();
        }

        /// <summary>
        /// Menu items are told apart by comparing their title text with localized string resources,
        /// so those resources and the menu titles must stay equal.
        /// </summary>
        void Menu_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            int order = e.Item.Order;
            var title = e.Item.TitleFormatted;
            if (title.ToString() == Resources.GetString(Resource.String.memoMenuLoad))
            {
                foreach (RoutePoints route in RouteClass.MemoryList)
                {
                    // The first route whose trimmed name equals the tapped heading is loaded; with
                    // duplicate names, later ones are never reached.
                    if (route.NameRoute.Trim() == titleOfItem.Trim())
                    {
                        LoadRoute(route);
                        break;
                    }
                }
                return;
            }

            if (title.ToString() == Resources.GetString(Resource.String.cancel))
            {
                CancRoute();
                return;
            }

            if (title.ToString() == Resources.GetString(Resource.String.memoMenuCancloadAll))
            {
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                // CancAllRoutes runs only if the user confirms with OK; the negative button just
                // closes the dialog.
                alert.SetPositiveButton(Resources.GetString(Resource.String.ok), (msgsender, args) => { CancAllRoutes(); })
                    .SetNegativeButton(Resources.GetString(Resource.String.cancel), (msgsender, args) => { })
                    .SetMessage(Resources.GetString(Resource.String.memoMenuCancloadAll) + "?")
                    .SetTitle(Resources.GetString(Resource.String.messages));
                alert.Show();
                return;
            }
        }

        /// <summary>
        /// Hands the chosen route to the rest of the app through ModMain static fields and flags,
        /// then closes this screen.
        /// </summary>
        void LoadRoute(RoutePoints dataRoute)
        {
            ModMain.VirtDataRoute = new RoutePoints();
            ModMain.VirtDataRoute = dataRoute;
            ModMain.VirtRouteReal = dataRoute.RealRoute;
            ModMain.VirtRouteName = dataRoute.NameRoute;
            ModMain.VirtRouteNote = dataRoute.NoteRoute;
            ModMain.fromMemory = true;
            ModMain.loadMemory = true;
            Finish();
        }

        // отменить строку
        void CancRoute()
        {
            // The row is removed by reference, while the stored route is matched separately by
            // name below.
            tableItems.Remove(selectedItem);

            // When the last row is gone, the handler is detached and the placeholder added,
            // matching OnCreate's empty case.
            if (tableItems.Count == 0)
            {
                listView.ItemClick -= ListView_ItemClick;
                emptyList = true;
                tableItems.Add(new TableItem { Heading = Resources.GetString(Resource.String.memoryEmpty), SubHeading = "", ImageResourceId = Resource.Drawable.MemoIcon });
            }

            listView.Adapter = new ViewScreenAdapter(this, tableItems);

            foreach (RoutePoints item in RouteClass.MemoryList)
            {
                if (item.NameRoute.Trim() == titleOfItem.Trim())
                {
                    // The break right after Remove stops the foreach before it moves on over the
                    // changed collection, which would throw.
                    RouteClass.MemoryList.Remove(item);
                    break;
                }
            }

            // Saving under the same folder and key lets the next OnCreate read the shortened list.
            storageHelp.SaveFileObject<System.Collections.ObjectModel.ObservableCollection<RoutePoints>>("BoatPilot", "RouteList", RouteClass.MemoryList);

            ModMain.VirtRouteName = string.Empty;
            ModMain.VirtRouteNote = string.Empty;

        }

        // отменить все строки
        private void CancAllRoutes()
        {
            // An emptied collection is still saved, so the next OnCreate takes the Count == 0
            // branch.
            RouteClass.MemoryList.Clear();
            storageHelp.SaveFileObject<System.Collections.ObjectModel.ObservableCollection<RoutePoints>>("BoatPilot", "RouteList", RouteClass.MemoryList);

            ModMain.VirtRouteName = string.Empty;
            ModMain.VirtRouteNote = string.Empty;

            // The handler is detached before the placeholder row is added so that row cannot open
            // a menu.
            listView.ItemClick -= ListView_ItemClick;
            emptyList = true;
            tableItems.Clear();
            tableItems.Add(new TableItem { Heading = Resources.GetString(Resource.String.memoryEmpty), SubHeading = "", ImageResourceId = Resource.Drawable.MemoIcon });
            listView.Adapter = new ViewScreenAdapter(this, tableItems);
        }

    }
}
