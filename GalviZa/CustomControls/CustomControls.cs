using Xamarin.Forms;

namespace GalviZa.CustomControls
{
    /// <summary>
    /// Picker whose Image names the drawable the platform renderer draws at its right edge.
    /// </summary>
    public class CustomPicker : Picker
    {
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(string), typeof(CustomPicker), string.Empty);

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
    }

    public class CustomDatePicker : DatePicker
    {
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(string), typeof(CustomDatePicker), string.Empty);

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
    }

    public class CustomTimePicker : TimePicker
    {
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(string), typeof(CustomTimePicker), string.Empty);

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
    }

    /// <summary>
    /// Entry whose Mask ('9' a digit, 'A' any character, '-' kept as typed) shapes the input on the
    /// platform.
    /// </summary>
    public class CustomEntry : Entry
    {
        public static readonly BindableProperty MaskProperty = BindableProperty.Create(nameof(Mask), typeof(string), typeof(CustomEntry), string.Empty);

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }
    }

    /// <summary>
    /// Resolves to the platform effect exported as "GalviZa.ShowHidePassEffect".
    /// </summary>
    public class ShowHidePassEffect : RoutingEffect
    {
        public ShowHidePassEffect() : base("GalviZa.ShowHidePassEffect")
        {
        }
    }
}
