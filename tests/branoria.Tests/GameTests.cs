using System.Linq;
using Xunit;

namespace branoria.Tests
{
    /// <summary>
    /// The in-or-out games' results for Alan, Brian and Ed (round handicaps 3, 2 and plus 1).
    /// </summary>
    public class GameTests : AppTest
    {
        RoundState round;

        public GameTests()
        {
            StartRound("Mission Hills - Shore", "Tournament", "Alan Ace", "Brian Birdie", "Eddie Eagle");
            round = App.ActiveRound;
        }

        RoundPlayer Player(int position)
        {
            return round.RoundPlayers[position];
        }

        static void In(InOrOutMatch match, params int[] positions)
        {
            foreach (int position in positions)
            {
                match.MatchPlayers[position].InMatch = true;
            }
        }

        [Fact]
        public void MedalSplitsThePotAmongTheLowestScores()
        {
            var medal = Game<MedalGame>("Medal");
            In(medal.CurrentMatch, 0, 1, 2);
            medal.CurrentSettings.UseHandicaps = true;
            // Alan scores two over par, Brian one and Ed par: net 71, 71 and 73.
            ScoreRound((hole, player) => hole < 2 - player ? 1 : 0);

            // Alan and Brian share the pot of 15, netting 15 / 2 - 5.
            MedalGameResultsDisplay alan = medal.GetMedalResultsForPlayer(Player(0));
            Assert.Equal(71, alan.Overall);
            Assert.Equal(2, alan.Total);
            Assert.Equal(-5, medal.GetMedalResultsForPlayer(Player(2)).Total);

            medal.CurrentSettings.UseHandicaps = false;
            Assert.Equal(10, medal.GetMedalResultsForPlayer(Player(2)).Total);

            medal.CurrentMatch.MatchPlayers[1].InMatch = false;
            medal.CurrentMatch.MatchPlayers[2].InMatch = false;
            Assert.Null(medal.GetMedalResultsForPlayer(Player(0)));
            Assert.Null(medal.GetMedalResultsForPlayer(Player(1)));
        }

        [Fact]
        public void SkinsHoleCarriesTiedHolesToTheNextWin()
        {
            var skins = Game<SkinsHoleGame>("Skins Hole");
            In(skins.CurrentMatch, 0, 1, 2);
            // Holes 1 and 2 are halved, Alan wins hole 3 and Brian hole 4.
            ScoreRound((hole, player) => (hole == 2 && player == 0) || (hole == 3 && player == 1) ? -1 : 0);

            SkinsHoleResultsDisplay alan = skins.GetSkinsHoleResultsForPlayer(Player(0));
            Assert.Equal(1, alan.Overall);
            Assert.Equal(5, alan.Total);

            skins.CurrentSettings.CarryOver = true;
            alan = skins.GetSkinsHoleResultsForPlayer(Player(0));
            // Three holes at 5 from each of three players: Alan nets 30, then pays 5 to Brian.
            Assert.Equal(3, alan.Overall);
            Assert.Equal(3, alan.HoleByHole[2]);
            Assert.Equal(25, alan.Total);
            Assert.Equal(-20, skins.GetSkinsHoleResultsForPlayer(Player(2)).Total);
        }

        [Theory]
        [InlineData(ValidationMethod.None, 1, 5)]
        [InlineData(ValidationMethod.GrossParOrBetter, 0, -10)]
        [InlineData(ValidationMethod.NetParOrBetter, 1, 5)]
        [InlineData(ValidationMethod.TiesOrBeatsNextHole, 0, -10)]
        public void SkinsPurseValidatesAWinOnTheNextHole(ValidationMethod method, int skins, int total)
        {
            var purse = Game<SkinsPurseGame>("Skins Purse");
            In(purse.CurrentMatch, 0, 1, 2);
            purse.CurrentSettings.ValidationMethod = method;
            purse.CurrentSettings.HandicapMethod = HandicapMethods.OffScorecard;
            // Alan gets a stroke on the holes indexed 9 or less, Brian and Ed none.
            purse.CurrentMatch.MatchPlayers[0].MatchHandicap = 9;
            purse.CurrentMatch.MatchPlayers[1].MatchHandicap = 0;
            purse.CurrentMatch.MatchPlayers[2].MatchHandicap = 0;
            purse.CurrentMatch.MatchPlayers[2].PlusHandicap = false;
            // Alan's net birdie wins hole 1; on hole 2 he scores a gross bogey, net par, and
            // Brian a birdie that wins it. Every other score is net par.
            ScoreRound((hole, player) =>
                player == 0 ? (hole == 0 ? -1 : round.HoleHandicaps[hole] <= 9 ? 1 : 0)
                : player == 1 && hole == 1 ? -1 : 0);

            SkinsPurseResultsDisplay alan = purse.GetSkinsPurseResultsForPlayer(Player(0));
            Assert.Equal(skins, alan.Overall);
            Assert.Equal(skins, alan.HoleByHole[0]);
            // A buy-in of 10 from each: the pot of 30 goes by the share of skins won.
            Assert.Equal(total, alan.Total);
            Assert.Equal(1, purse.GetSkinsPurseResultsForPlayer(Player(1)).Overall);
        }

        [Fact]
        public void PointGameScoresASweepAndSharesTies()
        {
            var point = Game<PointGame>("Point");
            In(point.CurrentMatch, 0, 1, 2);
            point.CurrentSettings.HoleSweep = true;
            // Hole 1 (par 4): Alan's 2 sweeps the 4s. Hole 2 (par 5): Alan and Brian tie low.
            round.SetScore(0, 0, 2);
            round.SetScore(0, 1, 4);
            round.SetScore(0, 2, 4);
            round.SetScore(1, 0, 4);
            round.SetScore(1, 1, 4);
            round.SetScore(1, 2, 5);

            PointGameResultsDisplay alan = point.GetPointResultsForPlayer(Player(0));
            Assert.Equal(new[] { 9, 4, 0 }, alan.HoleByHole.Take(3));
            Assert.Equal(13, alan.Points);
            // Values are the point gaps to each other player: 18 on hole 1, 3 on hole 2.
            Assert.Equal(21, alan.Value);
            PointGameResultsDisplay ed = point.GetPointResultsForPlayer(Player(2));
            Assert.Equal(1, ed.Points);
            Assert.Equal(-15, ed.Value);

            // Two players: Alan's sweep takes all 4 points of the hole, and the tie shares them.
            point.CurrentMatch.MatchPlayers[2].InMatch = false;
            Assert.Equal(new[] { 4, 2 }, point.GetPointResultsForPlayer(Player(0)).HoleByHole.Take(2));
        }

        [Fact]
        public void DotGameSettlesEachPlayersDotsAgainstTheOthersInTheGame()
        {
            var dot = Game<DotGame>("Dot");
            In(dot.CurrentMatch, 0, 1);
            dot.AddDot(0, 0);
            dot.AddDot(0, 0);
            dot.AddDot(0, 0);
            dot.AddDot(0, 5);
            dot.SubtractDot(0, 5);
            dot.AddDot(1, 4);
            dot.AddDot(2, 1);

            DotGameResultsDisplay alan = dot.GetDotResultsForPlayer(Player(0));
            Assert.Equal(3, alan.Overall);
            Assert.Equal(3, alan.HoleByHole[0]);
            Assert.Equal(10, alan.Total);
            Assert.Equal(-10, dot.GetDotResultsForPlayer(Player(1)).Total);
            Assert.Null(dot.GetDotResultsForPlayer(Player(2)));
        }
    }

    public class MistakeTests : AppTest
    {
        [Fact]
        public void MissingDetailsAreAlertedAndNothingIsSaved()
        {
            Tap("Players");
            Tap("Add");
            Set("First Name", "Tom");
            Tap("Save");
            Assert.Equal("Data Error", Host.Alert.Title);
            Answer(true);
            Assert.Equal("Add Player", Host.TopPage.Title);
            Assert.Equal(5, App.Context.GetAllPlayers().Count());
            Do("back");
            Do("back");

            Tap("New Round");
            Tap("Games");
            Assert.Equal("Setup Errors", Host.Alert.Title);
            Assert.Contains("No course selected. No tee selected.  No players selected", Host.Alert.Message);
            Answer(true);
            Assert.Equal("Setup", Host.TopPage.Title);
            Assert.Empty(App.Context.GetAllRounds());
        }
    }
}
