/*
 * Builds a form page listing each player in the current match, with a cell bound to that match
 * player and labelled with the player's nickname, followed by the skins settings rows. Tapping
 * Done saves the game and pops the page.
 */
using System.Linq;

using Xamarin.Forms;

namespace branoria
{
    public partial class SkinsHoleSetupPage : ContentPage
    {
        public SkinsHoleSetupPage(SkinsHoleGame game, RoundState state)
        {
            InitializeComponent();

            Title = "Skins Hole Setup";

            // With the back button hidden, the visible way off the page is Done, which saves
            // first.
            NavigationPage.SetHasBackButton(this, false);

            ToolbarItem saveItem = null;


            saveItem = new ToolbarItem("Done", null, () =>
            {
                game.Save();
                Navigation.PopAsync();
            });

            ToolbarItems.Add(saveItem);

            var table = new TableView();
            table.Intent = TableIntent.Form;
            table.HasUnevenRows = true;

            var matchStatus = new TableSection();
            matchStatus.Title = "Match Player Status";


            foreach (var matchPlayer in game.CurrentMatch.MatchPlayers)
            {
                // Goes from the match player through its RoundPlayer row to the player, to get the
                // nickname.
                var roundPlayer = App.Context.Connection.Table<RoundPlayer>().Where(X => X.ID == matchPlayer.RoundPlayerId).FirstOrDefault();

                var player = App.Context.GetPlayer(roundPlayer.PlayerID);

                var vc = new InOutMatchPlayerViewCell
                {
                    PlayerName = player.NickName,
                    BindingContext = matchPlayer
                };

                // The fixed height of 60 applies because the table allows uneven rows.
                var cell = new ViewCell { View = vc, Height = 60 };

                matchStatus.Add(cell);
            }

            table.Root.Add(matchStatus);

            // Settings rows are added to the same table after the status section.
            SkinsHoleSettingsPage.AddSettingsRows(table, game.CurrentSettings, Navigation);

            Content = table;
        }
    }
}
