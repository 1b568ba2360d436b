/*
 * Builds the round setup screen as a table of course, tee, starting hole and player rows, and
 * starts a round from it. DrawUI rebuilds every cell from App.RoundSetup. Selection pages opened
 * from the cells lead back through SelectionMade or OnAppearing to a redraw, and initiallyDrawn
 * skips one redundant redraw after an explicit draw. With exactly five players each row shows a
 * wheel switch, and wheelQueue keeps at most two players on the wheel, in switch order. The Games
 * toolbar item validates the setup, saves it as a new round, initializes each game on a background
 * task and then opens the games setup page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace branoria
{
    public partial class RoundSetupPage : ContentPage
    {
        /// <summary>
        /// Set right after an explicit DrawUI (in the constructor or SelectionMade) so that the
        /// next OnAppearing skips its redraw once and clears the flag.
        /// </summary>
        bool initiallyDrawn = false;
        TableView tableView = new TableView() { Intent = TableIntent.Menu };
        /// <summary>
        /// Players switched onto the wheel, oldest first. The list lives outside DrawUI so switch
        /// states survive redraws, but DrawUI empties it whenever there are fewer than five
        /// players.
        /// </summary>
        List<RoundPlayer> wheelQueue = new List<RoundPlayer>();
        /// <summary>
        /// Links each player to its row so the row of a player evicted from wheelQueue can be
        /// switched off. It is cleared and refilled on every draw.
        /// </summary>
        Dictionary<RoundPlayer, RoundPlayerViewCell> playerViewMap = new Dictionary<RoundPlayer, RoundPlayerViewCell>();

        public RoundSetupPage()
        {
            InitializeComponent();

            Title = "Setup";
            ToolbarItem next = new ToolbarItem("Games", null, async () =>
            {
                if (VerifyRound())
                {
                    activity.IsVisible = true;
                    activity.IsRunning = true;
                    ActivityGrid.IsVisible = true;
                    // Wheel ordering is applied only with exactly five players, the same condition
                    // under which the switches are shown.
                    if (App.RoundSetup.RoundPlayers.Count == 5)
                    {
                        App.RoundSetup.SortForWheel(wheelQueue);
                    }
                    // The saved round becomes the active round state, which every game is
                    // initialized against below.
                    Round r = App.RoundSetup.SaveToNewRound();
                    App.ActiveRound = new RoundState(r);
                    // Game initialization runs off the UI thread while the activity indicator is
                    // visible. The games page is pushed only after the task has finished.
                    await Task.Run(() =>
                    {
                        foreach (IGame game in App.Games)
                        {
                            game.InitNewGame(App.ActiveRound);
                        }

                    });
                    GamesSetupPage g = new GamesSetupPage(true);
                    await Navigation.PushAsync(g);
                }
            });
            ToolbarItems.Add(next);

            Container.Children.Add(tableView);

            DrawUI();
            initiallyDrawn = true;
        }

        /// <summary>
        /// Collects each missing item into one alert message; a zero course or tee id counts as not
        /// selected. The alert is not awaited, so false is returned while it is still showing.
        /// </summary>
        public bool VerifyRound()
        {
            List<string> errors = new List<string>();
            if (App.RoundSetup.CourseId == 0)
            {
                errors.Add("No course selected. ");
            }
            if (App.RoundSetup.TeeId == 0)
            {
                errors.Add("No tee selected.  ");
            }
            if (App.RoundSetup.RoundPlayers.Count == 0)
            {
                errors.Add("No players selected");
            }


            string message = string.Empty;

            foreach (string e in errors)
            {
                message += e;
            }

            if (errors.Count > 0)
            {
                DisplayAlert("Setup Errors", "The following items need to be addded before starting a round: " + message, "OK");
                return false;
            }

            return true;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The UI was just drawn by the constructor or SelectionMade, so this appearance skips
            // one redraw.
            if (initiallyDrawn)
            {
                initiallyDrawn = false;
            }
            else
            {
                DrawUI();
            }
        }

        public void SelectionMade()
        {
            DrawUI();
            initiallyDrawn = true;
        }

        void DrawUI()
        {
            tableView.Root.Clear();

            // The flag is set when the tee is changed with players present. It is cleared before
            // the loop so handicaps are recomputed once from the tee slope and each player's
            // handicap index.
            if (App.RoundSetup.RecalculateRoundHandicaps)
            {
                App.RoundSetup.RecalculateRoundHandicaps = false;
                foreach (RoundPlayer rp in App.RoundSetup.RoundPlayers)
                {
                    Player player = App.Context.GetPlayer(rp.PlayerID);
                    rp.RoundHandicap = Math.Round(App.RoundSetup.TeeSlope / 113 * player.HandicapIndex);
                }
            }
            TableSection course = new TableSection() { Title = "Course" };
            TextCell c = new TextCell() { Text = "Select Course" }, t;

            if (App.RoundSetup.CourseId == 0)
            {
                c.Detail = "Not Selected";
            }
            else
            {
                c.Detail = App.Context.GetCourse(App.RoundSetup.CourseId).Name;
            }
            c.Tapped += async (object sender, EventArgs e) =>
            {
                // With players already added, a confirmation is shown first; Cancel leaves the
                // course and tee unchanged.
                if (App.RoundSetup.RoundPlayers.Count > 0)
                {
                    var result = await DisplayAlert("Warning", "If the course is changed after adding players handicaps for the round will be re-calculated after selecting a tee.", "OK", "Cancel");
                    if (result)
                    {
                        SelectCoursePage scp = new SelectCoursePage(this);
                        // Changing the course invalidates the tee, so TeeId is reset before the
                        // course page opens. The handicap recalculation is flagged later, when a
                        // new tee is chosen.
                        App.RoundSetup.TeeId = 0;
                        await Navigation.PushAsync(scp);
                    }
                }
                else
                {
                    App.RoundSetup.TeeId = 0;
                    SelectCoursePage scp = new SelectCoursePage(this);
                    await Navigation.PushAsync(scp);
                }
            };

            course.Add(c);

            t = new TextCell() { Text = "Select Tee" };

            if (App.RoundSetup.TeeId == 0)
            {
                t.Detail = "Not Selected";
            }
            else
            {
                t.Detail = App.Context.GetCourseTee(App.RoundSetup.TeeId).Name;
            }
            t.Tapped += async (object sender, EventArgs e) =>
            {
                if (App.RoundSetup.RoundPlayers.Count > 0)
                {
                    var result = await DisplayAlert("Warning", "If the tee is changed after adding players handicaps for the round will be re-calculated.", "OK", "Cancel");

                    if (result)
                    {
                        SelectTeePage stp = new SelectTeePage(this);
                        // Flagged before the tee page opens so that the next DrawUI recomputes
                        // every round handicap against the new tee.
                        App.RoundSetup.RecalculateRoundHandicaps = true;
                        await Navigation.PushAsync(stp);
                    }
                }
                else
                {
                    SelectTeePage stp = new SelectTeePage(this);
                    await Navigation.PushAsync(stp);
                }

            };

            course.Add(t);
            // StartingHole is zero-based. A stored 0 shows "1" with no suffix; a stored 9 shows
            // "10" followed by whether handicaps are reordered.
            string startingHole = (App.RoundSetup.StartingHole + 1).ToString();

            if (App.RoundSetup.StartingHole != 0)
            {
                if (App.RoundSetup.ShuffleHandicaps)
                {
                    startingHole += " (Reordered Handicaps)";
                }
                else
                {
                    startingHole += " (Non-Reordered Handicaps)";
                }
            }
            TextCell startHole = new TextCell() { Text = "Starting Hole", Detail = startingHole };

            startHole.Tapped += (object sender, EventArgs e) =>
            {
                StartingHolePage shp = new StartingHolePage();
                Navigation.PushAsync(shp);

            };
            course.Add(startHole);
            tableView.Root.Add(course);

            // Below five players the wheel is unavailable, so any queued wheel players are
            // dropped.
            if (App.RoundSetup.RoundPlayers.Count < 5)
            {
                wheelQueue.Clear();
            }
            playerViewMap.Clear();

            TableSection players = new TableSection() { Title = "Players" };

            int i = 0;

            foreach (RoundPlayer rp in App.RoundSetup.RoundPlayers)
            {
                string handicap = rp.RoundHandicap.ToString();
                if (rp.PlusHandicap)
                {
                    handicap = "+" + rp.RoundHandicap.ToString();
                }

                bool showWheel = false;

                // Switches are shown only when exactly five players are in the round.
                if (App.RoundSetup.RoundPlayers.Count == 5)
                    showWheel = true;

                RoundPlayerViewCell rpvc = new RoundPlayerViewCell()
                {
                    PlayerName = rp.Player.FullName,
                    Detail = "Round Hcp: " + handicap,
                    Index = ", Index: " + rp.Player.HandicapIndexString,
                    RoundPlayer = rp,
                    ShowWheel = showWheel,
                    OnEdit = ((RoundPlayer rpr) =>
                    {
                        SetRoundPlayerHandicapPage sp = new SetRoundPlayerHandicapPage(rpr);
                        sp.BindingContext = rpr;
                        Navigation.PushAsync(sp);

                    }),
                    WheelSwitched = ((RoundPlayer rpr, bool wheelOn) =>
                    {
                        // A player is queued only once. When a third player joins, the earliest is
                        // evicted and its row is switched off, so at most two stay on. Example:
                        // with A and B on, switching on C gives [A, B, C], then A is removed,
                        // leaving [B, C].
                        if (wheelOn && !wheelQueue.Contains(rpr))
                        {
                            wheelQueue.Add(rpr);
                            if (wheelQueue.Count == 3)
                            {
                                RoundPlayer removed = wheelQueue[0];
                                wheelQueue.RemoveAt(0);
                                playerViewMap[removed].RemoveFromWheel();
                            }

                        }
                        else if (!wheelOn)
                        {
                            wheelQueue.Remove(rpr);
                        }
                    })
                };
                // Restores the switch state after a redraw. Because of the Contains check in
                // WheelSwitched, a player who is already queued is never added twice.
                if (wheelQueue.Contains(rp))
                {
                    rpvc.SwitchWheelToOn();
                }
                playerViewMap.Add(rp, rpvc);
                ViewCell pv = new ViewCell() { View = rpvc };
                players.Add(pv);
                i++;
            }

            // The Add Player row appears only while there are fewer than five players. It does
            // nothing when tapped until a tee is selected.
            if (App.RoundSetup.RoundPlayers.Count < 5)
            {
                TextCell p = new TextCell() { Text = "Add Player", TextColor = Color.Blue };

                // On Android the row is drawn green instead of blue.
                if (Device.OS == TargetPlatform.Android)
                {
                    p.TextColor = Color.Green;
                }
                players.Add(p);

                if (App.RoundSetup.TeeId != 0)
                {
                    p.Tapped += (object sender, EventArgs e) =>
                    {
                        SelectPlayerPage spp = new SelectPlayerPage(this);
                        Navigation.PushAsync(spp);

                    };
                }
            }
            tableView.Root.Add(players);
        }
    }
}
