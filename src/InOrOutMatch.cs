/*
 * Maps one match in a round to a SQLite row and links it to its player entries through a
 * one-to-many relation.
 */
namespace branoria
{
	using System.Collections.Generic;
	using System.Linq;

    using SQLite;

    using SQLiteNetExtensions.Attributes;

    public class InOrOutMatch
	{
		public InOrOutMatch()
		{
		}

		[PrimaryKey, AutoIncrement]
		public int ID { get; set; }

		public string GameName { get; set; }

		public int RoundId { get; set; }

		/// <summary>
		/// CascadeOperation.All lets the SQLiteNetExtensions recursive calls carry the player rows
		/// along with the match.
		/// </summary>
		[OneToMany(CascadeOperations = CascadeOperation.All)]
		public List<InOrOutMatchPlayer> MatchPlayers { get; set; }
	}
}
