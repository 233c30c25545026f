/*
 * Shows a welcome page whose button handler replaces the application's root page with a new Login
 * page, so the welcome page is dropped rather than kept to navigate back to.
 */
using System;
using System.ComponentModel;
using GalviZa.Common;
using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalviZa.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class Welcome : ContentPage
    {
        public Welcome()
        {
            InitializeComponent();

        }

        void ok_Clicked(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new Login();
            }
            catch (Exception ex)
            {
                // The popup push is not awaited, so the handler returns before the popup appears.
                PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message, false));
            }
        }
    }
}
