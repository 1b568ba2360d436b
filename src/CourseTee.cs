/*
 * Holds one tee set of a course as a SQLite row, tied to its course by the indexed CourseID.
 */
using SQLite;

namespace branoria
{
    public partial class CourseTee
    {
        public CourseTee()
        {
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
		[Indexed]
        public int CourseID { get; set; }

        public string Name { get; set; }

        public int Length { get; set; }

        public double CourseRating { get; set; }

        public int SlopeRating { get; set; }
    }
}
