/*
 * Builds the settings screen, whose title shows the Android package version. Each game gets a row
 * that opens its default settings page, and a reset row wipes and reseeds the database after
 * confirmation. The table goes into a grid from the XAML, which also holds the activity overlay
 * shown during a reset.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoria
{	
	public partial class SettingsPage : ContentPage
	{
		public SettingsPage ()
		{
			InitializeComponent ();

			// Reads the version through Android's PackageManager, so this constructor depends on
			// the Android context.
			var context = Xamarin.Forms.Forms.Context;
			var pInfo = context.PackageManager.GetPackageInfo (context.PackageName, 0);
			string version = String.Format ("{0}", pInfo.VersionName);

			Title = "Version " + version;

			var table = new TableView { Intent = TableIntent.Settings };
			var gameDefaults = new TableSection { Title = "Game Defaults" }; 

			foreach (var game in App.Games) {

				TextCell cell = new TextCell{ Text = game.Name };

				cell.Tapped += (object sender, EventArgs e) => {

					Navigation.PushAsync (game.GetDefaultSettingsPage ());

				};

				gameDefaults.Add (cell);
			}
			table.Root.Add (gameDefaults);

			var sysOptions = new TableSection { Title = "Database Options" };

			TextCell resetDB = new TextCell {Text = "Reset Database", TextColor = Color.Red };
			resetDB.Tapped += async(object sender, EventArgs e) => {

				var result = await DisplayAlert ("Database Notice", "Are you sure you want to reset the database?  All user created courses, players and rounds will be removed.", "OK", "Cancel");
				if(result) {
					this.activity.IsVisible = true;
					this.activity.IsRunning = true;
					this.ActivityGrid.IsVisible = true;

					// Deletion and seeding run on a worker thread so the UI stays responsive and
					// the spinner keeps turning; the UI updates happen after the await.
					await System.Threading.Tasks.Task.Run(() => {

						App.Context.DeleteDatabase();
						var seedSetup = new AppInitializer();

						seedSetup.Seed();

					});
					// The active round is cleared because the database it came from has just been
					// reset.
					App.ActiveRound = null;

					this.activity.IsVisible = false;
					this.activity.IsRunning = false;
					this.ActivityGrid.IsVisible = false;

					await DisplayAlert("Database Alert", "Database reset and seeded", "OK");
				}
			};

			sysOptions.Add (resetDB);

			table.Root.Add (sysOptions);

			this.ContentGrid.Children.Add (table);
		}
	}
}
