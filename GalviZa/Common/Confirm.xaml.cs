/*
 * A popup page asks the user a question and hands back the answer as an awaitable bool, or shows
 * an information message with a single button. Show fills in the text, picks the layout and font,
 * creates a fresh completion source, pushes the page and awaits that source. Each button handler
 * closes all popups and then completes the source: true for either OK button, false for Cancel.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;

namespace GalviZa.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]	
    public partial class Confirm : Rg.Plugins.Popup.Pages.PopupPage
	{	
        /// <summary>
        /// Replaced on each Show call and null before the first one, so a tap before then completes
        /// nothing.
        /// </summary>
        TaskCompletionSource<bool> _tcs;
        public Confirm ()
		{
			InitializeComponent ();
            lblMsgHead.Text = "Confirm!";
            imgAletr.Source = ImageResourceExtension.SourceFor("confirm.png");
            lblMsg.Text = "";
            OK.Clicked += async delegate
            {
                // The popup is removed before the result is set, so the caller resumes with the
                // popup already gone. A second tap before it has closed leaves the first answer.
                await Navigation.PopAllPopupAsync();
                _tcs?.TrySetResult(true);
            };

            // In single-button mode this is the only visible button, so Show can only return true.
            OKSingle.Clicked += async delegate
            {
                await Navigation.PopAllPopupAsync();
                _tcs?.TrySetResult(true);
            };
            Cancel.Clicked += async delegate
            {
                await Navigation.PopAllPopupAsync();
                _tcs?.TrySetResult(false);
            };

            // With background taps ignored, only a button can close the popup and complete the
            // awaited task.
            CloseWhenBackgroundIsClicked = false;
        }
        public async Task<bool> Show(string sMsg, bool isUrdu = false, string okText = "OK", string cancelText = "Cancel", bool bolSingleButton = false)
        {
            lblMsg.Text = sMsg;
            OK.Text = okText;
            Cancel.Text = cancelText;
            // Every visibility flag is set in both branches, so one instance can switch modes
            // between calls.
            if(bolSingleButton)
            {
                imgAletr.Source = ImageResourceExtension.SourceFor("info.png");
                lblMsgHead.Text = "Info";
                OK.IsVisible = false;
                Cancel.IsVisible = false;
                OKSingle.IsVisible = true;
            }
            else
            {
                imgAletr.Source = ImageResourceExtension.SourceFor("confirm.png");
                lblMsgHead.Text = "Confirm!";
                OK.IsVisible = true;
                Cancel.IsVisible = true;
                OKSingle.IsVisible = false;
            }
            // Both branches reset the font, so a reused instance does not keep the Urdu font from
            // an earlier call.
            if (isUrdu)
            {
                lblMsg.FontFamily = "JameelNooriNastaleeq";
                lblMsg.FontSize = 20;
            }
            else
            {
                lblMsg.FontFamily = "Calibri";
                lblMsg.FontSize = 14;
            }
            // Created before the push so the button handlers complete this call's task.
            _tcs = new TaskCompletionSource<bool>();
            await Navigation.PushPopupAsync(this);
            return await _tcs.Task;
        }
	}
}
