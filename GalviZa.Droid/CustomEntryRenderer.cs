/*
 * Draws a black outline around every CustomEntry and, when it has a Mask, turns the mask into a
 * placeholder, a keyboard choice and live reformatting of what the user types. OnElementChanged
 * picks the masked or plain AddEntryStyles; the masked one also subscribes OnEntryTextChanged,
 * which rewrites Text so its characters fill the mask's slots with the mask's dashes in between.
 * The handler on an old element is removed when the renderer moves to a new one.
 */
using Android.Graphics.Drawables;
using System;
using GalviZa.CustomControls;
using GalviZa.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(CustomEntry), typeof(CustomEntryRenderer))]
namespace GalviZa.Droid
{
    [Obsolete]
    public class CustomEntryRenderer : EntryRenderer
    {
        private CustomEntry element;

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
                e.OldElement.TextChanged -= OnEntryTextChanged;
            this.element = (CustomEntry)this.Element;
            if (this.Control != null && this.Element != null && !string.IsNullOrEmpty(element.Mask))
            {
                // The return keeps the plain overload below from replacing this background.
                this.Control.Background = AddEntryStyles(element);
                return;
            }
            if (this.Control != null && this.Element != null)
            {
                this.Control.Background = AddEntryStyles();
            }
        }

        public LayerDrawable AddEntryStyles(CustomEntry element)
        {
            try
            {
                ShapeDrawable border = new ShapeDrawable();
                border.Paint.Color = Color.Black;
                border.SetPadding(10, 0, 10, 0);
                border.Paint.SetStyle(Android.Graphics.Paint.Style.Stroke);

                bool containsText = false;
                bool containsNumber = false;
                string placeholder = "";
                // Each '-' is copied to the placeholder and every other character becomes '_', so
                // mask "99-99" gives "__-__".
                char[] chars = element.Mask.ToCharArray();
                foreach (char ch in chars)
                {
                    if (ch == '-')
                    {
                        placeholder += "-";
                    }
                    else
                    {
                        if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z'))
                        {
                            containsText = true;
                        }
                        else if (char.IsNumber(ch))
                        {
                            containsNumber = true;
                        }
                        placeholder += "_";
                    }
                }
                // Digits with no ASCII letter give a numeric keyboard: "99-99" is numeric, "AA-99"
                // is default; other symbols count toward neither.
                if (!containsText && containsNumber)
                {
                    element.Keyboard = Keyboard.Numeric;
                }
                else
                {
                    element.Keyboard = Keyboard.Default;
                }
                element.Placeholder = placeholder;
                // Added once per element, however often the element changes.
                element.TextChanged -= OnEntryTextChanged;
                element.TextChanged += OnEntryTextChanged;

                var drawables = new Drawable[] { border };
                LayerDrawable layerDrawable = new LayerDrawable(drawables);
                layerDrawable.SetLayerInset(0, 0, 0, 0, 0);

                return layerDrawable;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            CustomEntry customEntry = (CustomEntry)sender;
            try
            {
                // Detached first because setting Text below raises TextChanged again; the finally
                // block re-attaches it even after an error.
                customEntry.TextChanged -= OnEntryTextChanged;

                bool containsOnlyNumbers = true;
                int index = 0;
                string mask = customEntry.Mask;
                string value = customEntry.Text.Replace("-", "");
                char[] chars = mask.ToCharArray();
                char[] valueArray = value.ToCharArray();
                // Walks the mask's slots against the typed text with dashes removed: 'A' slots are
                // skipped, any other non-dash slot must hold a digit, stopping when the text runs
                // out.
                foreach (char ch in chars)
                {
                    if (ch == 'A')
                    {
                        index++;
                    }
                    else if (ch != '-')
                    {
                        if (index >= valueArray.Length)
                        {
                            break;
                        }
                        if (!char.IsNumber(valueArray[index]))
                        {
                            containsOnlyNumbers = false;
                        }
                        index++;
                    }
                }
                value = "";
                // A non-digit drops the last character, taken as the one just typed: mask "99-99"
                // with "12a" becomes "12".
                if (!containsOnlyNumbers)
                {
                    for (int i = 0; i < valueArray.Length - 1; i++)
                    {
                        value += valueArray[i].ToString();
                    }
                    valueArray = value.ToCharArray();
                }

                value = "";
                index = 0;
                // Rebuilds the text by putting a dash at each '-' of the mask and the next
                // character in every other slot, stopping at the end of the text; "123" under
                // "99-99" gives "12-3".
                foreach (char ch in chars)
                {
                    if (ch == '-')
                    {
                        value += "-";
                    }
                    else
                    {

                        if (index >= valueArray.Length)
                        {
                            break;
                        }
                        value += valueArray[index].ToString();

                        index++;
                    }
                }
                // A dash added just after the last character is cut, so "12" stays "12" instead of
                // becoming "12-".
                if (value.EndsWith("-"))
                {
                    value = value.Substring(0, value.Length - 1);
                }

                customEntry.Text = value;
            }
            catch (Exception)
            {
            }
            finally
            {
                customEntry.TextChanged += OnEntryTextChanged;
            }
        }

        /// <summary>
        /// Plain outline for entries without a mask: black stroke with 10-pixel side padding, no
        /// placeholder or text handling.
        /// </summary>
        public LayerDrawable AddEntryStyles()
        {
            ShapeDrawable border = new ShapeDrawable();
            border.Paint.Color = Color.Black;
            border.SetPadding(10, 0, 10, 0);
            border.Paint.SetStyle(Android.Graphics.Paint.Style.Stroke);

            var drawables = new Drawable[] { border };
            LayerDrawable layerDrawable = new LayerDrawable(drawables);
            layerDrawable.SetLayerInset(0, 0, 0, 0, 0);

            return layerDrawable;
        }
    }
}
