/*
 * Defines a ListView of players that can be narrowed to players whose full name contains a filter
 * string, ignoring case.
 */
using System;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;

namespace branoria
{
    public class PlayersSelectListView : ListView
    {
        private ObservableCollection<Player> _players;
        public PlayersSelectListView()
        {
        }

        public ObservableCollection<Player> Players
        {
            get { return _players; }
            set
            {
                _players = value;
                this.ItemsSource = _players;
            }
        }


        public void FilterLocations(string filter)
        {
            this.BeginRefresh();
            // A blank filter restores the whole collection. Otherwise the view shows a lowercased
            // substring match on FullName, which must be non-null for every player.
            if (string.IsNullOrWhiteSpace(filter))
                this.ItemsSource = _players;
            // Case insensitive compare: LINQ style
            else
                this.ItemsSource = _players.Where(x => x.FullName.ToLower().Contains(filter.ToLower()));
            this.EndRefresh();
        }
    }
}
