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
    public partial class ExecutionPlan : ContentPage
    {
        /// <summary>
        /// Builds the farmer card: six caption and value rows, then a seventh row holding a Delete
        /// button across both columns, all inside a bordered frame.
        /// </summary>
        private DataTemplate CreateFarmerItemTemplate()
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
                // Seven 20-unit rows give a 140-unit card. Row 6 is the button row, so this count
                // must stay one more than the number of captions.
                for (int row = 0; row < 7; row++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                }

                // Captions and binding paths pair up by index, so both arrays must keep the same
                // length and order.
                string[] captions = { "Name", "CNIC", "Phone#", "Invited By", "Owned Acreage", "Leased Acreage" };
                string[] fields = { "FarmerName", "CNIC", "Mobile", "InviteBy", "OwnedAcreage", "LeasedAcreage" };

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
                // EntryID goes to DeleteFarmer_Clicked as the index of the row to remove.
                deleteButton.SetBinding(Button.CommandParameterProperty, "EntryID");
                Grid.SetColumnSpan(deleteButton, 2);
                grid.Children.Add(deleteButton, 0, 6);

                // Each row gets a bottom line across both columns, giving the horizontal rules of
                // the card.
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

                // One-unit lines at the right edge of column 0 form the divider between captions
                // and values. They are added last, so they draw over the labels and the button.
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
    }
}
