// Stand-in for the phone: launches the app's launcher activity through the Android stand-in,
// shows the screen as text and takes typed commands on standard input (see HELP below).
// Settings: DEVICE_LOCATION ("latitude,longitude"; unset means location is off), AIRPLANE_MODE=1,
// DEVICE_STORAGE (the app's own folder; ~/.galviza-phone when unset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;
using FormsApp = Xamarin.Forms.Application;

// Drives the app as a text-mode phone: it launches the app's activity, then reads commands from
// standard input, acts on the top page or popup on the main thread, waits for the main looper to
// go idle and prints the visible screen after each command. Taps, typing and picks set Forms
// properties or raise events directly rather than sending touches, except the icon command, which
// sends a touch to the entry's native control.
const string HELP = @"Commands:
  tap <text> [n]           tap the n-th button, radio button or flyout item with that text
  type <field> = <text>    type into an entry (named by x:Name or placeholder)
  pick <picker> <index>    choose a picker's item by index
  date <picker> <dd-MMM-yyyy>, time <picker> <HH:mm>
  check                    tick or untick the check box
  icon <field>             touch the icon at the right end of an entry
  airplane on|off          switch airplane mode (no network) while the phone runs
  wait <seconds>, sleep, resume, show, help, quit";

string storage = Environment.GetEnvironmentVariable("DEVICE_STORAGE");
if (string.IsNullOrEmpty(storage))
    storage = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".galviza-phone");
// The app's own folder, which it asks for as SpecialFolder.Personal: Documents under HOME.
Directory.CreateDirectory(Path.Combine(storage, "Documents"));
Environment.SetEnvironmentVariable("HOME", storage);

Looper.UncaughtException += ex =>
{
    Console.WriteLine("*** GalviZa has stopped: " + ex.GetBaseException().Message);
    Environment.Exit(1);
};

var activity = Activity.Launch(typeof(GalviZa.Droid.MainActivity).Assembly);
Settle();
Console.WriteLine(OnMain(Screen));

string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    if (line == "" || line.StartsWith("#"))
        continue;
    Console.WriteLine("> " + line);
    string verb = line.Split(' ')[0].ToLowerInvariant();
    string rest = line.Length > verb.Length ? line.Substring(verb.Length).Trim() : "";
    try
    {
        switch (verb)
        {
            case "quit":
                return;
            case "help":
                Console.WriteLine(HELP);
                continue;
            case "wait":
                Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                break;
            case "sleep":
                activity.Pause();
                break;
            case "resume":
                activity.Resume();
                break;
            case "show":
                break;
            case "airplane":
                // Only the environment variable changes; nothing else is told that the network
                // went away.
                Environment.SetEnvironmentVariable("AIRPLANE_MODE", rest.ToLowerInvariant() == "on" ? "1" : null);
                break;
            default:
                string message = OnMain(() => Run(verb, rest));
                if (message != null)
                    Console.WriteLine(message);
                break;
        }
    }
    catch (Exception ex)
    {
        Console.WriteLine("! " + ex.GetBaseException().Message);
    }
    Settle();
    Console.WriteLine(OnMain(Screen));
}

static T OnMain<T>(Func<T> func)
{
    T result = default;
    Activity.RunOnMainThread(() => result = func());
    return result;
}

// Lets the app finish what the command started: the main thread idle for a moment.
static void Settle()
{
    int quiet = 0;
    for (int i = 0; i < 200 && quiet < 6; i++)
    {
        Thread.Sleep(50);
        quiet = Looper.MainLooper.IsIdle ? quiet + 1 : 0;
    }
}

static Page TopPage()
{
    var popups = PopupNavigation.Instance.PopupStack;
    return popups.Count > 0 ? popups[popups.Count - 1] : Platform.CurrentPage;
}

static string Run(string verb, string rest)
{
    switch (verb)
    {
        case "tap":
            return Tap(rest);
        case "type":
            {
                int eq = rest.IndexOf('=');
                var entry = Find<Entry>(rest.Substring(0, eq).Trim());
                string text = rest.Substring(eq + 1).TrimStart();
                // Text is appended one character at a time, so each keystroke raises its own
                // TextChanged as typing would.
                entry.Focus();
                entry.Text = "";
                foreach (char c in text)
                    entry.Text = (entry.Text ?? "") + c;
                entry.Unfocus();
                return null;
            }
        case "pick":
            {
                int space = rest.LastIndexOf(' ');
                Find<Picker>(rest.Substring(0, space)).SelectedIndex = int.Parse(rest.Substring(space + 1));
                return null;
            }
        case "date":
            {
                int space = rest.LastIndexOf(' ');
                Find<DatePicker>(rest.Substring(0, space)).Date = DateTime.ParseExact(rest.Substring(space + 1), "dd-MMM-yyyy", CultureInfo.InvariantCulture);
                return null;
            }
        case "time":
            {
                int space = rest.LastIndexOf(' ');
                Find<TimePicker>(rest.Substring(0, space)).Time = TimeSpan.Parse(rest.Substring(space + 1), CultureInfo.InvariantCulture);
                return null;
            }
        case "check":
            {
                var box = Visible(TopPage()).OfType<CheckBox>().First();
                box.IsChecked = !box.IsChecked;
                return null;
            }
        case "icon":
            {
                var control = (Android.Views.View)Platform.GetRenderer(Find<Entry>(rest)).GetType().GetProperty("Control").GetValue(Platform.GetRenderer(Find<Entry>(rest)));
                // Sends a single Up touch 1 pixel inside the control's right edge, 10 pixels from
                // its top, with no Down before it.
                bool handled = control.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, control.Right - 1, 10, 0));
                return handled ? null : "(nothing there to touch)";
            }
        default:
            return "Unknown command; type help.";
    }
}

static string Tap(string rest)
{
    string text = rest;
    int n = 1;
    int space = rest.LastIndexOf(' ');
    if (space > 0 && int.TryParse(rest.Substring(space + 1), out int index))
    {
        text = rest.Substring(0, space);
        n = index;
    }
    var elements = Visible(TopPage()).ToList();
    var matches = elements.Where(e => (e is Button b && Same(b.Text, text)) || (e is Plugin.InputKit.Shared.Controls.RadioButton r && Same(r.Text, text))).ToList();
    if (matches.Count >= n)
    {
        if (matches[n - 1] is Button button)
            button.SendClicked();
        else
            ((Plugin.InputKit.Shared.Controls.RadioButton)matches[n - 1]).IsChecked = true;
        return null;
    }
    if (PopupNavigation.Instance.PopupStack.Count == 0 && FormsApp.Current.MainPage is Shell shell)
    {
        var item = shell.Items.FirstOrDefault(i => Same(i.Title, text));
        if (item != null)
        {
            shell.CurrentItem = item;
            return null;
        }
    }
    return "Nothing to tap called \"" + text + "\".";
}

static bool Same(string a, string b)
{
    return string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
}

static T Find<T>(string name) where T : Element
{
    Page page = TopPage();
    if (page.FindByName<object>(name) is T named)
        return named;
    var found = Visible(page).OfType<T>().FirstOrDefault(e => Same(Describe(e), name));
    return found ?? throw new InvalidOperationException("No field called \"" + name + "\" on screen.");
}

static string Describe(Element e)
{
    switch (e)
    {
        case Entry entry: return entry.Placeholder;
        case Picker picker: return picker.Title;
        default: return null;
    }
}

// What the user sees: visible elements in order, list rows included.
static IEnumerable<Element> Visible(Element root)
{
    if (root is VisualElement v && !v.IsVisible)
        yield break;
    yield return root;
    if (root is ListView list && Platform.GetRenderer(list) is ListViewRenderer rows)
    {
        foreach (var cell in rows.Cells.OfType<ViewCell>())
            foreach (var e in Visible(cell.View))
                yield return e;
        yield break;
    }
    foreach (var child in ((IElementController)root).LogicalChildren)
        foreach (var e in Visible(child))
            yield return e;
}

static Dictionary<Element, string> Names(Page page)
{
    var names = new Dictionary<Element, string>();
    foreach (var field in page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
    {
        if (field.GetValue(page) is Element e && !names.ContainsKey(e))
            names[e] = field.Name;
    }
    return names;
}

static string Screen()
{
    var sb = new StringBuilder();
    Page page = Platform.CurrentPage;
    if (FormsApp.Current.MainPage is Shell shell)
    {
        sb.AppendLine("== " + shell.GetType().Name + " | flyout: " + string.Join(" | ", shell.Items.Select(i => (i == shell.CurrentItem ? "*" : "") + i.Title)));
        if (shell.FlyoutHeader is Element header)
        {
            var lines = new StringBuilder();
            foreach (var e in Visible(header))
                WriteElement(lines, e, e is Image ? "picture" : null, "");
            sb.AppendLine("   header: " + lines.ToString().Trim().Replace(Environment.NewLine, " | "));
        }
    }
    if (page != null)
        WritePage(sb, page);
    foreach (var popup in PopupNavigation.Instance.PopupStack)
    {
        sb.AppendLine("-- popup --");
        WritePage(sb, popup);
    }
    return sb.ToString().TrimEnd();
}

static void WritePage(StringBuilder sb, Page page)
{
    sb.AppendLine("== " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\""));
    var names = Names(page);
    int row = 0;
    foreach (var e in Visible(page))
    {
        if (e is ListView)
            row = 0;
        if (e is ViewCell)
            continue;
        if (e.Parent is ViewCell)
            sb.AppendLine("   -- row " + ++row + " --");
        WriteElement(sb, e, names.TryGetValue(e, out var name) ? name : null, "   ");
    }
}

static void WriteElement(StringBuilder sb, Element e, string name, string indent)
{
    string label = name == null ? "" : name + " ";
    string line = null;
    switch (e)
    {
        case Label l when !string.IsNullOrWhiteSpace(l.Text):
            line = l.Text.Replace(Environment.NewLine, " / ");
            break;
        case Entry entry:
            {
                var control = Platform.GetRenderer(entry)?.GetType().GetProperty("Control")?.GetValue(Platform.GetRenderer(entry)) as TextView;
                string text = entry.Text ?? "";
                if (control?.TransformationMethod != null)
                    text = new string('*', text.Length);
                line = label + "[" + (entry.Placeholder ?? "") + "] " + text + (entry.IsReadOnly ? " (read-only)" : "");
                break;
            }
        case Button b:
            line = "(" + b.Text + ")" + (b.IsEnabled ? "" : " disabled");
            break;
        case Picker p:
            line = label + "<" + p.Title + "> " + string.Join(" | ", p.Items.Select((item, i) => (i == p.SelectedIndex ? "*" : "") + i + ":" + item));
            break;
        case DatePicker d:
            line = label + "[date] " + d.Date.ToString(d.Format ?? "d", CultureInfo.InvariantCulture);
            break;
        case TimePicker t:
            line = label + "[time] " + t.Time.ToString(@"hh\:mm");
            break;
        case CheckBox c:
            line = "[" + (c.IsChecked ? "x" : " ") + "]";
            break;
        case Plugin.InputKit.Shared.Controls.RadioButton r:
            line = "(" + (r.IsChecked ? "o" : " ") + ") " + r.Text;
            break;
        case Xamarin.Forms.ProgressBar bar:
            line = "[progress " + (int)(bar.Progress * 100) + "%]";
            break;
        case Map map:
            line = "[map " + map.MapType + ": " + string.Join(", ", map.Pins.Select(p => "pin \"" + p.Label + "\" at " + p.Position.Latitude + "," + p.Position.Longitude))
                + (map.VisibleRegion == null ? "" : "; region " + map.VisibleRegion.LatitudeDegrees.ToString("0.0000", CultureInfo.InvariantCulture) + " deg across") + "]";
            break;
        case CarouselView carousel:
            line = "[carousel: " + string.Join(", ", (carousel.ItemsSource ?? new object[0]).Cast<global::CarouselItem>().Select(c => Picture(c.ImagePath))) + "]";
            break;
        case Image image when name != null:
            line = label + "[picture " + Picture(image.Source) + "]";
            break;
    }
    if (line != null)
        sb.AppendLine(indent + line);
}

static string Picture(ImageSource source)
{
    switch (source)
    {
        case FileImageSource file: return file.File;
        case StreamImageSource _: return "(built-in)";
        case null: return "(none)";
        default: return source.ToString();
    }
}
