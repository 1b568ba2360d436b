using SQLite;

namespace branoria
{
    public class RoundHole
    {

        public RoundHole()
        {
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        /// <summary>
        /// One row per hole per round.
        /// </summary>
        public int RoundID { get; set; }

        public int HoleNumber { get; set; }

        /// <summary>
        /// Stores a copy of the par, so editing the course later does not change past rounds.
        /// </summary>
        public int Par { get; set; }

    }
}
