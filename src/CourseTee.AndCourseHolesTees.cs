/*
 * Adds a Slope value and a display string to CourseTee. CourseHolesTees is a plain holder that
 * groups one course with its holes and tees.
 */
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;
using SQLite;

namespace branoria
{
    public partial class CourseTee
    {
        public double Slope { get; set; }

        public override string ToString()
        {
            // Shows the tee name and its slope, for example "Back (136)".
            return string.Format("{0} ({1})", Name, Slope);
        }
    }

    public class CourseHolesTees
    {
        public CourseHolesTees()
        { }
        public Course Course { get; set; }
        public List<CourseHole> CourseHoles { get; set; }
        public List<CourseTee> CourseTees { get; set; }
    }
}
