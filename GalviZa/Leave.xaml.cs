/*
 * Backs a Xamarin.Forms page whose constructor only builds its XAML-declared layout.
 */
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalviZa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Leave : ContentPage
    {
        public Leave()
        {
            // Creates the controls from the page's XAML, which the class attribute compiles at
            // build time.
            InitializeComponent();
        }
    }
}
