/*
 * Writes the current route into the list that StorageHelper keeps as "RouteList" under
 * "BoatPilot", replacing any entry with the same trimmed name. OnCreate only wires the views and
 * fills them from ModMain. All the work happens on the OK click, which reads the whole list, edits
 * it in memory and writes it all back. The activity closes only after the write succeeds.
 */
using System;
using System.Collections.ObjectModel;
using Android.App;
using Android.OS;
using Android.Widget;

namespace MelraRen
{
    /// <summary>
    /// Saves the planned route (PilotInfoList) or, with VirtRouteReal set, the recorded track
    /// (RouteInfoList) under a name and a note, in the list MemoActivity reads. The name is
    /// required. MemoActivity finds routes by their trimmed name, so a route saved under a name
    /// already in the list takes that route's place.
    /// </summary>
    [Activity(Label = "SaveActivity", NoHistory = true)]
    public class SaveActivity : Activity
    {
        EditText TxtNameRoute, TxtNoteRoute;
        TextView TxtSaveMsg;
        Button BtnSaveOk;
        private StorageHelper storageHelp;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.layout_save);
                TxtNameRoute = FindViewById<EditText>(Resource.Id.TxtNameRoute);
                TxtNoteRoute = FindViewById<EditText>(Resource.Id.TxtNoteRoute);
                TxtSaveMsg = FindViewById<TextView>(Resource.Id.TxtSaveMsg);
                BtnSaveOk = FindViewById<Button>(Resource.Id.BtnSaveOk);
                BtnSaveOk.Click += BtnSaveOk_Click;

                // Prefilled from the last save, so saving again keeps the same name and therefore
                // replaces that route.
                TxtNameRoute.Text = ModMain.VirtRouteName;
                TxtNoteRoute.Text = ModMain.VirtRouteNote;
                TxtSaveMsg.Text = string.Empty;
            }
            catch (Exception ex)
            {
                string a = ex.Message;
            }
        }

        private void BtnSaveOk_Click(object sender, EventArgs e)
        {
            ObservableCollection<RoutePoints> MemoryList;
            try
            {
                string nameRoute = TxtNameRoute.Text.Trim();
                // Reset first so that a name marked red by an earlier press is cleared once it is
                // filled in.
                TxtNameRoute.SetBackgroundColor(Android.Graphics.Color.White);
                // The name was trimmed above, so a name of only spaces counts as empty.
                if (String.IsNullOrEmpty(nameRoute))
                {
                    TxtNameRoute.SetBackgroundColor(Android.Graphics.Color.Red);
                    ShowMessage(Resources.GetString(Resource.String.SaveNameRequired));
                    return;
                }

                storageHelp = new StorageHelper();
                // When the load reports false the list starts empty, and the save below writes a
                // list holding only the new route.
                if (storageHelp.GetFileObject<ObservableCollection<RoutePoints>>("BoatPilot", "RouteList"))
                { MemoryList = (ObservableCollection<RoutePoints>)storageHelp.Data; }
                else
                { MemoryList = new ObservableCollection<RoutePoints>(); }

                // The break is needed, because removing from the collection inside foreach would
                // make the loop's next step throw. Only the first entry with the name is removed.
                foreach (RoutePoints item in MemoryList)
                {
                    if (item.NameRoute.Trim() == nameRoute)
                    {
                        MemoryList.Remove(item);
                        break;
                    }
                }

                RoutePoints newRoute = new RoutePoints();
                newRoute.NameRoute = nameRoute;
                newRoute.NoteRoute = TxtNoteRoute.Text.Trim();
                newRoute.RealRoute = ModMain.VirtRouteReal;
                if (ModMain.VirtRouteReal) { newRoute.PointList = ModMain.RouteInfoList; }
                else { newRoute.PointList = ModMain.PilotInfoList; }
                newRoute.Nr_points = newRoute.PointList.ListInfo.Count;
                // The route is added at the end, so a replaced route moves to the end of the list.
                MemoryList.Add(newRoute);

                // On a failed write the screen stays open with the error shown, and ModMain keeps
                // the old name and note.
                if (!storageHelp.SaveFileObject<ObservableCollection<RoutePoints>>("BoatPilot", "RouteList", MemoryList))
                {
                    ShowMessage(storageHelp.ErrStorage);
                    return;
                }

                ModMain.VirtRouteName = newRoute.NameRoute;
                ModMain.VirtRouteNote = newRoute.NoteRoute;
                Finish();
            }
            catch (Exception ex)
            {
                string a = ex.Message;
            }
        }

        private void ShowMessage(string message)
        {
            TxtSaveMsg.SetBackgroundColor(Android.Graphics.Color.Red);
            TxtSaveMsg.Text = message;
        }
    }
}
