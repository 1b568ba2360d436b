/*
 * Defines a ListView that shows a collection of courses and narrows it to names containing a
 * filter string, ignoring case. Also holds a SQLite row type that records whether a game was
 * purchased.
 */
using System;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;

namespace branoria
{
    public class CourseSelectListView : ListView
    {
        private ObservableCollection<Course> _courses;
        public CourseSelectListView()
        {
        }

        public ObservableCollection<Course> Courses
        {
            get { return _courses; }
            set
            {
                _courses = value;
                // Setting the collection shows it straight away, and later filters restore this
                // same instance.
                this.ItemsSource = _courses;
            }
        }

        public void FilterLocations(string filter)
        {
            this.BeginRefresh();
            // A blank or whitespace filter shows every course again. Otherwise both sides are
            // lowercased, so "PINE" matches "Whispering Pines".
            if (string.IsNullOrWhiteSpace(filter))
                this.ItemsSource = _courses;
            // Case insensitive compare: LINQ style
            else
                this.ItemsSource = _courses.Where(x => x.Name.ToLower().Contains(filter.ToLower()));
            this.EndRefresh();
        }
    }

    public class GamePurchaseStatus
    {
        public GamePurchaseStatus()
        {
        }

        /// <summary>
        /// GameName is the key, so each game name can have at most one status row.
        /// </summary>
        [SQLite.PrimaryKey]
        public string GameName { get; set; }
        public bool Purchased { get; set; }
    }
}
