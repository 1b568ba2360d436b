/*
 * Shows the point match settings in a TableView and saves them from a Done toolbar button. A
 * MatchId of 0 sends them to SaveDefault; otherwise game.Save() runs. After the save the page pops
 * itself. The rows write into the settings object: a handicap picker, a numeric value entry and a
 * Hole Sweep switch.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoria
{
	public partial class PointSettingsPage : ContentPage
	{
		public PointSettingsPage (PointGame game, PointSettings settings)
		{
			InitializeComponent ();

			// Hiding the back button leaves Done, which saves, as the page's own exit.
			NavigationPage.SetHasBackButton(this, false);

			ToolbarItem done = null;
			done = new ToolbarItem("Done", null, () => {
				if (settings.MatchId == 0) {
					game.SaveDefault(settings);
				}
				else
				{
					game.Save();
				}
				this.Navigation.PopAsync();
			});
			ToolbarItems.Add(done);

			Title = "Point Settings";

			TableView mainview = new TableView
			{
				Intent = TableIntent.Settings
			};

			AddSettingsRows(mainview, settings, this.Navigation);

			Content = mainview;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		/// <summary>
		/// Appends a single section; picker changes touch only settings in memory, and saving is
		/// left to the caller's Done handler.
		/// </summary>
		public static void AddSettingsRows(TableView view, PointSettings settings, INavigation navigation)
		{
			TableSection section = new TableSection { Title = "Point Match Settings" };

			var hcdMethod = new TextCell
			{
				Text = "Handicap Method",
				Detail = EnumHelp.GetDescription(typeof(HandicapMethods), settings.HandicapMethod.ToString())
			};
			hcdMethod.Tapped += (sender, e) =>
			{
				EnumPicker picker = new EnumPicker("Handicap Method", typeof(HandicapMethods), index =>
				{
					// The picker index is cast directly to HandicapMethods.
					settings.HandicapMethod = (HandicapMethods)index;
					hcdMethod.Detail = EnumHelp.GetDescription(typeof(HandicapMethods), settings.HandicapMethod.ToString());
				});
				navigation.PushAsync(picker);
			};
			section.Add(hcdMethod);

			var value = new EntryCell
			{ 
				Label = "Value:",
				Placeholder = "Value", 
				Keyboard = Keyboard.Numeric,
				BindingContext = settings
			};
			// The Value and HoleSweep rows bind by property name to settings, so typed text and
			// switch flips update it without a tap handler.
			value.SetBinding(EntryCell.TextProperty, "Value");
			section.Add(value);

			var hs = new SwitchCell
			{
				Text = "Hole Sweep",
				BindingContext = settings
			};
			hs.SetBinding(SwitchCell.OnProperty, "HoleSweep");
			section.Add(hs);

			view.Root.Add(section);
		}
	}
}
