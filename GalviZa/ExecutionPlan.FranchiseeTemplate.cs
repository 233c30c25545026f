/*
 * Builds the row template for a list of franchisees, where each row is a ViewCell holding a
 * bordered Frame around a single grid row 30 units high. The left star column shows the bound
 * FranchiseeName, and the right column, fixed at 60 units, holds a Delete button wired to
 * DeleteFranchisee_Clicked.
 */
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GalviZa
{
    public partial class ExecutionPlan : ContentPage
    {
        private DataTemplate CreateFranchiseeItemTemplate()
        {
            // The factory lambda runs for each row the list creates, so every row gets its own
            // grid, labels and button rather than sharing one set.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(0),
                    RowSpacing = 0
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

                // Hidden, so it keeps the row's FranchiseeID in the visual tree without showing
                // it, even though it sits in the same cell as the name.
                var idLabel = new Label { IsVisible = false };
                idLabel.SetBinding(Label.TextProperty, "FranchiseeID");
                grid.Children.Add(idLabel, 0, 0);

                var nameLabel = new Label
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center
                };
                nameLabel.SetBinding(Label.TextProperty, "FranchiseeName");
                grid.Children.Add(nameLabel, 0, 0);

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
                // Every row's button shares this one handler, and binding CommandParameter to
                // EntryID gives each button its own row's value.
                deleteButton.Clicked += DeleteFranchisee_Clicked;
                deleteButton.SetBinding(Button.CommandParameterProperty, "EntryID");
                grid.Children.Add(deleteButton, 1, 0);

                var separator = new BoxView
                {
                    BackgroundColor = Color.DarkSlateGray,
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End
                };
                // Shares cell (0,0) with the labels, and VerticalOptions End pins the 1-unit line
                // to the bottom of the 30-unit row so it underlines the name.
                grid.Children.Add(separator, 0, 0);

                var frame = new Frame
                {
                    Padding = new Thickness(0),
                    BorderColor = Color.DarkSlateGray,
                    Content = grid
                };

                return new ViewCell { View = frame };
            });
        }
    }
}
