using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace branoria.Tests
{
    /// <summary>
    /// Scores and handicaps of the round in play. Mission Hills - Shore from the Tournament tees:
    /// Alan's round handicap is 3, Brian's 2 and Ed's plus 1.
    /// </summary>
    public class RoundStateTests : AppTest
    {
        RoundState round;

        public RoundStateTests()
        {
            StartRound("Mission Hills - Shore", "Tournament", "Alan Ace", "Brian Birdie", "Eddie Eagle");
            round = App.ActiveRound;
        }

        List<int> Expected(System.Func<int, int> strokes)
        {
            return Enumerable.Range(0, 18).Select(h => h == 0 ? 0 : round.Pars[h] + strokes(round.HoleHandicaps[h])).ToList();
        }

        [Fact]
        public void GrossAndNetScoresAndHolesPlayed()
        {
            ScoreRound(1, 0, 0);
            Assert.Equal(18, round.PlayedThroughHole());
            RoundPlayer alan = round.RoundPlayers[0];
            RoundPlayer ed = round.RoundPlayers[2];
            Assert.Equal(90, round.GrossScoreForRoundPlayer(alan));
            Assert.Equal(45, round.GrossScoreForRoundPlayer(alan, HoleSet.Back));
            Assert.Equal(87, round.NetScoreForRoundPlayer(alan));
            // A plus handicap raises the net score.
            Assert.Equal(73, round.NetScoreForRoundPlayer(ed));
            Assert.Equal("+18", round.PlayerGrossScoreVersesPar(alan));
            Assert.Equal("+15", round.PlayerNetScoreVersesPar(alan));
            Assert.Equal("+1", round.PlayerNetScoreVersesPar(ed));

            // Play stops at the first hole someone has not scored.
            round.SetScore(5, 2, 0);
            Assert.Equal(5, round.PlayedThroughHole());
            // Against par, each player counts the holes he has scored.
            Assert.Equal("+18", round.PlayerGrossScoreVersesPar(alan));
            Assert.Equal("+15", round.PlayerNetScoreVersesPar(alan));
        }

        [Fact]
        public void AdjustedScoresGiveStrokesByStrokeIndex()
        {
            ScoreRound(0, 0, 0);
            // An unscored hole stays 0 and gets no stroke.
            round.SetScore(0, 0, 0);
            RoundPlayer alan = round.RoundPlayers[0];

            // A plus 2 off the scorecard adds a stroke on the holes indexed 17 and 18.
            Assert.Equal(Expected(hcp => hcp > 16 ? 1 : 0), round.GetAdjustScores(alan, HoleSet.All, HandicapMethods.OffScorecard, -2));
            // 20 takes one stroke a hole and a second on the holes indexed 1 and 2.
            Assert.Equal(Expected(hcp => hcp <= 2 ? -2 : -1), round.GetAdjustScores(alan, HoleSet.All, HandicapMethods.OffScorecard, 20));
            // Off the lowest player, 12.6 against 4.2 gives 8 strokes.
            var handicaps = new List<double> { 12.6, 4.2 };
            Assert.Equal(Expected(hcp => hcp <= 8 ? -1 : 0), round.GetAdjustScores(alan, HoleSet.All, HandicapMethods.OffLowestPlayer, 12.6, handicaps));
            Assert.Equal(Expected(hcp => 0), round.GetAdjustScores(alan, HoleSet.All, HandicapMethods.None, 12.6));
            Assert.Equal(Expected(hcp => 0).Skip(9), round.GetAdjustScores(alan, HoleSet.Back, HandicapMethods.OffLowestPlayer, 4.2, handicaps));
        }
    }

    public class BackNineStartTests : AppTest
    {
        [Fact]
        public void ReorderedHandicapsGiveTheFirstNinePlayedTheOddIndexes()
        {
            Tap("New Round");
            Tap("Select Course");
            Tap("Mission Hills - Shore");
            Tap("Select Tee");
            Tap("Tournament");
            Tap("Starting Hole");
            Tap("10");
            Answer(true);
            Tap("Add Player");
            Tap("Alan Ace");
            Tap("Games");

            RoundState round = App.ActiveRound;
            // Course holes 10 to 18 are played first; their indexes 10 12 14 4 16 8 2 18 6 keep
            // their order as odd ones, and holes 1 to 9 (11 9 3 5 15 1 13 17 7) as even ones.
            Assert.Equal(new[] { 9, 11, 13, 3, 15, 7, 1, 17, 5, 12, 10, 4, 6, 16, 2, 14, 18, 8 }, round.HoleHandicaps);
            Assert.Equal(10, round.GetActualHole());
            Assert.Equal(4, round.Pars[0]);
        }
    }
}
