/*
 * Links a round to a player. RoundID is indexed, and PlayerID is the foreign key that SQLite-Net
 * Extensions uses to fill Player. The player's round handicap and plus flag are stored alongside.
 */
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace branoria
{
    public partial class RoundPlayer
    {
        [Indexed]
        public int RoundID { get; set; }
        [ForeignKey(typeof(Player))]        
        public int PlayerID { get; set; }
        [ManyToOne]
        public Player Player { get; set; }
        [OneToMany]
        public List<InOrOutMatchPlayer> InOrOutMatchPlayers { get; set; }     
        public double RoundHandicap { get; set; }
        public bool PlusHandicap { get; set; }

        public override string ToString()
        {
            // This reads Player.FirstName, so Player must be loaded through the relationship
            // before the object is displayed.
            return Player.FirstName;
        }
    }
}
