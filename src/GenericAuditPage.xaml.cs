using System.Collections.Generic;
using Xamarin.Forms;

namespace branoria
{
    /// <summary>
    /// Lists a game's value for each of the 18 holes, in play order, by course hole number.
    /// </summary>
    public partial class GenericAuditPage : ContentPage
    {
        public GenericAuditPage(List<int> holeByHole, string title)
        {
            InitializeComponent();
            Title = title;

            var section = new TableSection("Hole by Hole");
            for (int i = 0; i < holeByHole.Count; i++)
            {
                int hole = (App.ActiveRound.StartingHole + i) % 18 + 1;
                section.Add(new TextCell { Text = "Hole " + hole, Detail = holeByHole[i].ToString() });
            }

            var tableView = new TableView { Intent = TableIntent.Data };
            tableView.Root.Add(section);
            Content = tableView;
        }
    }
}
