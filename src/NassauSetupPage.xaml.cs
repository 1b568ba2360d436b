/*
 * Lists a game's current Nassau matches in a table, each with an edit action that opens that
 * match's edit page, and adds a cell that opens the default settings page. When that page reports
 * done, UpdateAllSettings copies the defaults onto every current match and saves the game. With
 * the back button hidden, the Done toolbar item is the way off this page, and it saves before
 * popping.
 */
using System;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace branoria
{
	public partial class NassauSetupPage : ContentPage
	{
		/// <summary>
		/// Shared by DrawUI, the Done action and UpdateAllSettings.
		/// </summary>
		NassauGame game;

		public NassauSetupPage (NassauGame game, RoundState state)
		{
			InitializeComponent();
			this.game = game;

            Title = "Nassau Matches";

            //throw out back button
            NavigationPage.SetHasBackButton(this, false);

            //add done button
            var buttonDone = new ToolbarItem("Done", null, new Action(() =>
                {
                    // Saving before the pop keeps edits made from this page stored once it closes.
                    game.Save();
                    Navigation.PopAsync();
                }), ToolbarItemOrder.Default, 0);
            ToolbarItems.Add(buttonDone);

			DrawUI ();
		}

		private void DrawUI()
		{			
			var tableView = new TableView ();
			TableSection nassauSection = new TableSection ();
			// The table is built once from the constructor, so matches added to CurrentMatches
			// later are not shown by this page.
			foreach (var nassauMatch in game.CurrentMatches) 
			{
                var nassuMatchCell = new NassauMatchCell()
                {
                    BindingContext = nassauMatch,
                    MatchName = nassauMatch.Name,
                    EditClicked = new Action<NassauMatch>((NassauMatch _nassauMatch)=>
                    {
                        var matchEditPage = new NassauMatchEditPage(game, _nassauMatch);
                        Navigation.PushAsync(matchEditPage);
                    })
                };
				var viewCell = new ViewCell{ View = nassuMatchCell };
				nassauSection.Add(viewCell);
			}

            TextCell editDefaults = new TextCell() { Text = "Edit Nassau Defaults", TextColor = Color.Blue };

            if (Device.OS == TargetPlatform.Android)
            {
                editDefaults.TextColor = Color.Green;
            }

            editDefaults.Tapped += (object sender, EventArgs e) =>
                {
                    ContentPage page = game.GetDefaultSettingsPage();
                    // The cast throws InvalidCastException if GetDefaultSettingsPage returns any
                    // other page type.
                    var settingsPage = (NassauSettingsPage)page;
                    // Wiring DoneClicked here makes finishing the defaults page apply them to
                    // every current match.
                    settingsPage.DoneClicked = new Action(UpdateAllSettings);
                    Navigation.PushAsync(settingsPage);
                };
            nassauSection.Add(editDefaults);

			tableView.Root.Add (nassauSection);
			Content = tableView;
		}

        public void UpdateAllSettings()
        {
            NassauSettings defaultSettings = game.GetDefaultSettings();
            foreach (NassauMatch match in game.CurrentMatches)
            {
                // NassauType and SettingsName of each match are left as they are.
                match.Settings.ScoringStyle = defaultSettings.ScoringStyle;
                match.Settings.HandicapMethod = defaultSettings.HandicapMethod;
                // FrontValue goes first because its setter overwrites the back, overall and press
                // stakes; the lines after it restore the defaults' own numbers, so defaults of
                // front 5 and back 8 end with back 8, not 5.
                match.Settings.FrontValue = defaultSettings.FrontValue;
                match.Settings.BackValue = defaultSettings.BackValue;
                match.Settings.OverAllValue = defaultSettings.OverAllValue;
                match.Settings.PressOption = defaultSettings.PressOption;
                match.Settings.FrontPressValue = defaultSettings.FrontPressValue;
                match.Settings.BackPressValue = defaultSettings.BackPressValue;
                match.Settings.CloseoutValue = defaultSettings.CloseoutValue;
            }
            game.Save();
        }
	}
}
