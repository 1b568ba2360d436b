using System.Collections.Generic;

namespace branoria
{
    /// <summary>
    /// One player's Medal result: Overall is the player's total score, Total the money won or lost.
    /// </summary>
    public class MedalGameResultsDisplay
    {
        public int Overall { get; set; }
        public int Total { get; set; }
    }

    public class SortableMedalScore
    {
        public InOrOutMatchPlayer Player { get; set; }
        public int NetScore { get; set; }
    }

    /// <summary>
    /// One player's Dot result: Overall is the dots, HoleByHole the dots of each hole.
    /// </summary>
    public class DotGameResultsDisplay
    {
        public int Overall { get; set; }
        public double Total { get; set; }
        public List<int> HoleByHole { get; set; }
    }

    /// <summary>
    /// One player's Skins Hole or Skins Purse result: Overall is the skins won, HoleByHole the
    /// skins of each hole.
    /// </summary>
    public class SkinsHoleResultsDisplay
    {
        public int Overall { get; set; }
        public int Total { get; set; }
        public List<int> HoleByHole { get; set; }
    }

    public class SkinsPurseResultsDisplay : SkinsHoleResultsDisplay
    {
    }

    public class SortableSkinsHolePlayer
    {
        public InOrOutMatchPlayer InOutMatchPlayer { get; set; }
        public int RoundPlayerId { get; set; }
        public List<int> Scores { get; set; }
        public int Position { get; set; }
    }

    public class SortableSkinsPursePlayer : SortableSkinsHolePlayer
    {
        public int skinsWon;
    }
}
