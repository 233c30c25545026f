using System;
using GalviZa.Account;
using GalviZa.Common;
using Xamarin.Forms;

namespace GalviZa
{
    public partial class App : Application
    {
        public App()
        {
            try
            {
                InitializeComponent();

                // Both flags are required; an authenticated user without RememberMe goes through
                // the connectivity check to Login.
                if (Settings.IsAuthenticated && Settings.RememberMe)
                {
                    try
                    {
                        // A load failure is only reported; the start page still opens with
                        // whatever was loaded.
                        Utilities.LoadDataFromFiles();
                    }
                    catch (Exception ex)
                    {
                        _ = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
                    }
                    MainPage = new AppStartPage();
                }
                else if (!Utilities.CheckConnectivity())
                {
                    MainPage = new NoNetwork();
                }
                else
                {
                    MainPage = new Login();
                }
            }
            catch (Exception ex)
            {
                // If this is reached before a page is set, MainPage stays unassigned.
                _ = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        protected override void OnStart()
        {
            try
            {
                // Wait blocks the calling thread until the location returns. A fault arrives as an
                // AggregateException, so the popup shows the wrapper's message.
                Utilities.GetLocation().Wait();
            }
            catch (Exception ex)
            {
                _ = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        protected override void OnSleep()
        {
            try
            {
                // Location is refreshed on sleep too, with the same blocking wait.
                Utilities.GetLocation().Wait();
            }
            catch (Exception ex)
            {
                _ = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        protected override void OnResume()
        {
            try
            {
                Utilities.GetLocation().Wait();
            }
            catch (Exception ex)
            {
                _ = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }
    }
}
