using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.App;
using Android.OS;
using GalviZa;
using Microsoft.AspNetCore.Builder;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalviZa.Tests
{
    /// <summary>
    /// The app as the phone runs it: a fresh app folder, MainActivity launched on the main thread,
    /// and the ERP stand-in on a free loopback port when a job needs the network.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "galviza-tests-" + Environment.ProcessId);
        public static string Folder { get { return Path.Combine(Home, "Documents"); } }
        public static Exception Crash;

        WebApplication server;

        static Phone()
        {
            Looper.UncaughtException += ex => Crash = ex;
        }

        public Phone(bool server = false, string location = "31.5204,74.3587", bool airplane = false)
        {
            if (Directory.Exists(Home))
                Directory.Delete(Home, true);
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("DEVICE_LOCATION", location);
            Environment.SetEnvironmentVariable("AIRPLANE_MODE", airplane ? "1" : null);
            Crash = null;
            if (server)
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                this.server = ErpServer.Server.Build(url, Path.Combine(Home, "erp.db"));
                this.server.StartAsync().GetAwaiter().GetResult();
                Environment.SetEnvironmentVariable("GALVIZA_API_URL", url + "/");
            }
            else
            {
                Environment.SetEnvironmentVariable("GALVIZA_API_URL", "http://127.0.0.1:9/");
            }
            Ui(() =>
            {
                PopupNavigation.Instance.PopAllAsync();
                Utilities.LoadDataFromFiles();
            });
        }

        /// <summary>
        /// Taps the app's icon: MainActivity starts and loads the app.
        /// </summary>
        public Activity Launch()
        {
            return Activity.Launch(typeof(GalviZa.Droid.MainActivity).Assembly);
        }

        /// <summary>
        /// A session as Receive Data leaves it, from MasterData.json: the app starts in the shell.
        /// </summary>
        public void Remembered()
        {
            var files = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "MasterData.json")));
            foreach (var file in files.Properties())
                Utilities.WriteFile(file.Value.ToString().Replace("TODAY", DateTime.Today.ToString("yyyy-MM-dd")), file.Name);
            Settings.IsAuthenticated = Settings.RememberMe = true;
            Settings.LoginID = "ali";
            Settings.UserName = "Ali Raza";
            Settings.DesignationID = "1";
            Settings.EmployeeID = "1001";
            Settings.ZoneDegID = "2";
            Settings.AppVersion = "1.0.0.0";
            Launch();
        }

        /// <summary>
        /// Signs in as the demo user through the Login page, remembered, and waits for the shell.
        /// </summary>
        public void SignIn()
        {
            Launch();
            Ui(() =>
            {
                var login = (Page)Application.Current.MainPage;
                Named<Entry>(login, "userID").Text = "ali";
                Named<Entry>(login, "userPassword").Text = "ali@123";
                Named<CheckBox>(login, "RememeberMe").IsChecked = true;
                Named<Button>(login, "btnLogIn").SendClicked();
            });
            WaitFor(() => Application.Current.MainPage is AppStartPage);
        }

        public static void Ui(Action action)
        {
            Activity.RunOnMainThread(action);
        }

        public static T Ui<T>(Func<T> func)
        {
            T result = default;
            Activity.RunOnMainThread(() => result = func());
            return result;
        }

        public static void WaitFor(Func<bool> condition, int seconds = 40)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (!Ui(condition))
            {
                Assert.Null(Crash);
                if (DateTime.UtcNow > until)
                    throw new TimeoutException("The app did not get there in " + seconds + " s.");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Lets the main thread finish what is queued.
        /// </summary>
        public static void Settle()
        {
            Thread.Sleep(100);
            while (!Looper.MainLooper.IsIdle)
                Thread.Sleep(20);
        }

        public static T Named<T>(Element page, string name) where T : class
        {
            return page.FindByName<T>(name);
        }

        /// <summary>
        /// Taps the n-th button with that text, list rows included.
        /// </summary>
        public static void Tap(Element root, string text, int n = 1)
        {
            Ui(() => Elements(root).OfType<Button>().Where(b => b.Text == text).ElementAt(n - 1).SendClicked());
        }

        static System.Collections.Generic.IEnumerable<Element> Elements(Element root)
        {
            yield return root;
            var children = root is ListView list && Xamarin.Forms.Platform.Android.Platform.GetRenderer(list) is Xamarin.Forms.Platform.Android.ListViewRenderer rows
                ? rows.Cells.OfType<ViewCell>().Select(c => (Element)c.View) : ((IElementController)root).LogicalChildren;
            foreach (var child in children)
                foreach (var e in Elements(child))
                    yield return e;
        }

        /// <summary>
        /// Types a key at a time, as the phone's keyboard does.
        /// </summary>
        public static void Type(Entry entry, string text)
        {
            Ui(() =>
            {
                entry.Text = "";
                foreach (char c in text)
                    entry.Text += c;
            });
        }

        /// <summary>
        /// Taps the page's button, then reads and closes the message it shows.
        /// </summary>
        public static string Answer(Page page, string button)
        {
            Tap(page, button);
            string message = Message;
            Dismiss();
            return message;
        }

        /// <summary>
        /// The items a list shows.
        /// </summary>
        public static Newtonsoft.Json.Linq.JArray Rows(ListView list)
        {
            return Ui(() => Newtonsoft.Json.Linq.JArray.FromObject(list.ItemsSource ?? new object[0]));
        }

        public static PopupPage TopPopup
        {
            get { return Ui(() => PopupNavigation.Instance.PopupStack.LastOrDefault()); }
        }

        /// <summary>
        /// The heading and message of the popup on top, or null when none is.
        /// </summary>
        public static string Message
        {
            get
            {
                return Ui(() =>
                {
                    var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
                    return popup == null ? null : Named<Label>(popup, "lblMsgHead").Text + " " + Named<Label>(popup, "lblMsg").Text;
                });
            }
        }

        /// <summary>
        /// Taps OK on the message popup on top.
        /// </summary>
        public static void Dismiss()
        {
            Ui(() => PopupNavigation.Instance.PopAsync(false));
        }

        /// <summary>
        /// Picks a flyout item of the shell and returns the page shown.
        /// </summary>
        public static T Go<T>(string title) where T : Page
        {
            return Ui(() =>
            {
                var shell = (Shell)Application.Current.MainPage;
                shell.CurrentItem = shell.Items.First(i => i.Title == title);
                return (T)Xamarin.Forms.Platform.Android.Platform.CurrentPage;
            });
        }

        public static string File(string name)
        {
            return Path.Combine(Folder, name);
        }

        public void Dispose()
        {
            if (server != null)
            {
                server.StopAsync().GetAwaiter().GetResult();
                server.DisposeAsync().AsTask().GetAwaiter().GetResult();
            }
        }
    }
}
