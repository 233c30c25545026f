// Stand-in for the Plugin.InputKit package (not served here): a radio button group whose
// SelectedIndex follows the button chosen, -1 when none is.
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    /// <summary>
    /// Keeps a group's SelectedIndex and its buttons' IsChecked in step: checking a button sets the
    /// index, and setting the index checks the RadioButton child at that position and unchecks the
    /// others.
    /// </summary>
    public class RadioButtonGroupView : StackLayout
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(RadioButtonGroupView), -1,
            propertyChanged: (bindable, oldValue, newValue) => ((RadioButtonGroupView)bindable).CheckButtons());

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        void CheckButtons()
        {
            int index = 0;
            foreach (var child in Children)
            {
                if (child is RadioButton button)
                    button.IsChecked = index++ == SelectedIndex;
            }
        }

        internal void Choose(RadioButton chosen)
        {
            int index = 0;
            foreach (var child in Children)
            {
                if (child == chosen)
                    SelectedIndex = index;
                if (child is RadioButton)
                    index++;
            }
        }
    }

    public class RadioButton : View
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                if ((bool)newValue && ((RadioButton)bindable).Parent is RadioButtonGroupView group)
                    group.Choose((RadioButton)bindable);
            });

        public string Text { get; set; }

        public string FontFamily { get; set; }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }
    }
}
