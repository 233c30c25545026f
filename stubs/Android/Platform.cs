// Stand-in for Xamarin.Forms' Android platform: Forms.Init installs the platform services, and
// the activity shows pages as the phone would: a page shown gets Appearing (the page left,
// Disappearing), each view gets the renderer exported for it and each exported effect attaches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    /// <summary>
    /// Imitates the Xamarin.Forms Android platform in one process: Forms.Init installs fixed
    /// platform services and registers exported renderers, and the activity's LoadApplication hands
    /// the app to Platform, which shows the main page or shell page and gives views renderers and
    /// effects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity ?? new Context();
            if (IsInitialized)
                return;
            // The XAML loader and the app's own assemblies must be loaded before Forms looks for
            // their services and renderers.
            Assembly.Load(typeof(Xamarin.Forms.Xaml.Extensions).Assembly.GetName());
            foreach (var reference in Context.GetType().Assembly.GetReferencedAssemblies())
                Assembly.Load(reference);
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            Registrar.RegisterStylesheets(default(InitializationFlags));
            IsInitialized = true;
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }

        /// <summary>
        /// The screen is a fixed 1080×1920 pixels at scale 3, where Xamarin.Forms reads these from
        /// the device's display.
        /// </summary>
        class AndroidDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize { get { return new Size(1080, 1920); } }
            public override Size ScaledScreenSize { get { return new Size(360, 640); } }
            public override double ScalingFactor { get { return 3; } }
        }

        class AndroidTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer()
            {
                timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired { get { return Thread.CurrentThread != Looper.MainLooper.Thread; } }

            /// <summary>
            /// The theme is always Light, whatever the system setting.
            /// </summary>
            public OSAppTheme RequestedTheme { get { return OSAppTheme.Light; } }

            public string RuntimePlatform { get { return Device.Android; } }

            public void BeginInvokeOnMainThread(Action action)
            {
                Looper.MainLooper.Post(action);
            }

            public Ticker CreateTicker()
            {
                return new AndroidTicker();
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                // These sizes are fixed and ignore the element type and useOldSizes.
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 12;
                    case NamedSize.Large: return 22;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name)
            {
                // Every name gives Color.Default here, unlike Xamarin.Forms, which looks up
                // Android's named colors.
                return Color.Default;
            }

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                return await new HttpClient().GetStreamAsync(uri, cancellationToken);
            }

            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                // This stub has no isolated storage and throws, where Xamarin.Forms returns the
                // app's store.
                throw new NotSupportedException();
            }

            /// <summary>
            /// The phone hands the link to another app; here it is only reported.
            /// </summary>
            public void OpenUriAction(Uri uri)
            {
                Console.WriteLine("[phone] opening " + uri);
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Looper.MainLooper.Post(() =>
                {
                    if (!callback())
                        timer.Dispose();
                }), null, interval, interval);
            }

            /// <summary>
            /// Ends the whole process, not just the activity.
            /// </summary>
            public void QuitApplication()
            {
                Environment.Exit(0);
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // Every view measures 100×40 whatever its content and constraints, where
                // Xamarin.Forms measures the native view.
                return new SizeRequest(new Size(100, 40));
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    /// <summary>
    /// A view's native side: Control is the native view, created when the element is set.
    /// </summary>
    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.View, IVisualElementRenderer
        where TView : View
        where TNativeView : global::Android.Views.View
    {
        [Obsolete("Use the constructor that takes a Context")]
        protected ViewRenderer() : base(Forms.Context)
        {
        }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        public global::Android.Content.Res.Resources Resources { get { return Context.Resources; } }

        VisualElement IVisualElementRenderer.Element { get { return Element; } }

        public void SetElement(VisualElement element)
        {
            TView old = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
        }

        protected abstract TNativeView CreateNativeControl();

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (e.NewElement != null && Control == null)
                Control = CreateNativeControl();
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, global::Android.Widget.EditText>
    {
        protected override global::Android.Widget.EditText CreateNativeControl()
        {
            return new global::Android.Widget.EditText(Context);
        }

        /// <summary>
        /// The native text is copied one way only: a change made to the EditText never reaches
        /// Entry.Text here.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                Control.Text = e.NewElement.Text ?? "";
                Control.TransformationMethod = e.NewElement.IsPassword ? global::Android.Text.Method.PasswordTransformationMethod.Instance : null;
                e.NewElement.TextChanged += (sender, args) => Control.Text = args.NewTextValue ?? "";
            }
        }
    }

    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        protected override global::Android.Widget.EditText CreateNativeControl()
        {
            return new global::Android.Widget.EditText(Context);
        }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, global::Android.Widget.EditText>
    {
        protected override global::Android.Widget.EditText CreateNativeControl()
        {
            return new global::Android.Widget.EditText(Context);
        }
    }

    public class TimePickerRenderer : ViewRenderer<TimePicker, global::Android.Widget.EditText>
    {
        protected override global::Android.Widget.EditText CreateNativeControl()
        {
            return new global::Android.Widget.EditText(Context);
        }
    }

    public class ProgressBarRenderer : ViewRenderer<ProgressBar, global::Android.Widget.ProgressBar>
    {
        protected override global::Android.Widget.ProgressBar CreateNativeControl()
        {
            return new global::Android.Widget.ProgressBar(Context);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ProgressBar> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                Control.Progress = (int)(e.NewElement.Progress * 100);
                e.NewElement.PropertyChanged += (sender, args) => Control.Progress = (int)(e.NewElement.Progress * 100);
            }
        }
    }

    /// <summary>
    /// A list's rows: one cell a item, made from the list's ItemTemplate and bound to the item.
    /// </summary>
    public class ListViewRenderer : IVisualElementRenderer
    {
        public VisualElement Element { get; private set; }

        public IReadOnlyList<Cell> Cells { get; private set; } = new List<Cell>();

        public void SetElement(VisualElement element)
        {
            Element = element;
            var list = (ListView)element;
            Fill(list);
            list.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == ListView.ItemsSourceProperty.PropertyName || e.PropertyName == ListView.ItemTemplateProperty.PropertyName)
                    Fill(list);
            };
        }

        /// <summary>
        /// Every row is built at once, with no cell recycling as on a real list.
        /// </summary>
        void Fill(ListView list)
        {
            var cells = new List<Cell>();
            foreach (var item in list.ItemsSource ?? new object[0])
            {
                var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
                var cell = template == null ? new TextCell { Text = item.ToString() } : (Cell)template.CreateContent();
                cell.BindingContext = item;
                cell.Parent = list;
                cells.Add(cell);
                if (cell is ViewCell viewCell)
                    Platform.Render(viewCell.View);
            }
            Cells = cells;
        }
    }

    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, global::Android.Views.View>
    {
        internal void Attach(global::Android.Views.View control)
        {
            SetControl(control);
            OnAttached();
        }
    }

    /// <summary>
    /// Keeps the pages on screen and gives each view its renderer.
    /// </summary>
    public static class Platform
    {
        static bool started;
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        /// <summary>
        /// The page the user sees under any popups: the main page, or the shell's current page.
        /// </summary>
        public static Page CurrentPage { get; private set; }

        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            return renderers.TryGetValue(element, out var renderer) ? renderer : null;
        }

        internal static void Start(Application application)
        {
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Show(application.MainPage);
            };
            if (!started)
            {
                started = true;
                PopupNavigation.Instance.Pushed += (sender, popup) =>
                {
                    Render(popup);
                    popup.SendAppearing();
                };
                PopupNavigation.Instance.Popped += (sender, popup) => popup.SendDisappearing();
            }
            CurrentPage = null;
            Show(application.MainPage);
        }

        static void Show(Page page)
        {
            if (page is Shell shell)
            {
                shell.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(Shell.CurrentItem) && ((Shell)sender).CurrentItem != null)
                    {
                        // Making the page may replace the main page (Logout does), and then that shows.
                        Page content = ShellPage((Shell)sender);
                        if (Application.Current.MainPage == sender)
                            ShowPage(content);
                    }
                };
                ShowPage(ShellPage(shell));
            }
            else
            {
                ShowPage(page);
            }
        }

        static Page ShellPage(Shell shell)
        {
            var content = shell.CurrentItem?.CurrentItem?.CurrentItem;
            return content == null ? null : ((IShellContentController)content).GetOrCreateContent();
        }

        static void ShowPage(Page page)
        {
            if (page == CurrentPage)
                return;
            Page left = CurrentPage;
            CurrentPage = page;
            left?.SendDisappearing();
            if (page != null)
            {
                Render(page);
                page.SendAppearing();
            }
        }

        /// <summary>
        /// Gives the element and everything under it their renderers, now and as views are added.
        /// </summary>
        internal static void Render(Element root)
        {
            if (root == null)
                return;
            Attach(root);
            foreach (var child in ((IElementController)root).LogicalChildren.ToList())
                Render(child);
            if (root is Page || root is View)
                root.DescendantAdded += (sender, e) => Attach(e.Element);
        }

        static void Attach(Element element)
        {
            if (!(element is VisualElement visual) || renderers.TryGetValue(visual, out _))
                return;
            IVisualElementRenderer renderer = CreateRenderer(visual);
            if (renderer == null)
                return;
            renderers.Add(visual, renderer);
            renderer.SetElement(visual);
            var control = renderer.GetType().GetProperty("Control")?.GetValue(renderer) as global::Android.Views.View;
            foreach (var effect in visual.Effects)
            {
                // A routing effect carries the platform effect that its name resolved to.
                var inner = effect is RoutingEffect ? typeof(RoutingEffect).GetField("Inner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(effect) : effect;
                if (inner is PlatformEffect platformEffect && control != null)
                    platformEffect.Attach(control);
            }
        }

        /// <summary>
        /// Only the views listed below and exported renderers get one; Xamarin.Forms has a default
        /// renderer for every built-in view, but here any other element gets null and so no control
        /// and no effects.
        /// </summary>
        static IVisualElementRenderer CreateRenderer(VisualElement element)
        {
            Type exported = Registrar.Registered.GetHandlerTypeForObject(element);
            if (exported != null && typeof(IVisualElementRenderer).IsAssignableFrom(exported))
                return (IVisualElementRenderer)Activator.CreateInstance(exported);
            if (element is Entry)
                return new EntryRenderer();
            if (element is Picker)
                return new PickerRenderer();
            if (element is DatePicker)
                return new DatePickerRenderer();
            if (element is TimePicker)
                return new TimePickerRenderer();
            if (element is ProgressBar)
                return new ProgressBarRenderer();
            if (element is ListView)
                return new ListViewRenderer();
            return null;
        }
    }

    /// <summary>
    /// The activity that hosts the Forms app.
    /// </summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        Application application;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Platform.Start(application);
            application.SendStart();
        }

        protected override void OnPause()
        {
            application?.SendSleep();
        }

        protected override void OnResume()
        {
            application?.SendResume();
        }
    }
}

namespace Android.Views
{
    public class ViewGroup : View
    {
        public ViewGroup(Android.Content.Context context) : base(context)
        {
        }
    }
}
