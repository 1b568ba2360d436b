/*
 * Main menu page whose button handlers each push a new page onto the navigation stack, with a
 * Settings toolbar item on Android and iOS; constructing it also sets the shared
 * App.ScorecardStyle to Vertical.
 */
using System;

using Xamarin.Forms;

namespace branoria
{
	public partial class MainPage : ContentPage
	{
		public MainPage()
		{
			InitializeComponent ();
            Title = string.Empty;
			// Pages pushed from here show "Main" as their back-button text.
			NavigationPage.SetBackButtonTitle (this, "Main");

			ToolbarItem ActionItem = null;

			if (Device.OS == TargetPlatform.Android) {
				ActionItem = new ToolbarItem ("Settings", null, () =>
				{
					var page = new SettingsPage ();
					Navigation.PushAsync (page);
				}, ToolbarItemOrder.Default, 0);
			} else if (Device.OS == TargetPlatform.iOS) {
				// Same action as the Android item; only the priority argument differs, 1 instead
				// of 0.
				ActionItem = new ToolbarItem ("Settings", null, () =>
				{
					var page = new SettingsPage ();
					Navigation.PushAsync (page);
				}, ToolbarItemOrder.Default, 1);
			}
			this.ToolbarItems.Add(ActionItem);
			App.ScorecardStyle = ScorecardStyle.Vertical;

		}

		public void CoursesButtonClicked (Object sender, EventArgs e)
		{
			var page = new CoursesPage ();
			Navigation.PushAsync (page);
		}

		public void PlayersButtonClicked (Object sender, EventArgs e)
		{
			var page = new PlayersPage ();
			Navigation.PushAsync (page);
		}

		public void NewRoundButtonClicked (Object sender, EventArgs e)
		{
			// Replaces any earlier setup held in App, so each new round starts fresh at hole 0.
			App.RoundSetup = new RoundSetup ();
			App.RoundSetup.StartingHole = 0;
			App.RoundSetup.TimeCreated = DateTime.Now;
			var page = new RoundSetupPage ();
			Navigation.PushAsync (page);
		}

		public void RoundsButtonClicked (Object sender, EventArgs e)
		{
			var page = new RoundsPage ();
			Navigation.PushAsync (page);
		}

		public void TestButtonClicked (Object sender, EventArgs e)
		{
		}

	}
}
