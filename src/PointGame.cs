/*
 * Scores a per-hole golf points side game among the round players flagged InMatch, and stores its
 * match, match-player and settings rows through SQLite. InitNewGame or InitFromExistingRound must
 * run first: they set roundState, CurrentMatch and CurrentSettings and attach a RoundPlayer to
 * each match player, and GetStatus, the setup page and the scoring all depend on that.
 * GetPointResultsForPlayer runs Calculate once for the front nine and once for the back nine.
 * Calculate collects each player's gross or handicap-adjusted scores, and GetHolePointResults
 * ranks each hole and awards points. Save writes the in-memory match, players and settings back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using SQLiteNetExtensions.Extensions;
using Xamarin.Forms;

namespace branoria
{
    public class PointGame : IGame
    {
        /// <summary>
        /// Null until one of the init methods assigns it; the status text, setup page and score
        /// lookups all read round players and scores from it.
        /// </summary>
        private RoundState roundState;
        public PointGame()
        {
            
        }
		public string Name { get; set; }
		public SQLiteConnection Connection { get; set; }
		public InOrOutMatch CurrentMatch { get; set; }
		public PointSettings CurrentSettings { get; set; }
		public bool LoadedOK { get; set; }
		public bool IsPurchased {get; set;}
		/// <summary>
		/// Builds text such as "2 players in match (AB,CD)", with initials in match-player order;
		/// with nobody in the match it returns just "0 players in match". First() throws if a match
		/// player's round player is not in roundState.
		/// </summary>
		public string GetStatus()
		{
			List<InOrOutMatchPlayer> matchPlayers = CurrentMatch.MatchPlayers.Where(x => x.InMatch == true).ToList();
			List<string> pNames = new List<string>();
			foreach (var player in matchPlayers)
			{
				RoundPlayer rp = roundState.RoundPlayers.Where(x => x.ID == player.RoundPlayerId).First();
				pNames.Add(rp.Player.Initials);
			}
			string names = string.Empty;
			for (int x = 0; x < matchPlayers.Count; x++)
			{
				names += pNames[x];
				if (x < matchPlayers.Count - 1)
				{
					names += ",";
				}
			}
			string res = matchPlayers.Count.ToString() + " players in match";
			if (matchPlayers.Count > 0)
			{
				res = res + " (" + names + ")";
			}
			return res;
		}
		public  void InitDabaseTable()
		{
			Connection.CreateTable<PointSettings>();
		}
		public void DeleteDatabaseTable()
		{
			Connection.DropTable<PointSettings>();
		}
		/// <summary>
		/// Finds the "Point" match for round id, then its settings row, then its match players, and
		/// deletes children before parents; First() throws if the match or settings row is missing.
		/// </summary>
		public void RemoveGameRecordForRound(int id)
		{
			//using a couple levels of cascade
			//delete InOrOutSettings
			//	delete InOrOutMatchPlayers
			//		delete InOrOutMatch

			InOrOutMatch matchToDelete = Connection.Table<InOrOutMatch>().Where
				(x => x.RoundId == id && x.GameName == "Point").First();
			PointSettings settings = Connection.Table<PointSettings>().Where
				(x => x.MatchId == matchToDelete.ID).First();

			var matchPlayers = Connection.Table<InOrOutMatchPlayer>().Where
				(x => x.InOrOutMatchId == matchToDelete.ID).ToList();

			foreach (var item in matchPlayers)
			{
				Connection.Delete(item);
			}

			Connection.Delete(settings);
			Connection.Delete(matchToDelete);
		}
		public ContentPage GetDefaultSettingsPage()
		{
			PointSettingsPage psp = new PointSettingsPage(this, GetDefaultSettings());
			return psp;
		}
		/// <summary>
		/// The row with MatchId 0 serves as the saved default template; without one, an unsaved
		/// instance with Value 1.0 and the other fields at their type defaults is returned.
		/// </summary>
		private PointSettings GetDefaultSettings()
		{
			PointSettings settings = Connection.Table<PointSettings>().Where(x => x.MatchId == 0).FirstOrDefault();
			if (settings == null)
			{
				PointSettings defaultPoint = new PointSettings()
				{
				    Value = 1.0,
				};
				return defaultPoint;
			}
			else
			{
				return settings;
			}
		}
		public ContentPage GetGameSetupPage()
		{
			PointSetupPage psp = new PointSetupPage(this, roundState);
			return psp;
		}
		/// <summary>
		/// Inserts a fresh match, a settings row and one match player per round player, then
		/// reloads the match with its children so CurrentMatch holds the stored state.
		/// </summary>
		public void InitNewGame(RoundState state)
		{
			//create a new Point match and add to database
			this.roundState = state;
			InOrOutMatch newMatch = new InOrOutMatch()
			{
				RoundId = state.RoundId,
				GameName = "Point",
			};
			// sqlite-net fills the AutoIncrement ID on insert, so newMatch.ID is valid for the
			// child rows created below.
			Connection.Insert(newMatch);
			//create default settings
			PointSettings defaultPoint = GetDefaultSettings();
			// Copies the defaults into a new object so the template row (MatchId 0) is never tied
			// to this match or changed by later saves.
			CurrentSettings = new PointSettings()
			{
				HandicapMethod = defaultPoint.HandicapMethod,
				Value = defaultPoint.Value,
				HoleSweep = defaultPoint.HoleSweep,
				MatchId = newMatch.ID,
			};
			Connection.Insert(CurrentSettings);
			//create new records for players and save to database
			foreach (RoundPlayer player in state.RoundPlayers)
			{
				InOrOutMatchPlayer inorOutPlayer = new InOrOutMatchPlayer()
				{
					RoundPlayerId = player.ID,
					InOrOutMatchId = newMatch.ID,
					MatchHandicap = player.RoundHandicap,
					PlusHandicap = player.PlusHandicap
				};
				Connection.Insert(inorOutPlayer);
			}
			//initialize local match
			CurrentMatch = Connection.GetWithChildren<InOrOutMatch>(newMatch.ID);
			// Scoring reads player.RoundPlayer, so the reloaded match players must be linked
			// before LoadedOK is set.
			UpdateRoundPlayerLinkToMatchPlayer();
			//complete
			LoadedOK = true;
		}
		/// <summary>
		/// Returns false and leaves CurrentMatch untouched when the round has no "Point" match;
		/// otherwise it loads the match and players, links round players and ensures a settings row
		/// exists.
		/// </summary>
		public bool InitFromExistingRound(RoundState state) 
		{
			roundState = state;
			InOrOutMatch match 
				= App.Context.Connection.Table<InOrOutMatch>().Where(x => x.GameName == "Point" && x.RoundId == state.RoundId).FirstOrDefault();
			if (match == null)
			{
				return false;
			}
			else
			{
				// get the settings and all the players for this game
				CurrentMatch = App.Context.Connection.GetWithChildren<InOrOutMatch>(match.ID);
				UpdateRoundPlayerLinkToMatchPlayer();
				CurrentSettings =  App.Context.Connection.Table<PointSettings>().Where(x => x.MatchId == match.ID).FirstOrDefault();
				// An existing match with no settings row gets one built from the defaults and
				// inserted, so CurrentSettings is never null after a true return.
				if (CurrentSettings == null)
				{
					PointSettings defaultPoint = GetDefaultSettings();
					CurrentSettings = new PointSettings()
					{
						HandicapMethod = defaultPoint.HandicapMethod,
						Value = defaultPoint.Value,
						HoleSweep = defaultPoint.HoleSweep,
						MatchId = match.ID,
					};
					Connection.Insert(CurrentSettings);
				}
				return true;
			}

		}
		/// <summary>
		/// Looks up each match player's RoundPlayer by id and stores it on the player; First()
		/// throws if the row is gone.
		/// </summary>
		private void UpdateRoundPlayerLinkToMatchPlayer()
		{
			foreach (var player in CurrentMatch.MatchPlayers)
			{
				RoundPlayer rp = Connection.Table<RoundPlayer>().Where(x => x.ID == player.RoundPlayerId).First();
				player.RoundPlayer = rp;
			}
		}
		/// <summary>
		/// Persists the match, every match player (including InMatch and handicap changes) and the
		/// current settings; all three must already have database rows.
		/// </summary>
		public void Save()
		{
			Connection.Update(CurrentMatch);
			var players = CurrentMatch.MatchPlayers;
			foreach (var player in players)
			{
				Connection.Update(player);
			}
			Connection.Update(CurrentSettings);
		}
		/// <summary>
		/// ID 0 means the row has never been stored, so it is inserted and gets an ID; any other ID
		/// updates the existing row.
		/// </summary>
		public void SaveDefault(PointSettings settings)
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
		/// Returns null when the player has no match record or is not InMatch; otherwise it sums
		/// front and back points and values and lists the 18 hole points, front nine first.
		/// </summary>
		public PointGameResultsDisplay GetPointResultsForPlayer(RoundPlayer roundPlayer)
		{
			PointGameResultsDisplay displayResult = null;
			Dictionary<int, PointGameResultsDisplay> resFront = Calculate(HoleSet.Front);
			Dictionary<int, PointGameResultsDisplay> resBack = Calculate(HoleSet.Back);
			InOrOutMatchPlayer matchPlayer = CurrentMatch.MatchPlayers.Where(x => x.RoundPlayerId == roundPlayer.ID).FirstOrDefault();
			List<int> matchPlayers = CurrentMatch.MatchPlayers.Where(x => x.InMatch == true).Select(x => x.ID).ToList();
			if (matchPlayer != null && matchPlayers.Contains(matchPlayer.ID))
			{
				double value = resFront[matchPlayer.ID].Points + resBack[matchPlayer.ID].Points;
				//make value useful for cash games
				double val = resFront[matchPlayer.ID].Value + resBack[matchPlayer.ID].Value;
				// The raw value is a point difference scaled by the stake, e.g. values 6 and -3
				// over the two nines with Value 0.5 give (6 + -3) * 0.5 = 1.5.
				val = val * CurrentSettings.Value;
				List<int> hbh = resFront[matchPlayer.ID].HoleByHole;
				List<int> hbh2 = resBack[matchPlayer.ID].HoleByHole;
				foreach (int i in hbh2)
				{
					hbh.Add(i);
				}
				displayResult = new PointGameResultsDisplay()
				{
					Points = value,
					Value = val,
					HoleByHole = hbh,
				};
			}
			return displayResult;
		}

		/// <summary>
		/// Produces, for one nine, each in-match player's total points, total value and per-hole
		/// points, keyed by InOrOutMatchPlayer.ID; it assumes nine scores per player per hole set.
		/// </summary>
		private Dictionary<int, PointGameResultsDisplay> Calculate(HoleSet holeSet)
		{
			//create return lists
			List<double> skinRetVal = new List<double>();
			List<double> valueRetVal = new List<double>();

			//create return player points, value and HoleByHole points
			List<InOrOutMatchPlayer> matchPlayers = CurrentMatch.MatchPlayers.Where(x => x.InMatch == true).ToList();
			Dictionary<InOrOutMatchPlayer, List<int>> holeResultsbyPlayer = new Dictionary<InOrOutMatchPlayer, List<int>>();
			for (int i = 0; i < matchPlayers.Count; i++)
			{
				skinRetVal.Add(0);
				valueRetVal.Add(0);
			}

			// Handicaps of all in-match players, which the lowest-player method needs to work
			// relative to the others.
			List<double> allHandicaps = matchPlayers.Select(x => x.NumericHandicap).ToList();
			foreach (var player in matchPlayers)
			{
				RoundPlayer rp = player.RoundPlayer;
				if (CurrentSettings.HandicapMethod == HandicapMethods.OffScorecard)
				{
					//load with adjusted scores
					holeResultsbyPlayer.Add(player, roundState.GetAdjustedScoresOffScorecard(rp, holeSet, player.NumericHandicap));
				}
				else if (CurrentSettings.HandicapMethod == HandicapMethods.OffLowestPlayer)
				{
					//load with adjusted scores
					holeResultsbyPlayer.Add(player, roundState.GetAjustedScoresOffLowestPlayer(rp, holeSet, player.NumericHandicap, allHandicaps));
				}
				else
				{
					//load with gross scores
					holeResultsbyPlayer.Add(player, roundState.GetScoresForHoleSet(rp, holeSet));
				}
			}

			List<List<int>> skinResultsByHole = new List<List<int>>();
			//init skinresults
			for (int i = 0; i < matchPlayers.Count; i++)
			{
				List<int> temp = new List<int>();
				for (int x = 0; x < 9; x++)
				{
					temp.Add(0);
				}
				skinResultsByHole.Add(temp);
			}
			//run the hole by hole game
			for (int h = 0; h < 9; h++)
			{
				List<int> scoresForHole = new List<int>();
				foreach (var player in matchPlayers)
				{
					scoresForHole.Add(holeResultsbyPlayer[player][h]);
				}
				// A hole where any score is 0, or with fewer than two players, is skipped and
				// leaves 0 points and value for everyone on that hole.
				if(!scoresForHole.Contains(0) && scoresForHole.Count > 1)
				{
					//load the data
					Dictionary<string, List<int>> holeResults = GetHolePointResults(scoresForHole, CurrentSettings.HoleSweep);
					for (int item = 0; item < matchPlayers.Count; item++)
					{
						//add Integers from the list
						int valSum = (int)skinRetVal[item];
						int pointSum = (int)valueRetVal[item];
						int currentPoints = holeResults["pointGamePoints"][item];
						int currentValue = holeResults["pointGameValues"][item];

						//save to hbh
						skinResultsByHole[item][h] = currentPoints;

						valSum += currentPoints;
						pointSum += currentValue;
						//save the data
						skinRetVal[item] = valSum;
						valueRetVal[item] = pointSum;
					}
				}
			}

			Dictionary<int, PointGameResultsDisplay> dictResult = new Dictionary<int, PointGameResultsDisplay>();
			for (int x = 0; x < matchPlayers.Count; x++)
			{
				dictResult.Add(matchPlayers[x].ID, new PointGameResultsDisplay()
				{
					Value = valueRetVal[x],
					Points = skinRetVal[x],
					HoleByHole = skinResultsByHole[x],
				});
			}
			return dictResult;
		}
		/// <summary>
		/// Ranks the scores for one hole and returns two lists in the input order:
		/// "pointGamePoints" and "pointGameValues"; the sweep check reads
		/// CurrentSettings.HoleSweep.
		/// </summary>
		private Dictionary<string, List<int>> GetHolePointResults(List<int> holeScores, bool sweepOn)
		{
			//algorithm assumes you have to tie a lowest score
			//i.e.no margin for points
			List<int> returnValues = new List<int>();
			List<int> returnPoints = new List<int>();

			//list of possible points by finishing position
			List<int> playersPoints = new List<int>(){ 1, 3, 5, 7, 9 };
			//list of possible points for a sweep
			List<int> sweepPoints = new List<int>(){ 0, 0, 4, 9, 16, 25 };

			//order list by gross score - from high to low
			List<OrderablePointPlayer> oPlayers = new List<OrderablePointPlayer>();
			int intPosCounter = 0;
			foreach (int score in holeScores)
			{
				OrderablePointPlayer oPlayer = new OrderablePointPlayer()
				{
					PlayerPosition = intPosCounter,
					PlayerScore = score,
				};
				oPlayers.Add(oPlayer);
				intPosCounter++;
			}
			oPlayers.Sort(delegate(OrderablePointPlayer p1, OrderablePointPlayer p2) {return p1.PlayerScore.CompareTo(p2.PlayerScore); });
			// After the reverse the highest (worst) score sits at index 0 and the lowest at the
			// end, so playersPoints[x] gives the best score the most points.
			oPlayers.Reverse();
			//check for a sweep
			bool isSweep = false;
			if (CurrentSettings.HoleSweep == true)
			{
				//is 0 if number of players < 2
				OrderablePointPlayer par1 = oPlayers[holeScores.Count - 1];
				OrderablePointPlayer par2 = oPlayers[holeScores.Count - 2];
				// A sweep needs the low score to beat the next lowest by at least two, e.g. scores
				// 3,5,6 give 3 - 5 = -2, so the 3 takes 9 and the others 0.
				if (par1.PlayerScore - par2.PlayerScore < -1)
				{
					isSweep = true;
					// The sweep award is looked up by player count in sweepPoints, so with 2
					// players the low score takes 4, with 3 it takes 9, with 4 16 and with 5 25.
					// Six or more players would index past the end of the list.
					par1.PlayerPoints = sweepPoints[holeScores.Count];
					//set points for post sweep players
					for (int x = 0; x < holeScores.Count - 1; x++)
					{
						oPlayers[x].PlayerPoints = 0;
					}
					//sort back into player order
					oPlayers.Sort(delegate(OrderablePointPlayer p1, OrderablePointPlayer p2) { return p1.PlayerPosition.CompareTo(p2.PlayerPosition); });
					//load the points
					for (int x = 0; x < holeScores.Count; x++)
					{
						returnPoints.Add(oPlayers[x].PlayerPoints);
					}
				}
			}
			if (isSweep == false)
			{
				//first, the points awarded
				List<List<OrderablePointPlayer>> lstByWinner = new List<List<OrderablePointPlayer>>();
				List<OrderablePointPlayer> temp = new List<OrderablePointPlayer>();
				oPlayers[0].PlayerPoints = playersPoints[0];
				temp.Add(oPlayers[0]);
				for (int x = 1; x < holeScores.Count; x++)
				{
					OrderablePointPlayer thisPlayer = oPlayers[x];
					OrderablePointPlayer lastPlayer = oPlayers[x - 1];
					if (thisPlayer.PlayerScore == lastPlayer.PlayerScore)
					{
						thisPlayer.PlayerPoints = playersPoints[x];
						temp.Add(thisPlayer);
					}
					else
					{
						List<OrderablePointPlayer> winners = new List<OrderablePointPlayer>(temp);
						lstByWinner.Add(winners);
						temp.Clear();
						thisPlayer.PlayerPoints = playersPoints[x];
						temp.Add(thisPlayer);
					}
					if (x == holeScores.Count - 1)
					{
						lstByWinner.Add(temp);
					}
				}
				//now split the points in each list of winner
				foreach (List<OrderablePointPlayer> group in lstByWinner)
				{
					int intCurrentPoints = 0;
					foreach (OrderablePointPlayer player in group)
					{
						intCurrentPoints += player.PlayerPoints;
					}
					foreach (OrderablePointPlayer player in group)
					{
						// Tied players share their positions' points with integer division, e.g.
						// scores 4,5,5 sort to 5,5,4 with 1,3,5, so the two 5s get (1+3)/2 = 2
						// each and the 4 gets 5.
						player.PlayerPoints = intCurrentPoints / group.Count;
					}
				}
				//sort back into player order
				oPlayers.Sort(delegate(OrderablePointPlayer p1, OrderablePointPlayer p2) { return p1.PlayerPosition.CompareTo(p2.PlayerPosition); });
				//pull out the data
				for (int x = 0; x < holeScores.Count; x++)
				{
					returnPoints.Add(oPlayers[x].PlayerPoints);
				}
			}

			//now the values of those points
			for (int x = 0; x < returnPoints.Count; x++)
			{
				//skin add
				int skinPointsVal = 0;
				// Each value is the sum of the player's point differences with every other player,
				// which equals n times their points minus the total, e.g. points 2,2,5 give
				// -3,-3,6 and always sum to zero.
				for (int y = 0; y < returnPoints.Count; y++)
				{
					if (x != y)
					{
						int pointSum = returnPoints[x];
						int valueSum = returnPoints[y];
						skinPointsVal += pointSum - valueSum;
					}
				}
				returnValues.Add(skinPointsVal);
			}

			Dictionary<string, List<int>> returnValue = new Dictionary<string, List<int>>();
			returnValue.Add("pointGameValues", returnValues);
			returnValue.Add("pointGamePoints", returnPoints);
			return returnValue;
		}
    }
	/// <summary>
	/// One row per match plus the template row; scoring reads HandicapMethod and HoleSweep, and the
	/// results multiply value by Value.
	/// </summary>
	public class PointSettings
	{
		public PointSettings()
		{

		}

		[PrimaryKey, AutoIncrement]
		public int ID { get; set; }
		/// <summary>
		/// 0 marks the default template row read by GetDefaultSettings; match-specific rows carry
		/// the owning InOrOutMatch ID.
		/// </summary>
		public int MatchId { get; set; }
		public HandicapMethods HandicapMethod { get; set; }
		/// <summary>
		/// Multiplier applied to the summed point-difference value in GetPointResultsForPlayer; the
		/// built-in default is 1.0.
		/// </summary>
		public double Value { get; set; }
		public bool HoleSweep { get; set; }
	}
}
