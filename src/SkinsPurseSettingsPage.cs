/*
 * Edits the settings of a skins purse game in a TableView. The Done button saves them as defaults
 * when MatchId is 0, otherwise calls game.Save(), and then pops the page. The back button is
 * hidden, so Done is the page's exit. AddSettingsRows builds a section with no title. It holds
 * handicap and validation method pickers that write the chosen enum index into settings, a bound
 * Carry Over switch and a numeric buy-in entry. The page itself uses the same settings as its
 * binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoria
{
    public partial class SkinsPurseSettingsPage : ContentPage
    {
        SkinsPurseSettings settings;

        public SkinsPurseSettingsPage (SkinsPurseGame game, SkinsPurseSettings settings)
		{
			InitializeComponent ();

            Title = "Skins Purse";
            BindingContext = settings;

            this.settings = settings;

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
		/// Rows only change the settings object in memory; the Done handler on the owning page is
		/// what saves it.
		/// </summary>
		public static void AddSettingsRows(TableView view, SkinsPurseSettings settings, INavigation navigation)
		{
			TableSection section = new TableSection();

			var hcdMethod = new TextCell
			{
				Text = "Handicap Method",
				Detail = EnumHelp.GetDescription(typeof(HandicapMethods), settings.HandicapMethod.ToString())
			};
			hcdMethod.Tapped += (sender, e) =>
			{
				EnumPicker picker = new EnumPicker("Handicap Method", typeof(HandicapMethods), index =>
				{
					settings.HandicapMethod = (HandicapMethods)index;
					hcdMethod.Detail = EnumHelp.GetDescription(typeof(HandicapMethods), settings.HandicapMethod.ToString());
				});
				navigation.PushAsync(picker);
			};
			section.Add(hcdMethod);

			var validationMethodCell = new TextCell
			{
				Text = "Validation Method",
				Detail = EnumHelp.GetDescription(typeof(ValidationMethod), settings.ValidationMethod.ToString())
			};
			validationMethodCell.Tapped += (sender, e) =>
			{
				EnumPicker picker = new EnumPicker("Validation Method", typeof(ValidationMethod), index =>
				{
					// Stores the picked index as ValidationMethod and refreshes the detail text,
					// which is copied rather than bound.
					settings.ValidationMethod = (ValidationMethod)index;
					validationMethodCell.Detail = EnumHelp.GetDescription(typeof(ValidationMethod), settings.ValidationMethod.ToString());
				});
				navigation.PushAsync(picker);
			};
			section.Add(validationMethodCell);

			var co = new SwitchCell
			{
				Text = "Carry Over",
                BindingContext = settings
			};
            co.SetBinding(SwitchCell.OnProperty, "CarryOver");
			section.Add(co);

            // Unlike the other entries, this one sets no placeholder; its text binds to
            // BuyInAmount by name, so edits go straight into settings.
            var value = new EntryCell
            {
                Label = "Buy in amount:",
                Keyboard = Keyboard.Numeric,
                BindingContext = settings
            };
            value.SetBinding(EntryCell.TextProperty, "BuyInAmount");
            section.Add(value);

			view.Root.Add(section);
		}
	}
}
