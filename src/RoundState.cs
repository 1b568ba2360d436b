/*
 * Holds the live scorecard for one round: an 18-row grid of strokes with one column per player,
 * loaded from the stored round holes and written back by Save. Grid rows, Pars and HoleHandicaps
 * all run in playing order from StartingHole, so index 0 is the first hole played and CurrentHole
 * indexes all three. GetActualHole maps that index back to a 1-based course hole number. The
 * handicap methods turn a player's raw row into adjusted per-hole scores, which the net totals
 * read. A score of 0 marks an unscored hole; adjustments and par totals skip it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace branoria
{
	public class RoundState
	{
		Dictionary<RoundPlayer, int> rpPositions = new Dictionary<RoundPlayer, int>();
		Round _round;
		List<RoundHole> _roundHoles;
		List<CourseHole> _courseHoles;

		/// <summary>
		/// Indexed as [played hole 0-17][player position], where the position is the player's index
		/// in RoundPlayers.
		/// </summary>
		int[][] _scoreGrid;

		public RoundState(Round round)
		{
			_round = round;
			// RoundPlayers must load before the grid is built, because its count sets the number
			// of columns.
			RoundPlayers = App.Context.RoundPlayersForRound(_round.ID);

			_roundHoles = App.Context.RoundHolesForRound(_round.ID);
			_courseHoles = App.Context.GetCourseHolesForCourse(_round.CourseID);

			// Always 18 rows, so InitScoreGrid and InitCourses need at least 18 round holes and 18
			// course holes.
			_scoreGrid = new int[18][];
			for (int i = 0; i < 18; i++)
			{
				_scoreGrid[i] = new int[RoundPlayers.Count];
			}

			RoundId = round.ID;

			var tees = App.Context.GetCourseTee(_round.SelectedTeeID);
			Slope = tees.Slope;

			StartingHole = _round.StartingHole;
			CurrentHole = 0;

			for (int i = 0; i < RoundPlayers.Count; i++)
			{
				rpPositions.Add(RoundPlayers[i], i);
			}

			// Both inits run last because they read RoundPlayers, StartingHole and the round's
			// flags set above.
			InitScoreGrid();
			InitCourses();
		}

		public int RoundId { get; set; }
		public int CurrentHole { get; set; }
		public int StartingHole { get; set; }

		public List<int> Pars { get; set; }
		public List<int> HoleHandicaps { get; set; }

		public double Slope { get; set; }

		public List<RoundPlayer> RoundPlayers { get; set; }

		void InitCourses()
		{
			Pars = new List<int>();
			HoleHandicaps = new List<int>();

			// Rotates the course so the list starts at StartingHole: with StartingHole 9, index 0
			// is course hole 10 and index 9 wraps to course hole 1.
			int holeNum = StartingHole;
			for (int i = 0; i < 18; i++)
			{
				Pars.Add(_courseHoles[holeNum].Par);
				HoleHandicaps.Add(_courseHoles[holeNum].Handicap);
				holeNum++;
				if (holeNum == 18)
				{
					holeNum = 0;
				}
			}

			// A round starting on the first hole keeps the course's own handicap ranks.
			if (_round.ShuffleHandicaps && _round.StartingHole != 0)
			{
				ReshuffleHandicaps();
			}
		}

		/// <summary>
		/// Only the first five player columns are mapped; any further columns stay 0.
		/// </summary>
		void InitScoreGrid()
		{
			for (int i = 0; i < 18; i++)
			{
				if (RoundPlayers.Count > 0)
				{
					_scoreGrid[i][0] = _roundHoles[i].Player1Score;
				}

				if (RoundPlayers.Count > 1)
				{
					_scoreGrid[i][1] = _roundHoles[i].Player2Score;
				}

				if (RoundPlayers.Count > 2)
				{
					_scoreGrid[i][2] = _roundHoles[i].Player3Score;
				}

				if (RoundPlayers.Count > 3)
				{
					_scoreGrid[i][3] = _roundHoles[i].Player4Score;
				}

				if (RoundPlayers.Count > 4)
				{
					_scoreGrid[i][4] = _roundHoles[i].Player5Score;
				}
			}
		}


		/// <summary>
		/// Copies the grid back into the round holes and saves each one, then has the game named
		/// "Dot" save its scores; First throws InvalidOperationException if App.Games has no such
		/// game.
		/// </summary>
		public void Save()
		{

			for (int i = 0; i < 18; i++)
			{
				if (RoundPlayers.Count > 0)
				{
					_roundHoles[i].Player1Score = _scoreGrid[i][0];
				}

				if (RoundPlayers.Count > 1)
				{
					_roundHoles[i].Player2Score = _scoreGrid[i][1];
				}

				if (RoundPlayers.Count > 2)
				{
					_roundHoles[i].Player3Score = _scoreGrid[i][2];
				}

				if (RoundPlayers.Count > 3)
				{
					_roundHoles[i].Player4Score = _scoreGrid[i][3];
				}

				if (RoundPlayers.Count > 4)
				{
					_roundHoles[i].Player5Score = _scoreGrid[i][4];
				}

				App.Context.SaveRoundHole(_roundHoles[i]);
			}


			var dot = (DotGame)App.Games.Where(x => x.Name == "Dot").First();
			dot.SaveScores();

		}

		public List<string> GetPlayerNames()
		{
			List<string> ret = new List<string>();
			for (int i = 0; i < RoundPlayers.Count; i++)
			{
				ret.Add(RoundPlayers[i].Player.NickName);
			}

			return ret;
		}

		/// <summary>
		/// If several players match, the last one wins; an unmatched id returns 0, the first
		/// player's column.
		/// </summary>
		public int GetRoundPlayerPositionById(int id)
		{
			int ret = 0;

			for (int i = 0; i < RoundPlayers.Count; i++)
			{
				if (RoundPlayers[i].ID == id)
				{
					ret = i;
				}
			}
			return ret;
		}

		/// <summary>
		/// Clamped to 0-17, so repeated calls stay on the last hole.
		/// </summary>
		public void NextHole()
		{
			CurrentHole++;
			if (CurrentHole == 18)
			{
				CurrentHole = 17;
			}
		}

		public void PreviousHole()
		{
			CurrentHole--;
			if (CurrentHole == -1)
			{
				CurrentHole = 0;
			}
		}


		/// <summary>
		/// Converts the played index to a 1-based course hole: StartingHole 9 and CurrentHole 12
		/// give 22, which wraps to course hole 4.
		/// </summary>
		public int GetActualHole()
		{
			int c = CurrentHole + StartingHole + 1;
			if (c > 18)
			{
				c = c - 18;
			}
			return c;
		}

		/// <summary>
		/// Front and Back are the first and second nine holes played, not the course's nines; any
		/// other set sums all 18.
		/// </summary>
		public int ParForHoleSet(HoleSet set)
		{
			int start = 0;
			int end = 18;
			if (set == HoleSet.Back)
			{
				start = 9;
				end = 18;
			}
			else if (set == HoleSet.Front)
			{
				start = 0;
				end = 9;
			}

			int par = 0;
			for (int i = start; i < end; i++)
			{
				par += Pars[i];
			}

			return par;
		}

		/// <summary>
		/// Returns the index of the first hole where any player is unscored, which equals the
		/// number of fully scored leading holes; it returns 18 when all holes are scored or there
		/// are no players.
		/// </summary>
		public int PlayedThroughHole()
		{
			int ret = 18;
			for (int i = 0; i < 18; i++)
			{
				bool holeFinished = true;
				for (int j = 0; j < RoundPlayers.Count; j++)
				{
					if (_scoreGrid[i][j] == 0)
					{
						holeFinished = false;
					}
				}
				if (!holeFinished)
				{
					ret = i;
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Re-ranks handicaps for a shotgun start: the nine holes played first get the odd ranks
		/// 1-17 and the last nine get the even ranks 2-18, each in the order of their old ranks.
		/// For example, if the first nine held ranks 2, 5 and 8 as their lowest, those holes become
		/// 1, 3 and 5. This assumes the ranks are unique; holes sharing a rank get the same new
		/// rank.
		/// </summary>
		public void ReshuffleHandicaps()
		{
			var oddHandicaps = new List<int> { 1, 3, 5, 7, 9, 11, 13, 15, 17 };
			var evenHandicaps = new List<int> { 2, 4, 6, 8, 10, 12, 14, 16, 18 };

			int handicapCounter = 0;

			var frontNines = new List<int>();
			for (int i = 0; i < 9; i++)
			{
				frontNines.Add(HoleHandicaps[handicapCounter]);
				handicapCounter++;
				if (handicapCounter == 18)
				{
					handicapCounter = 0;
				}

			}

			var backNines = new List<int>();
			for (int i = 0; i < 9; i++)
			{
				backNines.Add(HoleHandicaps[handicapCounter]);
				handicapCounter++;
				if (handicapCounter == 18)
				{
					handicapCounter = 0;
				}
			}

			frontNines.Sort();
			backNines.Sort();

			// Without this list, a hole already given a new rank could match a later old rank and
			// be renumbered again.
			List<int> ignoreHoles = new List<int>();

			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 18; j++)
				{
					if (!ignoreHoles.Contains(j))
					{
						if (HoleHandicaps[j] == frontNines[i])
						{
							HoleHandicaps[j] = oddHandicaps[i];
							ignoreHoles.Add(j);
						}
					}
				}
			}

			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 18; j++)
				{
					if (!ignoreHoles.Contains(j))
					{
						if (HoleHandicaps[j] == backNines[i])
						{
							HoleHandicaps[j] = evenHandicaps[i];
							ignoreHoles.Add(j);
						}
					}
				}
			}




		}



		public List<int> ScoresForHole(int holeNumber)
		{
			List<int> ret = new List<int>();

			for (int i = 0; i < RoundPlayers.Count; i++)
			{
				ret.Add(_scoreGrid[holeNumber][i]);
			}
			return ret;
		}

		public void SetScore(int hole, int playerIndex, int score)
		{
			_scoreGrid[hole][playerIndex] = score;
		}

		public int GetScore(int hole, int playerIndex)
		{
			return _scoreGrid[hole][playerIndex];
		}

		public void SetScore(int playerIndex, int score)
		{
			_scoreGrid[CurrentHole][playerIndex] = score;
		}

		public int GetScore(int playerIndex)
		{
			return _scoreGrid[CurrentHole][playerIndex];
		}

		/// <summary>
		/// No bounds check; decrementing to 0 makes the hole count as unscored.
		/// </summary>
		public void AddStrokeToCurrentHole(int playerIndex)
		{
			_scoreGrid[CurrentHole][playerIndex]++;
		}

		public void SubtractStrokeToCurrentHole(int playerIndex)
		{
			_scoreGrid[CurrentHole][playerIndex]--;
		}

		/// <summary>
		/// Pars is in the same played order as the grid, so this sets the current hole's score to
		/// its own par.
		/// </summary>
		public void SetToPar(int playerIndex)
		{
			_scoreGrid[CurrentHole][playerIndex] = Pars[CurrentHole];
		}

		public int GrossScoreForRoundPlayer(RoundPlayer rp)
		{
			int position = GetRoundPlayerPositionById(rp.ID);

			int ret = 0;
			for (int i = 0; i < 18; i++)
			{
				ret += _scoreGrid[i][position];
			}

			return ret;
		}

		public int GrossScoreForRoundPlayer(RoundPlayer rp, HoleSet set)
		{
			if (set == HoleSet.All)
			{
				return GrossScoreForRoundPlayer(rp);
			}

			int ret = 0;

			int startHole = 0;
			if (set == HoleSet.Back)
			{
				startHole = 9;
			}
			int position = GetRoundPlayerPositionById(rp.ID);

			ret = 0;
			for (int i = startHole; i < startHole + 9; i++)
			{
				ret += _scoreGrid[i][position];
			}
			return ret;
		}

		/// <summary>
		/// RoundHandicap is truncated: gross 90 with 12.7 gives 78, while a plus handicap of 2 is
		/// added, giving 92.
		/// </summary>
		public int NetScoreForRoundPlayer(RoundPlayer rp)
		{
			int gross = GrossScoreForRoundPlayer(rp);
			int handicap = (int)rp.RoundHandicap;
			if (rp.PlusHandicap)
			{
				handicap *= -1;
			}

			return gross - handicap;
		}

		public string PlayerGrossScoreVersesPar(RoundPlayer rp)
		{
			int Score = GrossScoreForRoundPlayer(rp);
			int position = GetRoundPlayerPositionById(rp.ID);

			int parThrough = 0;

			// Par counts the holes this player has scored, the same holes the score counts.
			for (int i = 0; i < 18; i++)
			{
				if (_scoreGrid[i][position] != 0)
					parThrough += Pars[i];
			}

			int VersesPar = Score - parThrough;

			// Negative values keep the minus sign from ToString, so results read "E", "+3" or
			// "-2".
			string ver = "E";
			if (VersesPar > 0)
			{
				ver = "+" + VersesPar.ToString();
			}
			else if (VersesPar < 0)
			{
				ver = VersesPar.ToString();
			}

			return ver;
		}

		public string PlayerNetScoreVersesPar(RoundPlayer rp)
		{
			// Truncated to a whole number and negated for a plus handicap, then applied hole by
			// hole through the scorecard method.
			int handicap = (int)rp.RoundHandicap;
			if (rp.PlusHandicap)
			{
				handicap *= -1;
			}

			var newScore = GetAdjustScores(rp, HoleSet.All, HandicapMethods.OffScorecard, handicap, null);
			int Score = 0;
			foreach (var h in newScore)
			{
				Score += h;
			}

			int position = GetRoundPlayerPositionById(rp.ID);

			int parThrough = 0;

			// Unscored holes adjust to 0, so par counts only the holes this player has scored.
			for (int i = 0; i < 18; i++)
			{
				if (_scoreGrid[i][position] != 0)
					parThrough += Pars[i];
			}

			int VersesPar = Score - parThrough;

			string ver = "E";
			if (VersesPar > 0)
			{
				ver = "+" + VersesPar.ToString();
			}
			else if (VersesPar < 0)
			{
				ver = VersesPar.ToString();
			}

			return ver;
		}

		/// <summary>
		/// For HoleSet.All, builds the front and back lists and joins them into 18 entries.
		/// matchHandicaps is only read by OffLowestPlayer, which needs a non-empty list. Any other
		/// method returns the raw scores.
		/// </summary>
		public List<int> GetAdjustScores(RoundPlayer roundPlayer, HoleSet holeSet, HandicapMethods method, double matchHandicap, List<double> matchHandicaps = null)
		{
			if (holeSet == HoleSet.All)
			{
				if (method == HandicapMethods.OffLowestPlayer)
				{
					List<int> retf = GetAjustedScoresOffLowestPlayer(roundPlayer, HoleSet.Front, matchHandicap, matchHandicaps);
					retf.AddRange(GetAjustedScoresOffLowestPlayer(roundPlayer, HoleSet.Back, matchHandicap, matchHandicaps));
					return retf;

				}
				else if (method == HandicapMethods.OffScorecard)
				{
					List<int> retf = GetAdjustedScoresOffScorecard(roundPlayer, HoleSet.Front, matchHandicap);
					retf.AddRange(GetAdjustedScoresOffScorecard(roundPlayer, HoleSet.Back, matchHandicap));
					return retf;

				}
				else
				{
					List<int> retf = GetScoresForHoleSet(roundPlayer, HoleSet.Front);
					retf.AddRange(GetScoresForHoleSet(roundPlayer, HoleSet.Back));
					return retf;
				}
			}

			if (method == HandicapMethods.OffLowestPlayer)
			{
				return GetAjustedScoresOffLowestPlayer(roundPlayer, holeSet, matchHandicap, matchHandicaps);
			}
			else if (method == HandicapMethods.OffScorecard)
			{
				return GetAdjustedScoresOffScorecard(roundPlayer, holeSet, matchHandicap);
			}
			else
			{
				return GetScoresForHoleSet(roundPlayer, holeSet);
			}
		}

		/// <summary>
		/// Gives strokes by hole rank. A positive handicap takes one stroke off holes ranked at or
		/// below it, a second above 18 and a third above 36: 20 takes one off every hole and two
		/// off holes ranked 1 and 2. A negative handicap adds one stroke to the hardest-ranked
		/// holes, so -2 adds one to holes ranked 17 and 18. Unscored holes stay 0.
		/// </summary>
		public List<int> GetAdjustedScoresOffScorecard(RoundPlayer roundPlayer, HoleSet holeSet, double matchHandicap)
		{
			if (holeSet == HoleSet.All)
			{
				throw new InvalidOperationException("Holeset.All not OK here");
			}

			List<int> ret = new List<int>();

			int position = GetRoundPlayerPositionById(roundPlayer.ID);
			int startHole = 0;

			if (holeSet == HoleSet.Back)
			{
				startHole = 9;
			}

			for (int i = startHole; i < startHole + 9; i++)
			{
				int score = _scoreGrid[i][position];
				if (score != 0)
				{
					if (matchHandicap < 0 && HoleHandicaps[i] > 18 + matchHandicap)
					{
						ret.Add(score + 1);
					}
					else if (matchHandicap > 0 && HoleHandicaps[i] <= matchHandicap)
					{
						ret.Add(score - 1);
						if (matchHandicap > 18)
						{
							int extra = (int)matchHandicap - 18;
							if (HoleHandicaps[i] <= extra)
							{
								// ret has one entry per hole so far, so this index is the entry
								// just added.
								ret[i - startHole]--;
							}

							if (matchHandicap > 36)
							{
								int extra2 = (int)matchHandicap - 36;
								if (HoleHandicaps[i] <= extra2)
								{
									ret[i - startHole]--;
								}
							}

						}
					}
					else
					{
						ret.Add(score);
					}
				}
				else
				{
					ret.Add(0);
				}
			}
			return ret;
		}

		/// <summary>
		/// Strokes come from the gap between this player and the lowest handicap. The gap is
		/// truncated and then made positive: lowest 4.5 and player 12.3 give -7.8, then -7, then 7,
		/// so holes ranked 1-7 lose a stroke. The lowest player gets none. Sorting reorders the
		/// caller's list in place.
		/// </summary>
		public List<int> GetAjustedScoresOffLowestPlayer(RoundPlayer roundPlayer, HoleSet holeSet, double matchHandicap, List<double> matchHandicaps)
		{
			if (holeSet == HoleSet.All)
			{
				throw new InvalidOperationException("Holeset.All not OK here");
			}

			List<int> ret = new List<int>();

			int position = GetRoundPlayerPositionById(roundPlayer.ID);
			int startHole = 0;

			if (holeSet == HoleSet.Back)
			{
				startHole = 9;
			}

			matchHandicaps.Sort();

			double lowest = matchHandicaps[0];
			int diff = (int)(lowest - matchHandicap);
			if (diff < 0) { diff *= -1; }

			for (int i = startHole; i < startHole + 9; i++)
			{
				int score = _scoreGrid[i][position];
				if (score != 0)
				{
					if (HoleHandicaps[i] <= diff)
					{
						ret.Add(score - 1);
						if (diff > 18)
						{
							int extra = diff - 18;
							if (HoleHandicaps[i] <= extra)
							{
								ret[i - startHole]--;
							}
							if (diff > 36)
							{
								int extra2 = diff - 36;
								if (HoleHandicaps[i] <= extra2)
								{
									ret[i - startHole]--;
								}
							}

						}
					}
					else
					{
						ret.Add(score);
					}
				}
				else
				{
					ret.Add(0);
				}

			}
			return ret;
		}

		/// <summary>
		/// Copies the nine raw scores unchanged, with 0 kept for unscored holes.
		/// </summary>
		public List<int> GetScoresForHoleSet(RoundPlayer roundPlayer, HoleSet holeSet)
		{
			if (holeSet == HoleSet.All)
			{
				throw new InvalidOperationException("Holeset.All not OK here");
			}

			List<int> ret = new List<int>();

			int position = GetRoundPlayerPositionById(roundPlayer.ID);
			int startHole = 0;

			if (holeSet == HoleSet.Back)
			{
				startHole = 9;
			}

			for (int i = startHole; i < startHole + 9; i++)
			{
				int score = _scoreGrid[i][position];
				if (score != 0)
				{
					ret.Add(score);
				}
				else
				{
					ret.Add(0);
				}

			}
			return ret;
		}


	}
}
