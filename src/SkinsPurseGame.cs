/*
 * Runs a skins game with a shared purse over one golf round and keeps its state in SQLite tables.
 * A round is attached either by InitNewGame, which inserts a match row, a settings row copied from
 * the stored defaults and one match player per round player, or by InitFromExistingRound, which
 * reloads those rows. Both set the round state that the status, setup page and results methods
 * read, so one of them must run first. Save writes the in-memory match, players and settings back,
 * and RemoveGameRecordForRound deletes them. GetSkinsPurseResultsForPlayer scores 18 holes from
 * handicap-adjusted scores and turns one player's share of the skins into money won or lost
 * against the buy-in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using SQLiteNetExtensions.Extensions;
using SQLiteNetExtensions.Attributes;
using Xamarin.Forms;


namespace branoria
{
    public class SkinsPurseGame : IGame
    {
        /// <summary>
        /// Round this game is attached to; assigned only by InitNewGame or InitFromExistingRound
        /// and read by GetStatus, GetGameSetupPage and the results method.
        /// </summary>
        private RoundState roundState;
      
        public SkinsPurseGame()
        {
        }

        #region IGame 

        public string Name {get; set; }

        /// <summary>
        /// Used for every database call except the reads in InitFromExistingRound, which go through
        /// App.Context.Connection.
        /// </summary>
        public SQLiteConnection Connection { get; set;}

        public InOrOutMatch CurrentMatch {get; set;}
        
        public SkinsPurseSettings CurrentSettings { get; set; }

        /// <summary>
        /// Set true at the end of InitNewGame; InitFromExistingRound leaves it unchanged.
        /// </summary>
        public bool LoadedOK {get; set; }

        public bool IsPurchased { get; set; }

        /// <summary>
        /// Builds text such as "3 players in match (AB,CD,EF)" from players flagged InMatch; with
        /// none it returns just "0 players in match".
        /// </summary>
        public string GetStatus()
        {
            
            List<InOrOutMatchPlayer> players = CurrentMatch.MatchPlayers.Where(x => x.InMatch == true).ToList();

            List<string> list = new List<string>();

            foreach (InOrOutMatchPlayer player in players)
            {
                // First throws if the round state holds no round player with this ID, so the round
                // state must match the loaded match.
                RoundPlayer rp = roundState.RoundPlayers.Where(x=>x.ID==player.RoundPlayerId).First();
                list.Add(rp.Player.Initials);
            }

            string listInitials = string.Empty;

            for(int i=0; i < players.Count; i++)
            {
                listInitials += list[i];

                // Adds a comma after every entry except the last.
                if (i < players.Count - 1)
                {
                    listInitials += ",";
                }
            }

            string status = players.Count.ToString() + " players in match";

            if (players.Count > 0)
            {
                status += " (" + listInitials + ")";
            }
            return status;
        }

        public void InitDabaseTable() 
        {
            
            Connection.CreateTable<SkinsPurseSettings>();

        }

        public void DeleteDatabaseTable() 
        {
            Connection.DropTable<SkinsPurseSettings>();
        }

        /// <summary>
        /// Each First call throws when the round has no Skins Purse match or the match has no
        /// settings row, and in that case nothing is deleted.
        /// </summary>
        public void RemoveGameRecordForRound(int id)
        {

            // find match
            var matchToDelete = Connection.Table<InOrOutMatch>().Where(x => x.RoundId == id && x.GameName == "Skins Purse").First();

            // delete settings
            SkinsPurseSettings settings = Connection.Table<SkinsPurseSettings>().Where(x => x.MatchId == matchToDelete.ID).First();

            // delete match players
            List<InOrOutMatchPlayer> players = Connection.Table<InOrOutMatchPlayer>().Where(x => x.InOrOutMatchId == matchToDelete.ID).ToList();

            // Match players are deleted before the settings and the match row they point to.
            foreach (InOrOutMatchPlayer player in players)
            {
                Connection.Delete(player);
            }

            Connection.Delete(settings);
            
            Connection.Delete(matchToDelete);

        }

        #endregion
 
        #region IGameDefaultsScreen 

        public ContentPage GetDefaultSettingsPage()
        {
            SkinsPurseSettingsPage page = new SkinsPurseSettingsPage(this, GetDefaultSettings());
            return page;
        }

        #endregion

        /// <summary>
        /// A settings row with MatchId 0 is the stored default template. When there is none, an
        /// unsaved object with a buy-in of 10 and default values for the other fields is returned.
        /// </summary>
        private SkinsPurseSettings GetDefaultSettings() 
        {
            SkinsPurseSettings settings = Connection.Table<SkinsPurseSettings>().Where(x => x.MatchId == 0).FirstOrDefault();

            if (settings == null)
            {
                settings = new SkinsPurseSettings()
                {
                    BuyInAmount = 10
                };
            }

            return settings;
        }

        #region IGameSetupScreen 

        public ContentPage GetGameSetupPage()
        {
            SkinsPurseSetupPage page = new SkinsPurseSetupPage(this, roundState);
            return page;
        }

        /// <summary>
        /// Order matters: the match is inserted first so that its generated ID can serve as the
        /// MatchId and InOrOutMatchId of the rows inserted after it.
        /// </summary>
        public void InitNewGame(RoundState state)
        {
            roundState = state;

            InOrOutMatch match = new InOrOutMatch(){
                RoundId = state.RoundId, 
                GameName = "Skins Purse"
            };

            Connection.Insert(match);

            var defaults = GetDefaultSettings();
            
            // The defaults are copied into a new object so that inserting it creates a row for
            // this match and leaves the MatchId 0 template untouched.
            CurrentSettings = new SkinsPurseSettings() { BuyInAmount = defaults.BuyInAmount, HandicapMethod = defaults.HandicapMethod, ValidationMethod = defaults.ValidationMethod, CarryOver = defaults.CarryOver, MatchId = match.ID };

            Connection.Insert(CurrentSettings);

            foreach (var roundPlayer in state.RoundPlayers)
            {
                // Each match player starts with its round player's handicap, which can later be
                // changed for this match alone.
                InOrOutMatchPlayer player = new InOrOutMatchPlayer() { 
                    RoundPlayerId = roundPlayer.ID, 
                    InOrOutMatchId = match.ID, 
                    MatchHandicap = roundPlayer.RoundHandicap, 
                    PlusHandicap = roundPlayer.PlusHandicap 
                };

                Connection.Insert(player);
            }

            // retrieve the match and player records so that they are available in CurrentMatch
            CurrentMatch = Connection.GetWithChildren<InOrOutMatch>(match.ID);

            // GetWithChildren fills MatchPlayers but not their RoundPlayer references, which the
            // results method needs.
            UpdateRoundPlayerLinkToMatchPlayer();

            LoadedOK = true;
        }

        /// <summary>
        /// Returns false without loading anything when the round has no Skins Purse match;
        /// roundState is still replaced.
        /// </summary>
        public bool InitFromExistingRound(RoundState state)
        {
            roundState = state;
            
            var match = App.Context.Connection.Table<InOrOutMatch>().Where(x=>x.GameName=="Skins Purse" && x.RoundId == state.RoundId).FirstOrDefault();

            if (match == null)
            {
                // game instance does not exist for this round 
                return false;
            }

            CurrentMatch = App.Context.Connection.GetWithChildren<InOrOutMatch>(match.ID);

            UpdateRoundPlayerLinkToMatchPlayer();

            CurrentSettings = App.Context.Connection.Table<SkinsPurseSettings>().Where(x => x.MatchId == match.ID).FirstOrDefault();

            // An existing match without settings gets a new row copied from the defaults, the same
            // way InitNewGame creates one.
            if (CurrentSettings == null)
            {
                var defaults = GetDefaultSettings();

                CurrentSettings = new SkinsPurseSettings() { BuyInAmount = defaults.BuyInAmount, HandicapMethod = defaults.HandicapMethod, ValidationMethod = defaults.ValidationMethod, CarryOver = defaults.CarryOver, MatchId = match.ID };
              
                Connection.Insert(CurrentSettings);
            }

            return true;
        }

        /// <summary>
        /// Sets each match player's RoundPlayer from the RoundPlayer table; First throws if a
        /// referenced round player row is missing.
        /// </summary>
        private void UpdateRoundPlayerLinkToMatchPlayer()
        {
            // link each match player and its round player
            foreach (var player in CurrentMatch.MatchPlayers)
            {
                var roundPlayer = Connection.Table<RoundPlayer>().Where(x => x.ID == player.RoundPlayerId).First();

                player.RoundPlayer = roundPlayer;
            }
        }



        /// <summary>
        /// Writes back the in-memory match, its players and its settings, so CurrentMatch and
        /// CurrentSettings must both be loaded.
        /// </summary>
        public void Save()
        {
             Connection.Update(CurrentMatch);

            foreach (var player in CurrentMatch.MatchPlayers)
            {
                Connection.Update(player);
            }

            Connection.Update(CurrentSettings);
        }
        #endregion


        #region ICustomGame
        public void SaveDefault(SkinsPurseSettings settings)
        {
            // An ID of 0 means the row has never been stored, because the auto-increment key is
            // assigned on insert.
            if (settings.ID == 0)
            {
                Connection.Insert(settings);
            }
            else
            {
                Connection.Update(settings);
            }             
        }
        #endregion 

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Returns null when fewer than two players are in the match or when the given player is
        /// not one of them. Otherwise it returns that player's skins count, money won as a whole
        /// number, and the skins they took on each hole.
        /// </summary>
        public SkinsPurseResultsDisplay GetSkinsPurseResultsForPlayer(RoundPlayer roundPlayer)
        {
            List<InOrOutMatchPlayer> matchPlayers = CurrentMatch.MatchPlayers.Where(x => x.InMatch).ToList();

            Dictionary<InOrOutMatchPlayer, List<int>> dict = new Dictionary<InOrOutMatchPlayer,List<int>>();

            if (matchPlayers.Count < 2)
            {
                // 2 player minimum
                return null;
            }

            var list = matchPlayers.Select(x => x.RoundPlayerId).ToList();

            if (!list.Contains(roundPlayer.ID))
            {
                return null;
            }
            
            // Every in-match player's handicap is passed along with each player's own handicap, so
            // each adjustment can take the whole field into account.
            var handicapList = matchPlayers.Select(x => x.NumericHandicap).ToList();

            foreach (var player in matchPlayers)
            {
                // get each player's handicapped scores
                var roundPlayerForInOrOutPlayer = player.RoundPlayer;
                dict.Add(player, roundState.GetAdjustScores(roundPlayerForInOrOutPlayer, HoleSet.All, CurrentSettings.HandicapMethod, player.NumericHandicap, handicapList));
            }
     
            int total = 0;

            List<SortableSkinsPursePlayer> sortables = new List<SortableSkinsPursePlayer>();

            foreach (InOrOutMatchPlayer matchPlayer in matchPlayers)
            {
                

                // The sortables are built in the same order as matchPlayers, so index i means the
                // same player in both lists and in the golfers lists below.
                SortableSkinsPursePlayer sortableSkinsPursePlayer = new SortableSkinsPursePlayer()
                {
                    InOutMatchPlayer = matchPlayer,
                    RoundPlayerId = matchPlayer.RoundPlayerId,
                    Scores = dict[matchPlayer],
                    Position = roundState.GetRoundPlayerPositionById(matchPlayer.RoundPlayerId)
                };

                sortables.Add(sortableSkinsPursePlayer);
            }

            // game starts fresh each round so all you need to worry about is how many skins are
            // up for grabs for the current round

            int offSkinsIndex = 0;

            // Finds the requested player's index so that only that player's winning holes go into
            // holeByHoleWinning.
            for (int i = 0; i < matchPlayers.Count; i++)
            {
                if (matchPlayers[i].RoundPlayerId == roundPlayer.ID)
                {
                    offSkinsIndex = i;
                    break;
                }
            }

            int playersBeatingTheLowest = 0;
            int indexOfPlayer = 0;
            // Number of skins the next outright winner collects; it starts at 1, grows by one for
            // each unwon hole when CarryOver is on, and resets to 1 once awarded.
            int skinScore = 1;

            List<int> holeByHoleWinning = new List<int>();

            // Eighteen zeros; an entry stays 0 unless the requested player wins that hole.
            for (int i = 0; i < 18; i++)
            {
                holeByHoleWinning.Add(0);
            }

            for (int holeIndex = 0; holeIndex < 18; holeIndex++)
            {

                List<int> golfers = new List<int>();

                for (int player = 0; player < matchPlayers.Count; player++)
                {
                    golfers.Add(sortables[player].Scores[holeIndex]);
                }

                int lowScore = golfers[0];

                for (int player = 1; player < matchPlayers.Count; player++)
                {
                    if (golfers[player] < lowScore)
                    {
                        lowScore = golfers[player];
                    }
                }

                // Counts players equal to the low score; indexOfPlayer ends on the last of them,
                // which matters only when there is exactly one.
                playersBeatingTheLowest = 0;
                indexOfPlayer = 0;

                // count the # of golfers matching the low score
                for (int golfer = 0; golfer < matchPlayers.Count; golfer++)
                {
                    if (golfers[golfer] == lowScore)
                    {
                        playersBeatingTheLowest++;
                        indexOfPlayer = golfer;
                    }
                }
                if (playersBeatingTheLowest == 1)
                {
                    // Example with CarryOver on and no validation: a tie on hole 1 raises
                    // skinScore to 2, and a lone low score on hole 2 gives that player 2 skins,
                    // adds 2 to total and resets skinScore to 1.
                    if (CurrentSettings.ValidationMethod  == ValidationMethod.None || holeIndex == 17)
                    {
                        // the last hole cannot be validated, so its winner takes the skins
                        sortables[indexOfPlayer].skinsWon += skinScore;
                        total += skinScore;

                        // for offSkins it will be only the actual hole winner 
                        if (offSkinsIndex == indexOfPlayer)
                        {
                            holeByHoleWinning[holeIndex] = skinScore;
                        }
                        skinScore = 1;
                    }
                    else
                    {
                        var personalScores = sortables[indexOfPlayer].Scores;

                        // Validation needs a positive next-hole score from the winner. Otherwise
                        // the hole is neither awarded nor carried, and skinScore stays as it was.
                        if (personalScores[holeIndex + 1] > 0)
                        {
                            List<int> nextScores = new List<int>();

                            for (int i = 0; i < matchPlayers.Count; i++)
                            {

                                nextScores.Add(sortables[i].Scores[holeIndex + 1]);
                            }
                            bool winner = false;

                            // Under this method the winner fails if any other player's adjusted
                            // score on the next hole is lower than theirs.
                            if (CurrentSettings.ValidationMethod == ValidationMethod.TiesOrBeatsNextHole)
                            {

                                winner = true;

                                // the winner's next hole score must tie or beat every other player's next hole score

                                int score = nextScores[indexOfPlayer];

                                for (int i = 0; i < matchPlayers.Count; i++)
                                {

                                    if (i == indexOfPlayer)
                                    {
                                        continue;
                                    }
                                    if (score > nextScores[i])
                                    {
                                        winner = false;
                                        break;
                                    }
                                }
                            }

                            if (CurrentSettings.ValidationMethod == ValidationMethod.GrossParOrBetter)
                            {
                                // the winner's gross score on the next hole must be par or better

                                RoundPlayer roundPlayerForInOrOutPlayer = roundState.RoundPlayers.Where(x => x.ID == sortables[indexOfPlayer].RoundPlayerId).First();

                                // No handicap method and a zero handicap give the raw gross
                                // scores, which are compared to the next hole's par.
                                List<int> grossScoresForPlayer = roundState.GetAdjustScores(roundPlayerForInOrOutPlayer, HoleSet.All, HandicapMethods.None, 0.0, null); 

                                // get gross score for this person next hole 
                                int thScore = grossScoresForPlayer[holeIndex + 1];

                                if (thScore <= roundState.Pars[holeIndex + 1])
                                {
                                    winner = true;
                                }
                            }

                            // Same par test as the gross method, but using the handicap-adjusted
                            // score for the next hole.
                            if (CurrentSettings.ValidationMethod == ValidationMethod.NetParOrBetter)
                            {
                                var listScores = sortables[indexOfPlayer].Scores;

                                int thScore = listScores[holeIndex + 1];

                                if (thScore <= roundState.Pars[holeIndex + 1])
                                {
                                    winner = true;
                                }
                            }


                            if (winner)
                            {
                                sortables[indexOfPlayer].skinsWon += skinScore;
                                total += skinScore;

                                // for offSkins it will be only the actual hole winner 
                                if (offSkinsIndex == indexOfPlayer)
                                {
                                    holeByHoleWinning[holeIndex] = skinScore;
                                }
                                skinScore = 1;
                            }
                            else
                            {

                                // A winner who fails validation gets nothing. With CarryOver the
                                // skin rolls on to the next hole; without it the skin is lost.
                                if (CurrentSettings.CarryOver)
                                {
                                    skinScore++;
                                }
                            }


                        }
                    }
                }
                else
                {
                    // A tie for the low score wins nothing, and with CarryOver its skin is added
                    // to the next hole.
                    if (CurrentSettings.CarryOver)
                    {
                        skinScore++;
                    }
                }
            }


            // now calculate the winnings FOR THIS PLAYER

            double winnings = 0.0;
            int playerSkinsWon = sortables.Where(x => x.RoundPlayerId == roundPlayer.ID).First().skinsWon;

            // When total is 0 no player can have skins, so winnings stay 0 and the division by
            // total is skipped.
            if (playerSkinsWon > 0 || total > 0)
            {

                // share of all skins won by this player
                double oneSkinValue = (double)playerSkinsWon / total;

                // total buyin for one player
                double onePlayer = CurrentSettings.BuyInAmount;

                // total pot 
                double totalPot = onePlayer * matchPlayers.Count;

                // winnings = share of the pot less the buy-in
                winnings = (oneSkinValue * totalPot) - onePlayer;
            }

            if (matchPlayers.Count > 1)
            {
                // The cast truncates toward zero: with 3 players at 10 and 1 of 7 skins, 30 / 7 -
                // 10 = -5.71 becomes -5.
                int total2 = (int)winnings;

                var toReturn = new SkinsPurseResultsDisplay()
                {
                    Overall = playerSkinsWon,
                    Total = total2,
                    HoleByHole = holeByHoleWinning
                };

                return toReturn;
            }

            return null;
        }
    }



    /// <summary>
    /// One row per match holds that match's rules; the row with MatchId 0 is the default template
    /// edited on the defaults page.
    /// </summary>
    public class SkinsPurseSettings
    {
        public SkinsPurseSettings()
        {

        }

        /// <summary>
        /// Stays 0 until the row is inserted, which SaveDefault uses to choose between insert and
        /// update.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public int MatchId { get; set; }

        /// <summary>
        /// Passed to the round state's score adjustment for every in-match player.
        /// </summary>
        public HandicapMethods HandicapMethod { get; set; }

        /// <summary>
        /// None awards a lone low score at once. The other methods make the winner prove it on the
        /// next hole, except on the last hole, which is always awarded.
        /// </summary>
        public ValidationMethod ValidationMethod { get; set; }

        public bool CarryOver { get; set; }

        /// <summary>
        /// Each player's stake; the pot is this amount times the number of players in the match.
        /// </summary>
        public int BuyInAmount { get; set; }

    }

}
