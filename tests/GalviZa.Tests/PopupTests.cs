/*
 * Drives the popup layer through a launched test phone. Each test pushes a message, confirm or
 * loader popup through Ui, reads the shown Message and TopPopup, taps buttons and then checks that
 * no popup is left on top. Every test wraps its Phone in using so that it is disposed when the
 * test ends, and calls Launch before any popup is pushed.
 */
using System.Threading.Tasks;
using GalviZa.Common;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;
using static GalviZa.Tests.Phone;

namespace GalviZa.Tests
{
    public class PopupTests
    {
        [Theory]
        [InlineData("stop", "Stop!")]
        [InlineData("success", "Success!")]
        [InlineData("warning", "Warning!")]
        [InlineData("exception", "Exception!")]
        [InlineData("Stop", "Info")]
        public void MessageHeadingFollowsItsKindAndOkClosesIt(string kind, string heading)
        {
            using (var phone = new Phone())
            {
                phone.Launch();
                Ui(() => PopupNavigation.Instance.PushAsync(new Popup(kind, "text"), true));
                // Message is expected to be the heading, a space and then the text, so "Stop!" and
                // "text" give "Stop! text".
                Assert.Equal(heading + " text", Message);
                // The OK button is the first child of the StackLayout named SingleButton, and
                // after the tap nothing may remain on top.
                Ui(() => ((Button)((StackLayout)TopPopup.FindByName("SingleButton")).Children[0]).SendClicked());
                Assert.Null(TopPopup);
            }
        }

        [Theory]
        [InlineData("OK", true)]
        [InlineData("Cancel", false)]
        public void ConfirmAnswersTheButtonTapped(string button, bool answer)
        {
            using (var phone = new Phone())
            {
                phone.Launch();
                Task<bool> shown = Ui(() => Utilities.ConfirmDialog.Show("Go on?"));
                Assert.Equal("Confirm! Go on?", Message);
                Ui(() => Named<Button>(TopPopup, button).SendClicked());
                // Show returns a task that finishes only after a tap, so the test waits for it
                // before reading Result.
                WaitFor(() => shown.IsCompleted);
                Assert.Equal(answer, shown.Result);
                Assert.Null(TopPopup);
            }
        }

        [Fact]
        public void ConfirmTappedTwiceKeepsTheFirstAnswer()
        {
            using (var phone = new Phone())
            {
                phone.Launch();
                Task<bool> shown = Ui(() => Utilities.ConfirmDialog.Show("Go on?"));
                var ok = Named<Button>(TopPopup, "OK");
                var cancel = Named<Button>(TopPopup, "Cancel");
                // Both taps run in one UI callback, so the second tap arrives before the dialog
                // has closed. The test expects no crash and keeps the answer from OK, which was
                // tapped first.
                Ui(() =>
                {
                    ok.SendClicked();
                    cancel.SendClicked();
                });
                Settle();
                Assert.Null(Crash);
                Assert.True(shown.Result);
            }
        }

        [Fact]
        public void LoaderShowsAndHides()
        {
            using (var phone = new Phone())
            {
                phone.Launch();
                // Loader_Popup(true) must put a Loader on top, and Loader_Popup(false) must remove
                // it again.
                Ui(() => Utilities.LoaderDialog.Loader_Popup(true));
                Assert.IsType<Loader>(TopPopup);
                Ui(() => Utilities.LoaderDialog.Loader_Popup(false));
                Assert.Null(TopPopup);
            }
        }
    }
}
