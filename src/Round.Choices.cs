/*
 * Adds setup fields to Round: a name, a description, the selected tee's ID, a starting hole and a
 * flag to shuffle handicaps. ToString returns the name.
 */
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace branoria
{
    public partial class Round
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int SelectedTeeID { get; set; }
        public int StartingHole { get; set; }
        public bool ShuffleHandicaps { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
