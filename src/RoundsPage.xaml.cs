/*
 * Shows every stored round in a searchable list and acts on the one picked. While building the
 * list, any round without a description gets one made from its course name and player initials,
 * which is saved back so later loads skip this work. Picking a round builds a RoundState as
 * App.ActiveRound, asks each game in App.Games to load from it, then opens score entry.
 * DeleteRound, ReTee and DebugRound act on a single row's view model, and the page registers
 * itself as App.RoundsPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CocosSharp;
using CocosSharp.Forms;
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace branoria
{
    public partial class RoundsPage : ContentPage
    {
        ObservableCollection<RoundViewModel> observableRounds;
        public RoundsPage()
        {
            InitializeComponent();
            this.Title = "Rounds";
            NavigationPage.SetBackButtonTitle(this, "Main");

            RoundSelectListView roundList = new RoundSelectListView
            {
                HasUnevenRows = true,
                RowHeight = 60
            };

            List<Round> rounds = new List<Round>(App.Context.GetAllRounds());
            App.RoundsPage = this;
            observableRounds = new ObservableCollection<RoundViewModel>();
            foreach(Round round in rounds)
            {
                string description = round.Description;
                // Only rounds saved without a description take this path; the result has one space
                // before the initials, e.g. "Course (AB,CD)".
                if(description == null)
                {
                    List<RoundPlayer> rps = App.Context.RoundPlayersForRound(round.ID);
                    List<Player> players = new List<Player>();
                    foreach (RoundPlayer rp in rps)
                        players.Add(App.Context.GetPlayer(rp.PlayerID));

                    string playerNames = " (";
                    for (int i = 0; i < players.Count; i++)
                    {
                        playerNames += players[i].Initials;
                        if (i != players.Count - 1)
                            playerNames += ",";
                    }
                    playerNames += ")";
                    IEnumerable<Course> allCourses = App.Context.GetAllCourses();
                    // First throws InvalidOperationException if no course has the round's
                    // CourseID, which stops the page from being built.
                    description = allCourses.Where(x => x.ID == round.CourseID).First().Name + playerNames;
                    round.Description = description;
                    App.Context.Connection.Update(round);
                }
                observableRounds.Add(new RoundViewModel() { Name = round.Name, Description = description, Round = round });
            }


            SearchBar searchBar = new SearchBar
            {
                Placeholder = "Search"
            };

            searchBar.TextChanged += (sender, e) =>
            {
                // Searching as the user types:
                roundList.FilterLocations(searchBar.Text);
            };

            searchBar.SearchButtonPressed += (sender, e) =>
            {
                roundList.FilterLocations(searchBar.Text);
            };




            Content = new StackLayout
            {
                Children = {
                    searchBar,
                    roundList
                }
            };

            roundList.Rounds = observableRounds;

            // Each row is a RoundViewCell bound to one RoundViewModel.
            DataTemplate itemTemplate = new DataTemplate(typeof(RoundViewCell));
            roundList.ItemTemplate = itemTemplate;
            
            // Assign the selection handler:
            roundList.ItemSelected += (sender, e) =>
            {
                // The selected object in e will be our view model:
                Round selectedLocation = null;

                // DisplayAlert is not awaited here or below, so the alert shows while the handler
                // keeps running; if this cast fails, selectedLocation stays null and is still
                // handed to RoundState.
                try
                {
                    selectedLocation = ((RoundViewModel)e.SelectedItem).Round;   
                }
                catch (Exception err)
                {
                    this.DisplayAlert("RVM Error", err.Message + Environment.NewLine + err.StackTrace, "OK");
                }


                try
                {
                    // If this throws, the error is shown and the round is not opened.
                    App.ActiveRound = new RoundState(selectedLocation);                    

                }
                catch (Exception ex)
                {
                    this.DisplayAlert("Round init error.", ex.Message + Environment.NewLine + ex.StackTrace, "OK");
                    // App.ActiveRound keeps its earlier value because the assignment never happens
                    // when the constructor throws, and game loading is skipped.
                    return;
                }

                // A failing game is marked not loaded and reported, and the loop moves on, so one
                // game's error never blocks the others or the score page.
                foreach (IGame game in App.Games)
                {
                    try
                    {
                        bool goodLoad = game.InitFromExistingRound(App.ActiveRound);
                        if (goodLoad)
                            game.LoadedOK = true;
                        else
                            game.LoadedOK = false;
                    }
                    catch (Exception ex)
                    {
                        game.LoadedOK = false;
                        this.DisplayAlert(game.Name + " init error.", ex.Message + Environment.NewLine + ex.StackTrace, "OK");
                    }
                }

                // Score entry opens whatever the games' LoadedOK results are.
                ScoreEntryPage page = new ScoreEntryPage();
                this.Navigation.PushAsync(page);
            };
            


        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Removing from the observable collection updates the list on screen; the active round is
        /// cleared only when it is the one being deleted, so App.ActiveRound never points at the
        /// removed round.
        /// </summary>
        public void  DeleteRound(RoundViewModel rvm)
        {
            observableRounds.Remove(rvm);
            App.Context.DeleteRound(rvm.Round.ID);
            if (App.ActiveRound != null && App.ActiveRound.RoundId == rvm.Round.ID)
                App.ActiveRound = null;
        }

        /// <summary>
        /// This prepares a new setup from this round's course, tee, starting hole and players, with
        /// the time reset to now. The players are fresh RoundPlayer objects without a RoundID, so
        /// the stored players of the old round are not reused. ShuffleHandicaps is not copied and
        /// stays false.
        /// </summary>
        public void ReTee(RoundViewModel rvm)
        {
            Round round = rvm.Round;
            CourseTee selectedCourseTee = App.Context.GetCourseTee(round.SelectedTeeID);
            Course course = App.Context.GetCourse(rvm.Round.CourseID); ;
            App.RoundSetup = new RoundSetup
            {
                StartingHole = round.StartingHole,
                CourseId = round.CourseID,
                
                TeeId = round.SelectedTeeID,
                TeeSlope = selectedCourseTee.Slope,
                CourseName = course.Name
            };
            App.RoundSetup.TimeCreated = DateTime.Now;


            List<RoundPlayer> roundPlayers = App.Context.RoundPlayersForRound(round.ID);
            foreach (RoundPlayer rp in roundPlayers)
            {
                Player pp = App.Context.GetPlayer(rp.PlayerID);
                // Handicaps carry over from the old round; RoundID stays unset until
                // SaveToNewRound stamps the new round's ID.
                RoundPlayer r = new RoundPlayer()
                {
                    PlayerID = pp.ID,
                    Player = pp,
                    RoundHandicap = rp.RoundHandicap,
                    PlusHandicap = rp.PlusHandicap
                };
                App.RoundSetup.RoundPlayers.Add(r);
            }
            // The setup page is pushed only after App.RoundSetup is fully filled.
            RoundSetupPage retee = new RoundSetupPage();
            Navigation.PushAsync(retee);




        }

        public void DebugRound(RoundViewModel rvm)
        {
            Round round = rvm.Round;
            RoundErrorDisplayPage retee = new RoundErrorDisplayPage();
            // The round is handed to the page before it is pushed.
            retee.ShowRound(round);
            Navigation.PushAsync(retee);
        }




    }
}
