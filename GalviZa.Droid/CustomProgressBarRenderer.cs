/*
 * Replaces the renderer for every Xamarin.Forms ProgressBar; OnElementChanged only runs the base
 * setup, so the native bar keeps its look.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using System;
using GalviZa.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(ProgressBar), typeof(CustomProgressBarRenderer))]
namespace GalviZa.Droid
{
    [Obsolete]
    public class CustomProgressBarRenderer : ProgressBarRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<ProgressBar> e)
        {
            base.OnElementChanged(e);
            if (this.Control != null) 
            {
            }
        }

        public LayerDrawable AddProgressBarStyles()
        {
            ShapeDrawable border = new ShapeDrawable();
            // Screen mode blends a light gray (192, 192, 192) over the shape, and the result is
            // wrapped as a one-layer drawable with no insets.
            border.SetColorFilter(Color.Rgb(192, 192, 192), PorterDuff.Mode.Screen); 

            var drawables = new Drawable[] { border  };
            LayerDrawable layerDrawable = new LayerDrawable(drawables);
            layerDrawable.SetLayerInset(0, 0, 0, 0, 0);

            return layerDrawable;
        }
    }
}
