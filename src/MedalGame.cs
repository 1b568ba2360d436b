/*
 * Runs a medal-style money game for a round. It stores one InOrOutMatch row named "Medal" per
 * round, a MedalSettings row linked to it by MatchId, and one InOrOutMatchPlayer row for each
 * round player. InitNewGame or InitFromExistingRound must run first, because they set the private
 * roundState and CurrentMatch that the status, setup page and results methods read. Default
 * settings are kept in a MedalSettings row whose MatchId is 0, and each match gets its own copy.
 * Results add up each in-match player's adjusted hole scores, and the players tied on the lowest
 * total split a pot of Value per player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;
using SQLiteNetExtensions.Attributes;

using SQLiteNetExtensions.Extensions;

namespace branoria
{
    public class MedalGame : IGame
    {
        public string Name { get; set; }
        public SQLite.SQLiteConnection Connection { get; set; }
        public InOrOutMatch CurrentMatch { get ; set ; }
        public bool LoadedOK { get; set; }
        public MedalSettings CurrentSettings { get; set; }

        public bool IsPurchased { get; set; }

        public string GetStatus()
        {
            var playersInMatch = CurrentMatch.MatchPlayers.Where(x => x.InMatch == true).ToList();
            var names = new List<string>();
            foreach (var player in playersInMatch)
            {
                // First throws if a match player's RoundPlayerId has no entry in roundState, so
                // the match and round state must belong to the same round.
                var rp = roundState.RoundPlayers.Where(x => x.ID == player.RoundPlayerId).First();
                names.Add(rp.Player.Initials);
            }
            var namestring = string.Empty;
            for(var i=0; i < playersInMatch.Count;i++)
            {
                namestring += names[i];
                if (i<playersInMatch.Count-1)
                {
                    namestring += ",";
                }
            }
            // For example, two in-match players with initials AB and CD give "2 players in match
            // (AB,CD)", while zero players give "0 players in match" with no brackets.
            string ret = playersInMatch.Count.ToString() + " players in match";
            if (playersInMatch.Count>0)
            {
                ret += " (" + namestring + ")";
            }

            return ret;
        }

        public void RemoveGameRecordForRound(int id)
        {
            // Both First calls throw when the round has no Medal match or that match has no
            // settings row; player rows are removed before the settings and match rows.
            var matchToDelete = Connection.Table<InOrOutMatch>().Where(x => x.RoundId == id && x.GameName == "Medal").First();
            var settings = Connection.Table<MedalSettings>().Where(x => x.MatchId == matchToDelete.ID).First();
            var players = Connection.Table<InOrOutMatchPlayer>().Where(x => x.InOrOutMatchId == matchToDelete.ID).ToList();
            foreach (var p in players)
            {
                Connection.Delete(p);
            }
            Connection.Delete(settings);
            Connection.Delete(matchToDelete);
        }

        public void InitDabaseTable()
        {
           // Only the settings table is created here; the match and match player tables are not
           // touched.
           Connection.CreateTable<MedalSettings>();
        }

        public void DeleteDatabaseTable()
        {
            Connection.DropTable<MedalSettings>();
        }

        public ContentPage GetDefaultSettingsPage()
        {
            var ret = new MedalSettingsPage(this,GetDefaultSettings());
            return ret;
        }

        /// <summary>
        /// The row with MatchId 0 holds the saved defaults. Without it, an unsaved object with
        /// Value 5 and no handicaps is returned with ID 0, which makes SaveDefault insert it.
        /// </summary>
        private MedalSettings GetDefaultSettings()
        {
            var settings = Connection.Table<MedalSettings>().Where(x => x.MatchId == 0).FirstOrDefault();
            if (settings == null)
            {
                settings = new MedalSettings()
                {
                    Value = 5,
                    UseHandicaps = false
                };
            }
            
            return settings;
        }

        public ContentPage GetGameSetupPage()
        {
            var ret = new MedalSetupPage(this, roundState);
            return ret;
        }

        /// <summary>
        /// Set by both init methods and read by GetStatus, GetGameSetupPage and the results
        /// calculation.
        /// </summary>
        RoundState roundState;
        public void InitNewGame(RoundState state)
        {
            roundState = state;
            var match = new InOrOutMatch()
            {
                RoundId = state.RoundId,
                GameName = "Medal"
            };
            Connection.Insert(match);
            // match.ID is read after the insert, so the settings and player rows below point at
            // the new match.
            var defaultSettings = GetDefaultSettings();
            // The defaults are copied into a new object so the MatchId 0 default row is not reused
            // or tied to this match.
            CurrentSettings = new MedalSettings()
            {
                UseHandicaps = defaultSettings.UseHandicaps,
                Value = defaultSettings.Value,
                MatchId = match.ID
            };
            Connection.Insert(CurrentSettings);
            foreach (var player in state.RoundPlayers)
            {
                // Handicaps are copied from the round player when the match is created; later
                // changes to the round player are not picked up here.
                var matchPlayer = new InOrOutMatchPlayer()
                {
                    RoundPlayerId = player.ID,
                    InOrOutMatchId = match.ID,
                    MatchHandicap = player.RoundHandicap,
                    PlusHandicap=player.PlusHandicap
                };
                Connection.Insert(matchPlayer);
            }
            // Reloading with children fills MatchPlayers with the rows just inserted. The link to
            // each RoundPlayer is then set so the results code can read it.
            CurrentMatch = Connection.GetWithChildren<InOrOutMatch>(match.ID, false);
            UpdateRoundPlayerLinkToMatchPlayer();
            LoadedOK = true;
        }

        public bool InitFromExistingRound(RoundState state)
        {
            roundState = state;
            // Returns false when the round has no Medal match; roundState has already been
            // replaced by then.
            var medalMatch = App.Context.Connection.Table<InOrOutMatch>().Where(x => x.GameName == "Medal" && x.RoundId == state.RoundId).FirstOrDefault();
            if (medalMatch == null)
            {
                return false;
            }
            
            CurrentMatch =  App.Context.Connection.GetWithChildren<InOrOutMatch>(medalMatch.ID, false);
            UpdateRoundPlayerLinkToMatchPlayer();
            CurrentSettings = App.Context.Connection.Table<MedalSettings>().Where(X => X.MatchId == medalMatch.ID).FirstOrDefault();

            // A match with no settings row gets one built from the current defaults and saved.
            if (CurrentSettings == null)
            {
                var defaultSettings = GetDefaultSettings();
                CurrentSettings = new MedalSettings()
                {
                    UseHandicaps = defaultSettings.UseHandicaps,
                    Value = defaultSettings.Value,
                    MatchId = medalMatch.ID
                };
                Connection.Insert(CurrentSettings);
            }

            return true;
            
        }

        private void UpdateRoundPlayerLinkToMatchPlayer()
        {
            foreach (var player in CurrentMatch.MatchPlayers)
            {
                // First throws if a match player refers to a round player row that does not exist.
                var rp = Connection.Table<RoundPlayer>().Where(x => x.ID == player.RoundPlayerId).First();
                player.RoundPlayer = rp;
            }
        }

        /// <summary>
        /// Writes the match, every match player (including InMatch flags and handicaps) and the
        /// settings as updates, so these rows must already exist.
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

        public void SaveDefault(MedalSettings settings)
        {
            // An ID of 0 means the row was never stored. MatchId is kept as given, so a defaults
            // object stays at MatchId 0.
            if (settings.ID == 0)
            {
                Connection.Insert(settings);
            }
            else
            {
                Connection.Update(settings);
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Returns null when no one is in the match, when the given player is not in it, or when
        /// only one player is in it.
        /// </summary>
        public MedalGameResultsDisplay GetMedalResultsForPlayer (RoundPlayer roundPlayer)
        {
            MedalGameResultsDisplay container = null;
            var adjustedScoreDict = new Dictionary<InOrOutMatchPlayer, List<int>>();
            var matchPlayers = CurrentMatch.MatchPlayers.Where(x => x.InMatch == true).ToList();
            if (matchPlayers.Count == 0)
            {
                return null;
            }
            
            var allRoundPlayers = matchPlayers.Select(x => x.RoundPlayerId).ToList();
            if (!allRoundPlayers.Contains(roundPlayer.ID))
            {
                return null;
            }
            var thisMatchPlayer = matchPlayers.Where(p => p.RoundPlayerId == roundPlayer.ID).First();
            
            foreach (var matchPlayer in matchPlayers)
            {
                var rp = matchPlayer.RoundPlayer;

                // With handicaps the scores are adjusted off the scorecard using each player's
                // numeric handicap; otherwise no handicap method is applied.
                if (CurrentSettings.UseHandicaps)
                {
                    adjustedScoreDict.Add(matchPlayer, roundState.GetAdjustScores(rp, HoleSet.All, HandicapMethods.OffScorecard, matchPlayer.NumericHandicap));
                }
                else

                    adjustedScoreDict.Add(matchPlayer, roundState.GetAdjustScores(rp, HoleSet.All, HandicapMethods.None, matchPlayer.NumericHandicap));
            }

            var scores = new List<SortableMedalScore>();
            foreach (var score in adjustedScoreDict)
            {
                var list = score.Value;
                int total = 0;
                foreach (var item in list)
                {
                    total += item;
                }
                scores.Add(new SortableMedalScore()
                {
                    NetScore = total,
                    Player = score.Key
                });
            }

            // Scores are sorted in ascending order, so the first entry is the lowest and winning
            // total, and count is the number of players tied on it.
            scores = scores.OrderBy(x => x.NetScore).ToList();
            var winningScore = scores[0].NetScore;
            int count = 0;
            for (int i = 0; i < scores.Count; i++)
            {
                if (scores[i].NetScore==winningScore)
                {
                    count++; 
                }

            }

            
            var winningsValue = CurrentSettings.Value;
            var playerCount = matchPlayers.Count;
            // Each in-match player stakes Value. For example, a Value of 5 with 4 players gives a
            // pot of 20.
            var winningPot = winningsValue * playerCount;
            
            int netWin;
            var thisPlayerScore = scores.Where(x => x.Player.ID == thisMatchPlayer.ID).First().NetScore;
            if (thisPlayerScore == winningScore)
            {
                // With two tied winners, each gets 20/2 - 5 = 5, and losers get -5. Integer
                // division truncates, so three winners would get 6 - 5 = 1 each.
                netWin = (winningPot / count) - winningsValue;
            }
            else
            {
                netWin = -1 * winningsValue;
            }
            // With a single player the result is still computed, but null is returned.
            if (matchPlayers.Count>1)
            {
                container = new MedalGameResultsDisplay();
                container.Overall = thisPlayerScore;
                container.Total = netWin;
            }
            return container;
        }
    }

    
    /// <summary>
    /// Settings stored either per match, through MatchId, or as the defaults at MatchId 0. Value is
    /// the stake each player puts into the pot.
    /// </summary>
    public class MedalSettings
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int MatchId { get; set; }
        public bool UseHandicaps { get; set; }
        public int Value { get; set; }
    }

}
