/*
 * Gives a CustomPicker whose Image is set a background of a black stroked border with a 20-pixel
 * icon drawn on top at the right edge; without an image the native background stays.
 * AddPickerStyles builds the two-layer drawable and GetDrawable supplies the icon layer.
 */
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using System;
using GalviZa.CustomControls;
using GalviZa.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(CustomPicker), typeof(CustomPickerRenderer))]
namespace GalviZa.Droid
{
    [Obsolete]
    public class CustomPickerRenderer : PickerRenderer
    {
        private CustomPicker element;

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            this.element = (CustomPicker)this.Element;
            if (this.Control != null && this.Element != null && !string.IsNullOrEmpty(element.Image))
            {
                this.Control.Background = AddPickerStyles(element.Image);
            }
        }

        public LayerDrawable AddPickerStyles(string imagePath)
        {
            ShapeDrawable border = new ShapeDrawable();
            border.Paint.Color = Color.Black;
            border.SetPadding(10, 0, 10, 0);
            border.Paint.SetStyle(Android.Graphics.Paint.Style.Stroke);

            // Border first, icon second: later layers paint over earlier ones.
            var drawables = new Drawable[] { border, GetDrawable(imagePath) };
            LayerDrawable layerDrawable = new LayerDrawable(drawables);
            layerDrawable.SetLayerInset(0, 0, 0, 0, 0);

            return layerDrawable;
        }

        private BitmapDrawable GetDrawable(string imagePath)
        {
            // Resolved by name from the app's drawable resources; the cast requires a bitmap.
            int nResourceID = this.Resources.GetIdentifier(imagePath, "drawable", this.Context.PackageName);
            var drawable = ContextCompat.GetDrawable(this.Context, nResourceID);
            var bitmap = ((BitmapDrawable)drawable).Bitmap;

            // Shrunk to 20 by 20 pixels; right gravity keeps it that size at the right edge rather
            // than filling the field.
            BitmapDrawable bmpBackground = new BitmapDrawable(this.Resources, Android.Graphics.Bitmap.CreateScaledBitmap(bitmap, 20, 20, true));
            bmpBackground.Gravity = Android.Views.GravityFlags.Right;
            return bmpBackground;
        }
    }
}
