/*
 * Plain holder that pairs a match player with their position, score and points.
 */
namespace branoria
{
public class OrderablePointPlayer
	{
		public OrderablePointPlayer()
		{
		}

		public int PlayerPosition { get; set; }

		public int PlayerScore { get; set; }

		public int PlayerPoints { get; set; }

		public InOrOutMatchPlayer MatchPlayer { get; set; }
	}
}
