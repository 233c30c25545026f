/*
 * Shows a modal alert popup: the constructor turns a head keyword into a title and icon, sets the
 * message text and its font, and blocks closing by tapping outside, so the popup leaves only
 * through the click handler, which pops the top popup off the popup navigation stack.
 */
using Rg.Plugins.Popup.Pages;//This is for using popups
using Rg.Plugins.Popup.Services; //This is for Navigating using Popups

using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace GalviZa.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Popup : PopupPage
    {
        public Popup(string sMsgHead, string sMsg, bool isUrdu = false)
        {
            InitializeComponent();

            // Keywords match exactly and case-sensitively, so null, "Stop" or any unknown keyword
            // falls to the Info default.
            switch (sMsgHead)
            {
                case "stop":
                    {
                        lblMsgHead.Text = "Stop!";
                        imgAletr.Source = ImageResourceExtension.SourceFor("stop.png");
                        break;
                    }
                case "success":
                    {
                        lblMsgHead.Text = "Success!";
                        imgAletr.Source = ImageResourceExtension.SourceFor("success.png");
                        break;
                    }
                case "warning":
                    {
                        lblMsgHead.Text = "Warning!";
                        imgAletr.Source = ImageResourceExtension.SourceFor("warning.png");
                        break;
                    }
                case "exception":
                    {
                        lblMsgHead.Text = "Exception!";
                        imgAletr.Source = ImageResourceExtension.SourceFor("exception.png");
                        break;
                    }
                default:
                    {
                        lblMsgHead.Text = "Info";
                        imgAletr.Source = ImageResourceExtension.SourceFor("info.png");
                        break;
                    }
            }
            lblMsg.Text = sMsg;
            // Urdu text gets its own font family and a larger size, 20 instead of 14.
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
            // With background taps ignored, the popup stays open until Popup_Clicked runs.
            CloseWhenBackgroundIsClicked = false;
        }

        private void Popup_Clicked(object sender, EventArgs e)
        {
            // The false argument removes the popup without animation, and the returned task is not
            // awaited.
            PopupNavigation.Instance.PopAsync(false);
        }



    
    }
}
