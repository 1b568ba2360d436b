using System;
using Xamarin.Forms;

namespace branoria
{
    /// <summary>
    /// One match on the Nassau setup page. Its BindingContext is the NassauMatch, whose On the
    /// switch sets; Edit hands the match to EditClicked.
    /// </summary>
    public class NassauMatchCell : StackLayout
    {
        Label nameLabel = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand };

        public NassauMatchCell()
        {
            Orientation = StackOrientation.Horizontal;
            Padding = new Thickness(15, 0, 5, 0);

            var onSwitch = new Switch { VerticalOptions = LayoutOptions.Center };
            onSwitch.SetBinding(Switch.IsToggledProperty, "On");

            var editButton = new Button { Text = "Edit" };
            editButton.Clicked += (sender, e) => EditClicked((NassauMatch)BindingContext);

            Children.Add(nameLabel);
            Children.Add(onSwitch);
            Children.Add(editButton);
        }

        public string MatchName
        {
            get { return nameLabel.Text; }
            set { nameLabel.Text = value; }
        }

        public Action<NassauMatch> EditClicked { get; set; }
    }
}
