/*
 * Logging out happens as soon as this page is built. The constructor clears the session, deletes
 * stored data and then switches the app to the login page. Any failure shows an exception popup
 * instead.
 */
using System;
using GalviZa.Account;
using GalviZa.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalviZa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Logout : ContentPage
    {
        public Logout()
        {
            try
            {
                InitializeComponent();
                Utilities.logout();
                Utilities.deleteData();
                // Replacing MainPage drops the current navigation stack, so back cannot return to
                // a signed-in page.
                Application.Current.MainPage = new Login();
            }
            catch (Exception ex)
            {
                _ = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }
    }
}
