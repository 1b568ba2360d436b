using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace branoria
{
    /// <summary>
    /// Adds or edits a course: its name, its tees and the par and stroke index of its 18 holes.
    /// Nothing is stored until Save.
    /// </summary>
    public partial class AddCoursePage : ContentPage
    {
        Course course;
        List<CourseHole> holes;
        List<CourseTee> tees;

        public AddCoursePage(Course course)
        {
            InitializeComponent();
            this.course = course;
            Title = course.ID == 0 ? "Add Course" : "Edit Course";

            holes = App.Context.GetCourseHolesForCourse(course.ID);
            // A new course gets its 18 holes at once; ParHandicapPickup fills them in.
            if (holes.Count == 0)
            {
                for (int i = 0; i < 18; i++)
                {
                    holes.Add(new CourseHole { HoleNumber = i + 1 });
                }
            }
            tees = App.Context.GetCourseTeesForCourse(course.ID);

            ToolbarItem saveButton = new ToolbarItem("Save", null, () =>
            {
                App.Context.SaveCourse(course, holes, tees);
                Navigation.PopAsync();
            });
            ToolbarItems.Add(saveButton);
        }

        /// <summary>
        /// Redraws on every appearance, so the pars and indexes picked show on return.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            DrawUI();
        }

        void DrawUI()
        {
            var tableView = new TableView { Intent = TableIntent.Form };

            var nameCell = new EntryCell { Label = "Name:", Placeholder = "Course Name", BindingContext = course };
            nameCell.SetBinding(EntryCell.TextProperty, "Name");
            tableView.Root.Add(new TableSection("Course") { nameCell });

            var teeSection = new TableSection("Tees");
            foreach (var tee in tees)
            {
                var teeName = new EntryCell { Label = "Tee:", Placeholder = "Tee Name", BindingContext = tee };
                teeName.SetBinding(EntryCell.TextProperty, "Name");
                var slope = new EntryCell { Label = "Slope:", Placeholder = "Slope", Keyboard = Keyboard.Numeric, BindingContext = tee };
                slope.SetBinding(EntryCell.TextProperty, "Slope");
                teeSection.Add(teeName);
                teeSection.Add(slope);
            }
            var addTee = new TextCell { Text = "Add Tee", TextColor = Color.Green };
            addTee.Tapped += (sender, e) =>
            {
                tees.Add(new CourseTee());
                DrawUI();
            };
            teeSection.Add(addTee);
            tableView.Root.Add(teeSection);

            var holesCell = new TextCell
            {
                Text = "Holes: Par and Handicap",
                Detail = string.Join(" ", holes.Select(h => h.HoleNumber + ":" + h.Par + "/" + h.Handicap)),
                TextColor = Color.Green
            };
            holesCell.Tapped += (sender, e) =>
            {
                Navigation.PushAsync(new ParHandicapPickup(holes));
            };
            tableView.Root.Add(new TableSection("Holes") { holesCell });

            Content = tableView;
        }
    }
}
