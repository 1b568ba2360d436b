using SQLite;

namespace branoria
{
    public class Player
    {
        public Player()
        {
        }

        /// <summary>
        /// Zero marks a new player for SavePlayer.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string Name { get; set; }

        public double HandicapIndex { get; set; }

        public string Notes { get; set; }

        /// <summary>
        /// Lets lists show the player name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

    }
}
