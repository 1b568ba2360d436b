/*
 * Builds a per-player results screen in code as a TableView with one section per game, filled from
 * game objects found by name in App.Games. ShowResults runs six loaders in a fixed order, and each
 * loader adds its section only when its game returns results for this round player. Purchased
 * games show figures that open an audit page when tapped, and unpurchased ones show an unlock row
 * that leads to a purchase page. The constructor fills the table once, and every later appearance
 * clears it and builds it again from scratch.
 */
namespace branoria
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using Xamarin.Forms;

    public partial class IndividualResultsPage : ContentPage
	{
        /// <summary>
        /// Created in code rather than in markup and placed into Container by the constructor; each
        /// rebuild clears its Root and fills it again.
        /// </summary>
        private TableView tableView = new TableView();
        private RoundPlayer roundPlayer;
        /// <summary>
        /// Lets the first OnAppearing skip a rebuild, because the constructor has just filled the
        /// table.
        /// </summary>
        private bool firstTimeShown = true;
        /// <summary>
        /// Row height for the single-figure result cells, applied on Android only; on other
        /// platforms those rows keep no explicit height.
        /// </summary>
        private int androidHeight = 50;

        /// <summary>
        /// player gives the page title through Player.NickName and is the subject of every result
        /// lookup.
        /// </summary>
        public IndividualResultsPage(RoundPlayer player)
        {
            this.InitializeComponent();
            this.roundPlayer = player;
            this.Title = player.Player.NickName;

            // HasUnevenRows lets the 90-high Nassau rows and the other rows have different
            // heights.
            this.tableView.Intent = TableIntent.Settings;
            this.tableView.HasUnevenRows = true;
            this.Container.Children.Add(this.tableView);

            // The Totals item shows the activity overlay, builds TotalResultsPage inside Task.Run,
            // hides the overlay once that task completes and then pushes the page.
            ToolbarItem toolbarItem = null;
            toolbarItem = new ToolbarItem("Totals", null, async () =>
            {
                this.activity.IsVisible = true;
                this.activity.IsRunning = true;
                this.ActivityGrid.IsVisible = true;

                TotalResultsPage totalsPage = null;
                // totalsPage is assigned inside the task and read only after the await, so it is
                // set before PushAsync uses it.
                var worker = Task.Run(() => { totalsPage = new TotalResultsPage(); });
                await worker;

                this.activity.IsVisible = false;
                this.activity.IsRunning = false;
                this.ActivityGrid.IsVisible = false;

                await this.Navigation.PushAsync(totalsPage);
            }, ToolbarItemOrder.Default, 0);

            this.ToolbarItems.Add(toolbarItem);
            this.ShowResults();
            this.firstTimeShown = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Later appearances, such as returning from an audit or purchase page, clear every
            // section and reload, so purchases or changed results made meanwhile show up.
            if (this.firstTimeShown)
            {
                this.firstTimeShown = false;
            }
            else
            {
                this.tableView.Root.Clear();
                this.ShowResults();
            }
        }

        /// <summary>
        /// The call order sets the section order on screen: Nassau, Point, Medal, Skins Purse,
        /// Skins Hole, Dot.
        /// </summary>
        private void ShowResults()
        {
            this.LoadNassauGameResults();
            this.LoadPointGameResults();
            this.LoadMedalGameResults();
            this.LoadSkinsPurseGameResults();
            this.LoadSkinsHoleGameResults();
            this.LoadDotGameResults();
        }

        private void LoadPointGameResults()
        {
            // First throws InvalidOperationException if no game is named "Point", and the cast
            // throws InvalidCastException if that game is not a PointGame; the same holds for the
            // lookup in every loader below.
            var pointGame = (PointGame)App.Games.Where(x => x.Name == "Point").First();

            var pointSection = new TableSection { Title = "Point Game" };
            var results = pointGame.GetPointResultsForPlayer(this.roundPlayer);
            // Null results add no section at all; otherwise the purchase flag decides between the
            // figures cell and an unlock row.
            if (pointGame.IsPurchased && results != null)
            {
                var resultCell = new MatchResultCell { ValueOverall = results.Points.ToString(), LabelOverall = "Points:", ValueTotal = results.Value.ToString(), LabelTotal = "Total:", };

                var viewCell = new ViewCell { View = resultCell };

                if (Device.OS == TargetPlatform.Android)
                {
                    viewCell.Height = this.androidHeight;
                }

                // The handler captures results, so the audit page gets the hole-by-hole data from
                // the moment the cell was built; PushAsync is started without being awaited.
                viewCell.Tapped += (sender, e) =>
                    {
                        var page = new GenericAuditPage(results.HoleByHole, "Point Audit");
                        this.Navigation.PushAsync(page);
                    };

                pointSection.Add(viewCell);
                this.tableView.Root.Add(pointSection);
            }
            else if (!pointGame.IsPurchased && results != null)
            {
                var textCell = new TextCell { Text = "Unlock point game results", TextColor = Color.Blue, };

                // Android shows the unlock text in green instead of blue.
                if (Device.OS == TargetPlatform.Android)
                {
                    textCell.TextColor = Color.Green;
                }

                textCell.Tapped += (sender, e) =>
                    {
                        var purchasePage = new PurchasePage("Point", "Point Game");
                        this.Navigation.PushAsync(purchasePage);
                    };

                pointSection.Add(textCell);
                this.tableView.Root.Add(pointSection);
            }
        }

        private void LoadMedalGameResults()
        {
            var medalGame = (MedalGame)App.Games.Where(x => x.Name == "Medal").First();

            var results = medalGame.GetMedalResultsForPlayer(this.roundPlayer);
            // Unlike the other games, medal results appear with no purchase check, and their cell
            // has no tap action.
            if (results != null)
            {
                var medalSection = new TableSection { Title = "Medal Game" };
                var resultCell = new MatchResultCell { ValueOverall = results.Overall.ToString(), LabelOverall = "Net:", ValueTotal = results.Total.ToString(), LabelTotal = "Total:", };

                var viewCell = new ViewCell { View = resultCell };

                if (Device.OS == TargetPlatform.Android)
                {
                    viewCell.Height = this.androidHeight;
                }

                medalSection.Add(viewCell);
                this.tableView.Root.Add(medalSection);
            }
        }

        private void LoadSkinsPurseGameResults()
        {
            var skinsPurseGame = (SkinsPurseGame)App.Games.Where(x => x.Name == "Skins Purse").First();

            var results = skinsPurseGame.GetSkinsPurseResultsForPlayer(this.roundPlayer);
            var skinsSection = new TableSection { Title = "Skins Purse Game" };
            // Same pattern as the point game: a purchased game shows skins and total and opens its
            // audit on tap, and an unpurchased one shows an unlock row linked to the Skins Purse
            // purchase item.
            if (skinsPurseGame.IsPurchased && results != null)
            {
                var resultCell = new MatchResultCell { ValueOverall = results.Overall.ToString(), LabelOverall = "Skins:", ValueTotal = results.Total.ToString(), LabelTotal = "Total:", };

                var viewCell = new ViewCell { View = resultCell };

                if (Device.OS == TargetPlatform.Android)
                {
                    viewCell.Height = this.androidHeight;
                }

                viewCell.Tapped += (sender, e) =>
                {
                    var page = new GenericAuditPage(results.HoleByHole, "Skins Purse Audit");
                    this.Navigation.PushAsync(page);
                };

                skinsSection.Add(viewCell);
                this.tableView.Root.Add(skinsSection);
            }
            else if (!skinsPurseGame.IsPurchased && results != null)
            {
                var textCell = new TextCell { Text = "Unlock Skins Purse results", TextColor = Color.Blue, };

                if (Device.OS == TargetPlatform.Android)
                {
                    textCell.TextColor = Color.Green;
                }

                textCell.Tapped += (sender, e) =>
                {
                    var purchasePage = new PurchasePage("Skins Purse", "Skins Purse Game");
                    this.Navigation.PushAsync(purchasePage);
                };

                skinsSection.Add(textCell);
                this.tableView.Root.Add(skinsSection);
            }
        }

        private void LoadSkinsHoleGameResults()
        {
            var skinsHoleGame = (SkinsHoleGame)App.Games.Where(x => x.Name == "Skins Hole").First();

            var results = skinsHoleGame.GetSkinsHoleResultsForPlayer(this.roundPlayer);

            var skinsSection = new TableSection { Title = "Skins Hole Game" };
            // The checks run in a different order than in the skins purse loader, but the outcome
            // is the same: null results add nothing, whatever the purchase state.
            if (results != null && skinsHoleGame.IsPurchased)
            {
                var resultCell = new MatchResultCell { ValueOverall = results.Overall.ToString(), LabelOverall = "Skins:", ValueTotal = results.Total.ToString(), LabelTotal = "Total:", };

                var viewCell = new ViewCell { View = resultCell };

                if (Device.OS == TargetPlatform.Android)
                {
                    viewCell.Height = this.androidHeight;
                }

                viewCell.Tapped += (sender, e) =>
                {
                    var page = new GenericAuditPage(results.HoleByHole, "Skins Hole Audit");
                    this.Navigation.PushAsync(page);
                };

                skinsSection.Add(viewCell);
                this.tableView.Root.Add(skinsSection);
            }
            else if (!skinsHoleGame.IsPurchased && results != null)
            {
                var textCell = new TextCell { Text = "Unlock Skins Hole results", TextColor = Color.Blue, };

                if (Device.OS == TargetPlatform.Android)
                {
                    textCell.TextColor = Color.Green;
                }

                textCell.Tapped += (sender, e) =>
                {
                    var purchasePage = new PurchasePage("Skins Hole", "Skins Hole Game");
                    this.Navigation.PushAsync(purchasePage);
                };

                skinsSection.Add(textCell);
                this.tableView.Root.Add(skinsSection);
            }
        }

        private void LoadDotGameResults()
        {
            var dotGame = (DotGame)App.Games.Where(x => x.Name == "Dot").First();

            var results = dotGame.GetDotResultsForPlayer(this.roundPlayer);

            var dotSection = new TableSection { Title = "Dot Game" };
            // A purchased game shows dots and total with a tap to the Dot audit, and an
            // unpurchased one gets an unlock row for the Dot purchase item.
            if (results != null && dotGame.IsPurchased)
            {
                var resultCell = new MatchResultCell { ValueOverall = results.Overall.ToString(), LabelOverall = "Dots:", ValueTotal = results.Total.ToString(), LabelTotal = "Total:", };

                var viewCell = new ViewCell { View = resultCell };

                if (Device.OS == TargetPlatform.Android)
                {
                    viewCell.Height = this.androidHeight;
                }

                viewCell.Tapped += (sender, e) =>
                {
                    var page = new GenericAuditPage(results.HoleByHole, "Dot Audit");
                    this.Navigation.PushAsync(page);
                };

                dotSection.Add(viewCell);
                this.tableView.Root.Add(dotSection);
            }
            else if (!dotGame.IsPurchased && results != null)
            {
                var textCell = new TextCell { Text = "Unlock Dot game results", TextColor = Color.Blue, };

                if (Device.OS == TargetPlatform.Android)
                {
                    textCell.TextColor = Color.Green;
                }

                textCell.Tapped += (sender, e) =>
                {
                    var purchasePage = new PurchasePage("Dot", "Dot Game");
                    this.Navigation.PushAsync(purchasePage);
                };

                dotSection.Add(textCell);
                this.tableView.Root.Add(dotSection);
            }
        }

        private void LoadNassauGameResults()
        {
            var nassauGame = (NassauGame)App.Games.Where(x => x.Name == "Nassau").First();
            // Nassau gives a list of matches for the player instead of a single result, and each
            // match becomes its own row.
            var nassauResults = nassauGame.GetNassauMatchResultsForPlayer(this.roundPlayer);
            var nassauSection = new TableSection { Title = "Nassau Results" };
            // index starts at 1, so odd rows are plain and even rows gray; for example, the second
            // match gets Gray true.
            int index = 1;
            // An empty list adds no Nassau section at all, because the section is only added after
            // the loop.
            if (nassauResults.Count > 0)
            {
                foreach (var match in nassauResults)
                {
                    bool gray = index % 2 == 0;
                    NassauResultsCell resultsCell;
                    if (nassauGame.IsPurchased)
                    {
                        resultsCell = new NassauResultsCell
                        {
                            NassauMatch = match.NassauMatch,
                            Title = match.NassauMatch.Name,
                            Front = match.PlayersResultsFront,
                            Back = match.PlayersResultsBack,
                            Total = match.PlayersTotal.ToString(),
                            Overall = match.PlayersOverall,
                            Gray = gray,
                        };
                    }
                    else
                    {
                        // Unpurchased cells still show the front result but set Back to null and
                        // show X for total and overall.
                        resultsCell = new NassauResultsCell
                        {
                            NassauMatch = match.NassauMatch,
                            Title = match.NassauMatch.Name,
                            Front = match.PlayersResultsFront,
                            Back = null,
                            Total = "X",
                            Overall = "X",
                            Gray = gray,
                        };
                    }

                    // Nassau rows have a fixed height of 90 on every platform, unlike the
                    // Android-only height of the other cells.
                    var viewCell = new ViewCell { View = resultsCell, Height = 90 };

                    // IsPurchased is read at tap time while the cell contents were chosen at build
                    // time, and the match comes from the tapped cell's NassauResultsCell rather
                    // than from the loop variable.
                    viewCell.Tapped += (sender, e) =>
                        {
                            if (nassauGame.IsPurchased)
                            {
                                var viewCellSender = (ViewCell)sender;
                                var resultsCellSender = (NassauResultsCell)viewCellSender.View;
                                var elem = new NassauPressAndAuditPage(resultsCellSender.NassauMatch, this.roundPlayer);

                                this.Navigation.PushAsync(elem);
                            }
                            else
                            {
                                var purchasePage = new PurchasePage("Nassau", "Nassau Game");

                                this.Navigation.PushAsync(purchasePage);
                            }
                        };

                    nassauSection.Add(viewCell);

                    index++;
                }

                this.tableView.Root.Add(nassauSection);
            }
        }
    }
}
