using System.Linq;
using Xunit;

namespace branoria.Tests
{
    /// <summary>
    /// Nassau matches of Alan, Brian, Ed and Johnny, without handicaps: match 0 is Alan against
    /// Brian, match 6 Alan and Brian against Ed and Johnny.
    /// </summary>
    public class NassauTests : AppTest
    {
        NassauGame nassau;
        RoundState round;

        public NassauTests()
        {
            StartRound("Mission Hills - Shore", "Tournament", "Alan Ace", "Brian Birdie", "Eddie Eagle", "Johnny Golf");
            nassau = Game<NassauGame>("Nassau");
            round = App.ActiveRound;
        }

        NassauMatch Match(int index, NassauType type, PressOption press)
        {
            NassauMatch match = nassau.CurrentMatches[index];
            match.On = true;
            match.Settings.NassauType = type;
            match.Settings.PressOption = press;
            match.Settings.HandicapMethod = HandicapMethods.None;
            return match;
        }

        NassauMatchResult Front(NassauMatch match, int player, int throughHole = 18)
        {
            return new NassauMatchCalculator(match, match.NassauPlayers[player], round, HoleSet.Front).GetResults(throughHole);
        }

        [Fact]
        public void ABetTwoDownPressesFromTheNextHole()
        {
            NassauMatch match = Match(0, NassauType.FrontBackOverall, PressOption.Auto2Down);
            // Alan loses the first two holes and wins the other seven of the front nine.
            ScoreRound((hole, player) => player == 0 && hole < 9 ? (hole < 2 ? 1 : -1) : 0);

            // The main bet presses at 2 down from hole 3; each press presses at 2 up in turn.
            NassauMatchResult alan = Front(match, 0);
            Assert.Equal("+5/+7/+5/+3/+1", alan.ResultString);
            Assert.Equal(50, alan.TotalValue);
            Assert.Equal(5, alan.PrimaryRowOverall);
            NassauMatchResult brian = Front(match, 1);
            Assert.Equal("-5/-7/-5/-3/-1", brian.ResultString);
            Assert.Equal(-50, brian.TotalValue);

            // Through hole 3 only the press from hole 3 has begun.
            Assert.Equal("-1/+1", Front(match, 0, 3).ResultString);
        }

        [Fact]
        public void AManualPressCountsOncePlayIsPastItsHole()
        {
            NassauMatch match = Match(0, NassauType.FrontBackOverall, PressOption.None);
            ScoreRound((hole, player) => player == 0 && hole < 9 ? (hole < 2 ? 1 : -1) : 0);
            App.Context.Connection.Insert(new ManualPress { NassauMatchID = match.ID, StartingHole = 3 });

            Assert.Equal("+5/+6m", Front(match, 0).ResultString);
            Assert.Equal(20, Front(match, 0).TotalValue);
            Assert.Equal("-1", Front(match, 0, 3).ResultString);
            // A press on the front nine is no bet of the back nine.
            Assert.Equal("0", new NassauMatchCalculator(match, match.NassauPlayers[0], round, HoleSet.Back).GetResults(18).ResultString);
        }

        [Fact]
        public void AClosedOutBetStopsAndANewBetStarts()
        {
            NassauMatch match = Match(0, NassauType.CloseoutMatch, PressOption.None);
            // Alan wins the first six holes and halves the rest: 6 up with 5 to play closes it.
            ScoreRound((hole, player) => player == 0 && hole < 6 ? -1 : 0);
            App.Context.Connection.Insert(new ManualPress { NassauMatchID = match.ID, StartingHole = 2 });

            CloseoutMatchResult alan = new CloseoutMatchCalculator(match, match.NassauPlayers[0], round).GetResults(18);
            // The press from hole 3 is closed out 4 up with 3 to play; each new bet is halved.
            Assert.Equal("+6/+4m/0/0", alan.ResultString);
            Assert.Equal(100, alan.TotalValue);
            // Through hole 2 the press from hole 3 has not begun.
            CloseoutMatchResult brian = new CloseoutMatchCalculator(match, match.NassauPlayers[1], round).GetResults(2);
            Assert.Equal(-2, brian.CloseoutArray[0]);
            Assert.DoesNotContain("m", brian.ResultString);

            NassauMatchResultDisplay display = nassau.GetNassauMatchResultsForPlayer(round.RoundPlayers[1])[0];
            Assert.Equal("-6/-4/0/0", display.PlayersOverall);
            Assert.Equal(-100, display.PlayersTotal);
        }

        [Fact]
        public void FrontBackAndOverallAddUpForEachSide()
        {
            NassauMatch match = Match(0, NassauType.FrontBackOverall, PressOption.None);
            // Alan wins holes 1 and 2 and loses hole 10: +2 front, -1 back, +1 overall.
            ScoreRound((hole, player) => player == 0 ? (hole < 2 ? -1 : hole == 9 ? 1 : 0) : 0);

            NassauMatchResultDisplay alan = nassau.GetNassauMatchResultsForPlayer(round.RoundPlayers[0])[0];
            Assert.Equal("+2", alan.PlayersResultsFront);
            Assert.Equal("-1", alan.PlayersResultsBack);
            Assert.Equal("+1", alan.PlayersOverall);
            Assert.Equal(20, alan.PlayersTotal);
            NassauMatchResultDisplay brian = nassau.GetNassauMatchResultsForPlayer(round.RoundPlayers[1])[0];
            Assert.Equal("-1", brian.PlayersOverall);
            Assert.Equal(-20, brian.PlayersTotal);
            // Matches turned off have no result.
            Assert.Single(nassau.GetNassauMatchResultsForPlayer(round.RoundPlayers[0]));
        }

        [Theory]
        [InlineData(ScoringStyle.OneLow, 6)]
        [InlineData(ScoringStyle.HighLow, 3)]
        [InlineData(ScoringStyle.SecondBallBreaksTie, 9)]
        [InlineData(ScoringStyle.Aggregate, 0)]
        public void ATeamMatchIsScoredByItsStyle(ScoringStyle style, int frontStanding)
        {
            NassauMatch match = Match(6, NassauType.FrontBackOverall, PressOption.None);
            match.Settings.ScoringStyle = style;
            // Alan and Brian are team 0, Ed and Johnny team 1, as stored.
            var players = App.Context.Connection.Table<NassauMatchPlayer>().Where(x => x.NassauMatchId == match.ID).ToList();
            Assert.Equal(new[] { 0, 0, 1, 1 }, players.Select(x => x.TeamIndex));
            // Strokes over par of Alan, Brian (team A), Ed and Johnny (team B), in turn by hole:
            // A's low wins but its high loses and its total loses; the lows tie and A's high wins;
            // A's low wins, its high loses and the totals tie.
            int[][] holes = { new[] { -1, 2, 0, 0 }, new[] { 0, 1, 0, 2 }, new[] { -2, 3, 0, 1 } };
            ScoreRound((hole, player) => holes[hole % 3][player]);

            Assert.Equal(frontStanding, Front(match, 0).PrimaryRowOverall);
            Assert.Equal(-frontStanding, Front(match, 3).PrimaryRowOverall);
        }
    }
}
