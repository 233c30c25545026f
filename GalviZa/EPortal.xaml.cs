/*
 * Shows the signed-in user's profile details, then refreshes the page each time it appears: it
 * runs an update check, reloads the user's photo, draws the device location on a map, and fills an
 * image carousel. LoadMap first awaits Utilities.GetLocation and then reads the location JSON from
 * Utilities.UserLocation. If no position is known, it shows a message and a refresh button in
 * place of the map. Errors in the constructor and the event handlers are shown in a popup. LoadMap
 * passes its errors up to whichever handler called it.
 */
using System;
using System.Threading.Tasks;
using GalviZa.Common;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace GalviZa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EPortal : ContentPage
    {
        /// <summary>
        /// Holds the carousel's items; LoadCarouselView replaces it with a new collection on every
        /// call.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<CarouselItem> lstImages;
        public EPortal()
        {
            try
            {
                InitializeComponent();
                UserName.Text = Settings.UserName;
                UserDesignation.Text = Utilities.UserDesignation;
                EmployeeCode.Text = "Code: " + Utilities.EmployeeCode;
                Department.Text = "Department: " + Utilities.Department;
                Reporting.Text = "Reporting: " + Utilities.Reporting;
                // The page refreshes on every appearance, not just when it is built, so returning
                // to the page picks up a new photo, location and advertisements.
                this.Appearing += CP_Appearing;
            }
            catch (Exception ex)
            {
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new GalviZa.Common.Popup("exception", ex.Message, false));
            }
        }
        [Obsolete]
        private async void CP_Appearing(object sender, EventArgs e)
        {
            try
            {
                await Utilities.UpdateCheck();
                // Clearing the source first gives the Image a real property change, so it reloads
                // even when Settings.UserImage holds the same value as before.
                imgUserMain.Source = null;
                imgUserMain.Source = Settings.UserImage;
                // LoadMap is awaited before the carousel loads, so a failure there skips the
                // carousel and goes straight to the popup.
                await LoadMap();
                LoadCarouselView();
            }
            catch (Exception ex)
            {
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new GalviZa.Common.Popup("exception", ex.Message, false));
            }
        }
        private async Task LoadMap()
        {
            try
            {
                // The location is awaited, so the UI thread stays free while the phone looks it
                // up; on Android its answer arrives on that thread.
                await Utilities.GetLocation();
                var loc = Newtonsoft.Json.JsonConvert.DeserializeObject<LocationModel>(Utilities.UserLocation);
                // Clearing the grid makes each call replace the earlier map or prompt instead of
                // stacking a new one on top.
                grdMap.Children.Clear();
                // A position of exactly zero latitude and zero longitude counts as no fix.
                if (loc.Latitude == 0 && loc.Longitude == 0)
                {
                    grdLocation.IsVisible = false;
                    grdMap.Children.Add(new Label { Text = "To submit data please enable location of your mobile and click refresh button.", VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, FontSize = 20, TextColor = Color.Red });
                    Button btnRefreshLocation = new Button { Text = "Refresh Location", HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.End, BackgroundColor = Color.FromHex("#2d3691"), TextColor = Color.White, HeightRequest = 40 };
                    // Each click calls LoadMap again, which clears this button and builds a new
                    // one if there is still no fix.
                    btnRefreshLocation.Clicked += RefreshLocation_Clicked; ;
                    grdMap.Children.Add(btnRefreshLocation);
                }
                else
                {
                    grdLocation.IsVisible = true;
                    Latitude.Text = loc.Latitude.ToString();
                    Longitude.Text = loc.Longitude.ToString();
                    // Uses a two-digit day, an abbreviated month, a four-digit year and a 12-hour
                    // time with an AM/PM marker.
                    Time.Text = loc.Timestamp.ToString("dd-MMM-yyyy hh:mm:ss tt");
                    var position = new Position(loc.Latitude, loc.Longitude);
                    Pin pin = new Pin
                    {
                        Label = "Device Location",
                        Address = "Latitude:" + Latitude.Text + "   Longitude:" + Longitude.Text,
                        Position = position,
                        Type = PinType.Place
                    };
                    Map map = new Map
                    {
                        MapType = MapType.Street,
                        HasZoomEnabled = true
                    };
                    map.Pins.Add(pin);
                    // Centres the view on the pin and shows about 500 metres around it.
                    map.MoveToRegion(MapSpan.FromCenterAndRadius(pin.Position, Distance.FromMeters(500)));
                    grdMap.Children.Add(map);
                }
            }
            catch (Exception ex)
            {
                // Passes the error to the caller, either CP_Appearing or RefreshLocation_Clicked,
                // which shows it in a popup.
                throw ex;
            }
        }
        private async void RefreshLocation_Clicked(object sender, EventArgs e)
        {
            try
            {
                await LoadMap();
            }
            catch (Exception ex)
            {
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new GalviZa.Common.Popup("exception", ex.Message, false));
            }
        }
        private void LoadCarouselView()
        {
            lstImages = new System.Collections.ObjectModel.ObservableCollection<CarouselItem>();
            // If the advertisement list is empty, the carousel ends up with no items.
            for (int i = 0; i < Utilities.lstAdvertisement.Count; i++)
            {
                lstImages.Add(new CarouselItem
                {
                    ImagePath = Utilities.lstAdvertisement[i]
                });
            }
            // Setting the source to null first makes the carousel rebind to the new collection.
            ImageSlider.ItemsSource = null;
            ImageSlider.ItemsSource = lstImages;
        }
		}
}
