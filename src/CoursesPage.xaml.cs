using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace branoria
{
    public partial class CoursesPage : ContentPage
    {
        public CoursesPage()
        {
            InitializeComponent();
            Title = "Courses";
            // CourseViewCell's Delete action reaches this page through App.
            App.CoursesPage = this;

            ToolbarItem addButton = new ToolbarItem("Add", null, () =>
            {
                Navigation.PushAsync(new AddCoursePage(new Course()));
            });
            ToolbarItems.Add(addButton);
        }

        /// <summary>
        /// Redraws on every appearance, so a course saved on AddCoursePage shows on return.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            DrawUI();
        }

        void DrawUI()
        {
            CourseSelectListView listView = new CourseSelectListView
            {
                ItemTemplate = new DataTemplate(typeof(CourseViewCell))
            };
            var courses = App.Context.GetAllCourses().OrderBy(x => x.Name).ToList();
            listView.Courses = new ObservableCollection<Course>(courses);

            SearchBar searchBar = new SearchBar
            {
                Placeholder = "Search",
            };
            searchBar.TextChanged += (sender, e) => listView.FilterLocations(searchBar.Text);
            searchBar.SearchButtonPressed += (sender, e) => listView.FilterLocations(searchBar.Text);

            listView.ItemTapped += (sender, e) =>
            {
                Navigation.PushAsync(new AddCoursePage((Course)e.Item));
            };

            Content = new StackLayout
            {
                Children = {
                    searchBar,
                    listView
                }
            };
        }

        public void DeleteCourse(Course course)
        {
            App.Context.DeleteCourse(course.ID);
            DrawUI();
        }
    }
}
