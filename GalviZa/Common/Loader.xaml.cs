/*
 * A loader popup page that is pushed and removed through the shared Utilities.LoaderDialog
 * instance, not the instance the method is called on.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalviZa.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Loader : PopupPage
    {
        public Loader()
        {

            InitializeComponent();
            // Tapping outside the loader does not close it.
            this.CloseWhenBackgroundIsClicked = false;
        }
        /// <summary>
        /// Shows Popup based on Isshow Flag
        /// </summary>
        /// <param name="IsShow"> true/False</param>
        public async void Loader_Popup(bool IsShow)
        {

            if (IsShow)
            {
                PopupNavigation.PushAsync(Utilities.LoaderDialog, true);
            }
            else
            {
                // Removes the same shared instance that the show branch pushed.
                PopupNavigation.RemovePageAsync(Utilities.LoaderDialog, true);
            }
        }
    }
}
