using System;
using System.Collections.Generic;
using System.Linq;

/**********
* Match calculation for Nassau games and related result and display classes:
* - NassauMatchCalculator - processes a Nassau match for two or four players and creates a NassauMatchResult
* - NassauMatchResult, NassauMatchResultDisplay, PointGameResultsDisplay, TotalResult - result containers
**********/

namespace branoria
{
    /// <summary>
    /// The TotalResult class isn't related to specific gametypes but is the source of a display result
    /// </summary>
    public class TotalResult
    {
        public TotalResult()
        {
        }

        public string Name { get; set; }
        public string Gross { get; set; }
        public string Net { get; set; }
        public double Total { get; set; }
    }

    /// <summary>
    /// The NassauMatchCalculator class takes two or four players and a round
    /// and outputs the match results to the caller as described in the NassauMatchResult
    /// class. It works out the hole-by-hole winners and passes them to the
    /// NassauPressCalculator, then combines the press results for a final total.
    /// </summary>
    public class NassauMatchCalculator
    {
        NassauMatch match;
        NassauMatchPlayer firstPersonPlayer;
        RoundState activeRound;
        HoleSet holeSet;
        List<double> matchHandicaps = new List<double>();

        RoundPlayer rpA1;
        RoundPlayer rpA2;
        RoundPlayer rpB1;
        RoundPlayer rpB2;

        NassauMatchPlayer npA1;
        NassauMatchPlayer npA2;
        NassauMatchPlayer npB1;
        NassauMatchPlayer npB2;

        List<NassauResultsList> results;

        /// <summary>
        /// This default covers a full round. GetResults overwrites it on each call.
        /// </summary>
        int throughHole = 18;

        /// <summary>
        /// Constructor for NassauMatchCalculator class
        /// </summary>
        /// <param name="match">The match to process.</param>
        /// <param name="firstPersonPlayer">The first person player so we can process results from their perspective.</param>
        /// <param name="activeRound">The round to process the match.</param>
        /// <param name="holeSet">The hole set.</param>
        public NassauMatchCalculator(NassauMatch match, NassauMatchPlayer firstPersonPlayer, RoundState activeRound, HoleSet holeSet)
        {
            this.match = match;
            this.firstPersonPlayer = firstPersonPlayer;
            this.activeRound = activeRound;
            this.holeSet = holeSet;

            rpA1 = RoundPlayerForNassauMatchPlayer(match.NassauPlayers[0]);
            npA1 = (match.NassauPlayers[0]);

            // create round players
            if (match.NassauPlayers.Count == 2)
            {
                rpB1 = RoundPlayerForNassauMatchPlayer(match.NassauPlayers[1]);
                npB1 = match.NassauPlayers[1];
            } else
            {
                rpA2 = RoundPlayerForNassauMatchPlayer(match.NassauPlayers[1]);
                rpB1 = RoundPlayerForNassauMatchPlayer(match.NassauPlayers[2]);
                rpB2 = RoundPlayerForNassauMatchPlayer(match.NassauPlayers[3]);

                npA2 = match.NassauPlayers[1];
                npB1 = match.NassauPlayers[2];
                npB2 = match.NassauPlayers[3];
            }
            // collect handicaps
            for (var i = 0; i < match.NassauPlayers.Count; i++)
            {
                matchHandicaps.Add(match.NassauPlayers[i].NumericHandicap);
            }

        }

        /// <summary>
        /// Helper to get a round player from a nassau match player
        /// </summary>
        /// <param name="player">A nassau match player to retrieve the round player from</param>
        /// <returns>RoundPlayer</returns>
        private RoundPlayer RoundPlayerForNassauMatchPlayer(NassauMatchPlayer player)
        {
            // First() throws InvalidOperationException when no round player has a matching ID.
            RoundPlayer rp = activeRound.RoundPlayers.Where(x => x.ID == player.RoundPlayerId).First();
            return rp;
        }
        
        /// <summary>
        /// Public method that returns the match result.
        /// </summary>
        /// <returns>NassauMatchResult</returns>
        public NassauMatchResult GetResults(int throughHole)
        {
            // ProcessMatch reads this field, so it must be set before the call. The value is on
            // the 18-hole scale, so a back-nine match through hole 12 passes 12.
            this.throughHole = throughHole;
            ProcessMatch();

            string overallString = string.Empty;

            NassauMatchResult result = new NassauMatchResult();
            var closeoutArray = new List<int>();
            var closeoutPressValueArray = new List<double>();

            int indexer = 1;
            int totalValue = 0;

            foreach(NassauResultsList res in results)
            {
                // if the press as a manual press only get its value if the player is through its start
                if(!res.IsManualPress || (res.IsManualPress && throughHole > res.StartingHole)) 
                {
                    // only the last result of each list is used
                    int lastRes = res.Results[res.Results.Count - 1];

                    if (lastRes > 0)
                    {
                        overallString = overallString + "+" + lastRes.ToString();
                        // Money is all or nothing per bet. Any lead adds the full BetValue and any
                        // deficit subtracts it, whatever the margin.
                        totalValue += res.BetValue;

                    }
                    else if (lastRes < 0)
                    {
                        overallString += lastRes.ToString();
                        totalValue -= res.BetValue;
                    }
                    else
                    {
                        // it's an A/S - add all-square code
                        overallString += lastRes.ToString();
                    }

                    if (res.IsManualPress)
                    {
                        overallString += "m";
                    }

                    // The slash test counts every list, including manual presses skipped above. So
                    // a skipped last press can leave a trailing slash, which the check after the
                    // loop removes.
                    if (indexer < results.Count)
                    {
                        overallString += "/";
                    }

                    indexer++;

                    // put closeouts in array
                    closeoutArray.Add(res.Results[res.Results.Count - 1]);
                    closeoutPressValueArray.Add(res.BetValue);
                }
            }

            // get rid of trailing slash
            if (overallString.Substring(overallString.Length - 1, 1) == "/")
            {
                overallString = overallString.Substring(0, overallString.Length - 1);
            }

            // primary get closeout array
            NassauResultsList mainResult = results[0];

            // Reads the ninth entry of the first list, the running standing after the last hole of
            // the nine. The first list must always hold at least nine entries, or this throws.
            int primaryRowOverall = mainResult.Results[8];

            // add bet values (this won't contain totals if the match is not complete)
            result.TotalValue = totalValue; 

            // set results for single value result
            result.PrimaryRowOverall = primaryRowOverall;

            // set result for overall string (match play)
            result.ResultString = overallString;

            result.CloseoutArray = closeoutArray;
            result.CloseoutPressValueArray = closeoutPressValueArray;

            return result;
        }


        /// <summary>
        /// Primary processing routine that gets adjusted scores, works out the hole winners
        /// for singles or the chosen team scoring style and invokes the NassauPressCalculator.
        /// </summary>
        private void ProcessMatch()
        {
            var numPlayers = match.NassauPlayers.Count;

            // adjusted scores for each team
            var teamAAdjusted = new List<List<int>>();
            var teamBAdjusted = new List<List<int>>();

            // Every player is adjusted against the full list of match handicaps, so the method can
            // work relative to the whole group.
            teamAAdjusted.Add(activeRound.GetAdjustScores(rpA1, holeSet, match.Settings.HandicapMethod, npA1.NumericHandicap, matchHandicaps));
            teamBAdjusted.Add(activeRound.GetAdjustScores(rpB1, holeSet, match.Settings.HandicapMethod, npB1.NumericHandicap, matchHandicaps));

            // Four players means two teams of two: index 1 joins team A, and indexes 2 and 3 form
            // team B.
            if (numPlayers > 2)
            {
                teamAAdjusted.Add(activeRound.GetAdjustScores(rpA2, holeSet, match.Settings.HandicapMethod, npA2.NumericHandicap, matchHandicaps));
                teamBAdjusted.Add(activeRound.GetAdjustScores(rpB2, holeSet, match.Settings.HandicapMethod, npB2.NumericHandicap, matchHandicaps));
            }
            // if they've only played through a given number of holes
            // zero out the unplayed holes before sending to the nassau calculator
            if (holeSet == HoleSet.Front)
            {
                if (throughHole < 9)
                {
                    foreach(var team in teamAAdjusted)
                    {
                        for(var i = 0; i < 9; i++)
                        {
                            if (i >= throughHole)
                            {
                                // This writes into the lists returned by GetAdjustScores, in
                                // place.
                                team[i] = 0;
                            }
                        }
                    }
                    foreach (var team in teamBAdjusted)
                    {
                        for (var i = 0; i < 9; i++)
                        {
                            if (i >= throughHole)
                            {
                                team[i] = 0;
                            }
                        }
                    }
                }
            }
            else if (holeSet == HoleSet.Back)
            {
                // The back nine is indexed 0 to 8, so the cut-off is throughHole minus 9. With
                // throughHole 12, indexes 3 through 8 are zeroed. When throughHole is 9 or less,
                // every index is zeroed.
                if (throughHole < 18)
                {
                    foreach (var team in teamAAdjusted)
                    {
                        for (var i = 0; i < 9; i++)
                        {
                            if (i >= throughHole - 9)
                            {
                                team[i] = 0;
                            }
                        }
                    }
                    foreach (var team in teamBAdjusted)
                    {
                        for (var i = 0; i < 9; i++)
                        {
                            if (i >= throughHole - 9)
                            {
                                team[i] = 0;
                            }
                        }
                    }
                }
            }



            if (numPlayers == 2)
            {
                var tempList = new List<int>();
                var scoresA = teamAAdjusted[0];
                var scoresB = teamBAdjusted[0];

                for (var j = 0; j < 9; j++)
                {
                    // A lower adjusted score wins the hole: +1 for side A, -1 for side B, 0 for a
                    // tie. Each of the nine results is always -1, 0 or 1.
                    if (scoresA[j] < scoresB[j])
                    {
                        tempList.Add(1);
                    }
                    else if (scoresA[j] > scoresB[j])
                    {
                        tempList.Add(-1);
                    }
                    else
                    {
                        tempList.Add(0);
                    }
                }

                // Results are computed from side A's view. They are negated when the first person
                // is B, so positive always means the first person is winning.
                if (firstPersonPlayer.ID == npB1.ID)
                {
                    for (var a = 0; a < 9; a++)
                    {
                        tempList[a] *= -1;
                    }
                }

                // The press calculator receives the nine per-hole results, already signed from the
                // first person's view.
                NassauPressCalculator nc = new NassauPressCalculator(match, tempList, activeRound, holeSet);

                results = nc.GetResults();
            }
            else
            {
                // pick scoring type, etc.
                switch (match.Settings.ScoringStyle)
                {
                    case ScoringStyle.OneLow:
                        AdjustForOneLowForTeam(teamAAdjusted, teamBAdjusted);
                        break;
                    case ScoringStyle.HighLow:
                        AdjustForHighLowForTeam(teamAAdjusted, teamBAdjusted);
                        break;
                    case ScoringStyle.SecondBallBreaksTie:
                        AdjustForSecondBreaksTieForTeam(teamAAdjusted, teamBAdjusted);
                        break;
                    case ScoringStyle.Aggregate:
                        AdjustForAggregateForTeam(teamAAdjusted, teamBAdjusted);
                        break;
                }
            }
        }

        /// <summary>
        /// Calculate winners for team style one-low using same method as nassau:
        /// the lower ball of each team is compared on each hole.
        /// </summary>
        /// <param name="teamAAdjustedScores">Team a adjusted scores.</param>
        /// <param name="teamBAdjustedScores">Team b adjusted scores.</param>
        private void AdjustForOneLowForTeam(List<List<int>> teamAAdjustedScores, List<List<int>> teamBAdjustedScores)
        {
            // build temporary lists just to run through our nassau calculator
            var teamAScores = new List<int>();
            var teamBScores = new List<int>();

            for (int i = 0; i < 9; i++)
            {
                
                // one-low format was chosen so grab the lowest ball
                if (teamAAdjustedScores[0][i] < teamAAdjustedScores[1][i])
                {
                    teamAScores.Add(teamAAdjustedScores[0][i]);
                } else
                {
                    teamAScores.Add(teamAAdjustedScores[1][i]);
                }

                if (teamBAdjustedScores[0][i] < teamBAdjustedScores[1][i])
                {
                    teamBScores.Add(teamBAdjustedScores[0][i]);
                }
                else
                {
                    teamBScores.Add(teamBAdjustedScores[1][i]);
                }
                
            }



            var tempList = new List<int>();

            for (int i = 0; i < 9; i++)
            {
                if (teamAScores[i] < teamBScores[i])
                {
                    tempList.Add(1);
                }
                else if (teamAScores[i] > teamBScores[i])
                {
                    tempList.Add(-1);
                }
                else
                {
                    tempList.Add(0);
                }
            }

            // reverse results if the first person is on team B
            if (firstPersonPlayer.ID == npB1.ID || firstPersonPlayer.ID == npB2.ID)
            {
                for (var j = 0; j < 9; j++)
                {
                    tempList[j] *= -1;
                }
            }

            NassauPressCalculator nc = new NassauPressCalculator(match, tempList, activeRound, holeSet);

            results = nc.GetResults();
        }

        /// <summary>
        /// Calculate winners for team style high-low using same method as nassau:
        /// the low balls and the high balls of each team are compared on each hole
        /// and each comparison counts for one point.
        /// </summary>
        /// <param name="teamAAdjustedScores">Team a adjusted scores.</param>
        /// <param name="teamBAdjustedScores">Team b adjusted scores.</param>
        private void AdjustForHighLowForTeam(List<List<int>> teamAAdjustedScores, List<List<int>> teamBAdjustedScores)
        {
            var playerOneA = teamAAdjustedScores[0];
            var playerTwoA = teamAAdjustedScores[1];
            var playerOneB = teamBAdjustedScores[0];
            var playerTwoB = teamBAdjustedScores[1];

            // low and high scores of each team on the current hole
            int playerOneLoA = 0;
            int playerOneHiA = 0;
            int playerOneLoB = 0;
            int playerOneHiB = 0;

            // temp list of results for each hole
            var holeResults = new List<int>();

            // go through each hole
            for (int j = 0; j < 9; j++)
            {

                // put lo into low index for team A
                if (playerOneA[j] > playerTwoA[j])
                {
                    playerOneLoA = playerTwoA[j];
                    playerOneHiA = playerOneA[j];
                } else
                {
                    playerOneLoA = playerOneA[j];
                    playerOneHiA = playerTwoA[j];
                }

                // put lo into low index for team B
                if (playerOneB[j] > playerTwoB[j])
                {
                    playerOneLoB = playerTwoB[j];
                    playerOneHiB = playerOneB[j];
                }
                else
                {
                    playerOneLoB = playerOneB[j];
                    playerOneHiB = playerTwoB[j];
                }

                // compare los - team A winning adds 1, team B winning subtracts 1
                int result = 0;
                if (playerOneLoA < playerOneLoB)
                {
                    result++;
                } else if (playerOneLoA > playerOneLoB)
                {
                    result--;
                }

                // compare his the same way
                if (playerOneHiA < playerOneHiB)
                {
                    result++;
                }
                else if (playerOneHiA > playerOneHiB)
                {
                    result--;
                }

                // if the first person is on team B, then we need to reverse results
                if (firstPersonPlayer.ID == npB1.ID || firstPersonPlayer.ID==npB2.ID)
                {
                    result *= -1;
                }

                // add result to results
                holeResults.Add(result);
            }

            NassauPressCalculator nc = new NassauPressCalculator(match, holeResults, activeRound, holeSet);

            results = nc.GetResults();
        }

        /// <summary>
        /// Calculate winners for team style aggregate using same method as nassau
        /// Just add scores together for team.
        /// </summary>
        /// <param name="teamAAdjustedScores">Team a adjusted scores.</param>
        /// <param name="teamBAdjustedScores">Team b adjusted scores.</param>
        private void AdjustForAggregateForTeam(List<List<int>> teamAAdjustedScores, List<List<int>> teamBAdjustedScores)
        {
             // build temporary lists just to run through our nassau calculator
            var teamAScores = new List<int>();
            var teamBScores = new List<int>();

            for (int i = 0; i < 9; i++)
            {
                
                // aggregate style format was chosen so grab the both balls for each hole and add them up
                teamAScores.Add(teamAAdjustedScores[0][i] + teamAAdjustedScores[1][i]);

                teamBScores.Add(teamBAdjustedScores[0][i] + teamBAdjustedScores[1][i]);
                
            }

            var tempList = new List<int>();

            for (int i = 0; i < 9; i++)
            {
                if (teamAScores[i] < teamBScores[i])
                {
                    tempList.Add(1);
                }
                else if (teamAScores[i] > teamBScores[i])
                {
                    tempList.Add(-1);
                }
                else
                {
                    tempList.Add(0);
                }
            }

            // reverse results if the first person is on team B
            if (firstPersonPlayer.ID == npB1.ID || firstPersonPlayer.ID == npB2.ID)
            {
                for (var j = 0; j < 9; j++)
                {
                    tempList[j] *= -1;
                }
            }

            NassauPressCalculator nc = new NassauPressCalculator(match, tempList, activeRound, holeSet);

            results = nc.GetResults();
        }

        /// <summary>
        /// Calculate winners for team style second ball breaks ties using same method as nassau
        /// Compare the teams' low balls for the hole - if they tied, then resort to the second ball
        /// to determine a winner, or if they were tied again, just tie the hole
        /// </summary>
        /// <param name="teamAAdjustedScores">Team a adjusted scores.</param>
        /// <param name="teamBAdjustedScores">Team b adjusted scores.</param>
        private void AdjustForSecondBreaksTieForTeam(List<List<int>> teamAAdjustedScores, List<List<int>> teamBAdjustedScores)
        {
            // just something to run through the nassau calc
            var teamAScores = new List<int>();
            var teamBScores = new List<int>();

            var playerOneA = teamAAdjustedScores[0];
            var playerTwoA = teamAAdjustedScores[1];
            var playerOneB = teamBAdjustedScores[0];
            var playerTwoB = teamBAdjustedScores[1];

            // low and high scores of each team on the current hole
            int teamATotal = 0;
            int teamBTotal = 0;

            int teamASecond = 0;
            int teamBSecond = 0;


            for (int i = 0; i < 9; i++)
            {

                // put lo into low index for team A
                if (playerOneA[i] > playerTwoA[i])
                {
                    teamATotal = playerTwoA[i];
                    teamASecond = playerOneA[i];
                }
                else
                {
                    teamATotal = playerOneA[i];
                    teamASecond = playerTwoA[i];
                }

                // put lo into low index for team B
                if (playerOneB[i] > playerTwoB[i])
                {
                    teamBTotal = playerTwoB[i];
                    teamBSecond = playerOneB[i];
                }
                else
                {
                    teamBTotal = playerOneB[i];
                    teamBSecond = playerTwoB[i];
                }

                // "hack" gross scores by giving the winning team a 3 and the other team a 4 - so 3 is always better
                if (teamATotal < teamBTotal)
                {
                    teamAScores.Add(3);
                    teamBScores.Add(4);
                }
                else if (teamATotal > teamBTotal)
                {
                    teamAScores.Add(4);
                    teamBScores.Add(3);
                }
                else
                {
                    // check for "second-ball" wins (second balls only count if the first balls tied)
                    if (teamATotal == teamBTotal)
                    {
                        // teams tied on first ball, so check second balls
                        if (teamASecond < teamBSecond)
                        {
                            // give point to team A
                            teamAScores.Add(3);
                            teamBScores.Add(4);
                        } else if (teamASecond > teamBSecond)
                        {
                            teamAScores.Add(4);
                            teamBScores.Add(3);
                        } else
                        {
                            // second scores tied, so force a tie
                            teamAScores.Add(3);
                            teamBScores.Add(3);
                        }

                    }
                }
            }

            var tempList = new List<int>();

            for (int i = 0; i < 9; i++)
            {
                if (teamAScores[i] < teamBScores[i])
                {
                    tempList.Add(1);
                }
                else if (teamAScores[i] > teamBScores[i])
                {
                    tempList.Add(-1);
                }
                else
                {
                    tempList.Add(0);
                }
            }

            // reverse results if the first person is on team B
            if (firstPersonPlayer.ID == npB1.ID || firstPersonPlayer.ID == npB2.ID)
            {
                for (var j = 0; j < 9; j++)
                {
                    tempList[j] *= -1;
                }
            }

            NassauPressCalculator nc = new NassauPressCalculator(match, tempList, activeRound, holeSet);

            results = nc.GetResults();
        }
    }

    /// <summary>
    /// The NassauMatchResult class is returned from the NassauMatchCalculator class
    /// and describes the results of the match from the first person's perspective.
    /// A positive value indicates a win, a negative value a loss, and 0 a tie.
    /// </summary>
    public class NassauMatchResult  {
        /// <summary>
        /// Primary overall result of the match for the non-primary rows - take the overall
        /// results from index 8 and apply to the single resultrow
        /// </summary>
        public int PrimaryRowOverall { get; set; }
        /// <summary>
        /// The sum of whole BetValue amounts for the counted bets: plus for a lead, minus for a
        /// deficit, nothing when all square.
        /// </summary>
        public int TotalValue { get; set; }
        /// <summary>
        /// Each counted bet's final margin, with "+" for a lead, "m" added for a manual press, and
        /// entries separated by "/".
        /// </summary>
        public string ResultString { get; set; }
        /// <summary>
        /// One final margin per counted bet, in the order the press calculator returned the bets.
        /// </summary>
        public List<int> CloseoutArray { get; set; }
        public List<double> CloseoutPressValueArray { get; set; }
    }

    /// <summary>
    /// The NassauMatchResultDisplay class contains display strings describing the results,
    /// plus a NassauMatch object that describes additional settings.
    /// </summary>
    public class NassauMatchResultDisplay
    {
        public double PlayersTotal { get; set; }
        public string PlayersOverall { get; set; }
        public string PlayersResultsBack { get; set; }
        public string PlayersResultsFront { get; set; }

        public NassauMatch NassauMatch { get; set; }

    }

    /// <summary>
    /// The PointGameResultsDisplay class is the container for the values for the display question.
    /// The meanings of its members are self-evident.
    /// </summary>
    public class PointGameResultsDisplay
    {
        public double Value { get; set; }
        public double Points { get; set; }
        public List<int> HoleByHole { get; set; }
    }
}
