/*
 * Builds the row template for a list of FOFM items: each row is a framed one-row grid showing the
 * item's name with a Delete button beside it. Each row binds to its own item and sends Delete
 * clicks to DeleteFOFM_Clicked.
 */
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
        private DataTemplate CreateFOFMItemTemplate()
        {
            // The factory lambda runs once per row, so each row gets its own grid, labels and
            // button, and their bindings resolve against that row's item.
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid
                {
                    Padding = new Thickness(0),
                    RowSpacing = 0
                };
                // The star column takes whatever width is left after the fixed 60-unit button
                // column, and the single row is fixed at 30 units high.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

                // The hidden label keeps the item's FOFMID bound inside the row without displaying
                // it.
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
                // The button uses the Clicked event rather than a Command, so the handler gets the
                // button as sender and can read the CommandParameter bound to EntryID, a different
                // property from FOFMID.
                deleteButton.Clicked += DeleteFOFM_Clicked;
                deleteButton.SetBinding(Button.CommandParameterProperty, "EntryID");
                itemGrid.Children.Add(deleteButton, 1, 0);

                var separator = new BoxView
                {
                    BackgroundColor = Color.DarkSlateGray,
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End
                };
                // The separator shares cell (0,0) with the labels and sits at its bottom, so the
                // 1-unit line runs under the name but not under the button.
                itemGrid.Children.Add(separator, 0, 0);

                // Zero padding lets the grid fill the frame right up to its border.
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
