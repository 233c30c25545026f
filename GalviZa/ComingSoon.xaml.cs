/*
 * Content page whose code-behind only loads its compiled XAML layout in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalviZa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComingSoon : ContentPage
    {
        public ComingSoon()
        {
            InitializeComponent();
        }
    }
}
