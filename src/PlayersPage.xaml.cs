using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace branoria
{
    public partial class PlayersPage : ContentPage
    {
        public PlayersPage()
        {
            InitializeComponent();
            Title = "Players";
            // PlayerViewCell's Delete action reaches this page through App.
            App.PlayersPage = this;

            ToolbarItem addButton = new ToolbarItem("Add", null, () =>
            {
                OpenPlayer(new Player(), "Add Player");
            });
            ToolbarItems.Add(addButton);
        }

        /// <summary>
        /// Redraws on every appearance, so a player saved on AddPlayerPage shows on return.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            DrawUI();
        }

        void DrawUI()
        {
            PlayersSelectListView lstPlayers = new PlayersSelectListView
            {
                ItemTemplate = new DataTemplate(typeof(PlayerViewCell))
            };
            var players = App.Context.GetAllPlayers().OrderBy(x => x.FullName).ToList();
            lstPlayers.Players = new ObservableCollection<Player>(players);

            SearchBar searchBar = new SearchBar
            {
                Placeholder = "Search",
            };
            searchBar.TextChanged += (sender, e) => lstPlayers.FilterLocations(searchBar.Text);
            searchBar.SearchButtonPressed += (sender, e) => lstPlayers.FilterLocations(searchBar.Text);

            lstPlayers.ItemTapped += (sender, e) =>
            {
                OpenPlayer((Player)e.Item, "Edit Player");
            };

            Content = new StackLayout
            {
                Children = {
                    searchBar,
                    lstPlayers
                }
            };
        }

        void OpenPlayer(Player player, string title)
        {
            AddPlayerPage playerPage = new AddPlayerPage();
            playerPage.Title = title;
            playerPage.BindingContext = player;
            Navigation.PushAsync(playerPage);
        }

        public void DeletePlayer(Player player)
        {
            App.Context.DeletePlayer(player.ID);
            DrawUI();
        }
    }
}
