// The host's part of a device, for running FollowTvShowApp on a console (not the real Android): starts
// the Trakt/fanart.tv stand-in server, launches the app's launcher activity, reads taps from standard
// input and prints the screen after each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Views;
using Android.Widget;
using AndroidX.Work;

namespace Device
{
    static class Program
    {
        const string Help = "commands: tap ID | tap LIST ROW ID | item LIST ROW | type ID TEXT | select ID POS | button TEXT | back | work | notification | screen | quit";
        static int toastsSeen, notificationsSeen;

        static int Main()
        {
            string address = TraktServer.StandInServer.StartAsync("http://127.0.0.1:0").GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("TRAKT_API_URL", address);
            Environment.SetEnvironmentVariable("FANART_API_URL", address);
            Console.WriteLine($"device: Trakt and fanart.tv stand-in at {address}");
            Run();
            Environment.Exit(0);
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Run()
        {
            var launcher = typeof(FollowTvShowApp.MainActivity).Assembly.GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Guard(() => Instrumentation.StartActivitySync(new Intent(Application.Context, launcher)));
            Print();

            string line;
            while (Prompt() && (line = Console.ReadLine()) != null)
            {
                string command = line.Trim();
                if (command.Length == 0 || command.StartsWith("#")) continue;
                if (Console.IsInputRedirected) Console.WriteLine("> " + command);
                if (command == "quit") break;
                try
                {
                    if (Execute(line.TrimStart().TrimEnd('\r'))) Print();
                }
                catch (DeviceError e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
        }

        static bool Prompt()
        {
            if (!Console.IsInputRedirected) Console.Write("> ");
            return true;
        }

        sealed class DeviceError : Exception
        {
            public DeviceError(string message) : base(message) { }
        }

        /// <summary>Runs one command; false when nothing was done that needs a new screen.</summary>
        static bool Execute(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "screen":
                    return true;
                case "tap" when words.Length == 2:
                    return Tap(FindView(Root(), words[1]), words[1]);
                case "tap" when words.Length == 4:
                    return Tap(FindView(Row(words[1], words[2]), words[3]), words[3]);
                case "item" when words.Length == 3:
                    {
                        var list = FindView<AdapterView>(Root(), words[1]);
                        var row = Row(words[1], words[2]);
                        int position = int.Parse(words[2]);
                        Guard(() => Instrumentation.RunOnMainSync(() => list.PerformItemClick(row, position, list.Adapter.GetItemId(position))));
                        return true;
                    }
                case "type" when words.Length >= 2:
                    {
                        var edit = FindView<EditText>(Root(), words[1]);
                        string rest = line.Substring(line.IndexOf(' ')).TrimStart();
                        string text = rest.Length > words[1].Length ? rest.Substring(words[1].Length + 1) : "";
                        Guard(() => Instrumentation.RunOnMainSync(() => edit.Text = text));
                        return true;
                    }
                case "select" when words.Length == 3:
                    {
                        var spinner = FindView<Spinner>(Root(), words[1]);
                        if (!int.TryParse(words[2], out int position) || position < 0 || position >= spinner.ChildCount)
                            throw new DeviceError($"{words[1]} has no item {words[2]}");
                        Guard(() => Instrumentation.RunOnMainSync(() => spinner.SetSelection(position)));
                        return true;
                    }
                case "button" when words.Length >= 2:
                    {
                        string text = line.Substring("button".Length).Trim();
                        var dialog = Dialog.OpenDialogs.LastOrDefault(d => d.Buttons.Contains(text))
                            ?? throw new DeviceError($"no open dialog has a button \"{text}\"");
                        Guard(() => Instrumentation.RunOnMainSync(() => dialog.ClickButton(text)));
                        return true;
                    }
                case "back":
                    Guard(Instrumentation.Back);
                    return true;
                case "work":
                    {
                        var work = WorkManager.Enqueued;
                        if (work.Count == 0) throw new DeviceError("no work enqueued");
                        Console.WriteLine("work: running " + string.Join(", ", work.Select(w => $"{w.Name} ({w.Request.WorkerType.Name})")));
                        Guard(() => Instrumentation.RunOnMainSync(() =>
                            Console.WriteLine("work: " + string.Join(", ", WorkManager.RunEnqueuedWork().Select(r => r.GetType().Name)))));
                        return true;
                    }
                case "notification":
                    {
                        var notification = NotificationManager.Posted.LastOrDefault() ?? throw new DeviceError("no notification posted");
                        if (notification.ContentIntent == null) throw new DeviceError("the notification has no content intent");
                        Guard(() => Instrumentation.RunOnMainSync(() => notification.ContentIntent.Send()));
                        return true;
                    }
                default:
                    throw new DeviceError($"bad command \"{line}\"; " + Help);
            }
        }

        static bool Tap(View view, string name)
        {
            if (!view.Enabled) throw new DeviceError($"{name} is disabled");
            Guard(() => Instrumentation.RunOnMainSync(() => view.PerformClick()));
            return true;
        }

        /// <summary>Runs host code that drives the app; an app exception becomes one line and the device goes on.</summary>
        static void Guard(Action action)
        {
            try { action(); }
            catch (AggregateException e) { Console.WriteLine("app error: " + string.Join("; ", e.InnerExceptions.Select(OneLine))); }
            catch (TimeoutException e) { Console.WriteLine("timeout: " + OneLine(e)); }
            catch (Exception e) { Console.WriteLine("app error: " + OneLine(e)); }
        }

        static string OneLine(Exception e) => $"{e.GetType().Name}: {e.Message}".Replace("\r", "").Replace("\n", " ");

        static View Root() => Instrumentation.CurrentActivity?.ContentView ?? throw new DeviceError("no screen is showing");

        static View Row(string listName, string row)
        {
            var list = FindView<AdapterView>(Root(), listName);
            if (!int.TryParse(row, out int index) || list.GetChildAt(index) == null) throw new DeviceError($"{listName} has no row {row}");
            return list.GetChildAt(index);
        }

        static View FindView(View root, string name) => FindView<View>(root, name);

        static T FindView<T>(View root, string name) where T : View
        {
            int id = Application.Context.Resources.GetIdentifier(name, "id", null);
            if (id == 0) throw new DeviceError($"unknown id {name}");
            var view = root.FindViewById<View>(id) ?? throw new DeviceError($"no view {name} here");
            return view as T ?? throw new DeviceError($"{name} is a {view.GetType().Name}, not a {typeof(T).Name}");
        }

        // ---- the screen ----

        static void Print()
        {
            var activity = Instrumentation.CurrentActivity;
            Console.WriteLine(activity == null ? "=== (no activity) ===" : $"=== {activity.GetType().Name} ===");
            if (activity?.ContentView != null) Walk(activity.ContentView, "");

            foreach (var dialog in Dialog.OpenDialogs)
            {
                var parts = new List<string>();
                if (dialog.Title != null) parts.Add(Quote(dialog.Title));
                parts.Add(dialog.Message != null ? Quote(dialog.Message) : "(loading)");
                if (dialog.Buttons.Count > 0) parts.Add("buttons: " + string.Join(" ", dialog.Buttons.Select(b => $"[{b}]")));
                if (dialog.Context != activity) parts.Add($"(over {dialog.Context.GetType().Name})");
                Console.WriteLine("dialog: " + string.Join(" ", parts));
            }

            var toasts = Toast.Shown;
            if (toasts.Count < toastsSeen) toastsSeen = 0;
            foreach (var toast in toasts.Skip(toastsSeen)) Console.WriteLine("toast: " + Quote(toast));
            toastsSeen = toasts.Count;

            var notifications = NotificationManager.Posted;
            if (notifications.Count < notificationsSeen) notificationsSeen = 0;
            foreach (var n in notifications.Skip(notificationsSeen))
                Console.WriteLine($"notification {n.Id}: {Quote(n.ContentTitle)} {Quote(n.ContentText)}");
            notificationsSeen = notifications.Count;
            Console.WriteLine();
        }

        /// <summary>One line per view with an id (or a TextView with text), in layout order; list rows prefixed by their index.</summary>
        static void Walk(View view, string indent)
        {
            string name = NameOf(view);
            if (name != null) Console.WriteLine($"{indent}{name}: {Describe(view)}");
            else if (view is TextView text && text.Text.Length > 0) Console.WriteLine(indent + Describe(view));

            if (view is Spinner) return;
            if (view is AdapterView list)
            {
                for (int i = 0; i < list.ChildCount; i++) Walk(list.GetChildAt(i), $"{indent}  {i} ");
            }
            else if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++) Walk(group.GetChildAt(i), indent);
            }
        }

        static string NameOf(View view)
        {
            if (view.Id == View.NoId) return null;
            try { return Application.Context.Resources.GetResourceEntryName(view.Id); }
            catch (Exception) { return "#" + view.Id; }
        }

        static string Describe(View view)
        {
            string text = view switch
            {
                CompoundButton box => (box.Checked ? "[x] " : "[ ] ") + Quote(box.Text),
                EditText edit => "edit " + Quote(edit.Text),
                Button button => "button " + Quote(button.Text),
                TextView label => Quote(label.Text),
                ImageView image => "image " + (string.IsNullOrEmpty(image.ImageUri) ? "(none)" : image.ImageUri),
                Spinner spinner => "spinner " + (spinner.ChildCount == 0 ? "(empty)" : string.Join(" | ",
                    Enumerable.Range(0, spinner.ChildCount).Select(i => RowText(spinner.GetChildAt(i), i == spinner.SelectedItemPosition)))),
                GridView grid => $"grid, {grid.ChildCount} rows",
                ListView list => $"list, {list.ChildCount} rows",
                AdView ad => $"ad, {ad.LoadedRequests.Count} requests loaded",
                ViewGroup => "group",
                _ => view.GetType().Name,
            };
            return view.Enabled ? text : text + " (disabled)";
        }

        static string RowText(View row, bool selected)
        {
            string text = (row as TextView)?.Text ?? row.GetType().Name;
            return selected ? $"[{text}]" : text;
        }

        static string Quote(string text) => text == null ? "(null)" : "\"" + text.Replace("\n", "\\n") + "\"";
    }
}
