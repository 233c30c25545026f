/*
 * Checks the Android head's custom renderers on a Phone by reading the native views behind
 * Xamarin.Forms elements: the masked CNIC entry, the password entry's show/hide icon, pickers with
 * a border and an icon, and the progress bar renderer. Each test owns a Phone for the length of
 * its using block, launches the app, and does its UI work and reads through Ui.
 * SignedInExecutionPlan stores the sign-in settings before Launch and then opens the Execution
 * Plan page.
 */
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using GalviZa.CustomControls;
using GalviZa.Droid;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static GalviZa.Tests.Phone;

namespace GalviZa.Tests
{
    public class AndroidHeadTests
    {
        /// <summary>
        /// Platform.GetRenderer returns the renderer through an interface that does not expose
        /// Control, so the property is read by reflection; a renderer without a Control property
        /// throws here, and a control of another type fails the cast.
        /// </summary>
        static T Native<T>(VisualElement element) where T : class
        {
            var renderer = Platform.GetRenderer(element);
            return (T)renderer.GetType().GetProperty("Control").GetValue(renderer);
        }

        static ExecutionPlan SignedInExecutionPlan(Phone phone)
        {
            // Both settings are written before Launch so that they are already stored when the app
            // starts.
            CrossSettings.Current.AddOrUpdateValue("IsAuthenticated", true);
            CrossSettings.Current.AddOrUpdateValue("RememberMe", true);
            phone.Launch();
            return Go<ExecutionPlan>("Execution Plan");
        }

        /// <summary>
        /// Worked cases: 13 digits get dashes after the 5th and the 12th digit; the letter in
        /// "3520a" is dropped; 15 digits are cut back to the 13 the mask holds.
        /// </summary>
        [Theory]
        [InlineData("3520212345671", "35202-1234567-1")]
        [InlineData("3520a", "3520")]
        [InlineData("352021234567189", "35202-1234567-1")]
        public void TypingIntoAMaskedCnicFollowsTheMask(string typed, string shown)
        {
            using (var phone = new Phone())
            {
                var page = SignedInExecutionPlan(phone);
                var cnic = Named<CustomEntry>(page, "HostFarmerCNIC");
                Ui(() =>
                {
                    cnic.Text = "";
                    // Appending one character at a time makes each keystroke its own Text change,
                    // so the mask runs after every character, as it would when typing.
                    foreach (char c in typed)
                        cnic.Text += c;
                });
                Assert.Equal(shown, Ui(() => cnic.Text));
                Assert.Equal("_____-_______-_", cnic.Placeholder);
                Assert.Equal(Keyboard.Numeric, cnic.Keyboard);
                Assert.IsType<LayerDrawable>(Ui(() => Native<EditText>(cnic).Background));
            }
        }

        [Fact]
        public void PasswordIconTogglesMasking()
        {
            using (var phone = new Phone())
            {
                phone.Launch();
                var field = Ui(() => Native<EditText>(Named<Entry>(Application.Current.MainPage, "userPassword")));
                Assert.Same(PasswordTransformationMethod.Instance, field.TransformationMethod);
                Assert.Equal("show_pass", ((BitmapDrawable)field.GetCompoundDrawables()[2]).Bitmap.Name);
                // A touch lifted at field.Right - 1 lands on the icon at the right end: masking
                // turns off and the icon swaps to hide_pass.
                Ui(() => field.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, field.Right - 1, 10, 0)));
                Assert.Null(field.TransformationMethod);
                Assert.Equal("hide_pass", ((BitmapDrawable)field.GetCompoundDrawables()[2]).Bitmap.Name);
                // A tap at x = 10, away from the icon, is not consumed by the field.
                Assert.False(Ui(() => field.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 10, 10, 0))));
                Ui(() => field.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, field.Right - 1, 10, 0)));
                Assert.Same(PasswordTransformationMethod.Instance, field.TransformationMethod);
                // In a parent 40 px off the screen's left edge, a tap just left of the icon is the text's.
                field.ParentLeftOnScreen = 40;
                field.Right = 1000;
                // Counting the 40 px offset, 980 is 940 inside the field, 60 px short of its right
                // edge at 1000, so it is not consumed; 1030 is 990, 10 px short of the edge, so it
                // hits the icon.
                Assert.False(Ui(() => field.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 980, 10, 0))));
                Assert.True(Ui(() => field.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 1030, 10, 0))));
            }
        }

        [Fact]
        public void PickersWithAnImageGetABorderAndTheIcon()
        {
            using (var phone = new Phone())
            {
                var page = SignedInExecutionPlan(phone);
                // Each picker name is paired with the icon it should show.
                foreach (var (name, icon) in new[] { ("pkrMeetinType", "ic_arrow_drop_down"), ("ExecutionDate", "ic_calender_icon"), ("ExecutionTime", "ic_clock_icon") })
                {
                    var layers = (LayerDrawable)Ui(() => Native<EditText>(Named<VisualElement>(page, name)).Background);
                    // The background must have exactly two layers: a stroked ShapeDrawable as the
                    // border, and the icon bitmap, 20 px wide and held to the right.
                    Assert.Equal(2, layers.NumberOfLayers);
                    Assert.Equal(Paint.Style.Stroke, ((ShapeDrawable)layers.GetDrawable(0)).Paint.CurrentStyle);
                    var picture = (BitmapDrawable)layers.GetDrawable(1);
                    Assert.Equal((icon, 20, GravityFlags.Right), (picture.Bitmap.Name, picture.Bitmap.Width, picture.Gravity));
                }
                // A CustomPicker made with defaults and added to the page ends up with a null
                // native background, so neither the border nor the icon is added to it.
                var plain = new CustomPicker();
                Ui(() => Named<Grid>(page, "grdCropName").Children.Add(plain));
                Assert.Null(Ui(() => Native<EditText>(plain).Background));
            }
        }

        [Fact]
        public void EveryProgressBarGetsTheCustomRenderer()
        {
            using (var phone = new Phone())
            {
                phone.Launch();
                // A plain Xamarin.Forms ProgressBar, not a subclass, still gets
                // CustomProgressBarRenderer, so that renderer covers every ProgressBar.
                var bar = new Xamarin.Forms.ProgressBar();
                // Assumes the launched MainPage is a ContentPage whose Content is a Grid;
                // otherwise the casts throw before the assertion.
                Ui(() => ((Grid)((ContentPage)Application.Current.MainPage).Content).Children.Add(bar));
                Assert.IsType<CustomProgressBarRenderer>(Platform.GetRenderer(bar));
            }
        }
    }
}
