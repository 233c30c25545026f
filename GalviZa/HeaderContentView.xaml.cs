/*
 * Fills the header's name, code and picture from stored values, once, at construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalviZa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderContentView : ContentView
    {
        public HeaderContentView()
        {
            // Named elements stay null until this runs.
            InitializeComponent();
            UserName.Text = Settings.UserName;
            EmployeeCode.Text = Utilities.EmployeeCode;
            // Clearing first forces a reload even if the source is unchanged.
            imgUserSub.Source = null;
            imgUserSub.Source = Settings.UserImage;
        }
    }
}
