using Plugin.InputKit.Shared.Helpers;
using System;
using System.Data;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Plugin.Connectivity;
using System.Linq;
using GalviZa.CustomControls;
using Rg.Plugins.Popup.Extensions;

namespace GalviZa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExecutionPlan : ContentPage
    {
        public ExecutionPlan()
        {
           
#if __IOS__
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InstalledUICulture;
#endif
            InitializeComponent();
            listView.ItemTemplate = CreateExecutionPlanItemTemplate();
            entryIssuedBy.Text = GF.staffName;
            entryIssuedDate.Text = DateTime.Now.Date.ToString("dd - MMM - yy");
            listView.ItemsSource = dbDranelia.GetExPlanList().Select((r) => new {
                FarmerName = r.FarmerName,
                CNIC = r.CNIC,
                InvitedBy = r.InvitedBy,
                Mobile = r.Mobile,
                OwnedAcreage = r.OwnedAcreage,
                LeasedAcreage = r.LeasedAcreage,
                DraneliaLocationCode = r.DraneliaLocationCode,
                EntryID = r.EntryID
            });
            btnDone.IsEnabled = false;
        }

        private DataTemplate CreateExecutionPlanItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(0),
                    RowSpacing = 0
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                for (int row = 0; row < 7; row++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                }

                string[] captions = { "Name", "CNIC", "Phone#", "Invited By", "Owned Acreage", "Leased Acreage" };
                string[] fields = { "FarmerName", "CNIC", "Mobile", "InvitedBy", "OwnedAcreage", "LeasedAcreage" };

                for (int row = 0; row < captions.Length; row++)
                {
                    grid.Children.Add(new Label
                    {
                        Margin = new Thickness(5, 0, 5, 0),
                        Text = captions[row],
                        VerticalOptions = LayoutOptions.Center
                    }, 0, row);
                }

                for (int row = 0; row < fields.Length; row++)
                {
                    var valueLabel = new Label
                    {
                        Margin = new Thickness(5, 0, 5, 0),
                        VerticalOptions = LayoutOptions.Center
                    };
                    valueLabel.SetBinding(Label.TextProperty, fields[row]);
                    grid.Children.Add(valueLabel, 1, row);
                }

                var deleteButton = new Button
                {
                    Text = "Delete",
                    BackgroundColor = Color.FromRgb(45, 54, 145),
                    TextColor = Color.White,
                    FontFamily = "Calibri",
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(0)
                };
                deleteButton.Clicked += DeleteFarmer_Clicked;
                deleteButton.SetBinding(Button.CommandParameterProperty, "EntryID");
                Grid.SetColumnSpan(deleteButton, 2);
                grid.Children.Add(deleteButton, 0, 6);

                for (int row = 0; row < 7; row++)
                {
                    var horizontalLine = new BoxView
                    {
                        BackgroundColor = Color.DarkSlateGray,
                        HeightRequest = 1,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.End
                    };
                    Grid.SetColumnSpan(horizontalLine, 2);
                    grid.Children.Add(horizontalLine, 0, row);
                }

                for (int row = 0; row < 7; row++)
                {
                    grid.Children.Add(new BoxView
                    {
                        BackgroundColor = Color.DarkSlateGray,
                        WidthRequest = 1,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    }, 0, row);
                }

                return new ViewCell
                {
                    View = new Frame
                    {
                        Padding = new Thickness(0),
                        BorderColor = Color.DarkSlateGray,
                        Content = grid
                    }
                };
            });
        }

        private void btnAdd_Clicked(object sender, EventArgs e)
        {
            if (entryFarmerName.Text != null && entryFarmerName.Text.Trim().Length > 0)
            {
                if (GF.isValideCNIC(entryCNIC.Text?.Trim()))
                {
                    if (
                        (entryOwnedAcreage.Text != null && entryOwnedAcreage.Text.Trim().Length > 0) ||
                        (entryLeasedAcreage.Text != null && entryLeasedAcreage.Text.Trim().Length > 0)
                        )
                    {
                        using (DataTable dt = dbDranelia.GetLocationCode())
                        {
                            if (dt.Rows.Count > 0)
                            {
                                bool recSaved = dbDranelia.SaveExPlan
                                    (
                                        entryFarmerName.Text?.Trim()
                                        , entryCNIC.Text?.Trim()
                                        , entryMobile.Text?.Trim()
                                        , entryEntryInvitedBy.Text?.Trim()
                                        , entryOwnedAcreage.Text?.Trim()
                                        , entryLeasedAcreage.Text?.Trim()
                                        , dt.Rows[0]["DraneliaLocationCode"].ToString()
                                        , GF.staffName
                                        , entryIssuedDate.Text
                                    );

                                if (recSaved)
                                {
                                    DependencyService.Get<IMessage>().ShortAlert("Execution Plan saved locally...");

                                    ClearEntry();
                                }
                                else
                                {
                                    Message("Execution Plan creation failed");
                                }
                            }
                        }
                    }
                    else
                    {
                        Message("Please enter owned or leased acreage");
                        entryOwnedAcreage.Focus();
                    }
                }
                else
                {
                    Message("Please enter valid CNIC");
                    entryCNIC.Focus();
                }
                
            }
            else
            {
                Message("Please enter farmer name");
                entryFarmerName.Focus();
            }
        }

        public void ClearEntry()
        {
            entryFarmerName.Text = "";
            entryCNIC.Text = "";
            entryMobile.Text = "";
            entryEntryInvitedBy.Text = "";
            entryOwnedAcreage.Text = "";
            entryLeasedAcreage.Text = "";
        }

        public void DeleteFarmer_Clicked(object sender, EventArgs e)
        {
            if (((Button)sender).CommandParameter != null)
            {
                if (dbDranelia.DeleteExPlan(((Button)sender).CommandParameter.ToString()))
                {
                    DependencyService.Get<IMessage>().ShortAlert("Record deleted locally...");

                    listView.ItemsSource = dbDranelia.GetExPlanList().Select((r) => new {
                        FarmerName = r.FarmerName,
                        CNIC = r.CNIC,
                        InvitedBy = r.InvitedBy,
                        Mobile = r.Mobile,
                        OwnedAcreage = r.OwnedAcreage,
                        LeasedAcreage = r.LeasedAcreage,
                        DraneliaLocationCode = r.DraneliaLocationCode,
                        EntryID = r.EntryID
                    });

                    ClearEntry();
                }
                else
                {
                    Message("Record delete failed");
                }
            }
        }

        private void btnBack_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
            _ = this.Navigation.PopPopupAsync(true);
        }
    }
}
