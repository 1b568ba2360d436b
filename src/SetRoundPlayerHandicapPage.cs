/*
 * Edits one round player's handicap through entry and switch cells bound to RoundHandicap and
 * PlusHandicap. It also offers a way to compute the round handicap from a handicap index, and a
 * row that removes the player from the round setup. Computing writes the index to the stored
 * player, to the matching round setup player and to the database, then rebuilds the table.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;

namespace branoria
{	
	public partial class SetRoundPlayerHandicapPage : ContentPage
	{
		private RoundPlayer roundPlayer;
		private EntryCell handicapCell;

		public SetRoundPlayerHandicapPage (RoundPlayer player)
		{
			InitializeComponent ();

			this.roundPlayer = player;

			Title = "Round Handicap";
			ToolbarItem currentItem = null;
			currentItem = new ToolbarItem ("Done", null, () => {
				Navigation.PopAsync();
			});
			ToolbarItems.Add (currentItem);
			NavigationPage.SetHasBackButton (this, false);

			this.DrawUI ();
		}

		private void DrawUI
		()
		{	
			var view = new TableView { Intent = TableIntent.Settings };
			var tableSection = new TableSection {
				Title = roundPlayer.Player.NickName
			};

			// No BindingContext is set on these cells, so they bind through the page's own
			// context.
			handicapCell = new EntryCell{ Label = "Round Handicap:", Keyboard = Keyboard.Numeric };
			handicapCell.SetBinding (EntryCell.TextProperty, "RoundHandicap");
			tableSection.Add (handicapCell);

			var plusCell = new SwitchCell{ Text = "Plus Handicap" };
			plusCell.SetBinding (SwitchCell.OnProperty, "PlusHandicap");
			tableSection.Add (plusCell);

			var fromIndexCell = new TextCell{ Text = "Set handicap from index", TextColor = Color.Blue };
			if (Device.OS == TargetPlatform.Android) {
				fromIndexCell.TextColor = Color.Green;
			}
			tableSection.Add (fromIndexCell);

			// Tapping replaces this row with an index entry, prefilled from the stored player's
			// index, and a Calculate row.
			fromIndexCell.Tapped += (object sender, EventArgs e) => {
				tableSection.Remove(fromIndexCell);

				var rootPlayer = App.Context.GetPlayer(roundPlayer.PlayerID);

				var indexCell = new EntryCell{ Label = "Index:", Text = rootPlayer.HandicapIndex.ToString(), Keyboard = Keyboard.Numeric };
				tableSection.Add (indexCell);


				var calculateCell = new TextCell{ Text = "Calculate", TextColor = Color.Blue };
				if (Device.OS == TargetPlatform.Android) {
					calculateCell.TextColor = Color.Green;
				}

				tableSection.Add (calculateCell);

				calculateCell.Tapped += (object sender2, EventArgs e2) => {

					var players = BindingContext as RoundPlayer;
					double index = 0;
					var test = double.TryParse(indexCell.Text, out index);

					if (test) {

						// Set the round handicap.
						var p = System.Math.Round(App.RoundSetup.TeeSlope / 113 * index);
						players.RoundHandicap = p;
						handicapCell.Text = p.ToString();

						// Set the player handicap.
						var player = App.Context.GetPlayer(players.PlayerID);
						player.PlusHandicapIndex = plusCell.On;
						player.HandicapIndex = index;

						// Set setup round player index.
						var rp = System.Linq.Enumerable.First(System.Linq.Enumerable.Where(App.RoundSetup.RoundPlayers, x => x == players));
						rp.Player.HandicapIndex = index;
						rp.Player.PlusHandicapIndex = plusCell.On;

						App.Context.SavePlayer(player);

						// Redrawing replaces the whole table, so the index and Calculate rows
						// disappear and the set-from-index option returns.
						this.DrawUI ();
					} else {

						// Text that does not parse brings up an alert, and the entry is reset to
						// the stored player's index.
						DisplayAlert ("Index Error", "Index must have a value to calculate", "OK");
						indexCell.Text = rootPlayer.HandicapIndex.ToString();
					}

				};
			};

			view.Root.Add (tableSection);

			tableSection = new TableSection ();

			var delPlayer = new TextCell { Text = "Delete player from round", TextColor = Color.Red };

			delPlayer.Tapped += (object sender, EventArgs e) => {

				// Removes this player from the round setup list before returning to the previous
				// page.
				App.RoundSetup.RoundPlayers.Remove(roundPlayer);
				Navigation.PopAsync();
			};

			tableSection.Add (delPlayer);

			view.Root.Add (tableSection);

			Content = view;
		}
	}
}
