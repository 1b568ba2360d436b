/*
 * Stores, as a SQLite row, one round player's entry in a match: whether they are in it and their
 * handicap.
 */
namespace branoria
{
    using SQLite;

    using SQLiteNetExtensions.Attributes;

    public class InOrOutMatchPlayer
	{
		public InOrOutMatchPlayer()
		{
		}

		[PrimaryKey, AutoIncrement]
		public int ID { get; set; }

		[ForeignKey(typeof(RoundPlayer))]
		public int RoundPlayerId { get; set; }

		[ManyToOne]
		public RoundPlayer RoundPlayer { get; set; }

		[ForeignKey(typeof(InOrOutMatch))]
		public int InOrOutMatchId { get; set; }

		[ManyToOne]
		public InOrOutMatch InOrOutMatch { get; set; }

		public bool InMatch { get; set; }

		public double MatchHandicap { get; set; }

		public bool PlusHandicap { get; set; }

		/// <summary>
		/// [Ignore] keeps this computed value out of the table.
		/// </summary>
		[Ignore]
		public double NumericHandicap
		{
			get
			{
				// A plus handicap comes back negated: MatchHandicap 2 with PlusHandicap true gives
				// -2, and with PlusHandicap false gives 2.
				if (!this.PlusHandicap)
				{
					return this.MatchHandicap;
				}
				else
				{
					return -1 * this.MatchHandicap;
				}
			}
		}
	}
}
