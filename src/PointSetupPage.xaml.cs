/*
 * Builds a settings-style table page that lists each player in the current match with an in/out
 * cell bound to that match-player record, then appends the game's point settings rows. The Done
 * toolbar item is the only way out: it saves the game and then pops the page.
 */
using Xamarin.Forms;
using System.Linq;

namespace branoria
{
	public partial class PointSetupPage : ContentPage
	{
        public PointSetupPage (PointGame game, RoundState state)
		{
			InitializeComponent ();
            Title = "Point Setup";
            // The back button is hidden so that leaving the page always goes through Done and its
            // save.
            NavigationPage.SetHasBackButton(this, false);

            var doneButton = new ToolbarItem(
                "Done",
                null,
                () =>
                {
                    game.Save();
                    Navigation.PopAsync();
                },
                ToolbarItemOrder.Default);

            this.ToolbarItems.Add(doneButton);

            var root = new TableView();
			root.Intent = TableIntent.Settings;
			root.HasUnevenRows = true;

            var tableSection = new TableSection();
            tableSection.Title = "Match Player Status";

            foreach (var matchPlayer in game.CurrentMatch.MatchPlayers)
            {
                // Each match player reaches its player's nickname through the round player row
                // whose ID matches RoundPlayerId.
                var roundPlayer = App.Context.Connection.Table<RoundPlayer>().Where(x => x.ID == matchPlayer.RoundPlayerId).FirstOrDefault();
                var player = App.Context.GetPlayer(roundPlayer.PlayerID);
                var cell = new InOutMatchPlayerViewCell
                {
                    PlayerName = player.NickName,
                    BindingContext = matchPlayer
                };
                // The fixed height of 60 takes effect because the table allows uneven rows.
                tableSection.Add(new ViewCell
                {
                    View = cell,
                    Height = 60
                });
            };

            root.Root.Add(tableSection);

            // The settings rows go into the same table, below the player section.
            PointSettingsPage.AddSettingsRows(root, game.CurrentSettings, Navigation);

            Content = root;
        }
    }
}
