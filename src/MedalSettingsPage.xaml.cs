/*
 * Edits the medal game's defaults with a switch bound to UseHandicaps and a numeric entry bound to
 * Value. A Done item saves the settings and then pops the page. The static row builder lets other
 * pages reuse the same two rows for any MedalSettings instance.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace branoria
{	
	public partial class MedalSettingsPage : ContentPage
	{	
		public MedalSettingsPage (MedalGame game, MedalSettings settings)
		{
			InitializeComponent ();

			Title = "Medal Defaults";

			this.BindingContext = settings;

			NavigationPage.SetHasBackButton (this, false);
			ToolbarItem currentItem = null;
			currentItem = new ToolbarItem ("Done", null, () => {

				// A zero MatchId means these are defaults, stored with SaveDefault; settings tied
				// to a match are persisted by saving the game.
				if(settings.MatchId == 0) {
					game.SaveDefault(settings);
				} else {
					game.Save();
				}
				Navigation.PopAsync();
			});
			ToolbarItems.Add (currentItem);
			
			var view = new TableView { Intent = TableIntent.Settings };

			MedalSettingsPage.AddSettingsRows(view, settings, Navigation);

			Content = view;

		}
		protected override void OnAppearing ()
		{
			base.OnAppearing ();
		}

		public static void AddSettingsRows(TableView view, MedalSettings settings, INavigation navigation) {
			
			var section = new TableSection {};

			// Each cell carries its own BindingContext, so the rows work even when hosted on a
			// page bound to something else.
			SwitchCell handicapCell = new SwitchCell{ Text= "Use Handicaps", BindingContext = settings};
			handicapCell.SetBinding (SwitchCell.OnProperty, "UseHandicaps");
			section.Add (handicapCell);

			EntryCell valueCell = new EntryCell{ Label = "Value:", Placeholder = "Value", Keyboard = Keyboard.Numeric, BindingContext = settings};
			valueCell.SetBinding (EntryCell.TextProperty, "Value");
			section.Add (valueCell);

			view.Root.Add (section);
		}
	}
}
