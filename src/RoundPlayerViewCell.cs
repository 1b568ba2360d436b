using System;
using Xamarin.Forms;

namespace branoria
{
    /// <summary>
    /// One player of the round being set up: name, round handicap and index, an Edit button, and
    /// in a five-player round the wheel switch.
    /// </summary>
    public class RoundPlayerViewCell : StackLayout
    {
        Label nameLabel = new Label { FontSize = 18 };
        Label detailLabel = new Label { FontSize = 13, TextColor = Color.Gray };
        string detail;
        string index;
        Label wheelLabel = new Label { Text = "Wheel", IsVisible = false, VerticalOptions = LayoutOptions.Center };
        Switch wheelSwitch = new Switch { IsVisible = false, VerticalOptions = LayoutOptions.Center };

        public RoundPlayerViewCell()
        {
            Orientation = StackOrientation.Horizontal;
            Padding = new Thickness(15, 5, 5, 5);

            var editButton = new Button { Text = "Edit", HorizontalOptions = LayoutOptions.EndAndExpand };
            // RoundPlayer is read at tap time, so it may be set after construction. OnEdit must be
            // set before the button can be tapped, because invoking a null Action throws.
            editButton.Clicked += (sender, e) => OnEdit(RoundPlayer);

            // The same holds for WheelSwitched. The handler gets the switch's new value, not the
            // old one.
            wheelSwitch.Toggled += (sender, e) => WheelSwitched(RoundPlayer, e.Value);

            Children.Add(new StackLayout { Children = { nameLabel, detailLabel } });
            Children.Add(editButton);
            Children.Add(wheelLabel);
            Children.Add(wheelSwitch);
        }

        public string PlayerName
        {
            get { return nameLabel.Text; }
            set { nameLabel.Text = value; }
        }

        public string Detail
        {
            get { return detail; }
            // The label shows detail and index joined with no separator. Either one may be set
            // first.
            set { detail = value; detailLabel.Text = detail + index; }
        }

        public string Index
        {
            get { return index; }
            set { index = value; detailLabel.Text = detail + index; }
        }

        public RoundPlayer RoundPlayer { get; set; }

        public bool ShowWheel
        {
            get { return wheelSwitch.IsVisible; }
            // The label always follows the switch's visibility, so the getter reads the switch
            // alone.
            set { wheelSwitch.IsVisible = value; wheelLabel.IsVisible = value; }
        }

        public Action<RoundPlayer> OnEdit { get; set; }

        /// <summary>
        /// Called with the player and the switch's new state whenever the wheel switch changes.
        /// </summary>
        public Action<RoundPlayer, bool> WheelSwitched { get; set; }

        public void RemoveFromWheel()
        {
            // In Xamarin.Forms, setting IsToggled raises Toggled only when the value changes. This
            // call therefore runs WheelSwitched unless the switch was already off.
            wheelSwitch.IsToggled = false;
        }

        public void SwitchWheelToOn()
        {
            // This runs WheelSwitched only if the switch was off.
            wheelSwitch.IsToggled = true;
        }
    }
}
