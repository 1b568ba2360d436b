/*
 * Holds a player as a SQLite row, plus read-only text properties built from its fields for
 * display.
 */
using SQLite;

namespace branoria
{
    public class Player
    {
        public Player()
        {
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string Name { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Initials { get; set; }

        public string NickName { get; set; }

        public string SCGANumber { get; set; }

        public double HandicapIndex { get; set; }

        /// <summary>
        /// Marks HandicapIndex, which stays positive, as a plus handicap.
        /// </summary>
        public bool PlusHandicapIndex { get; set; }

        public string FullName
        {
            // FirstName "A" and LastName "B" give "A B"; a null part becomes empty, leaving a lone
            // space.
            get { return FirstName + " " + LastName; }
        }

        public string HandicapIndexString
        {
            // HandicapIndex 2.4 gives "+2.4" when PlusHandicapIndex is true and "2.4" otherwise.
            get { return (PlusHandicapIndex ? "+" : "") + HandicapIndex.ToString(); }
        }

        public string Notes { get; set; }

        public override string ToString()
        {
            return FullName;
        }

    }
}
