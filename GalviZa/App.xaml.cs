/*
 * Picks the first page at startup and refreshes the device location on each lifecycle change. A
 * remembered, authenticated user gets cached data loaded from files and the start page. Otherwise
 * connectivity decides between the no-network page and login. Failures are shown as an exception
 * popup instead of being thrown.
 */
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

                // Both flags must be set; an authenticated user without remember-me still goes
                // through the connectivity check and login.
                if (Settings.IsAuthenticated && Settings.RememberMe)
                {
                    try
                    {
                        Utilities.LoadDataFromFiles();
                    }
                    catch (Exception ex)
                    {
                        // A failed load only shows a popup, and the start page is still set on the
                        // next line. The push task is discarded, not awaited.
                        _ = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
                    }
                    MainPage = new AppStartPage();
                }
                else if (!Utilities.CheckConnectivity())
                {
                    // Connectivity is checked only when there is no remembered session, so a
                    // remembered user reaches the start page even offline.
                    MainPage = new NoNetwork();
                }
                else
                {
                    MainPage = new Login();
                }
            }
            catch (Exception ex)
            {
                _ = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Async void hands no exception back to the caller, so each lifecycle handler catches its
        /// own and shows it in a popup.
        /// </summary>
        protected override async void OnStart()
        {
            try
            {
                // The location is awaited, so the UI thread stays free while the phone looks it
                // up; on Android its answer arrives on that thread.
                await Utilities.GetLocation();
            }
            catch (Exception ex)
            {
                _ = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        protected override async void OnSleep()
        {
            try
            {
                // Location is refreshed on sleep too, awaited in the same way.
                await Utilities.GetLocation();
            }
            catch (Exception ex)
            {
                _ = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        protected override async void OnResume()
        {
            try
            {
                await Utilities.GetLocation();
            }
            catch (Exception ex)
            {
                _ = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }
    }
}
