/*
 * Builds a two-column grid row for editing the bound item's MatchHandicap in a numeric entry and
 * its PlusHandicap flag with a switch. Both controls write back through their bindings, and the
 * class has no handler code.
 */
using Xamarin.Forms;
using Newtonsoft.Json;

namespace branoria
{
	public class HandicapAdjustViewCell : ViewCell
	{
		public HandicapAdjustViewCell () 
		{


			var handicapGrid = new Grid ();
			handicapGrid.ColumnDefinitions.Add(new ColumnDefinition());
			handicapGrid.ColumnDefinitions.Add(new ColumnDefinition());
			// Column 1 keeps the default width of one star, so a 0.5 star first column gets a
			// third of the width (0.5 of 1.5) and the switch column gets two thirds.
			handicapGrid.ColumnDefinitions[0].Width = new GridLength (.5, GridUnitType.Star);
			handicapGrid.Padding = new Thickness(15,0,0,0);


			var layout = new StackLayout ();
			layout.Orientation = StackOrientation.Horizontal;
			layout.HorizontalOptions = LayoutOptions.Start;
			layout.Padding = new Thickness (0, 0, 0, 0);


			var handPrefixLbl = new Label () { Text = "Hcp: " };
			handPrefixLbl.VerticalOptions = LayoutOptions.Center;
			layout.Children.Add (handPrefixLbl);
		

			var hcpEntry = new Entry () ;
			hcpEntry.SetBinding(Entry.TextProperty, "MatchHandicap");
			hcpEntry.Keyboard = Keyboard.Numeric;
			layout.Children.Add (hcpEntry);


			var plusStack = new StackLayout ();
			plusStack.Orientation = StackOrientation.Horizontal;
			var plusLbl = new Label () {Text="Plus: "};
			plusLbl.VerticalOptions = LayoutOptions.Center;
			plusStack.Children.Add (plusLbl);

			var plusSwitch = new Switch ();
			plusSwitch.VerticalOptions = LayoutOptions.Center;
			// Scaling only shrinks the drawn switch; it does not change the space its layout
			// reserves.
			plusSwitch.Scale = .75;

			plusSwitch.SetBinding(Switch.IsToggledProperty, "PlusHandicap");

			plusStack.Children.Add(plusSwitch);


			handicapGrid.Children.Add (plusStack);
			Grid.SetColumn (plusStack, 1);

			// No column is set, so the handicap layout stays in column 0 beside the Plus switch.
			handicapGrid.Children.Add (layout);


			View = handicapGrid;

		}
	}
}
