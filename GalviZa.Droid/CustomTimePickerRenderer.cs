/*
 * Outlines a CustomTimePicker that has an Image in black and places a 20-pixel copy of that image
 * at its right edge. OnElementChanged passes the image name to AddTimePickerStyles, which layers
 * the border beneath the icon from GetDrawable; with no image the native background is kept.
 */
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using System;
using GalviZa.CustomControls;
using GalviZa.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(CustomTimePicker), typeof(CustomTimePickerRenderer))]
namespace GalviZa.Droid
{
    [Obsolete]
    public class CustomTimePickerRenderer : TimePickerRenderer
    {
        private CustomTimePicker element;

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);
            this.element = (CustomTimePicker)this.Element;
            // The checks short-circuit, so element.Image is read only once an element is attached.
            if (this.Control != null && this.Element != null && !string.IsNullOrEmpty(element.Image))
            {
                this.Control.Background = AddTimePickerStyles(element.Image);
            }
        }

        public LayerDrawable AddTimePickerStyles(string imagePath)
        {
            ShapeDrawable border = new ShapeDrawable();
            border.Paint.Color = Color.Black;
            border.SetPadding(10, 0, 10, 0);
            border.Paint.SetStyle(Android.Graphics.Paint.Style.Stroke);

            var drawables = new Drawable[] { border, GetDrawable(imagePath) };
            LayerDrawable layerDrawable = new LayerDrawable(drawables);
            layerDrawable.SetLayerInset(0, 0, 0, 0, 0);

            return layerDrawable;
        }

        private BitmapDrawable GetDrawable(string imagePath)
        {
            // Found by name among the app's drawable resources; the cast fails unless that
            // resource is a bitmap.
            int nResourceID = this.Resources.GetIdentifier(imagePath, "drawable", this.Context.PackageName);
            var drawable = ContextCompat.GetDrawable(this.Context, nResourceID);
            var bitmap = ((BitmapDrawable)drawable).Bitmap;

            // The icon is scaled with filtering to 20 by 20 pixels and pinned to the right instead
            // of stretched.
            BitmapDrawable bmpBackground = new BitmapDrawable(this.Resources, Android.Graphics.Bitmap.CreateScaledBitmap(bitmap, 20, 20, true));
            bmpBackground.Gravity = Android.Views.GravityFlags.Right;
            return bmpBackground;
        }
    }
}
