using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace branoria
{
    /// <summary>
    /// One Nassau match seen from one player's side: its standing as NassauGame reports it, and
    /// its manual presses, to which a press from a picked hole can be added.
    /// </summary>
    public partial class NassauPressAndAuditPage : ContentPage
    {
        NassauMatch match;
        RoundPlayer roundPlayer;

        public NassauPressAndAuditPage(NassauMatch match, RoundPlayer roundPlayer)
        {
            InitializeComponent();
            this.match = match;
            this.roundPlayer = roundPlayer;
            Title = match.Name;
            DrawUI();
        }

        void DrawUI()
        {
            var nassauGame = (NassauGame)App.Games.Where(x => x.Name == "Nassau").First();
            var result = nassauGame.GetNassauMatchResultsForPlayer(roundPlayer).Where(x => x.NassauMatch == match).First();

            var standing = new TableSection("Standing for " + roundPlayer.Player.NickName)
            {
                new TextCell { Text = "Front", Detail = result.PlayersResultsFront },
                new TextCell { Text = "Back", Detail = result.PlayersResultsBack },
                new TextCell { Text = "Overall", Detail = result.PlayersOverall },
                new TextCell { Text = "Total", Detail = result.PlayersTotal.ToString() }
            };

            // Press holes are play-order indexes; they are shown as course hole numbers.
            var holeNames = new List<string>();
            for (int i = 0; i < 18; i++)
            {
                holeNames.Add("Hole " + ((App.ActiveRound.StartingHole + i) % 18 + 1));
            }

            var presses = new TableSection("Manual Presses");
            foreach (var press in NassauPressCalculator.PressesForMatch(match))
            {
                presses.Add(new TextCell { Text = "Press from " + holeNames[press.StartingHole] });
            }
            var addPress = new TextCell { Text = "Add Press", TextColor = Color.Green };
            addPress.Tapped += (sender, e) =>
            {
                var picker = new TablePicker("Press From", holeNames, index =>
                {
                    App.Context.Connection.Insert(new ManualPress { NassauMatchID = match.ID, StartingHole = index });
                    DrawUI();
                });
                Navigation.PushAsync(picker);
            };
            presses.Add(addPress);

            var tableView = new TableView { Intent = TableIntent.Data };
            tableView.Root.Add(standing);
            tableView.Root.Add(presses);
            Content = tableView;
        }
    }
}
