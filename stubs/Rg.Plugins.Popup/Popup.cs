// Stand-in for the Rg.Plugins.Popup package (not served here): popup pages kept on a stack that
// the platform shows on top of the current page; popping removes the top one.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    /// <summary>
    /// Keeps pushed popup pages in one list and raises Pushed and Popped as pages are added or
    /// removed; the animate flags and the ScaleAnimation settings are carried but never used.
    /// </summary>
    public static class Popup
    {
        /// <summary>
        /// Init does nothing in this stub, unlike the package, which sets up its Android part here.
        /// </summary>
        public static void Init(object context, object bundle)
        {
        }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public ScaleAnimation Animation { get; set; }

        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public enum MoveAnimationOptions
    {
        Center
    }

    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        /// <summary>
        /// The popups on screen, the top one last.
        /// </summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        event EventHandler<PopupPage> Pushed;
        event EventHandler<PopupPage> Popped;

        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            return Instance.PushAsync(page, animate);
        }

        public static Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            return Instance.RemovePageAsync(page, animate);
        }
    }

    class PopupStackNavigation : IPopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack { get { return stack; } }

        public event EventHandler<PopupPage> Pushed;
        public event EventHandler<PopupPage> Popped;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (!stack.Contains(page))
            {
                stack.Add(page);
                Pushed?.Invoke(this, page);
            }
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            return stack.Count == 0 ? Task.CompletedTask : RemovePageAsync(stack[stack.Count - 1], animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (stack.Count > 0)
                await PopAsync(animate);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (stack.Remove(page))
                Popped?.Invoke(this, page);
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopAllPopupAsync(this INavigation navigation, bool animate = true)
        {
            return PopupNavigation.Instance.PopAllAsync(animate);
        }
    }
}
