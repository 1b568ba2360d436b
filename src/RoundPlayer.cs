using System.Linq;
using SQLite;

namespace branoria
{
    //RoundPlayers are players and their scores from round
    public partial class RoundPlayer
    {
        public RoundPlayer()
        {
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        /// <summary>
        /// Stores a copy of the name, so renaming the player later does not change past rounds.
        /// </summary>
        public string PlayerName { get; set; }

        /// <summary>
        /// The order the players are shown and listed in for the round.
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// Refers to a CourseTee ID.
        /// </summary>
        public int TeeID { get; set; }

    }
}
