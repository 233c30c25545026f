/*
 * Network-failure page: Retry replaces the app's main page only when the connectivity check
 * passes, while Offline switches at once, and both choose the start page for an authenticated,
 * remembered user or the login page otherwise.
 */
using Plugin.Settings;
using Rg.Plugins.Popup.Services;
using System;
using GalviZa;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalviZa.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoNetwork : ContentPage
    {
        public NoNetwork()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Retry the network connection
        /// </summary>
        private void Retry_Clicked(object sender, EventArgs e)
        {
            try
            {
                // On a failed check nothing changes, so the user stays here and can retry.
                if (Utilities.CheckConnectivity())
                {
                    // Both flags must be set; an authenticated user without RememberMe is sent to
                    // login.
                    if (Settings.IsAuthenticated && Settings.RememberMe)
                    {
                        Application.Current.MainPage = new AppStartPage();
                    }
                    else
                    {
                        Application.Current.MainPage = new Login();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the check or from building the next page are shown in a popup
                // instead of escaping the click handler.
                PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Navigate to the offline state
        /// </summary>
        private void Offline_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Uses the same routing as Retry but without the connectivity check.
                if (Settings.IsAuthenticated && Settings.RememberMe)
                {
                    Application.Current.MainPage = new AppStartPage();
                }
                else
                {
                    Application.Current.MainPage = new Login();
                }
            }
            catch (Exception ex)
            {
                PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message, false), true);
            }
        }
    }
}
