/*
 * Runs a skins side game over an 18-hole round and stores one match row, its players and one
 * settings row in SQLite. InitNewGame or InitFromExistingRound must run first, because they set
 * roundState, CurrentMatch and CurrentSettings, which GetStatus, Save and the results calculation
 * read. A new match copies its settings from a template row with MatchId 0, which
 * GetDefaultSettings reads and SaveDefault writes. GetSkinsHoleResultsForPlayer goes through the
 * holes in order and gives a skin to a sole low adjusted score once it passes the chosen
 * validation. Stakes that nobody wins carry forward when carry-over is on, and the method returns
 * one player's skins and money balance.
 */
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace branoria
{
    public class SkinsHoleGame : IGame
    {

        /// <summary>
        /// Round data set by InitNewGame or InitFromExistingRound; GetStatus, GetGameSetupPage and
        /// the results method read it, so they depend on one of those running first.
        /// </summary>
        RoundState roundState;

        public SkinsHoleGame()
        {
        }

        public string Name { get; set; }

        public SQLiteConnection Connection { get; set; }

        public InOrOutMatch CurrentMatch { get; set; }
        public SkinsHoleSettings CurrentSettings { get; set; }
        public bool LoadedOK { get; set; }

        public bool IsPurchased { get; set; }

        public string GetStatus()
        {
            // Only players flagged InMatch count, so three such players give "3 players in match
            // (AB,CD,EF)", while none give "0 players in match" with no brackets.
            List<InOrOutMatchPlayer> matchPlayers = CurrentMatch.MatchPlayers.Where(x => x.InMatch == true).ToList();
            List<string> playerInitials = new List<string>();
            foreach (InOrOutMatchPlayer player in matchPlayers)
            {
                // First throws if a match player's RoundPlayerId has no matching round player in
                // the round state.
                RoundPlayer roundPlayer = roundState.RoundPlayers.Where(x => x.ID == player.RoundPlayerId).First();
                playerInitials.Add(roundPlayer.Player.Initials);
            }
            string playerNames = string.Empty;
            // Commas go between initials only, never after the last one.
            for (int i = 0; i < matchPlayers.Count; i++)
            {
                playerNames += playerInitials[i];
                if (i < matchPlayers.Count - 1)
                    playerNames += ",";
            }
            string retString = matchPlayers.Count.ToString() + " players in match";
            if (matchPlayers.Count > 0)
                retString = retString + " (" + playerNames + ")";

            return retString;
        }

        
        public void InitDabaseTable()
        {
            Connection.CreateTable<SkinsHoleSettings>();
        }

        public void DeleteDatabaseTable()
        {
            Connection.DropTable<SkinsHoleSettings>();
        }

        public void RemoveGameRecordForRound(int id)
        {
            // Throws if the round has no Skins Hole match or that match has no settings row.
            var match = Connection.Table<InOrOutMatch>().Where(x => x.RoundId == id && x.GameName == "Skins Hole").First();
            var settings = Connection.Table<SkinsHoleSettings>().Where(X => X.MatchId == match.ID).First();
            List<InOrOutMatchPlayer> players = Connection.Table<InOrOutMatchPlayer>().Where(x => x.InOrOutMatchId == match.ID).ToList();
            // Player rows go first, then settings, then the match row they both refer to.
            foreach (InOrOutMatchPlayer player in players)
            {
                Connection.Delete(player);
            }
            Connection.Delete(settings);
            Connection.Delete(match);
        }


        public ContentPage GetDefaultSettingsPage()
        {
            SkinsHoleSettingsPage page = new SkinsHoleSettingsPage(this, GetDefaultSettings());
            return page;
        }

        /// <summary>
        /// A settings row with MatchId 0 acts as the stored template. When none exists, the fresh
        /// object has no handicap and the constructor's hole values, and it is not written to the
        /// database here.
        /// </summary>
        private SkinsHoleSettings GetDefaultSettings()
        {
            // get the settings where matchId == 0
            var settings = Connection.Table<SkinsHoleSettings>().Where(x => x.MatchId == 0).FirstOrDefault();
            if (settings == null)
                settings = new SkinsHoleSettings() { HandicapMethod = HandicapMethods.None };
            return settings;
        }

        public ContentPage GetGameSetupPage()
        {
            SkinsHoleSetupPage page = new SkinsHoleSetupPage(this, roundState);
            return page;
        }

        public void InitNewGame(RoundState state)
        {
            roundState = state;

            // add match, save match id
            InOrOutMatch newMatch = new InOrOutMatch()
            {
                RoundId = state.RoundId,
                GameName = "Skins Hole"
            };
            // The match is inserted first because the settings and player rows below take
            // newMatch.ID as their link.
            Connection.Insert(newMatch);

            var defaultSettings = GetDefaultSettings();
            // Defaults are copied into a new row rather than reused, so the template row with
            // MatchId 0 keeps its values for later games.
            CurrentSettings = new SkinsHoleSettings()
            {
                HandicapMethod = defaultSettings.HandicapMethod,
                ValidationMethod = defaultSettings.ValidationMethod,
                CarryOver = defaultSettings.CarryOver,
                HoleValues = defaultSettings.HoleValues,
                MatchId = newMatch.ID
            };
            Connection.Insert(CurrentSettings);

            // add players
            foreach (RoundPlayer player in state.RoundPlayers)
            {
                // Handicaps are copied from the round player at creation time, so later changes to
                // the round player do not reach this match player.
                InOrOutMatchPlayer newPlayer = new InOrOutMatchPlayer()
                {
                    RoundPlayerId = player.ID,
                    InOrOutMatchId = newMatch.ID,
                    MatchHandicap = player.RoundHandicap,
                    PlusHandicap = player.PlusHandicap
                    
                };
                Connection.Insert(newPlayer);
            }
            // Reloading with children fills MatchPlayers, and the link step then attaches each
            // RoundPlayer object, which the results calculation reads through player.RoundPlayer.
            CurrentMatch = Connection.GetWithChildren<InOrOutMatch>(newMatch.ID);
            UpdateRoundPlayerLinkToMatchPlayer();
            LoadedOK = true;
        }

        public bool InitFromExistingRound(RoundState state)
        {
            roundState = state;

            // are there settings for this round
            InOrOutMatch match = (from m in App.Context.Connection.Table<InOrOutMatch>()
                                  where m.GameName == "Skins Hole" && m.RoundId == state.RoundId
                                  select m).FirstOrDefault();
            // Returns false with roundState already set, but CurrentMatch and CurrentSettings left
            // as they were.
            if (match == null)
                return false;

            // use the match id to get all players, update their linked info, get settings
            CurrentMatch = App.Context.Connection.GetWithChildren<InOrOutMatch>(match.ID);
            UpdateRoundPlayerLinkToMatchPlayer();
            CurrentSettings = (from s in App.Context.Connection.Table<SkinsHoleSettings>()
                               where s.MatchId == match.ID
                               select s).FirstOrDefault();

            // if no settings, get default ones
            if (CurrentSettings == null)
            {
                var defaultSettings = GetDefaultSettings();
                CurrentSettings = new SkinsHoleSettings()
                {
                    HandicapMethod = defaultSettings.HandicapMethod,
                    ValidationMethod = defaultSettings.ValidationMethod,
                    CarryOver = defaultSettings.CarryOver,
                    HoleValues = defaultSettings.HoleValues,
                    MatchId = match.ID
                };
                Connection.Insert(CurrentSettings);
            }

            return true;
        }

        /// <summary>
        /// Looks up each match player's RoundPlayer by id and stores it on that player; First
        /// throws if the round player row is missing.
        /// </summary>
        private void UpdateRoundPlayerLinkToMatchPlayer()
        {
            foreach (InOrOutMatchPlayer player in CurrentMatch.MatchPlayers)
            {
                RoundPlayer roundPlayer = Connection.Table<RoundPlayer>().Where(x => x.ID == player.RoundPlayerId).First();
                player.RoundPlayer = roundPlayer;
            }
        }

        /// <summary>
        /// Writes back the match, every match player and the settings; all of them must already
        /// exist as rows, since only updates are issued.
        /// </summary>
        public void Save()
        {
            Connection.Update(CurrentMatch);
            foreach (InOrOutMatchPlayer player in CurrentMatch.MatchPlayers)
            {
                Connection.Update(player);
            }
            Connection.Update(CurrentSettings);
        }

        public void SaveDefault(SkinsHoleSettings settings)
        {
            // An ID of 0 means the row was never stored, so it is inserted and gets an
            // auto-increment ID; otherwise the existing row is updated.
            if (settings.ID == 0)
                Connection.Insert(settings);
            else
                Connection.Update(settings);
        }

        public override string ToString()
        {
            return Name;
        }

        public SkinsHoleResultsDisplay GetSkinsHoleResultsForPlayer(RoundPlayer roundPlayer)
        {
            List<InOrOutMatchPlayer> matchPlayers = CurrentMatch.MatchPlayers.Where(x => x.InMatch).ToList();
            Dictionary<InOrOutMatchPlayer, List<int>> adjustedScoresDictionary = new Dictionary<InOrOutMatchPlayer, List<int>>();
            // Returns null when nobody is in the match or when the requested player is not among
            // the in-match players.
            if (matchPlayers.Count == 0)
                return null;

            List<int> roundPlayerIds = matchPlayers.Select(x => x.RoundPlayerId).ToList();
            if (!roundPlayerIds.Contains(roundPlayer.ID))
                return null;

            // Each player's 18 scores are adjusted by the chosen handicap method, given that
            // player's own handicap and the list of every in-match handicap.
            List<double> allNumericHandicaps = matchPlayers.Select(x => x.NumericHandicap).ToList();
            foreach (InOrOutMatchPlayer player in matchPlayers)
            {
                RoundPlayer thisPlayer = player.RoundPlayer;
                adjustedScoresDictionary.Add(player, roundState.GetAdjustScores(thisPlayer, HoleSet.All, CurrentSettings.HandicapMethod, player.NumericHandicap, allNumericHandicaps));
            }

            // The sortables are built in matchPlayers order, so index i refers to the same player
            // in both lists all through the hole loop.
            List<SortableSkinsHolePlayer> sortables = new List<SortableSkinsHolePlayer>();
            foreach (InOrOutMatchPlayer player in matchPlayers)
            {
                var sp = new SortableSkinsHolePlayer()
                {
                    InOutMatchPlayer = player,
                    RoundPlayerId = player.RoundPlayerId,
                    Scores = adjustedScoresDictionary[player],
                    Position = roundState.GetRoundPlayerPositionById(player.RoundPlayerId)
                };
                sortables.Add(sp);
            }

            // Position of the requested player among the in-match players; the Contains check
            // above ensures it is found.
            int index = 0;
            for (int i=0; i < matchPlayers.Count; i++)
            {
                if (matchPlayers[i].RoundPlayerId == roundPlayer.ID)
                {
                    index = i;
                    break;
                }
            }

            int numMatchPlayers = 0;
            int indexOfPlayer = 0;

            // overallOverall counts the player's skins, and overallIndividual holds the stake
            // carried from unwon holes. overallCarry is how many skins the next won hole is worth
            // (1 plus the holes carried), and overallTotal is the player's running money balance.
            int overallOverall = 0;
            double overallIndividual = 0;
            int overallCarry = 1;
            double overallTotal = 0;
            List<int> overallHoleByHole = new List<int>();
            for (int i = 0; i < 18; i++)
            {
                overallHoleByHole.Add(0);
            }


            // Holes are handled in order because the carried stake and the skin count flow from
            // each hole into the next.
            for (int overallHole = 0; overallHole < 18; overallHole++)
            {
                var scoresForThisHole = new List<int>();
                for (int i = 0; i < matchPlayers.Count; i++)
                {
                    scoresForThisHole.Add(sortables[i].Scores[overallHole]);
                }

                // Find the best score for this hole
                int bestScoreForThisHole = scoresForThisHole[0];
                for (int i = 1; i < matchPlayers.Count; i++)
                {
                    if (scoresForThisHole[i] < bestScoreForThisHole)
                        bestScoreForThisHole = scoresForThisHole[i];
                }

                numMatchPlayers = 0;
                indexOfPlayer = 0;
                for (int i = 0; i < matchPlayers.Count; i++)
                {
                    if (scoresForThisHole[i] == bestScoreForThisHole)
                    {
                        numMatchPlayers++;
                        indexOfPlayer = i; // index of player with this score
                    }
                }

                if (numMatchPlayers == 1) // there was a low score
                {
                    bool validationShows = false;
                    // With no validation, or on the 18th hole where no next hole exists, the win
                    // stands at once.
                    if (CurrentSettings.ValidationMethod == ValidationMethod.None || overallHole == 17)
                    {
                        validationShows = true;
                    }
                    else
                    {
                        var theplayer = sortables[indexOfPlayer];
                        var scores = theplayer.Scores;
                        // A next-hole score not above 0 leaves the win unvalidated, which is then
                        // treated like a tie.
                        if (scores[overallHole + 1] > 0)
                        {
                            var scoresForNextHole = new List<int>();
                            for (int i = 0; i < matchPlayers.Count; i++)
                            {
                                scoresForNextHole.Add(sortables[i].Scores[overallHole + 1]);
                            }

                            // The winner must score no worse on the next hole than every other
                            // player. Next-hole scores 4,4,5 with the winner first still validate,
                            // but 5,4,5 do not.
                            if (CurrentSettings.ValidationMethod == ValidationMethod.TiesOrBeatsNextHole)
                            {
                                validationShows = true;
                                int best = scoresForNextHole[indexOfPlayer];
                                for (int i=0; i < matchPlayers.Count; i++)
                                {
                                    if ((i != indexOfPlayer) && (best > scoresForNextHole[i]))
                                    {
                                        validationShows = false;
                                        break;
                                    }
                                }
                            }

                            // Compares the winner's unadjusted next-hole score with that hole's
                            // par.
                            if (CurrentSettings.ValidationMethod == ValidationMethod.GrossParOrBetter)
                            {
                                RoundPlayer winningRoundPlayer = roundState.RoundPlayers.Where(x => x.ID == sortables[indexOfPlayer].RoundPlayerId).First();
                                var grossScores = roundState.GetAdjustScores(winningRoundPlayer, HoleSet.All, HandicapMethods.None, 0, null);
                                int nextHoleGrossScore = grossScores[overallHole + 1];
                                if (nextHoleGrossScore <= roundState.Pars[overallHole + 1])
                                    validationShows = true;
                            }

                            // Uses the winner's handicap-adjusted next-hole score against par.
                            if (CurrentSettings.ValidationMethod == ValidationMethod.NetParOrBetter)
                            {
                                int nextHoleScore = scores[overallHole + 1];
                                if (nextHoleScore <= roundState.Pars[overallHole + 1])
                                    validationShows = true;
                            }
                        }
                    }
                            
                    if (validationShows)
                    {
                        // The pot is this hole's value times the player count, plus any carried
                        // stake. The winner nets the pot less one share, and each loser pays one
                        // share. With value 5, four players and no carry: pot 20, share 5, winner
                        // +15, each loser -5. After one carried hole the pot is 40, the winner
                        // gets +30 and each loser -10.
                        double tempOverallTotal = CurrentSettings.GetValueForHole(overallHole) * matchPlayers.Count + overallIndividual;
                        double zeroTotal = tempOverallTotal / matchPlayers.Count;
                        tempOverallTotal = tempOverallTotal - zeroTotal;
                        double winnersTotal = tempOverallTotal / (matchPlayers.Count - 1);
                        if (indexOfPlayer == index)
                        {
                            overallTotal += tempOverallTotal;
                            overallOverall += overallCarry;
                            // Records how many skins the player took on this hole, for example 2
                            // after one carried hole.
                            overallHoleByHole[overallHole] = overallCarry;
                        }
                        else
                            overallTotal -= winnersTotal;

                        // A won hole empties the carry, so the next hole is worth one skin again.
                        overallIndividual = 0;
                        overallCarry = 1;
                    }
                    else
                    {
                        // Without carry-over an unvalidated win is simply lost, and the next hole
                        // starts from a single skin.
                        if (CurrentSettings.CarryOver)
                        {
                            overallIndividual += CurrentSettings.GetValueForHole(overallHole) * matchPlayers.Count;
                            overallCarry++;
                        }
                    }
                }
                else
                {
                    // A tied hole adds its full stake to the carry when carry-over is on;
                    // otherwise its stake goes to nobody.
                    if (CurrentSettings.CarryOver)
                    {
                        overallIndividual += CurrentSettings.GetValueForHole(overallHole) * matchPlayers.Count;
                        overallCarry++;
                    }
                }
            }

            // With a single in-match player there are no opponents, so the result is null.
            if (matchPlayers.Count > 1)
            {
                // The cast truncates toward zero, so 26.67 becomes 26 and -6.67 becomes -6.
                int roundedTotal = (int)overallTotal;
                return new SkinsHoleResultsDisplay() { Overall = overallOverall, Total = roundedTotal, HoleByHole = overallHoleByHole };
            }
            else
            {
                return null;
            }
        }

    }
}
