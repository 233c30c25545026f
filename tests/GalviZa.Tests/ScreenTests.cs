/*
 * Checks the screens outside scheduling on a test phone: the EPortal profile, map, picture slider
 * and flyout header, the no-location and no-network paths, the summary counts, logout, location
 * refresh on sleep and resume, and the leave and coming-soon pages. Tests change the simulated
 * device through Phone arguments, environment variables such as DEVICE_LOCATION and AIRPLANE_MODE,
 * and Settings. Controls are read by name with Named, and changes run through Ui.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalviZa.Account;
using Newtonsoft.Json;
using Plugin.InputKit.Shared.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;
using static GalviZa.Tests.Phone;

namespace GalviZa.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void EPortalShowsProfileLocationMapPicturesAndHeader()
        {
            using (var phone = new Phone())
            {
                phone.Remembered();
                var page = (EPortal)Ui(() => Xamarin.Forms.Platform.Android.Platform.CurrentPage);
                // The map shows up in grdMap only after the page appears, so the test waits for a
                // child before it reads labels or the map.
                WaitFor(() => Named<Grid>(page, "grdMap").Children.Count > 0);
                Assert.Equal(new[] { "Ali Raza", "Territory Manager", "Code: E-1001", "Department: Agri Services", "Reporting: Bilal Ahmed" },
                    new[] { "UserName", "UserDesignation", "EmployeeCode", "Department", "Reporting" }.Select(n => Named<Label>(page, n).Text));
                Assert.True(Named<Grid>(page, "grdLocation").IsVisible);
                Assert.Equal("31.5204", Named<Label>(page, "Latitude").Text);
                // With a location, grdMap holds exactly one child: a Map with a single pin at the
                // phone's longitude.
                var map = (Map)Named<Grid>(page, "grdMap").Children.Single();
                Assert.Equal(74.3587, map.Pins.Single().Position.Longitude);
                // The visible region spans 0.009 degrees of latitude, compared to three decimal
                // places.
                Assert.Equal(0.009, map.VisibleRegion.LatitudeDegrees, 3);
                Assert.Equal(new[] { "ad1.png", "ad2.png" }, ((IEnumerable<CarouselItem>)Named<CarouselView>(page, "ImageSlider").ItemsSource).Select(c => ((FileImageSource)c.ImagePath).File));
                // The Shell flyout header repeats the name and employee code shown on the page.
                var header = (HeaderContentView)Ui(() => ((Shell)Application.Current.MainPage).FlyoutHeader);
                Assert.Equal(("Ali Raza", "E-1001"), (Named<Label>(header, "UserName").Text, Named<Label>(header, "EmployeeCode").Text));
            }
        }

        [Fact]
        public void EPortalWithoutLocationAsksToEnableItAndRefreshes()
        {
            // With location: null the phone has no location, so EPortal shows a message and a
            // refresh button in place of a map.
            using (var phone = new Phone(location: null))
            {
                phone.Remembered();
                var page = (EPortal)Ui(() => Xamarin.Forms.Platform.Android.Platform.CurrentPage);
                var grid = Named<Grid>(page, "grdMap");
                WaitFor(() => grid.Children.Count > 0);
                Assert.False(Named<Grid>(page, "grdLocation").IsVisible);
                // Child 0 of grdMap is the message label and child 1 is the refresh button.
                Assert.Equal("To submit data please enable location of your mobile and click refresh button.", ((Label)grid.Children[0]).Text);
                // DEVICE_LOCATION is set before the tap so that the refresh finds a location.
                Environment.SetEnvironmentVariable("DEVICE_LOCATION", "31.5,74.3");
                Ui(() => ((Button)grid.Children[1]).SendClicked());
                // The refresh replaces both children with a single Map and shows grdLocation
                // again.
                WaitFor(() => grid.Children.Count == 1);
                Assert.IsType<Map>(grid.Children.Single());
                Assert.True(Named<Grid>(page, "grdLocation").IsVisible);
            }
        }

        [Fact]
        public void NoNetworkRetriesAndGoesOffline()
        {
            using (var phone = new Phone(airplane: true))
            {
                phone.Launch();
                var page = (NoNetwork)Ui(() => Application.Current.MainPage);
                // Retry is the button with the text Retry inside the first inner Grid of the page
                // content.
                Button Retry() => (Button)((Grid)((Grid)page.Content).Children[0]).Children.First(v => v is Button b && b.Text == "Retry");
                Ui(() => Retry().SendClicked());
                // While AIRPLANE_MODE is set, Retry leaves the same NoNetwork page in place.
                Assert.Same(page, Ui(() => Application.Current.MainPage));
                Environment.SetEnvironmentVariable("AIRPLANE_MODE", null);
                Ui(() => Retry().SendClicked());
                // With the network back but no saved session, Retry goes to Login.
                Assert.IsType<Login>(Ui(() => Application.Current.MainPage));
                Settings.IsAuthenticated = Settings.RememberMe = true;
                Ui(() => Application.Current.MainPage = new NoNetwork());
                // With IsAuthenticated and RememberMe both true, the last button on NoNetwork
                // opens AppStartPage instead.
                Ui(() => ((Button)((Grid)((Grid)((NoNetwork)Application.Current.MainPage).Content).Children[0]).Children.Last(v => v is Button)).SendClicked());
                Assert.IsType<AppStartPage>(Ui(() => Application.Current.MainPage));
                Ui(() => Application.Current.MainPage = new Welcome());
                // The last child in Welcome's inner Grid is a button that opens Login.
                Ui(() => ((Button)((Grid)((Grid)((Welcome)Application.Current.MainPage).Content).Children[0]).Children.Last()).SendClicked());
                Assert.IsType<Login>(Ui(() => Application.Current.MainPage));
            }
        }

        [Theory]
        [InlineData("1", "6")]
        [InlineData("2", "1")]
        public void SummaryCountsTargetScheduledExecutedAndRemaining(string designation, string target)
        {
            using (var phone = new Phone())
            {
                // The false argument appends, so the meeting file holds two records: one with
                // isSent 0 and one with isSent 1.
                Utilities.WriteFile(JsonConvert.SerializeObject(new[] { new { MeetingID = 2, isSent = 0, FarmerDetail = new { ScheduleID = 9001 } } }), Utilities.fileFASMeeting, false);
                Utilities.WriteFile(JsonConvert.SerializeObject(new[] { new { MeetingID = 2, isSent = 1, FarmerDetail = new { ScheduleID = 9002 } } }), Utilities.fileFASMeeting, false);
                phone.Remembered();
                Settings.DesignationID = designation;
                var page = Go<Summary>("Summary");
                // Only the target depends on DesignationID. Designation 1 expects 6 and
                // designation 2 expects 1, while scheduled 2, executed 1 and remaining 1 stay the
                // same for both.
                Assert.Equal(new[] { target, "2", "1", "1" }, new[] { "lblTarget", "lblScheduled", "lblExecuted", "lblRemain" }.Select(n => Named<Label>(page, n).Text));
            }
        }

        [Fact]
        public void LogoutEndsTheSessionAndDeletesPulledData()
        {
            using (var phone = new Phone())
            {
                phone.Remembered();
                // The schedule file is written before logout, and it must still read [] afterwards
                // while the pulled farmer data is cleared.
                Utilities.WriteFile("[]", Utilities.fileSchedule);
                Go<Page>("Logout");
                var login = (Login)Ui(() => Application.Current.MainPage);
                // The login page keeps "ali" in userID even though both session flags are cleared.
                Assert.Equal("ali", Named<Entry>(login, "userID").Text);
                Assert.False(Settings.IsAuthenticated || Settings.RememberMe);
                Assert.Equal("", Utilities.ReadFile(Utilities.fileFarmer));
                Assert.Equal(0, Utilities._dtFarmerData.Rows.Count);
                Assert.Equal("[]", Utilities.ReadFile(Utilities.fileSchedule));
                Assert.IsType<Login>(Ui(() => Xamarin.Forms.Platform.Android.Platform.CurrentPage));
            }
        }

        [Fact]
        public void SleepAndResumeRefreshTheLocation()
        {
            using (var phone = new Phone())
            {
                var activity = phone.Launch();
                Environment.SetEnvironmentVariable("DEVICE_LOCATION", "30.1,71.4");
                // Pausing the activity makes the app read the location again, this time from the
                // DEVICE_LOCATION set just before.
                activity.Pause();
                WaitFor(() => Utilities.UserLocation.Contains("30.1"));
                // UserLocation is JSON, and its Latitude deserialises as the number 30.1.
                Assert.Equal(30.1, JsonConvert.DeserializeObject<Dictionary<string, object>>(Utilities.UserLocation)["Latitude"]);
                Environment.SetEnvironmentVariable("DEVICE_LOCATION", null);
                // Resuming with DEVICE_LOCATION cleared records IsEnable false in UserLocation.
                activity.Resume();
                WaitFor(() => Utilities.UserLocation.Contains("\"IsEnable\":false"));
                Assert.Contains("\"IsEnable\":false", Utilities.UserLocation);
            }
        }

        [Fact]
        public void LeaveAndComingSoonOpen()
        {
            using (var phone = new Phone())
            {
                phone.Launch();
                var leave = Ui(() => new Leave());
                Ui(() => Application.Current.MainPage = leave);
                var choice = Named<RadioButtonGroupView>(leave, "rbLeave_Skip");
                // Checking the second radio button sets the group's SelectedIndex to 1.
                Ui(() => ((Plugin.InputKit.Shared.Controls.RadioButton)choice.Children[1]).IsChecked = true);
                Assert.Equal(1, choice.SelectedIndex);
                Ui(() => Application.Current.MainPage = new ComingSoon());
                // ComingSoon shows its text in the first child of its StackLayout content.
                Assert.Equal("This page will be available soon", Ui(() => ((Label)((StackLayout)((ComingSoon)Application.Current.MainPage).Content).Children[0]).Text));
            }
        }
    }
}
