using System;
using SQLite;

namespace branoria
{
    //Rounds are the golf outings
    public partial class Round
    {
        public Round()
        {
            // Local device time. Rounds are listed newest first by this value.
            this.Time = DateTime.Now; //uses time device uses by default
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        /// <summary>
        /// Holds a course ID with no foreign key, so deleting the course leaves it pointing at
        /// nothing.
        /// </summary>
        public int CourseID { get; set; }

        public DateTime Time
        {
            get;
            set;
        } //time of game

        public bool IsCompleteRound { get; set; }

    }

}
