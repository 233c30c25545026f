/*
 * Starts the app from its launcher activity: initializes image caching, popups, Essentials, Forms
 * and maps, then loads the shared App.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using Xamarin.Forms;
using Xamarin.Essentials;
using Android.Support.V4.Content;
using Android.Support.V4.App;

namespace GalviZa.Droid
{
    /// <summary>
    /// Handling screen size and orientation changes itself means rotating the device does not
    /// recreate the activity.
    /// </summary>
    [Activity(Label = "GalviZa", Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Tab and toolbar layouts are set before base.OnCreate and LoadApplication so they are
            // in place when Forms builds its chrome.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);

            // Initialize the cached image renderer
            FFImageLoading.Forms.Droid.CachedImageRenderer.Init(true);

            // Initialize Popup Control
            Rg.Plugins.Popup.Popup.Init(this, savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            // Forms is initialized before its maps add-on and before LoadApplication creates the
            // App.
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            global::Xamarin.FormsMaps.Init(this, savedInstanceState);

            
            LoadApplication(new App());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Passes permission results to Essentials so its pending permission requests can
            // complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
