using System.Net.NetworkInformation;
using Plugin.InputKit.Shared.Controls;
using GalviZa.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Essentials;

namespace GalviZa
{
    public partial class ExecutionPlan : ContentPage
    {
        /// <summary>
        /// Runs the XAML load by hand and then binds every named element to its field, so each
        /// field is set only after this method returns; any handler that touches a field before
        /// this call sees null.
        /// </summary>
        private void __InitComponentRuntime()
        {
            // Must come before every FindByName call below, because the name scope those calls
            // search exists only once the XAML has been loaded into this page.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::GalviZa.ExecutionPlan));
            // Each lookup uses the x:Name string from the XAML and casts to the stated type; a
            // renamed or retyped element in the XAML leaves the field null or fails the cast here,
            // not at compile time.
            ExecutionPlanInput = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "ExecutionPlanInput");
            pkrMeetinType = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomPicker>(this, "pkrMeetinType");
            pkrRegion = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomPicker>(this, "pkrRegion");
            pkrZone = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomPicker>(this, "pkrZone");
            pkrTerritory = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomPicker>(this, "pkrTerritory");
            pkrOrganizer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomPicker>(this, "pkrOrganizer");
            ExecutionDate = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomDatePicker>(this, "ExecutionDate");
            pkrFarmer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomPicker>(this, "pkrFarmer");
            ExecutionTime = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomTimePicker>(this, "ExecutionTime");
            Venu = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "Venu");
            Remarks = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "Remarks");
            pkrSupervisor = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomPicker>(this, "pkrSupervisor");
            grdHostFarmer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grdHostFarmer");
            HostFarmerName = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "HostFarmerName");
            HostFarmerCNIC = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "HostFarmerCNIC");
            HostFarmerPhone = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "HostFarmerPhone");
            grdFOFM = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grdFOFM");
            pkrFOFM = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomPicker>(this, "pkrFOFM");
            FOFMDetail = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "FOFMDetail");
            grdFranchisee = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grdFranchisee");
            pkrFranchisee = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomPicker>(this, "pkrFranchisee");
            FranchiseeDetail = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "FranchiseeDetail");
            grdFarmer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grdFarmer");
            grdFarmerDetail = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grdFarmerDetail");
            FarmerName = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "FarmerName");
            FarmerCNIC = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "FarmerCNIC");
            FarmerPhone = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "FarmerPhone");
            FarmerInviteBy = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "FarmerInviteBy");
            OwnedAcreage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "OwnedAcreage");
            LeasedAcreage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "LeasedAcreage");
            FarmerDetail = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "FarmerDetail");
            FarmerCount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "FarmerCount");
            ProblemDetail = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "ProblemDetail");
            FASQuestionnaire = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "FASQuestionnaire");
            pkrCrop = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomPicker>(this, "pkrCrop");
            grdCropName = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grdCropName");
            CropName = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "CropName");
            CropAge = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "CropAge");
            CropIssue = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "CropIssue");
            CropIssueSolution = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "CropIssueSolution");
            FirstCompany = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "FirstCompany");
            FirstProduct = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomEntry>(this, "FirstProduct");
            rbProductResult = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Plugin.InputKit.Shared.Controls.RadioButtonGroupView>(this, "rbProductResult");
            rbFarmerFB = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Plugin.InputKit.Shared.Controls.RadioButtonGroupView>(this, "rbFarmerFB");
            NextScheduleDate = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomDatePicker>(this, "NextScheduleDate");
            NextScheduleTime = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GalviZa.CustomControls.CustomTimePicker>(this, "NextScheduleTime");
        }

        /// <summary>
        /// Builds the row template for the FOFM list in code; the factory runs once per created
        /// cell, so every row gets its own grid, labels and button.
        /// </summary>
        private DataTemplate CreateFOFMItemTemplate()
        {
            // Bindings below use the property names FOFMID, FOFMName and EntryID, so the list's
            // item type must expose exactly these names or the bound values stay empty without any
            // error.
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid
                {
                    Padding = new Thickness(0),
                    RowSpacing = 0
                };
                // Two columns: the name fills the remaining width and the delete button gets a
                // fixed 60 units, with every row held to a 30-unit height.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

                // Hidden label keeps the FOFMID bound inside the row without showing it; it shares
                // cell 0,0 with the visible name label.
                var fofmIdLabel = new Label { IsVisible = false };
                fofmIdLabel.SetBinding(Label.TextProperty, "FOFMID");
                itemGrid.Children.Add(fofmIdLabel, 0, 0);

                var fofmNameLabel = new Label
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center
                };
                fofmNameLabel.SetBinding(Label.TextProperty, "FOFMName");
                itemGrid.Children.Add(fofmNameLabel, 0, 0);

                var deleteButton = new Button
                {
                    Text = "Delete",
                    BackgroundColor = Color.FromRgb(45, 54, 145),
                    TextColor = Color.White,
                    FontFamily = "Calibri",
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    WidthRequest = 70
                };
                // Every row's button uses the same handler, so the handler has to tell rows apart
                // by the CommandParameter set below, not by which button raised the event.
                deleteButton.Clicked += DeleteFOFM_Clicked;
                // CommandParameter carries the row's EntryID, which is the value the delete
                // handler gets to pick the entry to remove.
                deleteButton.SetBinding(Button.CommandParameterProperty, "EntryID");
                // WidthRequest of 70 is larger than the 60-unit column, so the column width is
                // what limits the button.
                itemGrid.Children.Add(deleteButton, 1, 0);

                // One-unit line drawn along the bottom of the first column only, because
                // VerticalOptions.End pins it to the lower edge of the 30-unit row.
                var separator = new BoxView
                {
                    BackgroundColor = Color.DarkSlateGray,
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End
                };
                // Added after the labels, so it is drawn on top of them in cell 0,0.
                itemGrid.Children.Add(separator, 0, 0);

                // The frame puts a border around each row, with zero padding so the row layout
                // sets all the spacing.
                var itemFrame = new Frame
                {
                    Padding = new Thickness(0),
                    BorderColor = Color.DarkSlateGray,
                    Content = itemGrid
                };

                return new ViewCell { View = itemFrame };
            });
        }
    }
}
