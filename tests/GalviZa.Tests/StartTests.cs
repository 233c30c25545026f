/*
 * Checks which page a launch opens for each combination of saved session flags and network state.
 * It also checks that every page and popup type can be built on the UI thread without showing a
 * message. The flags are written through CrossSettings before Launch so that they are in place
 * when the app starts.
 */
using System;
using GalviZa.Account;
using Plugin.Settings;
using Xamarin.Forms;
using Xunit;
using static GalviZa.Tests.Phone;

namespace GalviZa.Tests
{
    public class StartTests
    {
        [Theory]
        [InlineData(true, true, false, typeof(AppStartPage))]
        [InlineData(true, false, false, typeof(Login))]
        [InlineData(false, false, true, typeof(NoNetwork))]
        [InlineData(false, false, false, typeof(Login))]
        public void LaunchShowsThePageForTheSessionAndNetwork(bool authenticated, bool remembered, bool airplane, Type expected)
        {
            using (var phone = new Phone(airplane: airplane))
            {
                CrossSettings.Current.AddOrUpdateValue("IsAuthenticated", authenticated);
                CrossSettings.Current.AddOrUpdateValue("RememberMe", remembered);
                phone.Launch();
                Assert.IsType(expected, Ui(() => Application.Current.MainPage));
                // When AppStartPage is the main page the visible page is EPortal; otherwise the
                // visible page is the main page itself.
                Assert.Equal(expected == typeof(AppStartPage) ? typeof(EPortal) : expected, Ui(() => Xamarin.Forms.Platform.Android.Platform.CurrentPage.GetType()));
            }
        }

        [Fact]
        public void EveryPageOpensWithoutAnError()
        {
            using (var phone = new Phone())
            {
                phone.Launch();
                Ui(() =>
                {
                    foreach (var page in new Func<Page>[] { () => new Welcome(), () => new Login(), () => new NoNetwork(), () => new AppStartPage(), () => new EPortal(), () => new Schedule(),
                        () => new ExecutionPlan(), () => new PushData(), () => new PullData(), () => new Summary(), () => new Leave(), () => new ComingSoon(),
                        () => new Common.Popup("info", "x"), () => new Common.Confirm(), () => new Common.Loader() })
                        Assert.NotNull(page());
                });
                // A null Message means that none of the constructors raised a message while the
                // pages were built.
                Assert.Null(Message);
            }
        }
    }
}
