/*
 * Drives per-hole score entry and a tally for the game named "Dot" for the active round, using two
 * stacked grids that the mode button swaps between. The constructor caches the Dot game, adds
 * toolbar items, then builds one bordered row per player in each grid. Every row button is mapped
 * back to its player's position through a dictionary keyed by the button. Click handlers change
 * App.ActiveRound or the Dot game for the current hole and then call UpdateUIForHole, which
 * re-reads scores and dots and rewrites the labels. The home item and the main menu handler both
 * save the round and every game before popping to the root page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace branoria
{
	public partial class ScoreEntryPage : ContentPage
	{
		/// <summary>
		/// Both InitScoringUI and InitDotUI add to this map, so it holds two name buttons per
		/// player, and both map to the same player position.
		/// </summary>
		Dictionary<Button, int> nameButtonIndex = new Dictionary<Button, int>();
		/// <summary>
		/// Used only by the scoring grid's buttons; the dot grid keeps its own maps below.
		/// </summary>
		Dictionary<Button, int> minusButtonIndex = new Dictionary<Button, int>();
		Dictionary<Button, int> plusButtonIndex = new Dictionary<Button, int>();

		Dictionary<Button, int> dotMinusButtonIndex = new Dictionary<Button, int>();
		Dictionary<Button, int> dotPlusButtonIndex = new Dictionary<Button, int>();

		/// <summary>
		/// Filled in player order, so entry x belongs to the x-th name from GetPlayerNames;
		/// UpdateUIForHole indexes it by score position, so the score list must not be longer than
		/// this list.
		/// </summary>
		List<Label> scoringLabels = new List<Label>();
		List<Label> dotLabels = new List<Label>();

		/// <summary>
		/// Set by both init methods to the same player count; the second call overwrites the first.
		/// </summary>
		int playerCount = 0;
		DotGame dotGame;

		/// <summary>
		/// True while the scoring grid is visible and the dot grid is hidden.
		/// </summary>
		bool scoringMode = false;

		public ScoreEntryPage()
		{
			InitializeComponent();
			NavigationPage.SetHasBackButton(this, false);
			// First() throws if no game is named "Dot", and the cast throws if that game is not a
			// DotGame.
			dotGame = (DotGame)App.Games.Where(x => x.Name == "Dot").First();
			Title = "Scoring";

            ToolbarItem homeItem = new ToolbarItem { Icon = "Home25.png" };

            homeItem.Clicked += (sender, e) => {
				//Save round before going home.
				App.ActiveRound.Save();
				App.Games.ForEach(x => x.Save());

				Navigation.PopToRootAsync();
			};

            ToolbarItem settingsClick = new ToolbarItem { Icon = "Settings25.png" };

            settingsClick.Clicked += (sender, e) => {
				GamesSetupPage setup = new GamesSetupPage(false);
				Navigation.PushAsync(setup);
			};

            ToolbarItem scoreCardClick = new ToolbarItem { Icon = "BarChart25.png" };

            scoreCardClick.Clicked += (sender, e) => {
                ScorecardV2 card = new ScorecardV2();
				Navigation.PushAsync(card);
			};

			
            ToolbarItems.Add(homeItem);
            ToolbarItems.Add(settingsClick);
            ToolbarItems.Add(scoreCardClick);


			// Scoring runs first and dots second; on Android both set PrevNextRow to the same
			// height for a given player count, so the order does not change the result.
			InitScoringUI();
			InitDotUI();
		}

		/// <summary>
		/// Returning true marks the hardware back press as handled, so the page is not popped; with
		/// the hidden back button, the user can leave only through the toolbar or the page buttons.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			return true;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Labels are not data-bound, so they are refreshed every time the page shows again,
			// for example after returning from the settings or results page.
			UpdateUIForHole();

			var dotGame = (DotGame)App.Games.Where(x => x.Name == "Dot").First();
			// With no current match, BtnMode keeps whatever visibility it already had.
			if (dotGame.CurrentMatch != null)
			{
				var inMatchPlayers = dotGame.CurrentMatch.MatchPlayers.Where(x => x.InMatch == true).ToList();
				// Switching to dots is offered only when more than one match player is still in
				// the match.
				if (inMatchPlayers.Count > 1) {
					BtnMode.IsVisible = true;
				}
				else {
					BtnMode.IsVisible = false;
				}
			}


			// Always reopens in scoring view, even if the dot view was open before another page
			// was pushed.
			scoringMode = true;
			ScoringGrid.IsVisible = true;
			DotGrid.IsVisible = false;

			Title = "Scoring";
		}

		public void PreviousClicked(object sender, EventArgs e)
		{
			// Moves the round's hole pointer, then redraws, because nothing else updates the
			// labels.
			App.ActiveRound.PreviousHole();
			UpdateUIForHole();
		}

		public void NextClicked(object sender, EventArgs e)
		{
			App.ActiveRound.NextHole();
			UpdateUIForHole();
		}

		public void ModeClicked(object sender, EventArgs e)
		{
			// Flips scoringMode together with both grids' visibility and the title, so the three
			// always agree.
			if (scoringMode)
			{
				scoringMode = false;
				ScoringGrid.IsVisible = false;
				DotGrid.IsVisible = true;
				Title = "Dots";
			}
			else
			{
				scoringMode = true;
				ScoringGrid.IsVisible = true;
				DotGrid.IsVisible = false;
				Title = "Scoring";
			}
		}

		public void UpdateUIForHole()
		{
			// A score of 0 means no score is entered yet and is shown as "-"; for scores [4, 0, 5]
			// the labels read "4", "-", "5".
			var scores = App.ActiveRound.ScoresForHole(App.ActiveRound.CurrentHole);

			for (int x = 0; x < scores.Count; x++)
			{
				if (scores[x] != 0)
				{
					scoringLabels[x].Text = scores[x].ToString();
				}
				else
				{
					scoringLabels[x].Text = "-";
				}
			}

			// The hole label uses GetActualHole, while par and handicap are read from arrays
			// indexed by CurrentHole.
			LblHole.Text = App.ActiveRound.GetActualHole().ToString();
			LblPar.Text = "PAR:" + App.ActiveRound.Pars[App.ActiveRound.CurrentHole].ToString();
			LblHandicap.Text = "HCP:" + App.ActiveRound.HoleHandicaps[App.ActiveRound.CurrentHole].ToString();

			var dotsPerHole = dotGame.DotsForHole(App.ActiveRound.CurrentHole);

			// When the Dot game has no entry for this hole, the dot labels keep their previous
			// text.
			if (dotsPerHole != null)
			{
				for (int x = 0; x < dotsPerHole.Count; x++)
				{
					dotLabels[x].Text = dotsPerHole[x].ToString();
				}
			}
		}


		/// <summary>
		/// Builds one dot row per player: tally label in column 0, minus in 1, name in 2, plus in
		/// 3, with the star widths 1.5, 1, 3, 1 and 0.01.
		/// </summary>
		void InitDotUI()
		{
			var playerNames = App.ActiveRound.GetPlayerNames();
			playerCount = playerNames.Count;

			ImageSource background = ImageSource.FromFile("score_border.png");
			ImageSource minusImage = ImageSource.FromFile("minus.png");
			ImageSource plusImage = ImageSource.FromFile("plus.png");

			//Android needs this tweak to fit big phones.
			if (playerCount == 5 && Device.OS == TargetPlatform.Android)
			{
				// With five players on Android, the row spacing and the previous/next row height
				// are reduced.
				DotGrid.Spacing = 2;
				PrevNextRow.Height = new GridLength(0.75, GridUnitType.Star);
			}
			else if (playerCount != 5 && Device.OS == TargetPlatform.Android)
			{
				DotGrid.Spacing = 10;
				PrevNextRow.Height = new GridLength(1, GridUnitType.Star);
			}

			// i is the player's position, used for the button maps, the dot label list and
			// RoundPlayers.
			foreach (int i in Enumerable.Range(0, playerCount))
			{
				var subGrid = new Grid();

				foreach (int c in Enumerable.Range(0, 5))
				{
					subGrid.ColumnDefinitions.Add(new ColumnDefinition());
				}

				subGrid.ColumnDefinitions[0].Width = new GridLength(1.5, GridUnitType.Star);
				subGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
				subGrid.ColumnDefinitions[2].Width = new GridLength(3, GridUnitType.Star);
				subGrid.ColumnDefinitions[3].Width = new GridLength(1, GridUnitType.Star);
				subGrid.ColumnDefinitions[4].Width = new GridLength(.01, GridUnitType.Star);


				// The middle row keeps the default star height of 1 against 0.05 for the top and
				// bottom rows, so it gets 1 of every 1.1 parts of the row height.
				foreach (int r in Enumerable.Range(0, 3))
				{
					subGrid.RowDefinitions.Add(new RowDefinition());
				}

				//Add rows for top border image
				subGrid.RowDefinitions[0].Height = new GridLength(.05, GridUnitType.Star);
				//Add rows for bottom border image
				subGrid.RowDefinitions[2].Height = new GridLength(.05, GridUnitType.Star);


				// The border is added first and spans all five columns and three rows, so controls
				// added later are drawn over it.
				var border = new Image { Aspect = Aspect.Fill, Source = background };
				subGrid.Children.Add(border);
				Grid.SetColumnSpan(border, 5);
				Grid.SetRowSpan(border, 3);


				//Add the player name
				var playerNameBtn = new Button
				{
					Text = playerNames[i].ToUpper(),
					BackgroundColor = Color.Transparent,
					TextColor = Color.White,
					BorderColor = Color.White,
					BorderWidth = 0,
					BorderRadius = 5,
					FontSize = 22,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.Center
				};

				nameButtonIndex.Add(playerNameBtn, i);

				playerNameBtn.Clicked += (sender, e) => {
					// The player position comes from the sender through the map instead of from
					// the loop variable.
					var index = nameButtonIndex[(Button)sender];
					var resultsPage = new IndividualResultsPage(App.ActiveRound.RoundPlayers[index]);
					Navigation.PushAsync(resultsPage);
				};

				subGrid.Children.Add(playerNameBtn);
				Grid.SetColumn(playerNameBtn, 2);
				Grid.SetRow(playerNameBtn, 1);

				//Minus image only needs to be shown on iOS (on Android we'll use color fill)
				if (Device.OS == TargetPlatform.iOS)
				{
					// On iOS the image sits under a button whose text is a single space, so the
					// button is added after it to stay on top and take the taps.
					var minus = new Image { Aspect = Aspect.AspectFit, Source = minusImage };
					subGrid.Children.Add(minus);
					Grid.SetColumn(minus, 1);
					Grid.SetRow(minus, 0);
					Grid.SetRowSpan(minus, 3);
				}
				var minusBtn = new Button { Text = " ", TextColor = Color.White, BorderRadius = 5, BorderColor = Color.White, BorderWidth = 0, FontSize = 35, FontAttributes = FontAttributes.Bold };
				if (Device.OS == TargetPlatform.Android)
				{
					// On Android no image is added; the button shows its own "-" text on a colour
					// fill instead.
					minusBtn.Text = "-";
					minusBtn.BackgroundColor = Color.FromHex("59bce3");
					minusBtn.BorderRadius = 0;
				}

				dotMinusButtonIndex.Add(minusBtn, i);
				minusBtn.Clicked += (sender, e) => {
					var index = dotMinusButtonIndex[(Button)sender];
					// Changes the dot count for this player on the current hole, then redraws so
					// the new count shows.
					dotGame.SubtractDot(index, App.ActiveRound.CurrentHole);
					UpdateUIForHole();
				};

				subGrid.Children.Add(minusBtn);
				Grid.SetColumn(minusBtn, 1);
				Grid.SetRow(minusBtn, 0);
				Grid.SetRowSpan(minusBtn, 3);


				//Plus image only needs to be shown on iOS (on Android we'll use color fill)
				if (Device.OS == TargetPlatform.iOS)
				{
					var plus = new Image { Aspect = Aspect.AspectFit, Source = plusImage };
					subGrid.Children.Add(plus);
					Grid.SetColumn(plus, 3);
					Grid.SetRow(plus, 0);
					Grid.SetRowSpan(plus, 3);
				}

				var plusBtn = new Button { Text = " ", TextColor = Color.White, BorderColor = Color.White, BorderWidth = 0, BorderRadius = 5, FontSize = 35, FontAttributes = FontAttributes.Bold };

				if (Device.OS == TargetPlatform.Android)
				{
					plusBtn.Text = "+";
					plusBtn.BackgroundColor = Color.FromHex("59bce3");
					plusBtn.BorderRadius = 0;
				}

				dotPlusButtonIndex.Add(plusBtn, i);

				plusBtn.Clicked += (sender, e) => {
					var index = dotPlusButtonIndex[(Button)sender];
					dotGame.AddDot(index, App.ActiveRound.CurrentHole);
					UpdateUIForHole();
				};

				subGrid.Children.Add(plusBtn);
				Grid.SetColumn(plusBtn, 3);
				Grid.SetRow(plusBtn, 0);
				Grid.SetRowSpan(plusBtn, 3);

				// Starts as "0" until UpdateUIForHole fills in the real value.
				var label = new Label { TextColor = Color.White, FontSize = 45, FontAttributes = FontAttributes.Bold, Text = "0", HorizontalOptions = LayoutOptions.Center };

				if (Device.OS == TargetPlatform.Android && playerCount == 5)
				{
					label.FontSize = 35;
				}

				dotLabels.Add(label);
				subGrid.Children.Add(label);
				Grid.SetColumn(label, 0);
				Grid.SetRow(label, 1);


				DotGrid.Children.Add(subGrid);
			}

		}


		/// <summary>
		/// Builds one scoring row per player: name in column 2, minus in 1, plus in 3, score label
		/// in 4; columns 1 and 3 keep the default star width of 1.
		/// </summary>
		void InitScoringUI()
		{
			var playerNames = App.ActiveRound.GetPlayerNames();
			playerCount = playerNames.Count;

			ImageSource background = ImageSource.FromFile("score_border.png");
			ImageSource minusImage = ImageSource.FromFile("minus.png");
			ImageSource plusImage = ImageSource.FromFile("plus.png");


			//Android needs this tweak to fit big phones.
			if (playerCount == 5 && Device.OS == TargetPlatform.Android)
			{
				ScoringGrid.Spacing = 2;
				PrevNextRow.Height = new GridLength(0.75, GridUnitType.Star);
			}
			else if (playerCount != 5 && Device.OS == TargetPlatform.Android)
			{
				ScoringGrid.Spacing = 10;
				PrevNextRow.Height = new GridLength(1, GridUnitType.Star);
			}

			foreach (int i in Enumerable.Range(0, playerCount))
			{
				var subGrid = new Grid();

				foreach (int c in Enumerable.Range(0, 5))
				{
					subGrid.ColumnDefinitions.Add(new ColumnDefinition());
				}

				subGrid.ColumnDefinitions[0].Width = new GridLength(.05, GridUnitType.Star);
				subGrid.ColumnDefinitions[2].Width = new GridLength(3, GridUnitType.Star);
				subGrid.ColumnDefinitions[4].Width = new GridLength(1.5, GridUnitType.Star);

				foreach (int r in Enumerable.Range(0, 3))
				{
					subGrid.RowDefinitions.Add(new RowDefinition());
				}

				//Add rows for top border image
				subGrid.RowDefinitions[0].Height = new GridLength(.05, GridUnitType.Star);
				//Add rows for bottom border image
				subGrid.RowDefinitions[2].Height = new GridLength(.05, GridUnitType.Star);


				var border = new Image { Aspect = Aspect.Fill, Source = background };
				subGrid.Children.Add(border);
				Grid.SetColumnSpan(border, 5);
				Grid.SetRowSpan(border, 3);


				//Add the player name
				var playerNameBtn = new Button
				{
					Text = playerNames[i].ToUpper(),
					BackgroundColor = Color.Transparent,
					TextColor = Color.White,
					BorderColor = Color.White,
					BorderWidth = 0,
					BorderRadius = 5,
					FontSize = 22,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};

				nameButtonIndex.Add(playerNameBtn, i);

				playerNameBtn.Clicked += (sender, e) => {
					var index = nameButtonIndex[(Button)sender];
					var resultsPage = new IndividualResultsPage(App.ActiveRound.RoundPlayers[index]);
					Navigation.PushAsync(resultsPage);
				};

				subGrid.Children.Add(playerNameBtn);
				Grid.SetColumn(playerNameBtn, 2);
				Grid.SetRow(playerNameBtn, 1);

				//Minus image only needs to be shown on iOS (on Android we'll use color fill)
				if (Device.OS == TargetPlatform.iOS)
				{
					var minus = new Image { Aspect = Aspect.AspectFit, Source = minusImage };
					subGrid.Children.Add(minus);
					Grid.SetColumn(minus, 1);
					Grid.SetRow(minus, 0);
					Grid.SetRowSpan(minus, 3);
				}
				var minusBtn = new Button { Text = " ", TextColor = Color.White, BorderRadius = 5,  BorderColor = Color.White, BorderWidth = 0, FontSize = 35, FontAttributes = FontAttributes.Bold };
				if (Device.OS == TargetPlatform.Android)
				{
					minusBtn.Text = "-";
					minusBtn.BackgroundColor = Color.FromHex("59bce3");
					minusBtn.BorderRadius = 0;
				}

				minusButtonIndex.Add(minusBtn, i);
				minusBtn.Clicked += (sender, e) => {
					var index = minusButtonIndex[(Button)sender];
					// An unscored hole reads 0, so the first tap on either minus or plus calls
					// SetToPar instead of stepping; only later taps call
					// SubtractStrokeToCurrentHole or AddStrokeToCurrentHole.
					if (App.ActiveRound.GetScore(index) == 0)
					{
						App.ActiveRound.SetToPar(index);
					}
					else
					{
						App.ActiveRound.SubtractStrokeToCurrentHole(index);
					}

					UpdateUIForHole();
				};

				subGrid.Children.Add(minusBtn);
				Grid.SetColumn(minusBtn, 1);
				Grid.SetRow(minusBtn, 0);
				Grid.SetRowSpan(minusBtn, 3);


				//Plus image only needs to be shown on iOS (on Android we'll use color fill)
				if (Device.OS == TargetPlatform.iOS)
				{
					var plus = new Image { Aspect = Aspect.AspectFit, Source = plusImage };
					subGrid.Children.Add(plus);
					Grid.SetColumn(plus, 3);
					Grid.SetRow(plus, 0);
					Grid.SetRowSpan(plus, 3);
				}

				var plusBtn = new Button { Text = " ", TextColor = Color.White, BorderColor = Color.White, BorderWidth = 0, BorderRadius = 5, FontSize = 35, FontAttributes = FontAttributes.Bold };

				if (Device.OS == TargetPlatform.Android)
				{
					plusBtn.Text = "+";
					plusBtn.BackgroundColor = Color.FromHex("59bce3");
					plusBtn.BorderRadius = 0;
				}

				plusButtonIndex.Add(plusBtn, i);

				// Same rule as minus: an unscored player is first set to par, and only later taps
				// add strokes.
				plusBtn.Clicked += (sender, e) => {
					var index = plusButtonIndex[(Button)sender];
					if (App.ActiveRound.GetScore(index) == 0)
					{
						App.ActiveRound.SetToPar(index);
					}
					else
					{
						App.ActiveRound.AddStrokeToCurrentHole(index);
					}

					UpdateUIForHole();
				};

				subGrid.Children.Add(plusBtn);
				Grid.SetColumn(plusBtn, 3);
				Grid.SetRow(plusBtn, 0);
				Grid.SetRowSpan(plusBtn, 3);

				var label = new Label { TextColor = Color.White, FontSize = 45, FontAttributes = FontAttributes.Bold, Text = "0", HorizontalOptions = LayoutOptions.Center };

				if (Device.OS == TargetPlatform.Android && playerCount == 5)
				{
					label.FontSize = 35;
				}

				scoringLabels.Add(label);
				subGrid.Children.Add(label);
				Grid.SetColumn(label, 4);
				Grid.SetRow(label, 1);


                ScoringGrid.Children.Add(subGrid);
			}
		}

		/// <summary>
		/// Same save-then-pop sequence as the home toolbar item.
		/// </summary>
		public void MainMenuButtonClicked(object sender, EventArgs e)
		{
			//Save round before going home.
			App.ActiveRound.Save();
			foreach (var game in App.Games)
			{
				game.Save();
			}
			Navigation.PopToRootAsync();
		}

		public void ResultsButtonClicked(object sender, EventArgs e)
		{
		}

		public void GamesButtonClicked(object sender, EventArgs e)
		{
			// The same setup page with the same false argument that the settings toolbar item
			// opens.
			var page = new GamesSetupPage(false);
			Navigation.PushAsync(page);
		}
	}
}
