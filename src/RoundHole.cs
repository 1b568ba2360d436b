/*
 * Stores a hole's par for a round as a SQLite row.
 */
using SQLite;

namespace branoria
{
    public partial class RoundHole
    {

        public RoundHole()
        {
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }


        public int Par { get; set; }

    }
}
