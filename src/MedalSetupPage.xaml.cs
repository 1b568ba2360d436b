/*
 * Builds a medal game setup page whose table lists each match player with an in/out cell, then
 * appends the shared settings rows for the game's current settings. Each player's nickname is
 * found by going from the match player to its round player row, then to the player. The only way
 * out is the Done toolbar item, which saves the game before popping the page.
 */
using SQLite;
using System.Linq;
using Xamarin.Forms;

namespace branoria
{
    public partial class MedalSetupPage : ContentPage
    {
        public MedalSetupPage(MedalGame game, RoundState state)
        {
            InitializeComponent();

            Title = "Medal Setup";

            // With the back button hidden, leaving goes through Done, so Save runs first.
            NavigationPage.SetHasBackButton(this, false);

            var button = new ToolbarItem("Done", null, () =>
            {
                game.Save();
                Navigation.PopAsync();
            });

            ToolbarItems.Add(button);

            var tableView = new TableView { Intent = TableIntent.Settings, HasUnevenRows = true };
            var section = new TableSection
            {
                Title = "Match Player Status",
            };
            foreach (var matchPlayer in game.CurrentMatch.MatchPlayers)
            {
                // Every match player needs a RoundPlayer row with this ID; FirstOrDefault gives
                // null when none matches.
                RoundPlayer roundPlayer = App.Context.Connection.Table<RoundPlayer>()
                    .Where(X => X.ID == matchPlayer.RoundPlayerId).FirstOrDefault();
                Player player = App.Context.GetPlayer(roundPlayer.PlayerID);
                var cell = new InOutMatchPlayerViewCell()
                {
                    PlayerName = player.NickName,
                    BindingContext = matchPlayer
                };
                var viewCell = new ViewCell { View = cell, Height = 60 };
                section.Add(viewCell);
            }
            tableView.Root.Add(section);
            // Added after the player section, so the settings rows appear below it.
            MedalSettingsPage.AddSettingsRows(tableView, game.CurrentSettings, Navigation);

            Content = tableView;

        }
    }
}
