/*
 * Checks signing in through the Login page against the local server: what a successful sign-in
 * stores in Settings, Utilities and the server's ASPUserLogin table, and the refusals, retries and
 * update prompt it can raise instead. Tests that change server data do so before the tap, through
 * DBContext on the server's database. The static Tap helper fills the user ID and password and
 * clicks in one main-thread action without waiting, so callers wait for the popup or page
 * themselves.
 */
using System.IO;
using GalviZa.Account;
using Xamarin.Forms;
using Xunit;
using static GalviZa.Tests.Phone;

namespace GalviZa.Tests
{
    public class LoginTests
    {
        [Fact]
        public void SignInKeepsTheSessionProfileRightsAndPictures()
        {
            using (var phone = new Phone(server: true))
            {
                phone.SignIn();
                Assert.True(Settings.IsAuthenticated && Settings.RememberMe);
                Assert.Equal("ali", Settings.LoginID);
                Assert.Equal("1001", Settings.EmployeeID);
                Assert.Equal("%12", Settings.PsfNoCurrent);
                Assert.Equal("923001234567", Settings.TabSimNo);
                Assert.Equal("100,101", Settings.rightsTerritory);
                Assert.Equal("2", Utilities.strZoneDegID);
                Assert.StartsWith("ali@galviza.example", Settings.LoginEmailID);
                // Sign-in writes exactly one login row with FetchData filled on the server.
                Assert.Equal("1", DBContext.ExecQrySclrERP("Select count(*) from ASPUserLogin where FetchData is not null"));
                Assert.Equal("Territory Manager", Utilities.UserDesignation);
                Assert.Equal("Bilal Ahmed", Utilities.Reporting);
                // The user picture and advertisements are stored under the app folder, and the
                // picture must exist on disk.
                Assert.Equal(File("UserImage/ali.png"), Settings.UserImage);
                Assert.Equal(new[] { File("Advertisement/ad1.png"), File("Advertisement/ad2.png") }, Utilities.lstAdvertisement);
                Assert.True(System.IO.File.Exists(Settings.UserImage));
                Assert.IsType<EPortal>(Ui(() => Xamarin.Forms.Platform.Android.Platform.CurrentPage));
                Assert.Null(Message);
                // Settings.json must not contain the password in its Encrypt_Decrypt form.
                Assert.DoesNotContain(Utilities.Encrypt_Decrypt("ali@123"), System.IO.File.ReadAllText(File("Settings.json")));
            }
        }

        /// <summary>
        /// The first case puts an apostrophe into ali's email, escaped in SQL as two quotes, and
        /// the PSF stays %12; the second deletes every PSF row, so PsfNoCurrent is empty. In both
        /// cases the login row is still written.
        /// </summary>
        [Theory]
        [InlineData("update AspNetUsers set Email='ali.o''neil@galviza.example' where UserID='ali'", "%12")]
        [InlineData("delete from tblPSF", "")]
        public void SignInTakesAnApostropheInTheEmailAndAYearWithoutPsf(string change, string psf)
        {
            using (var phone = new Phone(server: true))
            {
                DBContext.ExecQryERP(change);
                phone.SignIn();
                Assert.Equal(psf, Settings.PsfNoCurrent);
                Assert.Equal("1", DBContext.ExecQrySclrERP("Select count(*) from ASPUserLogin where FetchData is not null"));
            }
        }

        [Fact]
        public void TappingAgainAfterMendingTheUserIdSignsIn()
        {
            using (var phone = new Phone(server: true))
            {
                phone.Launch();
                Tap("zed", "ali@123");
                WaitFor(() => TopPopup is Common.Popup);
                // After the refusal the password entry still holds what was typed, so only the
                // user ID needs mending.
                Assert.Equal("ali@123", Ui(() => Named<Entry>(Application.Current.MainPage, "userPassword").Text));
                Dismiss();
                Ui(() =>
                {
                    Named<Entry>(Application.Current.MainPage, "userID").Text = "ali";
                    // The edit and the tap run in one main-thread action, then the test waits for
                    // the shell.
                    Named<Button>(Application.Current.MainPage, "btnLogIn").SendClicked();
                });
                WaitFor(() => Application.Current.MainPage is AppStartPage);
            }
        }

        [Theory]
        [InlineData("", "x", "Please enter user id.")]
        [InlineData("ali", "", "Please enter password.")]
        [InlineData("zed", "zed@123", "User ID not exist.")]
        [InlineData("nadia", "nadia@123", "Your email is not verified.Please contact to administrator.")]
        [InlineData("omar", "omar@123", "Your password is expired.Please contact to administrator.")]
        [InlineData("sara", "sara@123", "Login disabled.Contact to IT department.")]
        [InlineData("ali", "wrong", "Invalid login password.")]
        public void SignInRefusals(string user, string password, string message)
        {
            using (var phone = new Phone(server: true))
            {
                phone.Launch();
                Tap(user, password);
                WaitFor(() => TopPopup is Common.Popup);
                // Each refusal shows under the Stop! heading, which Message joins to the text with
                // a space.
                Assert.Equal("Stop! " + message, Message);
                // A refusal leaves the Login page in place and the session unauthenticated.
                Assert.IsType<Login>(Ui(() => Application.Current.MainPage));
                Assert.False(Settings.IsAuthenticated);
            }
        }

        [Fact]
        public void AnotherVersionOnTheServerAsksToUpdate()
        {
            using (var phone = new Phone(server: true))
            {
                DBContext.ExecQryERP("update tblDB set EPortalVersion='2.0.0.0'");
                phone.Launch();
                Tap("ali", "ali@123");
                WaitFor(() => TopPopup is Common.Confirm);
                Assert.Equal("Confirm! App update is available, Do you want to update?", Message);
                // Declining the update still blocks sign-in, with a second message.
                Ui(() => Named<Button>(TopPopup, "Cancel").SendClicked());
                WaitFor(() => TopPopup is Common.Popup);
                Assert.Equal("Stop! Please update application for new features.", Message);
                Assert.False(Settings.IsAuthenticated);
            }
        }

        static void Tap(string user, string password)
        {
            Ui(() =>
            {
                var login = Application.Current.MainPage;
                Named<Entry>(login, "userID").Text = user;
                Named<Entry>(login, "userPassword").Text = password;
                Named<Button>(login, "btnLogIn").SendClicked();
            });
        }
    }
}
