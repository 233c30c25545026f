/*
 * Gives a CustomDatePicker whose Image is set a black outline with a small icon at its right edge;
 * without an image the native background stays. AddDatePickerStyles stacks the border under the
 * icon that GetDrawable loads and shrinks.
 */
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using System;
using GalviZa.CustomControls;
using GalviZa.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(CustomDatePicker), typeof(CustomDatePickerRenderer))]
namespace GalviZa.Droid
{
    [Obsolete]
    public class CustomDatePickerRenderer : DatePickerRenderer
    {
        private CustomDatePicker element;

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            this.element = (CustomDatePicker)this.Element;
            if (this.Control != null && this.Element != null && !string.IsNullOrEmpty(element.Image))
            {
                this.Control.Background = AddDatePickerStyles(element.Image);
            }
        }

        public LayerDrawable AddDatePickerStyles(string imagePath)
        {
            ShapeDrawable border = new ShapeDrawable();
            border.Paint.Color = Color.Black;
            border.SetPadding(10, 0, 10, 0);
            border.Paint.SetStyle(Android.Graphics.Paint.Style.Stroke);

            // The icon is layer 1, so it is painted over the border.
            var drawables = new Drawable[] { border, GetDrawable(imagePath) };
            LayerDrawable layerDrawable = new LayerDrawable(drawables);
            layerDrawable.SetLayerInset(0, 0, 0, 0, 0);

            return layerDrawable;
        }

        private BitmapDrawable GetDrawable(string imagePath)
        {
            // Looked up by name among the app's drawable resources; the cast below requires that
            // resource to be a bitmap.
            int nResourceID = this.Resources.GetIdentifier(imagePath, "drawable", this.Context.PackageName);
            var drawable = ContextCompat.GetDrawable(this.Context, nResourceID);
            var bitmap = ((BitmapDrawable)drawable).Bitmap;

            // Scaled with filtering to 20 by 20 pixels; right gravity draws it at that size
            // against the right edge instead of stretching it.
            BitmapDrawable bmpBackground = new BitmapDrawable(this.Resources, Android.Graphics.Bitmap.CreateScaledBitmap(bitmap, 20, 20, true));
            bmpBackground.Gravity = Android.Views.GravityFlags.Right;
            return bmpBackground;
        }
    }
}
