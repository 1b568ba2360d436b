/*
 * Lists all courses sorted by name under a search box. Picking one records it in the shared
 * App.RoundSetup, notifies the RoundSetupPage that opened this page and navigates back. A course
 * with exactly one tee also fixes the tee and its slope, and any handicaps already computed for
 * added players are then flagged for recalculation.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;


namespace branoria
{
    public partial class SelectCoursePage : ContentPage
    {
        private RoundSetupPage roundSetupPage;
        public SelectCoursePage(RoundSetupPage page)
        {
            InitializeComponent();

            // Kept so the selection handler can call SelectionMade on the page that pushed this
            // one.
            roundSetupPage = page;
            Title = "Select Course";
            CourseSelectListView listView = new CourseSelectListView();
            var courses = App.Context.GetAllCourses().OrderBy(x => x.Name).ToList();
            var observCollection = new ObservableCollection<Course>(courses);
            listView.Courses = observCollection;
            SearchBar searchBar = new SearchBar
            {
                Placeholder = "Search",
            };

            // Both typing and the search key rerun the filter with the current text.
            searchBar.TextChanged += (sender, e) => listView.FilterLocations(searchBar.Text);
            searchBar.SearchButtonPressed += (sender, e) => listView.FilterLocations(searchBar.Text);
            
            Content =  new StackLayout
            {
                Children = {
                    searchBar,
                    listView
                }
            };

           
            listView.ItemSelected += (object sender, SelectedItemChangedEventArgs e) => {
                Course course = (Course)e.SelectedItem;
                App.RoundSetup.CourseId = course.ID;
                App.RoundSetup.CourseName = course.Name;

                var courseTees = App.Context.GetCourseTeesForCourse(course.ID);
                // With zero or several tees, TeeId and TeeSlope keep whatever values they already
                // held.
                if(courseTees.Count == 1)
                {
                    App.RoundSetup.TeeId = courseTees[0].ID;
                    App.RoundSetup.TeeSlope = courseTees[0].Slope;
                    // Players already in the round had their handicaps computed from the earlier
                    // slope.
                    if (App.RoundSetup.RoundPlayers.Count > 0)
                    {
                        App.RoundSetup.RecalculateRoundHandicaps = true;
                    } 
                }
                // Called before PopAsync, so the setup page is notified while this page is still
                // on the stack.
                roundSetupPage.SelectionMade();

                Navigation.PopAsync();


                  
            };
           
        }

    }


}
