// The start of MelraRen here: plays the phone. It starts the replacement services, launches the
// activity marked MainLauncher, prints the screen, then reads one command a line from standard
// input and prints the screen after each (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Res = Android.Content.Res.Resources;

namespace MelraRen.Launcher
{
    public static class Program
    {
        const string Help = "commands: screen, click <viewId>, type <viewId> <text>, check <viewId> on|off, select <viewId> <row>, menu <title>, " +
            "dialog <button>, page <n>, back, gps <lat> <lon> [accuracy], mapclick <lat> <lon>, marker <title>, drag <title> <lat> <lon>, " +
            "zoom <z>, sensor <name> <value>, network on|off, wait <ms>, quit";

        public static int Main(string[] args)
        {
            Phone.NetworkOn = !args.Contains("--offline");
            Services.ServiceHost.StartAndRoute();
            var main = typeof(ModMain).Assembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Application.Context.StartActivity(new Intent(Application.Context, main));
            Settle(1000);
            Console.WriteLine(Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                if (line == "quit") break;
                string result;
                try { result = Run(line); }
                catch (Exception e) { result = "error: " + (e.InnerException ?? e).Message; }
                if (result != null) Console.WriteLine(result);
                Settle(600);
                Console.WriteLine(Screen());
                if (Activity.Current == null) { Console.WriteLine("(the app has closed)"); break; }
            }
            return 0;
        }

        /// <summary>Lets the UI thread, its timers and the web lookups run for a while.</summary>
        static void Settle(int ms)
        {
            Looper.MainLooper.WaitIdle();
            Thread.Sleep(ms);
            Looper.MainLooper.WaitIdle();
        }

        static View Find(string name)
        {
            int id = Res.IdOf("id", name);
            View view = null;
            Looper.MainLooper.Run(() => view = Activity.Current?.ContentView?.FindViewById<View>(id));
            if (id == 0 || view == null) throw new ArgumentException("no view " + name + " on this screen");
            return view;
        }

        static double Num(string s) { return double.Parse(s, CultureInfo.InvariantCulture); }

        static string Run(string line)
        {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string rest(int i) => string.Join(" ", w.Skip(i));
            var map = GoogleMap.Current;
            string result = null;
            switch (w[0])
            {
                case "screen": return null;
                case "wait": Thread.Sleep((int)Num(w[1])); return null;
                case "network": Phone.NetworkOn = w[1] == "on"; return null;
                case "gps": Android.Gms.Location.LocationServices.DeliverFix(Num(w[1]), Num(w[2]), w.Length > 3 ? (float)Num(w[3]) : 5f); return null;
                case "sensor": Phone.SetSensor(w[1], (float)Num(w[2])); return null;
            }
            Looper.MainLooper.Run(() =>
            {
                switch (w[0])
                {
                    case "click": var v = Find(w[1]); if (!Shown(v) || !v.PerformClick()) result = w[1] + " does not respond"; break;
                    case "type": ((TextView)Find(w[1])).Text = rest(2); break;
                    case "check": ((CheckBox)Find(w[1])).Checked = w[2] == "on"; break;
                    case "select": if (!((ListView)Find(w[1])).Select((int)Num(w[2]))) result = "no row " + w[2]; break;
                    case "menu": if (PopupMenu.Showing == null || !PopupMenu.Showing.Pick(rest(1))) result = "no menu item " + rest(1); break;
                    case "dialog":
                        if (Phone.Prompt != null) Phone.AnswerPrompt(rest(1).StartsWith("Allow", StringComparison.OrdinalIgnoreCase));
                        else if (AlertDialog.Showing.Count == 0 || !AlertDialog.Showing.Last().Press(rest(1))) result = "no button " + rest(1);
                        break;
                    case "page":
                        var pager = Activity.Current.ContentView.Descendants().OfType<ViewPager>().FirstOrDefault();
                        if (pager == null) result = "no pages here"; else pager.CurrentItem = (int)Num(w[1]);
                        break;
                    // Calls the activity's OnBackPressed directly, where on a device the back key
                    // first closes a showing dialog or popup menu instead.
                    case "back": Activity.Current.OnBackPressed(); break;
                    case "mapclick": map.Click(new LatLng(Num(w[1]), Num(w[2]))); break;
                    case "marker": if (!map.ClickMarker(rest(1))) result = "no marker " + rest(1); break;
                    case "drag": if (!map.Drag(string.Join(" ", w.Skip(1).Take(w.Length - 3)), new LatLng(Num(w[w.Length - 2]), Num(w[w.Length - 1])))) result = "no marker"; break;
                    case "zoom": map.ZoomTo((float)Num(w[1])); break;
                    default: result = Help; break;
                }
            });
            return result;
        }

        static bool Shown(View v)
        {
            for (; v != null; v = v.Parent) if (v.Visibility != ViewStates.Visible) return false;
            return true;
        }

        static bool Red(View v) { return v.BackgroundColor.ToArgb() == Android.Graphics.Color.Red.ToArgb(); }

        static string Name(int id)
        {
            try { return Res.NameOf(id).Substring(3); } catch { return null; }
        }

        /// <summary>The current screen: activity, visible views, dialog or menu, the map, sounds and pages opened.</summary>
        public static string Screen()
        {
            var sb = new System.Text.StringBuilder();
            Looper.MainLooper.Run(() =>
            {
                var act = Activity.Current;
                sb.AppendLine("=== " + (act == null ? "(no activity)" : act.GetType().Name) + " ===");
                if (act?.ContentView != null)
                {
                    var buttons = new System.Collections.Generic.List<string>();
                    foreach (var v in act.ContentView.Descendants().Where(Shown))
                    {
                        string name = Name(v.Id);
                        if (v is ListView list)
                        {
                            sb.AppendLine("[" + name + "] list:");
                            var rows = list.Rows();
                            for (int i = 0; i < rows.Count; i++)
                                sb.AppendLine("  " + i + ": " + string.Join(" | ", rows[i].Descendants().OfType<TextView>().Where(t => t.Text.Length > 0).Select(t => t.Text.Replace("\n", " / "))));
                        }
                        else if (v is CheckBox c) sb.AppendLine("[" + name + "] " + (c.Checked ? "[x] " : "[ ] ") + c.Text);
                        else if (v is Button b && b.Text.Length > 0) sb.AppendLine("[" + name + "] (" + b.Text + ")");
                        else if (v is ImageButton || v is Button) buttons.Add(name);
                        else if (v is TextView t && name != null && (t.Text.Length > 0 || Red(t) || t is EditText))
                            sb.AppendLine("[" + name + "] " + (t.Text.Length == 0 && t is EditText ? "(" + t.Hint + ")" : t.Text.Replace("\n", "\n    ")) + (Red(t) ? "  (red)" : ""));
                        else if (v.GetType().Namespace == "MelraRen")
                        {
                            // The texts drawn, and the other drawing calls counted by kind and colour.
                            var drawn = v.Draw(v.Width, v.Width).Drawn;
                            foreach (var d in drawn.Where(d => d.StartsWith("text"))) sb.AppendLine("  chart: " + d);
                            sb.AppendLine("  chart: " + string.Join(", ", drawn.Where(d => !d.StartsWith("text"))
                                .GroupBy(d => d.Split(' ')[0] + " " + d.Split(' ').Last()).Select(g => g.Count() + " " + g.Key)));
                        }
                    }
                    if (buttons.Count > 0) sb.AppendLine("buttons: " + string.Join(" ", buttons.Where(b => b != null)));
                }
                var map = GoogleMap.Current;
                if (map != null && act is MainActivity)
                    sb.AppendLine(map.Describe().TrimEnd());
                foreach (var d in AlertDialog.Showing)
                    sb.AppendLine("dialog: " + d.Title + ": " + d.Message + "  [" + string.Join("] [", d.Buttons.Select(b => b.Key)) + "]");
                if (PopupMenu.Showing != null) sb.AppendLine("menu: [" + string.Join("] [", PopupMenu.Showing.Titles) + "]");
                if (Phone.Prompt != null) sb.AppendLine("system: Allow MelraRen to access this device's location?  [Allow] [Deny]");
                if (Phone.SoundsPlayed.Count > 0) { sb.AppendLine("sounds: " + string.Join(", ", Phone.SoundsPlayed)); Phone.SoundsPlayed.Clear(); }
                if (Phone.PagesOpened.Count > 0) { sb.AppendLine("opened: " + string.Join("\n        ", Phone.PagesOpened)); Phone.PagesOpened.Clear(); }
            });
            return sb.ToString();
        }
    }
}
