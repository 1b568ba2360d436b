/*
 * Creates, loads, saves and scores the Nassau betting matches for one golf round, storing matches,
 * their settings, their players and manual presses in SQLite tables. InitNewGame builds every
 * head-to-head pairing plus fixed team pairings for four- or five-player rounds, then inserts
 * them. InitFromExistingRound rebuilds the same in-memory graph from the tables. Either init
 * method must run before Save, GetNassauMatchResultsForPlayer or GetGameSetupPage, because those
 * read _currentMatches and the roundState field that init sets. Settings come from a default row
 * stored with NassauMatchId 0, and each match gets its own copy.
 */
using System.Linq.Expressions;
using System;
using System.Collections.Generic;
using SQLite;
using System.Linq;
using branoria;

using Xamarin.Forms;
using SQLiteNetExtensions.Extensions;

namespace branoria
{
	/// <summary>
	/// Nassau game.
	/// </summary>
	public class NassauGame : IGame
	{
		/// <summary>
		/// In-memory matches for the current round. Each one carries its Settings and
		/// NassauPlayers, which are not database columns and are filled by hand.
		/// </summary>
		List<NassauMatch> _currentMatches;

		public NassauGame ()
		{
			_currentMatches = new List<NassauMatch>();
		}



		public string Name { get; set; }

		public SQLiteConnection Connection { get; set; }

		public List<NassauMatch> CurrentMatches
		{
			get { return _currentMatches; }
			set { _currentMatches = value; }
		}

		public bool LoadedOK { get; set; }
		public bool IsPurchased { get; set; }

		/// <summary>
		/// Creates all four tables the game uses. DeleteDatabaseTable drops the same four.
		/// </summary>
		public void InitDabaseTable()
		{
			Connection.CreateTable<NassauMatch>();
			Connection.CreateTable<NassauSettings>();
			Connection.CreateTable<NassauMatchPlayer>();
			Connection.CreateTable<ManualPress>();
		}

		public void DeleteDatabaseTable()
		{
			Connection.DropTable<NassauMatch> ();
			Connection.DropTable<NassauSettings> ();
			Connection.DropTable<NassauMatchPlayer> ();
			Connection.DropTable<ManualPress> ();
		}

		public string GetStatus()
		{
			// Only matches with On set count, so a freshly created round reports 0 until matches
			// are switched on.
			var allTurnedOnMatches = _currentMatches.Where (x => x.On).ToList ();

			var status = allTurnedOnMatches.Count + " matches turned on";

			return status;
		}


		/// <summary>
		/// Gets the default settings.
		/// This rescues the user from having to select the same settings for each match
		/// </summary>
		/// <returns>The default settings.</returns>
		public NassauSettings GetDefaultSettings ()
		{
			// The defaults row is the settings row with NassauMatchId 0, which SaveDefault writes.
			// If no such row exists, the hard-coded values below are returned unsaved, with ID 0.
			NassauSettings settings = Connection.Table<NassauSettings> ().Where (x => x.NassauMatchId == 0).FirstOrDefault();
			if (settings == null) {
				settings = new NassauSettings {
					NassauType = NassauType.FrontBackOverall,
					ScoringStyle = ScoringStyle.OneLow,
					HandicapMethod = HandicapMethods.OffLowestPlayer,
					FrontValue = 10,
					BackValue = 10,
					OverAllValue = 20,
					PressOption = PressOption.Auto2Down,
					FrontPressValue = 10,
					BackPressValue = 10,
					CloseoutValue = 50
				};
			}

			return settings;
		}

		/// <summary>
		/// Generates a new settings object based on saved defaults.
		/// This ensures that the next match will have the same settings as the previous match,
		/// which is much, much easier for clients.
		/// 
		/// NB: there could be a better ORM solution, but the sharing of the settings object
		/// was resulting in the same DB ID being used for all setting objects.  New objects would overwrite
		/// old ones on every save.
		/// </summary>
		/// <returns>The settings based on defaults.</returns>
		NassauSettings NewSettingsBasedOnDefaults()
		{
			// Copies the defaults field by field into a fresh object with ID 0. Each insert then
			// gets its own row and never updates the defaults row.
			NassauSettings defaultsettings = GetDefaultSettings ();
			NassauSettings settings = new NassauSettings () {
				NassauType = defaultsettings.NassauType,
				ScoringStyle = defaultsettings.ScoringStyle,
				HandicapMethod = defaultsettings.HandicapMethod,
				FrontValue = defaultsettings.FrontValue,
				BackValue = defaultsettings.BackValue,
				OverAllValue = defaultsettings.OverAllValue,
				PressOption = defaultsettings.PressOption,
				FrontPressValue = defaultsettings.FrontPressValue,
				BackPressValue = defaultsettings.BackPressValue,
				CloseoutValue = defaultsettings.CloseoutValue
			};

			return settings;
		}

		public void RemoveGameRecordForRound(int id)
		{
			// Deletes each match's settings, players and manual presses before the match row
			// itself. First throws if a match has no settings row.
			var allMatches = Connection.Table<NassauMatch> ().Where (x => x.RoundId == id).ToList ();

			foreach (var match in allMatches) {
				var allNassauSettings = Connection.Table<NassauSettings> ().Where (x => x.NassauMatchId == match.ID).First ();
				Connection.Delete (allNassauSettings);

				var nassauPlayers = Connection.Table<NassauMatchPlayer> ().Where (x => x.NassauMatchId == match.ID).ToList ();
				foreach (var player in nassauPlayers) {
					Connection.Delete (player);
				}

				var nassauManualPresses = Connection.Table<ManualPress>().Where (x => x.NassauMatchID == match.ID).ToList();
				foreach (var press in nassauManualPresses) {
					Connection.Delete (press);
				}

				//Finally delete the match
				Connection.Delete (match);
			}
		}

		/// <summary>
		/// Set by InitNewGame or InitFromExistingRound. GetGenericMatchAndSettings reads its
		/// RoundId, and the results and setup-page methods pass it on.
		/// </summary>
		RoundState roundState;
		/// <summary>
		/// Builds matches for the round's players and then saves them all. Any matches already held
		/// in memory are discarded first.
		/// </summary>
		public void InitNewGame(RoundState state)
		{
			roundState = state;

			_currentMatches.Clear ();
			// matchOrder equals i at the start of each inner loop, so j runs from i and the i != j
			// test skips j == i. This yields each unordered pair once, and all pairs that start
			// with player i share MatchOrder i. With 3 players: (0,1) and (0,2) get order 0, (1,2)
			// gets order 1, and matchOrder ends at 3.
			int matchOrder = 0;
			for (int i = 0; i < roundState.RoundPlayers.Count; i++) {
				for (int j = matchOrder; j < roundState.RoundPlayers.Count; j++) {
					if (i != j) {

						var newMatch = GetGenericMatchAndSettings ();
						newMatch.MatchOrder = matchOrder;

						// The second argument is the team index: the first player is team 0 and
						// the second is team 1.
						AddNassauPlayerToMatchFromRoundPlayer (roundState.RoundPlayers[i], newMatch, 0);
						AddNassauPlayerToMatchFromRoundPlayer (roundState.RoundPlayers[j], newMatch, 1);
				
						newMatch.Name = roundState.RoundPlayers[i].Player.Initials + " vs. " + roundState.RoundPlayers[j].Player.Initials;
					}
				}
				matchOrder++;
			}

			//For 4 player rounds, we will add the extra matches, that have teams
			if (roundState.RoundPlayers.Count == 4) {
				// The three ways of splitting four players into two pairs: 01 v 23, 02 v 13, 03 v
				// 12. They take MatchOrder values 4, 5 and 6 after the six singles.
				int[,] teamOneIndexArray = new int[,] { { 0, 1 }, { 0, 2 }, { 0, 3 } };
				int[,] teamTwoIndexArray = new int[,] { { 2, 3 }, { 1, 3 }, { 1, 2 } };

				for (int i = 0; i < 3; i++) {
					var newMatch = GetGenericMatchAndSettings ();
					newMatch.MatchOrder = matchOrder;
					AddNassauPlayerToMatchFromRoundPlayer (state.RoundPlayers [teamOneIndexArray [i, 0]], newMatch, 0);
					AddNassauPlayerToMatchFromRoundPlayer (state.RoundPlayers [teamOneIndexArray [i, 1]], newMatch, 0);
					// Team one is team index 0 and team two index 1, in the order of adding too.
					AddNassauPlayerToMatchFromRoundPlayer (state.RoundPlayers [teamTwoIndexArray [i, 0]], newMatch, 1);
					AddNassauPlayerToMatchFromRoundPlayer (state.RoundPlayers [teamTwoIndexArray [i, 1]], newMatch, 1);

					var teamOne = roundState.RoundPlayers [teamOneIndexArray [i, 0]].Player.Initials + "/" + roundState.RoundPlayers [teamOneIndexArray [i, 1]].Player.Initials;
					var teamTwo = roundState.RoundPlayers [teamTwoIndexArray [i, 0]].Player.Initials + "/" + roundState.RoundPlayers [teamTwoIndexArray [i, 1]].Player.Initials;
					var matchName = teamOne + " vs " + teamTwo;
					newMatch.Name = matchName;
					matchOrder += 1;
				}
			}
			//For 5 player rounds, we will add the extra matches, that have teams
			else if (roundState.RoundPlayers.Count == 5) {

				// For five players, the 0/1 pair plays each of the three pairs drawn from players
				// 2–4. Other pairings are not generated.
				int[,] teamOneIndexArray = new int[,] { { 0, 1 }, { 0, 1 }, { 0, 1 } };
				int[,] teamTwoIndexArray = new int[,] { { 2, 3 }, { 2, 4 }, { 3, 4 } };

				for (int i = 0; i < 3; i++) {
					var newMatch = GetGenericMatchAndSettings ();
					newMatch.MatchOrder = matchOrder;
					AddNassauPlayerToMatchFromRoundPlayer (state.RoundPlayers [teamOneIndexArray [i, 0]], newMatch, 0);
					AddNassauPlayerToMatchFromRoundPlayer (state.RoundPlayers [teamOneIndexArray [i, 1]], newMatch, 0);
					AddNassauPlayerToMatchFromRoundPlayer (state.RoundPlayers [teamTwoIndexArray [i, 0]], newMatch, 1);
					AddNassauPlayerToMatchFromRoundPlayer (state.RoundPlayers [teamTwoIndexArray [i, 1]], newMatch, 1);

					var teamOne = roundState.RoundPlayers [teamOneIndexArray [i, 0]].Player.Initials + "/" + roundState.RoundPlayers [teamOneIndexArray [i, 1]].Player.Initials;
					var teamTwo = roundState.RoundPlayers [teamTwoIndexArray [i, 0]].Player.Initials + "/" + roundState.RoundPlayers [teamTwoIndexArray [i, 1]].Player.Initials;
					var matchName = teamOne + " vs " + teamTwo;
					newMatch.Name = matchName;
					matchOrder += 1;
				}
			}

			// The inserts run only after every match is fully built, because the match IDs used as
			// foreign keys exist only once each match is inserted.
			SaveNewMatchToDatabase ();

			LoadedOK = true;
		}

		void SaveNewMatchToDatabase()
		{
			// Both keys must exist in the settings table and hold the name of a NassauType member.
			// Otherwise the dereference or the Enum.Parse below throws before any match is saved.
			KVSettings indivNassauDefaultSetting = App.Context.Connection.Table<KVSettings>().Where(x => x.Key == "IndividualNassauDefault").FirstOrDefault();
			NassauType indivNassauType = (NassauType)System.Enum.Parse (typeof(NassauType), indivNassauDefaultSetting.Value);

			KVSettings teamNassauDefaultSetting = App.Context.Connection.Table<KVSettings>().Where(x => x.Key == "TeamNassauDefault").FirstOrDefault();
			NassauType teamNassauType = (NassauType)System.Enum.Parse (typeof(NassauType), teamNassauDefaultSetting.Value);

			foreach (var newMatch in _currentMatches) {

				// sqlite-net fills the AutoIncrement ID on insert. That ID then overwrites the 0
				// stored earlier in the settings and players.
				Connection.Insert (newMatch);

				//update the saved settings with the inserted id of the match
				newMatch.Settings.NassauMatchId = newMatch.ID;
				// Two-player matches take the individual default type and four-player matches the
				// team default. Any other count keeps the type copied from the defaults.
				if (newMatch.NassauPlayers.Count == 2) {
					newMatch.Settings.NassauType = indivNassauType;
				} else if (newMatch.NassauPlayers.Count == 4) {
					newMatch.Settings.NassauType = teamNassauType;
				}


			
				Connection.Insert (newMatch.Settings);

				foreach (var nassauPlayer in newMatch.NassauPlayers) {
					nassauPlayer.NassauMatchId = newMatch.ID;
					Connection.Insert (nassauPlayer);
				}
			}

			Console.WriteLine ("saved new matches");
		}

		/// <summary>
		/// Registers the match in _currentMatches straight away. The caller fills in players and
		/// name afterwards on the same object.
		/// </summary>
		NassauMatch GetGenericMatchAndSettings()
		{
			NassauMatch newMatch = new NassauMatch {
				RoundId = roundState.RoundId,
				On = false
			};

			_currentMatches.Add (newMatch);

			NassauSettings settings = NewSettingsBasedOnDefaults ();

			// The match is not yet inserted, so this is 0 here. SaveNewMatchToDatabase replaces it
			// with the real ID.
			settings.NassauMatchId = newMatch.ID;

			newMatch.Settings = settings;
			return newMatch;
		}

		NassauMatchPlayer AddNassauPlayerToMatchFromRoundPlayer(RoundPlayer roundPlayer, NassauMatch match, int teamIndex)
		{
			// MatchHandicap starts as the player's round handicap. NassauMatchId is also 0 until
			// save.
			NassauMatchPlayer nassauPlayer = new NassauMatchPlayer {
				NassauMatchId = match.ID,
				MatchHandicap = roundPlayer.RoundHandicap,
				PlusHandicap = roundPlayer.PlusHandicap,
				RoundPlayerId = roundPlayer.ID,
				TeamIndex = teamIndex
			};

			match.NassauPlayers.Add (nassauPlayer);
			return nassauPlayer;
		}

		public bool InitFromExistingRound(RoundState state)
		{
			roundState = state;

			// Replaces the list with this round's stored matches. Their NassauPlayers lists start
			// empty from the constructor, and Settings starts null.
			_currentMatches = Connection.Table<NassauMatch> ().Where (x => x.RoundId == state.RoundId).ToList();

			//Load SETTINGS
			var settings = Connection.Table<NassauSettings> ().Select(x => x); 
			var settingsList = settings.ToList();

			foreach (var match in _currentMatches) {

				//Add the settings Object
				NassauSettings matchSetting = settingsList.Where(x => x.NassauMatchId == match.ID).First();
				match.Settings = matchSetting;

				//load the players
				var nassauPlayers = Connection.Table<NassauMatchPlayer> ().Where (x => x.NassauMatchId == match.ID).ToList ();
				foreach (var player in nassauPlayers) {
					match.NassauPlayers.Add (player);
				}
			}

			// No failure path returns false, so errors surface as exceptions.
			return true;
		}

		public override string ToString ()
		{
			return Name;
		}

		public void Save()
		{

			foreach (var match in _currentMatches) {
				// NassauPlayers and Settings are marked Ignore, so UpdateWithChildren writes only
				// the match's own columns; the settings and players are written by themselves.
				Connection.UpdateWithChildren (match);
				// Settings and players are updated by their own IDs, so they must already have
				// been inserted.
				Connection.Update (match.Settings);
				foreach (var player in match.NassauPlayers) {
					Connection.Update (player);
				}
			}
		}

		public void SaveDefault(NassauSettings settings)
		{
			// An ID of 0 means the defaults have never been stored, as happens when
			// GetDefaultSettings falls back to built-in values. Insert then assigns the ID.
			if (settings.ID == 0) {
				Connection.Insert (settings);
			} else {
				Connection.Update (settings);
			}
		}

		/// <summary>
		/// Returns the match results for a player in this game
		/// </summary>
		/// <returns>The match results for player.</returns>
		/// <param name="player">Player.</param>
		public List<NassauMatchResultDisplay> GetNassauMatchResultsForPlayer(RoundPlayer player)
		{
			List<NassauMatchResultDisplay> resultList = new List<NassauMatchResultDisplay> ();

			List<NassauMatch> allMatchesForPlayer = new List<NassauMatch> ();
			//get only matches that this player is on...
			foreach (var match in _currentMatches) {
				foreach (var nassauPlayer in match.NassauPlayers) {
					if (nassauPlayer.RoundPlayerId == player.ID && match.On) {
						allMatchesForPlayer.Add (match);
					}
				}
			}

			//for each match, create a result display item
			foreach (var match in allMatchesForPlayer) {

				// The player's own entry is passed to the calculators so they can score from that
				// player's side.
				NassauMatchPlayer nassauPlayer = match.NassauPlayers.Where (x => x.RoundPlayerId == player.ID).First ();

				if (match.Settings.NassauType == NassauType.FrontBackOverall) {
					NassauMatchCalculator matchFront = new NassauMatchCalculator (match, nassauPlayer, roundState, HoleSet.Front);
					NassauMatchCalculator matchBack = new NassauMatchCalculator (match, nassauPlayer, roundState, HoleSet.Back);

					// 18 is passed to both halves, and each calculator is told which HoleSet to
					// use.
					var front = matchFront.GetResults (18);
					var back = matchBack.GetResults (18);

					// The overall bet is decided by the sign of the summed primary-row standings,
					// not by the front and back totals. For example, front 10 and back −10 with
					// standings +2 and −1 give overall +1, total 0 + 20 = 20 at the default
					// OverAllValue, and display "+1".
					int total = front.TotalValue + back.TotalValue;
					int overall = front.PrimaryRowOverall + back.PrimaryRowOverall;

					//if overall is greater than zero
					if (overall > 0) {
						total += match.Settings.OverAllValue;
					} 
					//if overall is lesss than zero
					else if (overall < 0) {
						total -= match.Settings.OverAllValue;
					}

					string stringDisplayValue = overall.ToString();
					if (overall > 0) {
						stringDisplayValue = "+" + overall.ToString ();
					}

					resultList.Add (new NassauMatchResultDisplay {
						NassauMatch = match,
						PlayersTotal = total,
						PlayersOverall = stringDisplayValue,
						PlayersResultsFront = front.ResultString,
						PlayersResultsBack = back.ResultString
					});
				} else {
					// For every other NassauType, the closeout calculator scores a main bet plus
					// presses. Front and back text is just the label "Closeout".
					CloseoutMatchCalculator matchCalc = new CloseoutMatchCalculator (match, nassauPlayer, roundState);

					var results = matchCalc.GetResults (18);
					List<int> closeOutArray = results.CloseoutArray;
					List<double> pressValues = results.CloseoutPressValueArray;

					double totalValue = 0;
					int closeoutValue = match.Settings.CloseoutValue;

					string resultString = string.Empty;

					// Index 0 is the main closeout bet, worth CloseoutValue. Each later index is a
					// press worth the matching entry of the press value list. For example, [2, −1,
					// 0] with CloseoutValue 50 and a press value of 10 gives "+2/−1/0" and total
					// 50 − 10 = 40.
					for (int i = 0; i < closeOutArray.Count; i++) {
						if (closeOutArray [i] > 0) {
							resultString += "+" + closeOutArray [i].ToString();
							if (i == 0) {
								totalValue += closeoutValue;
							} else {
								totalValue += pressValues [i];
							}
						} else if (closeOutArray [i] < 0) {
							resultString += closeOutArray [i].ToString();
							if (i == 0) {
								totalValue -= closeoutValue;
							} else {
								totalValue -= pressValues [i];
							}
						} else {
							resultString += closeOutArray [i].ToString ();
						}

						if (i < closeOutArray.Count - 1) {
							resultString += "/";
						}
					}

					resultList.Add (new NassauMatchResultDisplay {
						PlayersResultsFront = "Closeout",
						PlayersResultsBack = "Closeout",
						NassauMatch = match,
						PlayersTotal = totalValue,
						PlayersOverall = resultString
					});

				}
			}

			return resultList;
		}

		public ContentPage GetDefaultSettingsPage()
		{
			// Edits the shared defaults object, which is either the stored row or the unsaved
			// fallback.
			NassauSettingsPage page = new NassauSettingsPage (this, GetDefaultSettings());
			return page;
		}

		public ContentPage GetGameSetupPage()
		{
			// Gives the page the round state stored by the last init call.
			NassauSetupPage page = new NassauSetupPage (this, roundState);
			return page;
		}
	}


	/// <summary>
	/// Nassau match.
	/// This represents a single bet on two or more players.
	/// NOTE: In a nassau game, the settings apply to front, back, and overall.
	/// </summary>
	public class NassauMatch
	{
		/// <summary>
		/// The players list is created here so both init paths can add to it directly.
		/// </summary>
		public NassauMatch()
		{
			NassauPlayers = new List<NassauMatchPlayer> ();
		}

		[PrimaryKey,AutoIncrement]
		public int ID { get; set; }
		public int MatchOrder { get; set; }
		public string Name { get; set; }
		public int RoundId { get; set; }
		public bool On { get; set; }

		/// <summary>
		/// Neither property is stored as a column. Players and settings live in their own tables,
		/// linked by NassauMatchId, and are loaded and saved separately.
		/// </summary>
		[Ignore]
		public List<NassauMatchPlayer> NassauPlayers { get; set; }

		[Ignore]
		public NassauSettings Settings {get;set;}



	}
}
