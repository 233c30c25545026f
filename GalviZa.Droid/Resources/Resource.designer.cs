// Kept as a Xamarin build keeps it, with the ids that aapt gives the files in Resources/ (the
// README's aapt command prints them); Xamarin names the layouts as their source files are named.

namespace GalviZa.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int hide_pass = 0x7f020000;
            public const int ic_arrow_drop_down = 0x7f020001;
            public const int ic_calender_icon = 0x7f020002;
            public const int ic_clock_icon = 0x7f020003;
            public const int icon = 0x7f020004;
            public const int show_pass = 0x7f020005;
        }

        public partial class Layout
        {
            public const int Tabbar = 0x7f030000;
            public const int Toolbar = 0x7f030001;
        }

        public partial class Style
        {
            public const int MainTheme = 0x7f040000;
        }
    }
}
