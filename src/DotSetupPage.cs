/*
 * Builds a settings screen for a dot game: one switch per match player, bound to that player's
 * InMatch, followed by the shared settings rows, with a Done toolbar item that saves the game and
 * pops the page.
 */
using System.Linq;
using Xamarin.Forms;

namespace branoria
{
	public partial class DotSetupPage : ContentPage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DotSetupPage"/> class.
		/// </summary>
		/// <param name="game">Game object</param>
		public DotSetupPage(DotGame game,RoundState roundState)
		{
			InitializeComponent();
			Title = "Dot Setup";
			// With the back button hidden, Done is the way out, so saving happens before leaving.
			NavigationPage.SetHasBackButton(this, false);

			var saveTBI = new ToolbarItem("Done", null, () => {
				game.Save();
				Navigation.PopAsync();
			}, ToolbarItemOrder.Default, 0);
				
			ToolbarItems.Add(saveTBI);

			var table = new TableView
			{
				Intent = TableIntent.Settings,
				HasUnevenRows = true
			};

			var playersSection = new TableSection();
			playersSection.Title = "Match Player Status";
			foreach (var player in game.CurrentMatch.MatchPlayers)
			{
				var roundPlayer = App.Context.Connection.Table<RoundPlayer>().Where(x=>x.ID==player.RoundPlayerId).FirstOrDefault();
				var resultPlayer = App.Context.GetPlayer(roundPlayer.PlayerID);
				SwitchCell playerStatus = new SwitchCell
				{
					Text = resultPlayer.NickName,
					BindingContext = player
				};
				// Flipping the switch writes back to the bound match player's InMatch.
				playerStatus.SetBinding(SwitchCell.OnProperty, "InMatch");
				playersSection.Add(playerStatus);
			}
				
			table.Root.Add(playersSection);

			// Added after the players section, so these rows appear below it.
			DotSettingsPage.AddSettingsRows(table, game.CurrentSettings, Navigation);

			Content = table;
		}
	}
}
