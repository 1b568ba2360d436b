/*
 * Gives RoundHole a hole number and a score column for each of five player slots, with RoundID
 * indexed to find a round's holes.
 */
using SQLite;

namespace branoria
{
    public partial class RoundHole
    {
        [Indexed]
        public int RoundID { get; set; }

        public int HoleNumber { get; set; }
        public int Player1Score { get; set; }
        public int Player2Score { get; set; }
        public int Player3Score { get; set; }
        public int Player4Score { get; set; }
        public int Player5Score { get; set; }
    }
}
