/*
 * Seeds a new database with five sample players, ten courses with their holes and tees, a
 * purchase-status row for each game and two default settings. SeedIfInitialUse looks for the
 * "WasSeeded" key and runs Seed only when it is missing. Seed writes that key last, so if an
 * earlier step throws, no marker is stored and the next SeedIfInitialUse call runs Seed again. All
 * steps write through App.Context, and the purchase step also changes the in-memory entries of
 * App.Games.
 */
using System.Collections.Generic;
using System.Linq;


namespace branoria
{
	public class AppInitializer
	{
		public AppInitializer()
		{
		}

		/// <summary>
		/// Runs players, courses, purchase rows and settings in that order, then stores the marker
		/// key.
		/// </summary>
		public void Seed()
		{
			AddPlayers();
			AddCourses();
			AddGameNamesForPurchasedTable();
			AddAdditionalKVSettings();
			KVSettings wasSeeded = new KVSettings
			{
				Key = "WasSeeded",
				Value = "True"
			};
			// This insert comes last so that the marker is only written once every seeding step
			// before it has finished without throwing.
			App.Context.Connection.Insert(wasSeeded);
		}

		public void AddAdditionalKVSettings()
		{
			KVSettings individualNassauDefault = new KVSettings
			{
				Key = "IndividualNassauDefault",
				Value = "CloseoutMatch"
			};
			KVSettings teamNassauDefault = new KVSettings
			{
				Key = "TeamNassauDefault",
				Value = "FrontBackOverall"
			};
			App.Context.Connection.Insert(individualNassauDefault);
			App.Context.Connection.Insert(teamNassauDefault);
		}

		public void AddGameNamesForPurchasedTable()
		{
			// App.Games must already hold the game list before this runs, or no purchase rows are
			// created.
			foreach (var game in App.Games)
			{
				// Every game's in-memory flag is cleared first. Only games that get a new row
				// below are given a flag from that row, so a game whose row already exists keeps
				// false here.
				game.IsPurchased = false;

                // Looking the row up by name means a repeated call inserts nothing for games that
                // already have a row.
                GamePurchaseStatus gamePurchaseStatus = App.Context.Connection.Table<GamePurchaseStatus>().Where(x => x.GameName == game.Name).FirstOrDefault();

				if (gamePurchaseStatus == null)
				{
					GamePurchaseStatus newGamePurchaseStatus = new GamePurchaseStatus
					{
						GameName = game.Name,
						Purchased = false
					};
					// Medal is the only game whose new row starts as purchased.
					if (game.Name == "Medal")
					{
						newGamePurchaseStatus.Purchased = true;
					}
					App.Context.Connection.Insert(newGamePurchaseStatus);
					// A new row's flag holds at once, so Medal stays purchased after a reset.
					game.IsPurchased = newGamePurchaseStatus.Purchased;
				}
			}
		}

		public void SeedIfInitialUse()
		{
            
            // A null result means the database has never been seeded.
            KVSettings wasSeeded = App.Context.Connection.Table<KVSettings>().Where(x => x.Key == "WasSeeded").FirstOrDefault();

			if (wasSeeded == null)
			{
				Seed();
			}

		}

		/// <summary>
		/// Eddie Eagle is stored with HandicapIndex 1 and PlusHandicapIndex set to true, so a plus
		/// handicap is marked by the flag rather than by a negative index.
		/// </summary>
		public void AddPlayers()
		{
			App.Context.SavePlayer(new Player
			{
				FirstName = "Johnny",
				LastName = "Golf",
				Initials = "JG",
				NickName = "John",
				HandicapIndex = 7.5
			});
			App.Context.SavePlayer(new Player
			{
				FirstName = "Peter",
				LastName = "Par",
				Initials = "PP",
				NickName = "Pete",
				HandicapIndex = 5
			});
			App.Context.SavePlayer(new Player
			{
				FirstName = "Brian",
				LastName = "Birdie",
				Initials = "BB",
				NickName = "Brian",
				HandicapIndex = 2.1
			});
			App.Context.SavePlayer(new Player
			{
				FirstName = "Eddie",
				LastName = "Eagle",
				Initials = "EE",
				NickName = "Ed",
				HandicapIndex = 1,
				PlusHandicapIndex = true
			});
			App.Context.SavePlayer(new Player
			{
				FirstName = "Alan",
				LastName = "Ace",
				Initials = "AA",
				NickName = "Alan",
				HandicapIndex = 2.2
			});
		}

		/// <summary>
		/// Builds four parallel lists (names, pars, handicaps and tees), all read by the same index
		/// i. Each list must keep ten entries in the same course order, because the loop below
		/// pairs them by position. For example, i = 0 matches "Plantation" with the first par,
		/// handicap and tee lists.
		/// </summary>
		private void AddCourses()
		{
			List<string> names = new List<string>{
				"Plantation","Mission Hills - Dye","Mission Hills - Palmer","Mission Hills - Shore","Wood Ranch Gold","Wood Ranch Blue","Superstition Lost Gold","Superstition Prospector","SLCC Black","SLCC Gold"
			};

			// Each inner list holds 18 values: holes 1 to 9 first, then holes 10 to 18.
			List<List<int>> coursePars = new List<List<int>>();
			List<List<int>> courseHandicaps = new List<List<int>>();

			// Plantation
			coursePars.Add(new List<int>{
				4,4,4,5,3,4,4,3,5,
				5,4,4,3,4,4,5,3,4
			});

			// Mission Hills - Dye
			coursePars.Add(new List<int>{
				4,4,3,5,4,3,4,4,5,
				4,3,4,4,5,4,5,3,4
			});

			// Mission Hills - Palmer
			coursePars.Add(new List<int>{
				4,4,5,3,4,5,3,4,4,
				4,3,4,4,4,5,4,3,5
			});

			// Mission Hills - Shore
			coursePars.Add(new List<int>{
				4,5,4,4,3,4,4,3,5,
				4,5,4,4,3,4,4,3,5
			});

			// Wood Ranch - Gold and Blue
			coursePars.Add(new List<int>{
				4,5,3,4,4,5,3,4,4,
				4,4,4,3,4,5,4,3,5
			});
			// Wood Ranch Blue repeats Wood Ranch Gold's pars exactly. The list is still added a
			// second time, so that the indexes stay aligned with the names.
			coursePars.Add(new List<int>{
				4,5,3,4,4,5,3,4,4,
				4,4,4,3,4,5,4,3,5
			});

			// Superstition - Lost Gold and Prospector
			coursePars.Add(new List<int>{
				4,5,4,3,5,4,4,3,4,
				5,3,4,4,5,3,5,3,4
			});
			coursePars.Add(new List<int>{
				4,5,4,3,4,4,5,3,4,
				4,4,3,5,4,4,4,3,5
			});

			// SLCC - Black and Gold
			coursePars.Add(new List<int>{
				4,4,4,4,4,5,3,4,5,
				5,3,4,3,4,4,3,5,4
			});
			// SLCC Gold uses the same pars as SLCC Black, and it is repeated here for the same
			// alignment reason.
			coursePars.Add(new List<int>{
				4,4,4,4,4,5,3,4,5,
				5,3,4,3,4,4,3,5,4
			});

			// Plantation
			courseHandicaps.Add(new List<int>{
				17,7,1,15,11,5,3,9,13,
				16,10,4,14,2,18,6,8,12
			});

			// Mission Hills - Dye
			courseHandicaps.Add(new List<int>{
				13, 1, 3, 7, 5, 17, 11, 9, 15,
				8, 18, 14, 2, 10, 6, 12, 16, 4
			});

			// Mission Hills - Palmer
			courseHandicaps.Add(new List<int>{
				11, 5, 9, 15, 3, 7, 17, 13, 1,
				16, 18, 2, 6, 14, 8, 4, 10, 12
			});

			// Mission Hills - Shore
			courseHandicaps.Add(new List<int>{
				11, 9, 3, 5, 15, 1, 13, 17, 7,
				10, 12, 14, 4, 16, 8, 2, 18, 6
			});

			// Wood Ranch - Gold and Blue
			courseHandicaps.Add(new List<int>{
				5, 13, 15, 7, 3, 9, 17, 11, 1,
				2, 8, 6, 12, 14, 16, 4, 10, 18
			});
			// Wood Ranch Blue's handicaps differ from Gold's in a few holes, so both lists are
			// written out in full.
			courseHandicaps.Add(new List<int>{
				3, 13, 15, 7, 1, 9, 17, 11, 5,
				2, 8, 4, 10, 14, 16, 6, 12, 18
			});

			// Superstition - Lost Gold and Prospector
			courseHandicaps.Add(new List<int>{
				11, 1, 9, 17, 3, 15, 7, 13, 5,
				8, 14, 6, 12, 10, 16, 2, 18, 4
			});
			courseHandicaps.Add(new List<int>{
				9, 1, 7, 11, 5, 15, 3, 17, 13,
				12, 2, 16, 14, 8, 10, 6, 18, 4
			});

			// SLCC - Black and Gold
			courseHandicaps.Add(new List<int>{
				4, 8, 2, 12, 16, 10, 18, 14, 6, 
				9, 15, 3, 7, 1, 11, 17, 5, 13
			});
			courseHandicaps.Add(new List<int>{
				2, 8, 4, 12, 16, 10, 18, 14, 6, 
				9, 15, 3, 7, 1, 11, 17, 5, 13
			});

			// The number of tees varies by course, from one up to six for Plantation. Each tee
			// sets only a name and a slope.
			List < List < CourseTee >> tees = new List<List<CourseTee>>();

			// Plantation
			tees.Add(new List<CourseTee>{
				new CourseTee
				{
					Name = "Back",
					Slope = 136
				},
				new CourseTee
				{
					Name = "Back Alt",
					Slope = 133
				},
				new CourseTee
				{
					Name = "Middle",
					Slope = 129
				},
				new CourseTee
				{
					Name = "Middle Alt",
					Slope = 126
				},
				new CourseTee
				{
					Name = "Front",
					Slope = 123
				},
				new CourseTee
				{
					Name = "Front Alt",
					Slope = 118
				}
			});

			// Mission Hills - Dye
			tees.Add(new List<CourseTee>{
				new CourseTee
				{
					Name = "Gold",
					Slope = 143
				},
				new CourseTee
				{
					Name = "Blue",
					Slope = 137
				},
				new CourseTee
				{
					Name = "Combo",
					Slope = 134
				},
				new CourseTee
				{
					Name = "White",
					Slope = 131
				},
				new CourseTee
				{
					Name = "Silver",
					Slope = 122
				}
			});

			// Mission Hills - Palmer
			tees.Add(new List<CourseTee>{
				new CourseTee
				{
					Name = "Gold",
					Slope = 131
				},
				new CourseTee
				{
					Name = "Blue",
					Slope = 127
				},
				new CourseTee
				{
					Name = "White",
					Slope = 125
				},
				new CourseTee
				{
					Name = "Silver",
					Slope = 120
				}
			});

			// Mission Hills - Shore
			tees.Add(new List<CourseTee>{
				new CourseTee
				{
					Name = "Gold",
					Slope = 140
				},
				new CourseTee
				{
					Name = "Blue",
					Slope = 135
				},
				new CourseTee
				{
					Name = "Tournament",
					Slope = 133
				},
				new CourseTee
				{
					Name = "White",
					Slope = 128
				},
				new CourseTee
				{
					Name = "Silver",
					Slope = 124
				}
			});

			// Wood Ranch - Gold
			tees.Add(new List<CourseTee>{
				new CourseTee
				{
					Name = "Gold",
					Slope = 142
				}
			});

			// Wood Ranch - Blue
			tees.Add(new List<CourseTee>{
				new CourseTee
				{
					Name = "Gold",
					Slope = 137
				}
			});

			// Superstition - Lost Gold
			tees.Add(new List<CourseTee>{
				new CourseTee
				{
					Name = "Nicklaus",
					Slope = 138
				},
				new CourseTee
				{
					Name = "Iron",
					Slope = 133
				},
				new CourseTee
				{
					Name = "Iron/Copper",
					Slope = 129
				},
				new CourseTee
				{
					Name = "Copper",
					Slope = 126
				}
			});

			// Superstition - Prospector
			tees.Add(new List<CourseTee>{
				new CourseTee
				{
					Name = "Nicklaus",
					Slope = 135
				},
				new CourseTee
				{
					Name = "Iron",
					Slope = 131
				},
				new CourseTee
				{
					Name = "Iron/Copper",
					Slope = 127
				},
				new CourseTee
				{
					Name = "Copper",
					Slope = 125
				}
			});

			// SLCC - Black
			tees.Add(new List<CourseTee>{
				new CourseTee
				{
					Name = "Black",
					Slope = 134
				}
			});

			// SLCC - Gold
			tees.Add(new List<CourseTee>{
				new CourseTee
				{
					Name = "Gold",
					Slope = 129
				}
			});

			// The loop runs on names.Count, so coursePars, courseHandicaps and tees each need at
			// least that many entries, or indexing throws.
			for (int i = 0; i < names.Count; i++)
			{
				Course course = new Course
				{
					Name = names[i]
				};

				List<CourseHole> holes = new List<CourseHole>();
				// Exactly 18 holes are built. An inner par or handicap list with fewer than 18
				// values throws ArgumentOutOfRangeException.
				for (int j = 0; j < 18; j++)
				{
					// Hole numbers are 1-based: j = 0 on Plantation gives hole 1 with par 4 and
					// handicap 17.
					holes.Add(new CourseHole
					{
						HoleNumber = j + 1,
						Par = coursePars[i][j],
						Handicap = courseHandicaps[i][j]
					});
				};
				// The course, its 18 holes and its tee list are handed to SaveCourse together. The
				// course is created here with only a name.
				App.Context.SaveCourse(course, holes, tees[i]);
			}
		}
	}
}
