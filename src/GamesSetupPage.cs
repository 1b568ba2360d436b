/*
 * Lists each game that loaded successfully, shows its status as the detail text, and opens that
 * game's own setup page when its row is tapped. In initial setup mode the page adds a Play button
 * that leads to score entry and blocks going back.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoria
{	
	public partial class GamesSetupPage: ContentPage
	{
		/// <summary>
		/// Set after the constructor draws, so the first OnAppearing skips a second redraw; later
		/// appearances rebuild the list so each status is refreshed.
		/// </summary>
		bool initiallyDrawn;
		bool initialSetup;

		public GamesSetupPage (bool initialSetup)
		{
			InitializeComponent ();
			Title = "Games";
			this.initialSetup = initialSetup;

			if (initialSetup) {

				NavigationPage.SetHasBackButton (this, false);
				ToolbarItem currentItem = null;
				currentItem = new ToolbarItem ("Play", null, () => {
					ScoreEntryPage page = new ScoreEntryPage();

					Navigation.PushAsync(page);

				});
				ToolbarItems.Add (currentItem);
			}

			this.DrawUI ();
			this.initiallyDrawn = true;
		}

		protected override bool OnBackButtonPressed ()
		{
			if (this.initialSetup) {
				// Returning true consumes the back press, which keeps the user on this page during
				// initial setup.
				return true;
			} else {
				return base.OnBackButtonPressed ();
			}
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			if (this.initiallyDrawn) {
				this.initiallyDrawn = false;
			} else {
				this.DrawUI ();
			}
		}

		void DrawUI
		()
		{
			var table = new TableView { Intent = TableIntent.Data };
			var tableSection = new TableSection ();

			foreach (var game in App.Games) {

				if (game.LoadedOK == true) {
					TextCell cell = new TextCell{ Text = game.Name, Detail = game.GetStatus () };
					cell.Tapped += (object sender, EventArgs e) => {

						Navigation.PushAsync (game.GetGameSetupPage ());
					};
					tableSection.Add (cell);
				}
			}

			table.Root.Add (tableSection);

			Content = table;
		}
	}
}
