/*
 * Scores a Nassau closeout match hole by hole and nets its bets from the first-person player's
 * side. The constructor pairs each match player with its round player, putting one player
 * (two-player match) or two (four-player match) on team A and the rest on team B. GetResults
 * stores the hole count, then Process turns handicap-adjusted scores into an 18-entry list of 1,
 * -1 or 0 per hole and hands it to CloseoutPressCalculator, whose bet rows are kept in a field.
 * GetResults then reads the last value of each row into a summary string, a net bet value and two
 * index-aligned lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace branoria
{
    /// <summary>
    /// Each GetResults call reruns Process to rebuild the results field, so one instance can be
    /// queried for different hole counts.
    /// </summary>
    public class CloseoutMatchCalculator
    {
        //Common variables

        private NassauMatch match;
        private NassauMatchPlayer firstPersonPlayer;
        private RoundState activeRound;
        /// <summary>
        /// Handicap of each match player in NassauPlayers order; the whole list goes to every
        /// GetAdjustScores call alongside the player's own handicap.
        /// </summary>
        private List<double> matchHandicaps = new List<double>();

        //Two-Man variables
        private RoundPlayer rpA1;
        /// <summary>
        /// The second-player fields on each team stay null in a two-player match; only the
        /// four-player paths read them.
        /// </summary>
        private RoundPlayer rpA2;

        private RoundPlayer rpB1;
        private RoundPlayer rpB2;
        private NassauMatchPlayer npA1;
        private NassauMatchPlayer npA2;
        private NassauMatchPlayer npB1;
        private NassauMatchPlayer npB2;
        /// <summary>
        /// Holes at this index and later are treated as unplayed; GetResults sets it before Process
        /// reads it.
        /// </summary>
        private int throughHole;
        /// <summary>
        /// Bet rows from CloseoutPressCalculator; null until the first Process run assigns it.
        /// </summary>
        private List<NassauResultsList> results;
        public CloseoutMatchCalculator(NassauMatch match, NassauMatchPlayer firstPersonPlayer, RoundState activeRound)
        {

            this.match = match;
            this.firstPersonPlayer = firstPersonPlayer;
            this.activeRound = activeRound;

            rpA1 = RoundPlayerForNassauMatchPlayer(match.NassauPlayers[0]);
            npA1 = match.NassauPlayers[0];
            // Two players means one per side; any other count reads indices 0 to 3, with 0 and 1
            // on team A and 2 and 3 on team B.
            if (match.NassauPlayers.Count == 2)
            {
                rpB1 = RoundPlayerForNassauMatchPlayer(match.NassauPlayers[1]);
                npB1 = match.NassauPlayers[1];
            }
            else
            {
                rpA2 = RoundPlayerForNassauMatchPlayer(match.NassauPlayers[1]);
                rpB1 = RoundPlayerForNassauMatchPlayer(match.NassauPlayers[2]);
                rpB2 = RoundPlayerForNassauMatchPlayer(match.NassauPlayers[3]);
                npA2 = match.NassauPlayers[1];
                npB1 = match.NassauPlayers[2];
                npB2 = match.NassauPlayers[3];
            }
    

            for (int i = 0; i < match.NassauPlayers.Count; i++)
            {
                matchHandicaps.Add(match.NassauPlayers[i].NumericHandicap);
            }

        }
        private RoundPlayer RoundPlayerForNassauMatchPlayer(NassauMatchPlayer player)
        {
            RoundPlayer rp;
            // First throws InvalidOperationException when no round player has the matching ID, so
            // each match player must belong to the active round.
            rp = activeRound.RoundPlayers.Where(x => x.ID == player.RoundPlayerId).First();
            return rp;
        }
        /// <summary>
        /// Recomputes the bet rows for the given hole count and summarizes their final values. For
        /// example, rows ending at 2, -1 and 0, the last a manual press started before throughHole,
        /// give "+2/-1/0m" and a total of the first bet value minus the second; the tied row adds
        /// nothing.
        /// </summary>
        public CloseoutMatchResult GetResults(int throughHole)
        {
            this.throughHole = throughHole;
            Process();

            string resultsString = string.Empty;
            CloseoutMatchResult results = new CloseoutMatchResult();
            List<int> closeArray = new List<int>();
            List<double> closePressValueArray = new List<double>();
            int i = 1;
            int totalValue = 0;
            foreach (NassauResultsList result in this.results)
            {
                // A manual press counts only once play has passed its starting hole; rows that are
                // not manual presses are always included.
                if (!result.IsManualPress || (result.IsManualPress && throughHole > result.StartingHole))
                {
                    // The last entry of a row is its closing standing; a positive value means the
                    // first-person player's side is ahead, so that row's bet value is added.
                    int val = result.Results[result.Results.Count - 1];

                    if (val > 0)
                    {
                        resultsString += "+" + val.ToString();
                        totalValue += result.BetValue;
                    }
                    else if (val < 0)
                    {
                        // Negative values already carry their minus sign, so no prefix is written.
                        resultsString += val.ToString();
                        totalValue -= result.BetValue;
                    }
                    else
                    {
                        resultsString += val.ToString();
                    }
                
                    if (result.IsManualPress)
                        resultsString += "m";

                    // i counts only included rows, so a separator is still written after the last
                    // included row when later rows were skipped; the check below strips that one
                    // trailing slash.
                    if (i < this.results.Count)
                        resultsString += "/";

                    i++;

                    // CloseoutArray and CloseoutPressValueArray grow together, so the same index
                    // gives a row's closing standing and its bet value.
                    closeArray.Add(result.Results[result.Results.Count - 1]);
                    closePressValueArray.Add(result.BetValue);
                }               
            }

            if (resultsString.Substring(resultsString.Length - 1, 1) == "/")
                resultsString = resultsString.Substring(0, resultsString.Length - 1);

            NassauResultsList r = this.results[0];
            // PrimaryRowOverall is entry index 8 of the first row, whatever throughHole is.
            int overall = r.Results[8];

            results.TotalValue = totalValue;
            results.PrimaryRowOverall = overall;
            results.ResultString = resultsString;
            results.CloseoutArray = closeArray;
            results.CloseoutPressValueArray = closePressValueArray;
            return results;
        }
        /// <summary>
        /// Builds an 18-entry per-hole list of 1, -1 or 0 and stores CloseoutPressCalculator's rows
        /// in results; two players are compared directly, four go through the match's scoring
        /// style.
        /// </summary>
        private void Process()
        {
            int playerCount = match.NassauPlayers.Count;

            List<List<int>> teamAAdjustedScores = new List<List<int>>();
            List<List<int>> teamBAdjustedScores = new List<List<int>>();

            
            // Each player's scores are adjusted over all holes using the match handicap method,
            // that player's handicap and the full handicap list.
            teamAAdjustedScores.Add(activeRound.GetAdjustScores(rpA1, HoleSet.All, match.Settings.HandicapMethod, npA1.NumericHandicap, matchHandicaps));
            teamBAdjustedScores.Add(activeRound.GetAdjustScores(rpB1, HoleSet.All, match.Settings.HandicapMethod, npB1.NumericHandicap, matchHandicaps));
            if (playerCount > 2)
            {
                teamAAdjustedScores.Add(activeRound.GetAdjustScores(rpA2, HoleSet.All, match.Settings.HandicapMethod, npA2.NumericHandicap, matchHandicaps));
                teamBAdjustedScores.Add(activeRound.GetAdjustScores(rpB2, HoleSet.All, match.Settings.HandicapMethod, npB2.NumericHandicap, matchHandicaps));
            }

            //Zero out the scores of the holes not yet played through.

            foreach (List<int> holeValues in teamAAdjustedScores)
            {
                // Indices at or past throughHole are set to 0 in the returned lists, so both sides
                // tie on those holes; with throughHole 5, indices 5 to 17 each score 0. Each list
                // needs at least 18 entries.
                for (int i = 0; i < 18; i++)
                {
                    if (i >= throughHole)
                        holeValues[i] = 0;
                }
            }
            foreach (List<int> holeValues in teamBAdjustedScores)
            {
                for (int i = 0; i < 18; i++)
                {
                    if (i >= throughHole)
                        holeValues[i] = 0;
                }
            }


            if (playerCount == 2)
            {
                //Handle simple.

                List<int> tmpList = new List<int>();

                List<int> a = teamAAdjustedScores[0];
                List<int> b = teamBAdjustedScores[0];

                for (int i = 0; i < 18; i++)
                {
                    // Lower score wins the hole: A 4 against B 5 records 1, A 5 against B 4
                    // records -1.
                    if (a[i] < b[i])
                        tmpList.Add(1);
                    else if (a[i] > b[i])
                        tmpList.Add(-1);
                    else
                        tmpList.Add(0);

                }

                // Signs are flipped when the first-person player is on side B, so positive values
                // favour the first-person player's side.
                if (firstPersonPlayer.ID == npB1.ID)
                {
                    for (int i = 0; i < 18; i++)
                    {
                        tmpList[i] = tmpList[i] * -1;
                    }
                }

                CloseoutPressCalculator pc = new CloseoutPressCalculator(match, tmpList, activeRound);
                results = pc.GetResults();
            }
            else
            {
                // A scoring style not listed here leaves results as the previous run set it.
                switch (match.Settings.ScoringStyle)
                {
                    case ScoringStyle.OneLow:
                        AdjustForOneLowForTeam(teamAAdjustedScores, teamBAdjustedScores);
                        break;

                    case ScoringStyle.HighLow:
                        AdjustForHighLowForTeam(teamAAdjustedScores, teamBAdjustedScores);
                        break;

                    case ScoringStyle.SecondBallBreaksTie:
                        AdjustForSecondBreaksTieForTeam(teamAAdjustedScores, teamBAdjustedScores);
                        break;

                    case ScoringStyle.Aggregate:
                        AdjustForAggregateForTeam(teamAAdjustedScores, teamBAdjustedScores);
                        break;
                }
            }
        }


        /// <summary>
        /// Compares each team's better ball per hole. For example, A with 4 and 5 uses 4 and B with
        /// 3 and 6 uses 3, so A loses the hole and records -1 before any sign flip.
        /// </summary>
        private void AdjustForOneLowForTeam(List<List<int>> teamAAdjustedScores, List<List<int>> teamBAdjustedScores)
        {
            List<int> teamAAdjusted = new List<int>();
            List<int> teamBAdjusted = new List<int>();
            for (int i = 0; i < 18; i++)
            {
                // On equal scores the second player's score is taken, which is the same value.
                if (teamAAdjustedScores[0][i] < teamAAdjustedScores[1][i])
                {
                    teamAAdjusted.Add(teamAAdjustedScores[0][i]);
                }
                else
                {
                    teamAAdjusted.Add(teamAAdjustedScores[1][i]);
                }

                if (teamBAdjustedScores[0][i] < teamBAdjustedScores[1][i])
                {
                    teamBAdjusted.Add(teamBAdjustedScores[0][i]);
                }
                else
                {
                    teamBAdjusted.Add(teamBAdjustedScores[1][i]);
                }
            }

            List<int> teamAUsingAdjusted = new List<int>();


            for (int i = 0; i < 18; i++)
            {
                if (teamAAdjusted[i] < teamBAdjusted[i])
                {
                    teamAUsingAdjusted.Add(1);
                }
                else if (teamAAdjusted[i] > teamBAdjusted[i])
                {
                    teamAUsingAdjusted.Add(-1);
                }
                else
                {
                    teamAUsingAdjusted.Add(0);
                }
            }

            // Membership of team B decides the flip; npB2 is set in every four-player match, so
            // both checks are valid here.
            if (firstPersonPlayer.ID == npB1.ID || firstPersonPlayer.ID == npB2.ID)
            {
                for (int i = 0; i < 18; i++)
                {
                    teamAUsingAdjusted[i] = teamAUsingAdjusted[i] * -1;
                }
            }

            CloseoutPressCalculator pc = new CloseoutPressCalculator(match, teamAUsingAdjusted, activeRound);
            results = pc.GetResults();
        }
        /// <summary>
        /// Decides each hole on the two teams' higher scores only. For example, A with 4 and 6 has
        /// a high of 6 and B with 5 and 5 has 5, so A records -1; equal highs record 0.
        /// </summary>
        private void AdjustForHighLowForTeam(List<List<int>> teamAAdjustedScores, List<List<int>> teamBAdjustedScores)
        {
            List<int> scoresA1 = teamAAdjustedScores[0];
            List<int> scoresA2 = teamAAdjustedScores[1];
            List<int> scoresB1 = teamBAdjustedScores[0];
            List<int> scoresB2 = teamBAdjustedScores[1];



            int highA = 0;
            int lowA = 0;
            int highB = 0;
            int lowB = 0;
            List<int> difference = new List<int>();
            for (int i = 0; i < 18; i++)
            {
                //First we gotta sort out which part of the match we are calculating.
                if (scoresA1[i] > scoresA2[i])
                {
                    lowA = scoresA2[i];
                    highA = scoresA1[i];
                }
                else
                {
                    lowA = scoresA1[i];
                    highA = scoresA2[i];
                }

                if (scoresB1[i] > scoresB2[i])
                {
                    lowB = scoresB2[i];
                    highB = scoresB1[i];
                }
                else
                {
                    lowB = scoresB1[i];
                    highB = scoresB2[i];
                }

                //Then we figure out the difference between the highs.
                int diff = 0;

                if (highA < highB)
                    diff += 1;
                else if (highA > highB)
                    diff -= 1;
                else
                    diff = diff;



                // The sign is flipped per hole before the value is stored, rather than in a
                // separate pass afterwards as in the other styles.
                if (firstPersonPlayer.ID == npB1.ID || firstPersonPlayer.ID == npB2.ID)
                {
                    diff = diff * -1;
                }

                difference.Add(diff);
            }

            CloseoutPressCalculator pc = new CloseoutPressCalculator(match, difference, activeRound);
            results = pc.GetResults();
        }

        /// <summary>
        /// Compares team totals per hole: A with 4 and 5 sums to 9 and B with 3 and 7 to 10, so A
        /// records 1. Unplayed holes sum to 0 on both sides and tie.
        /// </summary>
        private void AdjustForAggregateForTeam(List<List<int>> teamAAdjustedScores, List<List<int>> teamBAdjustedScores)
        {
            List<int> teamAAdjusted = new List<int>();
            List<int>teamBAdjusted = new List<int>();

            for (int i = 0; i < 18; i++)
            {
                teamAAdjusted.Add(teamAAdjustedScores[0][i] + teamAAdjustedScores[1][i]);
                teamBAdjusted.Add(teamBAdjustedScores[0][i] + teamBAdjustedScores[1][i]);
             
            }

            List<int> teamAUsingAdjusted = new List<int>();


            for (int i = 0; i < 18; i++)
            {
                if (teamAAdjusted[i] < teamBAdjusted[i])
                {
                    teamAUsingAdjusted.Add(1);
                }
                else if (teamAAdjusted[i] > teamBAdjusted[i])
                {
                    teamAUsingAdjusted.Add(-1);
                }
                else
                {
                    teamAUsingAdjusted.Add(0);
                }
            }

            if (firstPersonPlayer.ID == npB1.ID || firstPersonPlayer.ID == npB2.ID)
            {
                for (int i = 0; i < 18; i++)
                {
                    teamAUsingAdjusted[i] = teamAUsingAdjusted[i] * -1;
                }
            }

            CloseoutPressCalculator pc = new CloseoutPressCalculator(match, teamAUsingAdjusted, activeRound);
            results = pc.GetResults();
        }

        /// <summary>
        /// Decides each hole on the better balls, falling back to the worse balls when those tie.
        /// The outcome is encoded as 3 for the winner and 4 for the loser, or 3 each for a full
        /// tie, then turned into 1, -1 or 0 by the same lower-wins comparison the other styles use.
        /// </summary>
        private void AdjustForSecondBreaksTieForTeam(List<List<int>> teamAAdjustedScores, List<List<int>> teamBAdjustedScores)
        {
            List<int> teamASec = new List<int>();
            List<int> teamBSec = new List<int>();

            List<int> scoresA1 = teamAAdjustedScores[0];
            List<int> scoresA2 = teamAAdjustedScores[1];

            List<int> scoresB1 = teamBAdjustedScores[0];
            List<int> scoresB2 = teamBAdjustedScores[1];

            //First we figure out which individual player is the secondball, then we do calc between the teams.
            int lowA = 0;
            int highA = 0;

            int lowB = 0;
            int highB = 0;

            for (int i = 0; i < 18; i++)
            {
                if (scoresA1[i] > scoresA2[i])
                {
                    lowA = scoresA2[i];
                    highA = scoresA1[i];
                }
                else
                {
                    lowA = scoresA1[i];
                    highA = scoresA2[i];
                }


                if (scoresB1[i] > scoresB2[i])
                {
                    lowB = scoresB2[i];
                    highB = scoresB1[i];
                }
                else
                {
                    lowB = scoresB1[i];
                    highB = scoresB2[i];
                }


                //Logic here: low always wins, then the high.
                if (lowA < lowB)
                {
                    teamASec.Add(3);
                    teamBSec.Add(4);
                }
                else if (lowA > lowB)
                {
                    teamASec.Add(4);
                    teamBSec.Add(3);

                }
                else if (highA < highB)
                {
                    // Example: A with 4 and 6 against B with 4 and 5 ties on the low ball, then 6
                    // against 5 gives A 4 and B 3, which becomes -1 below.
                    teamASec.Add(3);
                    teamBSec.Add(4);
                }
                else if (highA > highB)
                {
                    teamASec.Add(4);
                    teamBSec.Add(3);
                }
                else
                {
                    // Unplayed holes land here, since all four zeroed scores tie.
                    teamASec.Add(3);
                    teamBSec.Add(3);
                }
            }

            List<int> teamAUsingAdjusted = new List<int>();


            for (int i = 0; i < 18; i++)
            {
                if (teamASec[i] < teamBSec[i])
                {
                    teamAUsingAdjusted.Add(1);
                }
                else if (teamASec[i] > teamBSec[i])
                {
                    teamAUsingAdjusted.Add(-1);
                }
                else
                {
                    teamAUsingAdjusted.Add(0);
                }
            }

            if (firstPersonPlayer.ID == npB1.ID || firstPersonPlayer.ID == npB2.ID)
            {
                for (int i = 0; i < 18; i++)
                {
                    teamAUsingAdjusted[i] = teamAUsingAdjusted[i] * -1;
                }
            }

            CloseoutPressCalculator pc = new CloseoutPressCalculator(match, teamAUsingAdjusted, activeRound);
            results = pc.GetResults();
        }
    }

    /// <summary>
    /// Holds the summary built by CloseoutMatchCalculator.GetResults; each property is set there,
    /// and the two lists share indices.
    /// </summary>
    public class CloseoutMatchResult
    {
        public CloseoutMatchResult()
        {

        }

        /// <summary>
        /// Entry index 8 of the first bet row, read without regard to which rows were included.
        /// </summary>
        public int PrimaryRowOverall { get; set; }
        /// <summary>
        /// Net of bet values: added for rows ending positive, subtracted for rows ending negative,
        /// unchanged for tied rows.
        /// </summary>
        public int TotalValue { get; set; }
        /// <summary>
        /// Closing standings joined by "/", positives prefixed with "+" and manual presses suffixed
        /// with "m".
        /// </summary>
        public string ResultString { get; set; }

        public List<int> CloseoutArray { get; set; }

        public List<double> CloseoutPressValueArray { get; set; }
    }
}
