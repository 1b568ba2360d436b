using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace branoria
{
	public class App : Application
	{
        /// <summary>
        /// Static state shared across the app, set in OnStart. It is null until OnStart has run.
        /// </summary>
        public static DataService Context;
        public static RoundState ActiveRound;
        public static RoundSetup RoundSetup;
        public static List<IGame> Games;

        public static RoundsPage RoundsPage;
        public static PlayersPage PlayersPage;
        public static CoursesPage CoursesPage;

        public static ScorecardStyle ScorecardStyle;


		public App ()
		{
			// The root page of your application

			MainPage = new NavigationPage (new MainPage ());
		}

		protected override void OnStart ()
		{
            Context = new DataService();
            // The Name values here must match the GamePurchaseStatus rows, because the lookup
            // below uses them.
            Games = new List<IGame>()
            {
                new NassauGame(){Name = "Nassau", Connection = Context.Connection},
                new MedalGame(){Name = "Medal", Connection = Context.Connection},
                new SkinsHoleGame() {Name ="Skins Hole", Connection = Context.Connection},
                new SkinsPurseGame(){Name = "Skins Purse", Connection = Context.Connection},
                new PointGame(){Name="Point", Connection = Context.Connection},
                new DotGame(){Name = "Dot", Connection = Context.Connection}
            };

            // Must run after Games is set, because CreateTables goes through the list of games.
            Context.CreateTables();//creates tables that don't exist

            AppInitializer appInit = new AppInitializer();
            // Must come before the purchase loop, because First below throws if a game has no row.
            appInit.AddGameNamesForPurchasedTable();
            appInit.SeedIfInitialUse();//fills all tables if initial use

            //set state of games enabled status
            foreach (var game in App.Games)
            {
                var gamePurchaseTable = Context.Connection.Table<GamePurchaseStatus>().Where(x => x.GameName == game.Name).First();
                game.IsPurchased = gamePurchaseTable.Purchased;
            }


		}

		/// <summary>
		/// Only the state of the round in progress is saved on sleep.
		/// </summary>
		protected override void OnSleep ()
		{
            if (App.ActiveRound != null)
            {
                ActiveRound.Save();
                
            }
            //don't save games, they're intermittent and not to be saved at midpoint
		}

		protected override void OnResume ()
		{
			// Handle when your app resumes
		}
	}

}
