/*
 * Runs a per-round "Dot" side game: each player collects dots on each of 18 holes, and at the end
 * players settle the difference in dots at a per-dot value. InitNewGame or InitFromExistingRound
 * must run first, because they set the shared round state, the current match and settings, and the
 * in-memory dot grid that every other member reads. AddDot and SubtractDot change only that grid,
 * SaveScores writes it into a DotMatchScores row as comma-separated strings for up to five
 * players, and Save writes the match, match players and settings. A DotSettings row with MatchId 0
 * holds the saved defaults that each new match copies.
 */
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace branoria
{
    public class DotGame : IGame
    {
        /// <summary>
        /// Set by both init methods; its RoundPlayers supply initials and grid row positions.
        /// </summary>
        private RoundState roundState;

        public DotGame()
        {
        }

        public string Name { get; set; }

        public SQLiteConnection Connection { get; set; }

        public bool LoadedOK { get; set; }

        public InOrOutMatch CurrentMatch { get; set; }

        public DotSettings CurrentSettings { get; set; }

        public bool IsPurchased { get; set; }

        /// <summary>
        /// Counts only players flagged InMatch and appends their initials, for example "2 players
        /// in match (AB,CD)"; with nobody in the match it is just "0 players in match".
        /// </summary>
        public string GetStatus()
        {
            var playersInMatch = CurrentMatch.MatchPlayers.Where(x => x.InMatch == true).ToList();

            List<string> initials = new List<string>();
            foreach (InOrOutMatchPlayer player in playersInMatch)
            {
                // Each match player must have a matching round player, or First throws.
                var initial = roundState.RoundPlayers.Where(x => x.ID == player.RoundPlayerId).First().Player.Initials;
                initials.Add(initial);
            }
            string names = string.Empty;
            for (int i = 0; i < playersInMatch.Count; i++)
            {
                names = names + initials[i];
                if (i < playersInMatch.Count - 1)
                {
                    names = names + ",";
                }
            }

            string status = playersInMatch.Count + " players in match";
            if (playersInMatch.Count > 0)
            {
                status = status + " (" + names + ")";
            }

            return status;
        }

        /// <summary>
        /// All four lookups use First and run before any delete, so a round missing its Dot match,
        /// settings or scores row fails before anything is removed.
        /// </summary>
        public void RemoveGameRecordForRound(int id)
        {
            InOrOutMatch matchToDelete = Connection.Table<InOrOutMatch>().Where(x => (x.RoundId == id) && (x.GameName == "Dot")).First();

            DotSettings dotSettings = Connection.Table<DotSettings>().Where(x => x.MatchId == matchToDelete.ID).First();

            var matchPlayers = Connection.Table<InOrOutMatchPlayer>().Where(x => x.InOrOutMatchId == matchToDelete.ID).ToList();

            var scores = Connection.Table<DotMatchScores>().Where(x => x.InOrOutMatchID == matchToDelete.ID).First();

            foreach (InOrOutMatchPlayer matchPlayer in matchPlayers)
            {
                Connection.Delete(matchPlayer);
            }
            Connection.Delete(dotSettings);
            Connection.Delete(matchToDelete);
            Connection.Delete(scores);
        }

        public void InitDabaseTable()
        {
            Connection.CreateTable<DotSettings>();
            Connection.CreateTable<DotMatchScores>();
        }

        public void DeleteDatabaseTable()
        {
            Connection.DropTable<DotSettings>();
            Connection.DropTable<DotMatchScores>();
        }

        public ContentPage GetDefaultSettingsPage()
        {
            DotSettingsPage page = new DotSettingsPage(this, GetDefaultSettings());
            return page;
        }

        /// <summary>
        /// A stored row with MatchId 0 is the user's saved default; if there is none, an unsaved
        /// object with ID 0 and a value of 5 is returned.
        /// </summary>
        private DotSettings GetDefaultSettings()
        {
            DotSettings settings = Connection.Table<DotSettings>().Where(x => x.MatchId == 0).FirstOrDefault();
            if (settings == null)
            {
                settings = new DotSettings()
                {
                    Value = 5,
                };
            }
            return settings;
        }

        public ContentPage GetGameSetupPage()
        {
            DotSetupPage page = new DotSetupPage(this, roundState);
            return page;
        }

        /// <summary>
        /// Order matters: the match row is inserted first so the ID that sqlite-net assigns on
        /// insert can be stamped on the settings, player and score rows.
        /// </summary>
        public void InitNewGame(RoundState state)
        {
            roundState = state;
            InOrOutMatch matchRecord = new InOrOutMatch()
            {
                RoundId = state.RoundId,
                GameName = "Dot",
            };

            Connection.Insert(matchRecord);

            //create settings record
            DotSettings defaultsettings = GetDefaultSettings();

            // Defaults are copied into a new row tied to this match, so later edits to the match
            // value leave the MatchId 0 defaults untouched.
            CurrentSettings = new DotSettings()
            {
                Value = defaultsettings.Value,
                MatchId = matchRecord.ID,
            };
            Connection.Insert(CurrentSettings);


            //create match players
            foreach (RoundPlayer roundPlayer in state.RoundPlayers)
            {
                InOrOutMatchPlayer matchPlayer = new InOrOutMatchPlayer()
                {
                    RoundPlayerId = roundPlayer.ID,
                    InOrOutMatchId = matchRecord.ID,
                    MatchHandicap = roundPlayer.RoundHandicap,
                    PlusHandicap = roundPlayer.PlusHandicap,
                };
                Connection.Insert(matchPlayer);
            }

            // One grid row per round player and one column per hole, all starting at zero.
            _dots = new int[state.RoundPlayers.Count, 18];

            DotMatchScores newScore = new DotMatchScores();
            newScore.Init();
            newScore.InOrOutMatchID = matchRecord.ID;
            Connection.Insert(newScore);

            // The match is reloaded with its child rows so MatchPlayers is filled for Save,
            // SaveScores and the results.
            CurrentMatch = Connection.GetWithChildren<InOrOutMatch>(matchRecord.ID);
            UpdateRoundPlayerLinkToMatchPlayer();
            LoadedOK = true;
        }

        /// <summary>
        /// Returns false when the round has no Dot match; otherwise it restores the match, its
        /// settings and the dot grid.
        /// </summary>
        public bool InitFromExistingRound(RoundState state)
        {
            roundState = state;
            InOrOutMatch matchRecord = App.Context.Connection.Table<InOrOutMatch>().Where(x => (x.GameName == "Dot") && (x.RoundId == state.RoundId)).FirstOrDefault();
            if (matchRecord == null)
            {
                return false;
            }

            CurrentMatch = App.Context.Connection.GetWithChildren<InOrOutMatch>(matchRecord.ID);

            UpdateRoundPlayerLinkToMatchPlayer();

            CurrentSettings = App.Context.Connection.Table<DotSettings>().Where(x => x.MatchId == matchRecord.ID).FirstOrDefault();
            // A match saved without a settings row gets one built from the current defaults.
            if (CurrentSettings == null)
            {
                DotSettings defaultsettings = GetDefaultSettings();

                CurrentSettings = new DotSettings()
                {
                    Value = defaultsettings.Value,
                    MatchId = matchRecord.ID,
                };
                Connection.Insert(CurrentSettings);
            }

            _dots = new int[CurrentMatch.MatchPlayers.Count, 18];
            var scores = App.Context.Connection.Table<DotMatchScores>().Where(x => x.InOrOutMatchID == matchRecord.ID).First();
            // Only the first five player rows have stored strings; any further rows stay at zero.
            if (CurrentMatch.MatchPlayers.Count > 0)
            {
                PopulateRow(scores.Player1Dots, 0);
            }
            if (CurrentMatch.MatchPlayers.Count > 1)
            {
                PopulateRow(scores.Player2Dots, 1);
            }
            if (CurrentMatch.MatchPlayers.Count > 2)
            {
                PopulateRow(scores.Player3Dots, 2);
            }
            if (CurrentMatch.MatchPlayers.Count > 3)
            {
                PopulateRow(scores.Player4Dots, 3);
            }
            if (CurrentMatch.MatchPlayers.Count > 4)
            {
                PopulateRow(scores.Player5Dots, 4);
            }
            return true;
        }

        /// <summary>
        /// Attaches each match player's RoundPlayer object by ID, which the child load does not
        /// fill in; a missing round player makes First throw.
        /// </summary>
        private void UpdateRoundPlayerLinkToMatchPlayer()
        {
            foreach (InOrOutMatchPlayer matchPlayer in CurrentMatch.MatchPlayers)
            {
                var roundPlayer = Connection.Table<RoundPlayer>().Where(x => x.ID == matchPlayer.RoundPlayerId).First();
                matchPlayer.RoundPlayer = roundPlayer;
            }
        }

        /// <summary>
        /// Expects the 18-value form written by CreateStringFromRow; each value goes into the
        /// matching column of the given row.
        /// </summary>
        private void PopulateRow(string s, int row)
        {
            string[] values = s.Split(',');
            for (int i = 0; i < values.Length; i++)
            {
                _dots[row, i] = int.Parse(values[i]);
            }
        }

        /// <summary>
        /// Rewrites only the string columns for players present, then updates the single scores row
        /// for the current match.
        /// </summary>
        public void SaveScores()
        {
            DotMatchScores score = App.Context.Connection.Table<DotMatchScores>().Where(x => x.InOrOutMatchID == CurrentMatch.ID).First();

            if (CurrentMatch.MatchPlayers.Count > 0)
            {
                score.Player1Dots = CreateStringFromRow(0);
            }
            if (CurrentMatch.MatchPlayers.Count > 1)
            {
                score.Player2Dots = CreateStringFromRow(1);
            }
            if (CurrentMatch.MatchPlayers.Count > 2)
            {
                score.Player3Dots = CreateStringFromRow(2);
            }

            if (CurrentMatch.MatchPlayers.Count > 3)
            {
                score.Player4Dots = CreateStringFromRow(3);
            }
            if (CurrentMatch.MatchPlayers.Count > 4)
            {
                score.Player5Dots = CreateStringFromRow(4);
            }

            Connection.Update(score);
        }

        /// <summary>
        /// Produces 18 values joined by commas with no trailing comma, for example "0,1,0,...,0".
        /// </summary>
        private string CreateStringFromRow(int row)
        {
            string s = string.Empty;
            for (int i = 0; i < 18; i++)
            {
                s = s + _dots[row, i].ToString();
                if (i < 17)
                {
                    s = s + ",";
                }
            }
            return s;
        }

        /// <summary>
        /// Writes the match, each match player and the settings; dot counts are saved separately by
        /// SaveScores.
        /// </summary>
        public void Save()
        {
            Connection.Update(CurrentMatch);

            //update match players
            foreach (InOrOutMatchPlayer matchPlayer in CurrentMatch.MatchPlayers)
            {
                Connection.Update(matchPlayer);
            }

            Connection.Update(CurrentSettings);
        }

        /// <summary>
        /// ID 0 means the settings were never stored, for example the fallback from
        /// GetDefaultSettings, so they are inserted; otherwise the existing row is updated.
        /// </summary>
        public void SaveDefault(DotSettings settings)
        {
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
        /// Rows are players, columns are holes 0 to 17; allocated by the init methods.
        /// </summary>
        private int[,] _dots;

        public void AddDot(int playerIdx, int hole)
        {
            _dots[playerIdx, hole]++;
        }

        public void SubtractDot(int playerIdx, int hole)
        {
            // The count is decremented with no floor check.
            _dots[playerIdx, hole]--;
        }

        /// <summary>
        /// Returns null before a match is loaded; otherwise one count per match player, in row
        /// order, for the given hole.
        /// </summary>
        public List<int> DotsForHole(int hole)
        {
            if (CurrentMatch == null)
            {
                return null;
            }
            List<int> dots = new List<int>();
            for (int i = 0; i < CurrentMatch.MatchPlayers.Count; i++)
            {
                dots.Add(_dots[i, hole]);
            }
            return dots;
        }

        /// <summary>
        /// Returns null when no one is in the match or the given player is not in it.
        /// </summary>
        public DotGameResultsDisplay GetDotResultsForPlayer(RoundPlayer roundPlayer)
        {
            var playerList = CurrentMatch.MatchPlayers.Where(x => x.InMatch).ToList();

            if (playerList.Count == 0)
            {
                return null;
            }

            var playerIdsInMatch = playerList.Select(x => x.RoundPlayerId).ToList();
            if (!playerIdsInMatch.Contains(roundPlayer.ID))
            {
                return null;
            }

            List<RoundPlayer> roundPlayerInGame = new List<RoundPlayer>();

            List<int> dotsPerHole = new List<int>();
            // A single 18-slot buffer is reused for every player and overwritten on each call to
            // DotsForRoundPlayer.
            for (int i = 0; i < 18; i++)
            {
                dotsPerHole.Add(0);
            }

            DotGameResultsDisplay results = new DotGameResultsDisplay();
            Dictionary<int, int> dotsPerPlayer = new Dictionary<int, int>();

            foreach (InOrOutMatchPlayer player in playerList)
            {
                RoundPlayer matchRoundPlayer = roundState.RoundPlayers.Where(x => x.ID == player.RoundPlayerId).First();
                roundPlayerInGame.Add(matchRoundPlayer);
                dotsPerPlayer.Add(matchRoundPlayer.ID, DotsForRoundPlayer(matchRoundPlayer, dotsPerHole));

                if (player.RoundPlayerId == roundPlayer.ID)
                {
                    // Copied at once, because the next player's call would overwrite the shared
                    // buffer.
                    results.HoleByHole = new List<int>(dotsPerHole);
                }
            }

            int numberOfDots = dotsPerPlayer[roundPlayer.ID];

            int totalPointsOwed = 0;
            // Owed amount sums this player's dots minus each opponent's: with 7 dots against
            // opponents on 4 and 9, it is (7-4)+(7-9)=1, and at a value of 5 the Total is 5; a
            // negative result means the player owes.
            foreach (var opponent in roundPlayerInGame)
            {
                if (opponent.ID != roundPlayer.ID)
                {
                    totalPointsOwed = totalPointsOwed + (numberOfDots - dotsPerPlayer[opponent.ID]);

                }
            }

            results.Overall = numberOfDots;
            results.Total = CurrentSettings.Value * totalPointsOwed;

            return results;
        }

        /// <summary>
        /// Finds the grid row from the player's position in the round, sums the 18 holes and fills
        /// the caller's buffer with the per-hole counts as a side effect.
        /// </summary>
        private int DotsForRoundPlayer(RoundPlayer player, List<int> dotsPerHole)
        {
            int playerIdx = roundState.GetRoundPlayerPositionById(player.ID);
            int total = 0;
            for (int i = 0; i < 18; i++)
            {
                total += _dots[playerIdx, i];
                dotsPerHole[i] = _dots[playerIdx, i];
            }
            return total;
        }
    }

    /// <summary>
    /// One row per match links a per-dot value to a match by MatchId, and the row with MatchId 0
    /// holds the defaults; GetDotResultsForPlayer multiplies the net dot difference by Value.
    /// </summary>
    public class DotSettings
    {
        public DotSettings()
        {
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public int MatchId { get; set; }

        public double Value { get; set; }
    }
}
