/*
 * Lets the user pick a player for the round from a searchable, name-sorted list, or add a new one
 * through AddPlayerPage. Picking a player computes a course handicap from App.RoundSetup.TeeSlope
 * and appends a RoundPlayer to App.RoundSetup.RoundPlayers. It then notifies the RoundSetupPage
 * and pops back. Because players can be added while this page is covered, the list is rebuilt on
 * every appearance after the first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace branoria
{
    public partial class SelectPlayerPage : ContentPage
    {
        /// <summary>
        /// True only between construction and the first OnAppearing, so the UI built in the
        /// constructor is not built a second time right away.
        /// </summary>
        private bool initiallyDrawn;
        private RoundSetupPage roundSetupPage;

        public SelectPlayerPage(RoundSetupPage page)
        {
            InitializeComponent();
                       
            roundSetupPage = page;

            // The new Player starts blank and becomes the form's BindingContext; when the form
            // pops, OnAppearing redraws this list so the saved player shows up.
            ToolbarItem addButton = new ToolbarItem("Add", null, () => {
                Player newPlayer = new Player();
                AddPlayerPage playerPage = new AddPlayerPage();
                playerPage.Title = "Add Player";
                playerPage.BindingContext = newPlayer;
                Navigation.PushAsync(playerPage);
            });
            ToolbarItems.Add(addButton);

            DrawUI();
            
            initiallyDrawn = true;
        }

        protected override void OnAppearing()
        {
            if (initiallyDrawn)
            {

                initiallyDrawn = false;
            }
            else
            {
                // Rebuilds the whole content, so any search text typed earlier is cleared.
                DrawUI();
            }

            base.OnAppearing();
        }

        private void DrawUI()
        {
            PlayersSelectListView lstPlayers = new PlayersSelectListView();
            var players = App.Context.GetAllPlayers().ToList().OrderBy(x=>x.FullName).ToList();
            var observCollection = new ObservableCollection<Player>(players);
            lstPlayers.Players = observCollection;

            SearchBar searchBar = new SearchBar
            {
                Placeholder = "Search",
            };
            searchBar.TextChanged += (sender, e) => lstPlayers.FilterLocations(searchBar.Text);
            searchBar.SearchButtonPressed += (sender, e) => lstPlayers.FilterLocations(searchBar.Text);

            Content = new StackLayout
            {
                Children = {
                    searchBar,
                    lstPlayers
                }
            };

            lstPlayers.ItemSelected += (object sender, SelectedItemChangedEventArgs e) => {
                Player player = (Player)e.SelectedItem;
                // Scales the index by slope over the standard 113 and rounds: slope 130 and index
                // 10 give 11.504, which rounds to 12. It uses whatever slope the setup holds at
                // the moment of the pick.
                double roundHandicap = Math.Round((App.RoundSetup.TeeSlope / 113.0) * player.HandicapIndex);
                RoundPlayer rp = new RoundPlayer { PlayerID = player.ID, Player = player, RoundHandicap = roundHandicap, PlusHandicap = player.PlusHandicapIndex};
                                    
                // Appends rather than replaces, so each pick adds one more player to the round.
                App.RoundSetup.RoundPlayers.Add(rp);
                roundSetupPage.SelectionMade();

                Navigation.PopAsync();                

            };
        }

    }
}
