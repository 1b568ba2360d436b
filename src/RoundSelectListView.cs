/*
 * Defines a ListView of round view models that can be narrowed by a filter string. The filter
 * matches against each round's name and description, ignoring case.
 */
using System;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;

namespace branoria
{
    public class RoundSelectListView : ListView
    {
        private ObservableCollection<RoundViewModel> _rounds;
        public RoundSelectListView()
        {
        }

        public ObservableCollection<RoundViewModel> Rounds
        {
            get { return _rounds; }
            set
            {
                _rounds = value;
                this.ItemsSource = _rounds;
            }
        }

        public void FilterLocations(string filter)
        {
            this.BeginRefresh();
            // A round stays in view when the lowercased filter appears in either its Name or its
            // Description. Both must be non-null once a filter is given.
            if (string.IsNullOrWhiteSpace(filter))
                this.ItemsSource = _rounds;
            // Case insensitive compare: LINQ style
            else
                this.ItemsSource = _rounds.Where(x => x.Name.ToLower().Contains(filter.ToLower()) || x.Description.ToLower().Contains(filter.ToLower()));
            this.EndRefresh();
        }
    }
}
