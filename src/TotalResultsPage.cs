/*
 * Builds an end-of-round money summary for the active round and shows it as a table. The
 * constructor loads the page's markup and then calls InitUI. InitUI looks up six games in
 * App.Games and adds up each player's results from every game that is purchased. It pairs those
 * totals with each player's gross and net score against par, draws one header row and one row per
 * player, and adds a closing line when the totals across all players do not cancel out.
 */
using System.Collections.Generic;
using System;
using Xamarin.Forms;
using System.Linq;

namespace branoria
{
	public partial class TotalResultsPage : ContentPage
	{
		public TotalResultsPage()
		{
			InitializeComponent();
            Title = "Total Results";

            InitUI();
		}

        public void InitUI()
        {
            // First throws if no game has the given name, and the cast throws if that game is not
            // of the expected type, so all six names must be present in App.Games with these
            // types.
            var point = (PointGame)App.Games.Where(x => x.Name == "Point").First();
            var nassau = (NassauGame)App.Games.Where(x => x.Name == "Nassau").First();
            var medal = (MedalGame)App.Games.Where(x => x.Name == "Medal").First();
            var skinsPurse = (SkinsPurseGame)App.Games.Where(x => x.Name == "Skins Purse").First();
            var skinsHole = (SkinsHoleGame)App.Games.Where(x => x.Name == "Skins Hole").First();
            var dotGame = (DotGame)App.Games.Where(x => x.Name == "Dot").First();

            // Every round player is put in with 0 first so the += steps below can add to an
            // existing entry; Add throws if the same RoundPlayer appears twice.
            var results = new Dictionary<RoundPlayer, double>();

            foreach (var rp in App.ActiveRound.RoundPlayers)
            {
                results.Add(rp, 0);
            }

            foreach (var rp in App.ActiveRound.RoundPlayers)
            {
                var pointResults = point.GetPointResultsForPlayer(rp);
                // A game adds to the total only when it is purchased and returned a result for
                // this player.
                if (pointResults != null && point.IsPurchased)
                {
                    results[rp] += pointResults.Value;
                }

                // Nassau results are fetched even when the game is not purchased. When it is
                // purchased, each match's PlayersTotal is added, so two matches of 2 and -1 add 1.
                var nassauResults = nassau.GetNassauMatchResultsForPlayer(rp);
                if (nassau.IsPurchased)
                {
                    foreach (var match in nassauResults)
                    {
                        results[rp] += match.PlayersTotal;
                    }
                }

                var medalResults = medal.GetMedalResultsForPlayer(rp);
                if (medalResults != null && medal.IsPurchased)
                {
                    results[rp] += medalResults.Total;
                }

                var skinsPurseResults = skinsPurse.GetSkinsPurseResultsForPlayer(rp);
                if (skinsPurseResults != null && skinsPurse.IsPurchased)
                {
                    results[rp] += skinsPurseResults.Total;
                }

                var skinsHoleResults = skinsHole.GetSkinsHoleResultsForPlayer(rp);
                if (skinsHoleResults != null && skinsHole.IsPurchased)
                {
                    results[rp] += skinsHoleResults.Total;
                }

                var dotResults = dotGame.GetDotResultsForPlayer(rp);
                if (dotResults != null && dotGame.IsPurchased)
                {
                    results[rp] += dotResults.Total;
                }
            }

            var totalResults = new List<TotalResult>();

            // Rows follow the order of App.ActiveRound.RoundPlayers, and each player's money total
            // is looked up from the dictionary filled above.
            foreach (var rp in App.ActiveRound.RoundPlayers)
            {
                var tr = new TotalResult
                {
                    Name = rp.Player.NickName,
                    Gross = App.ActiveRound.PlayerGrossScoreVersesPar(rp),
                    Net = App.ActiveRound.PlayerNetScoreVersesPar(rp),
                    Total = results[rp]
                };

                totalResults.Add(tr);
            }

            TableView tableView = new TableView { Intent = TableIntent.Form };

            TableSection tableSection = new TableSection("Results");

            Grid gridHeader = new Grid();
            gridHeader.Padding = new Thickness(10, 0, 10, 0);

            var headerCells = new List<Label>();
            // Four equal columns hold name, gross, net and total. The first header label is left
            // without text because it sits above the names.
            for (int i = 0; i < 4; i++)
            {
                gridHeader.ColumnDefinitions.Add(new ColumnDefinition());

                var headerCell = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Italic,
                    FontSize = 12,
                };
                gridHeader.Children.Add(headerCell);
                Grid.SetColumn(headerCell, i);

                headerCells.Add(headerCell);
            }

            headerCells[1].Text = "Gross";
            headerCells[2].Text = "Net";
            headerCells[3].Text = "Total";

            tableSection.Add(new ViewCell { View = gridHeader });

            foreach (var result in totalResults)
            {
                Grid gridData = new Grid();
                gridData.Padding = new Thickness(0, 0, 10, 0);

                var cells = new List<Label>();
                for (int i = 0; i < 4; i++)
                {
                    gridData.ColumnDefinitions.Add(new ColumnDefinition());

                    var cell = new Label
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    gridData.Children.Add(cell);
                    Grid.SetColumn(cell, i);

                    cells.Add(cell);
                }

                cells[0].Text = result.Name;
                // The name is pushed toward the right edge of its column so it sits next to the
                // figures.
                cells[0].HorizontalOptions = LayoutOptions.End;
                cells[1].Text = result.Gross.ToString();
                cells[2].Text = result.Net.ToString();
                cells[3].Text = result.Total.ToString();

                // Gross and net are strings, so the sign is read from the first character: "-2"
                // turns red, "3" does not. Total is a number and is compared with zero.
                if (result.Gross.Substring(0, 1) == "-")
                {
                    cells[1].TextColor = Color.Red;
                }
                if (result.Net.Substring(0, 1) == "-")
                {
                    cells[2].TextColor = Color.Red;
                }
                if (result.Total < 0)
                {
                    cells[3].TextColor = Color.Red;
                }

                tableSection.Add(new ViewCell { View = gridData });
            }

            tableView.Root.Add(tableSection);

            // Adds up every player's total. If the games settle among the players, this sum is 0.
            double leftOnTable = 0;
            foreach (var rp in results)
            {
                leftOnTable += rp.Value;
            }

            // The line appears only when the sum is not exactly 0. The sum is then negated, so
            // totals of 5, -3 and -4 give -2, which is shown as "Left on the table: 2.00".
            if (leftOnTable != 0)
            {
                leftOnTable = leftOnTable * -1;
                var leftOnTableString = System.String.Format("{0:0.00}", leftOnTable);

                var myTextCell = new TextCell { Text = "Left on the table: " + leftOnTableString };

                TableSection tableSectionOnTable = new TableSection();
                tableSectionOnTable.Add(myTextCell);
                tableView.Root.Add(tableSectionOnTable);
            }

            // Replaces the page content with the finished table.
            Content = tableView;
        }
	}
}
