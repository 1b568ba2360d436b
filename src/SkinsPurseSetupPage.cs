/*
 * Shows a skins purse game's match players and settings in one table; Done saves the game and
 * leaves the page.
 */
using System.Linq;
using SQLite;
using Xamarin.Forms;

namespace branoria
{
	public partial class SkinsPurseSetupPage : ContentPage
	{
		public SkinsPurseSetupPage(SkinsPurseGame game, RoundState state)
		{
			InitializeComponent();

			Title = "Skins Purse Setup";
			// Without a back button, Done is the way out, so leaving the page runs the save.
			NavigationPage.SetHasBackButton(this, false);

			ToolbarItem btnToolbar = new ToolbarItem("Done", null, () =>
			{
				game.Save();
				Navigation.PopAsync();
			});

			ToolbarItems.Add(btnToolbar);

			var table = new TableView()
			{
				Intent = TableIntent.Settings,
				HasUnevenRows = true,
			};

			var section = new TableSection();
			section.Title = "Match Player Status";

			foreach (var matchPlayer in game.CurrentMatch.MatchPlayers)
			{
				var roundPlayer = App.Context.Connection.Table<RoundPlayer>().Where(X => X.ID == matchPlayer.RoundPlayerId).FirstOrDefault();
				var player = App.Context.GetPlayer(roundPlayer.PlayerID);
				// The cell is bound to the match player, while the name comes from the player
				// reached through its round player.
				var cell = new InOutMatchPlayerViewCell() { PlayerName = player.NickName, BindingContext = matchPlayer };

				var viewCell = new ViewCell() { View = cell, Height = 60 };

				section.Add(viewCell);
			}

			table.Root.Add(section);

			// The settings rows are added after the player section, so they appear below it.
			SkinsPurseSettingsPage.AddSettingsRows(table, game.CurrentSettings, Navigation);

			Content = table;
		}
	}
}
