/*
 * Defines two SQLite row types, a course and its holes; each hole points back to its course
 * through the indexed CourseID, which DataService fills in when it saves a new hole.
 */
using SQLite;

namespace branoria
{
    //Course
    public class Course
    {
        public Course()
        {

        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            // Lets a Course show as its name wherever it is turned into text.
            return Name;
        }

    }

    //Course Hole
    public class CourseHole
    {
        public CourseHole()
        {

        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        [Indexed]
        public int CourseID { get; set; }

        public int HoleNumber { get; set; }

        public int Par { get; set; }

        public int Handicap { get; set; }


    }
}
