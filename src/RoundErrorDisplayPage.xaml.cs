using System.Linq;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace branoria
{
    /// <summary>
    /// Shows a round's stored rows as they are: the round, its players and its holes with scores.
    /// </summary>
    public partial class RoundErrorDisplayPage : ContentPage
    {
        public RoundErrorDisplayPage()
        {
            InitializeComponent();
            Title = "Round Data";
        }

        public void ShowRound(Round round)
        {
            var connection = App.Context.Connection;
            var tableView = new TableView { Intent = TableIntent.Data, HasUnevenRows = true };

            tableView.Root.Add(new TableSection("Round") { RowCell(round) });

            var players = new TableSection("Players");
            foreach (var roundPlayer in connection.Table<RoundPlayer>().Where(x => x.RoundID == round.ID).ToList())
            {
                players.Add(RowCell(roundPlayer));
            }
            tableView.Root.Add(players);

            var holes = new TableSection("Holes");
            foreach (var hole in App.Context.RoundHolesForRound(round.ID))
            {
                holes.Add(RowCell(hole));
            }
            tableView.Root.Add(holes);

            Content = tableView;
        }

        static TextCell RowCell(object row)
        {
            return new TextCell { Text = row.GetType().Name, Detail = JsonConvert.SerializeObject(row) };
        }
    }
}
