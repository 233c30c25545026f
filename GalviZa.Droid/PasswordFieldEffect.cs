using Android.Runtime;
using Android.Views;
using System;
using GalviZa.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using EditText = Android.Widget.EditText;

[assembly: ResolutionGroupName("GalviZa")]
[assembly: ExportEffect(typeof(ShowHidePassEffect), "ShowHidePassEffect")]
namespace GalviZa.Droid
{
    /// <summary>
    /// Adds a show/hide icon at the end of the native field; the listener toggles masking when it
    /// is tapped.
    /// </summary>
    public class ShowHidePassEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            ConfigureControl();
        }

        protected override void OnDetached()
        {
        }

        private void ConfigureControl()
        {
            //Instance of Native Control
            EditText entry = (EditText)Control;

            //Sets Right drawbale image
            entry.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, Resource.Drawable.show_pass, 0);

            //Attaches touch listener on Entry for Right drawable image
            entry.SetOnTouchListener(new OnDrawableTouchListener());

        }
    }

    public class OnDrawableTouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
    {
        public bool OnTouch(Android.Views.View v, MotionEvent e)
        {
            if (v is EditText && e.Action == MotionEventActions.Up)
            {
                EditText edText = (EditText)v;

                //Get Right Drawable Bounds, measured from the field's own left edge
                if (e.GetX() >= ((edText.Width - edText.GetCompoundDrawables()[2].Bounds.Width())))
                {
                    // A null transformation means the text is shown in plain form; both branches
                    // then move the cursor to the end.
                    if (edText.TransformationMethod == null)
                    {
                        //If password is shown then hide it
                        edText.TransformationMethod = Android.Text.Method.PasswordTransformationMethod.Instance;
                        //Set right drawable image as show
                        edText.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, Resource.Drawable.show_pass, 0);

                        //Keep Cursor position as it is
                        edText.SetSelection(edText.Length());
                    }
                    else
                    {
                        // show password
                        edText.TransformationMethod = null;
                        //Change to hide image
                        edText.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, Resource.Drawable.hide_pass, 0);

                        //Keep Cursor position as it is
                        edText.SetSelection(edText.Length());
                    }
                    // Returning true consumes the icon tap; any other touch returns false so the
                    // field handles focus and cursor as usual.
                    return true;
                }
            }
            return false;
        }
    }
}
