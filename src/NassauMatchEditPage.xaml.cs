using System.Linq;
using Xamarin.Forms;

namespace branoria
{
    /// <summary>
    /// Edits one Nassau match: whether it is on, each player's match handicap and the match's
    /// settings. Done saves the game, which writes them.
    /// </summary>
    public partial class NassauMatchEditPage : ContentPage
    {
        public NassauMatchEditPage(NassauGame game, NassauMatch match)
        {
            InitializeComponent();
            Title = match.Name;
            NavigationPage.SetHasBackButton(this, false);

            var done = new ToolbarItem("Done", null, () =>
            {
                game.Save();
                Navigation.PopAsync();
            });
            ToolbarItems.Add(done);

            var tableView = new TableView { Intent = TableIntent.Settings, HasUnevenRows = true };

            var onCell = new SwitchCell { Text = "Match On", BindingContext = match };
            onCell.SetBinding(SwitchCell.OnProperty, "On");
            tableView.Root.Add(new TableSection("Match") { onCell });

            foreach (var nassauPlayer in match.NassauPlayers)
            {
                var roundPlayer = App.ActiveRound.RoundPlayers.First(x => x.ID == nassauPlayer.RoundPlayerId);
                tableView.Root.Add(new TableSection(roundPlayer.Player.NickName)
                {
                    new HandicapAdjustViewCell { BindingContext = nassauPlayer }
                });
            }

            // Scoring styles only apply to team matches, and each Nassau type has its own stakes.
            var mode = match.Settings.NassauType == NassauType.FrontBackOverall ? NassauSettingsMode.FBO : NassauSettingsMode.Skins;
            NassauSettingsPage.AddSettingsRows(tableView, match.Settings, Navigation, match.NassauPlayers.Count == 4, mode);

            Content = tableView;
        }
    }
}
