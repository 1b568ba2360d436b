/*
 * SQLite row linking a RoundPlayer to a NassauMatch, with a team index and a stored handicap size
 * plus a sign flag. NumericHandicap is not stored and combines the size and flag into one signed
 * value.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
namespace branoria
{
	public class NassauMatchPlayer
	{
		public NassauMatchPlayer ()
		{

		}

		[PrimaryKey, AutoIncrement]
		public int ID {get;set;}

        [ForeignKey(typeof(RoundPlayer))]
		public int RoundPlayerId { get; set; }

		[ManyToOne]
		public RoundPlayer RoundPlayer { get; set; }

		[ForeignKey(typeof(NassauMatch))]
		public int NassauMatchId { get; set; }

		public double MatchHandicap { get; set; }
		public bool PlusHandicap { get; set; }
		public int TeamIndex {get;set;}


		/// <summary>
		/// A plus handicap is negative: MatchHandicap 3 with PlusHandicap true gives -3, and with
		/// false gives 3.
		/// </summary>
		[Ignore]
		public double NumericHandicap {
			get { 
				if (!PlusHandicap) {
					return MatchHandicap;
				} else {
					return (MatchHandicap * -1);
				}
			}
		}

	}
}
