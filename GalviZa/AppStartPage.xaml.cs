/*
 * Builds the app's Shell from its XAML; if that fails, the exception message is shown in a popup
 * instead of escaping the constructor.
 */
using System;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;

using GalviZa.Common;

namespace GalviZa
{
    [DesignTimeVisible(true)]
    public partial class AppStartPage : global::Xamarin.Forms.Shell
    {
        public AppStartPage()
        {
            try
            {
                this.InitializeComponent();
            }
            catch(Exception ex) 
            {
                // PushAsync is not awaited, so the constructor returns before the popup appears,
                // possibly with the XAML only partly loaded.
                PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }
    }
}
