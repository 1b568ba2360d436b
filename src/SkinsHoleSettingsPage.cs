/*
 * Edits the settings of a skins hole game on a TableView page with a Done button. The button
 * stores the settings as defaults when MatchId is 0 and otherwise calls game.Save(), then pops the
 * page. AddSettingsRows adds rows for handicap method, validation method, carry over and hole
 * values. The two enum rows use EnumPicker callbacks that write to settings and refresh the cell.
 * Carry Over is a bound switch. Hole values are edited on a separate page, and the summary cell is
 * refreshed by callback because it is not bound.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoria
{
    public partial class SkinsHoleSettingsPage : ContentPage
    {
        SkinsHoleSettings settings;

        public SkinsHoleSettingsPage(SkinsHoleGame game, SkinsHoleSettings settings)
        {
            InitializeComponent();

            Title = "Skins Hole";
            BindingContext = settings;

            this.settings = settings;

            // The back button is hidden so that the page is left through Done, which saves first.
            NavigationPage.SetHasBackButton(this, false);

            ToolbarItem done = null;
            done = new ToolbarItem("Done", null, () =>
            {
                if (settings.MatchId == 0)
                {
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
        /// Builds one titled section whose rows all write into the settings instance passed in;
        /// nothing here persists it.
        /// </summary>
        public static void AddSettingsRows(TableView view, SkinsHoleSettings settings, INavigation navigation)
        {
            TableSection section = new TableSection { Title = "Skins Hole Settings" };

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
                // The chosen index is cast to ValidationMethod, so picker order must follow the
                // enum's numeric values.
                EnumPicker picker = new EnumPicker("Validation Method", typeof(ValidationMethod), index =>
                {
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
            // The switch binds by name to CarryOver, so a flip updates settings at once.
            co.SetBinding(SwitchCell.OnProperty, "CarryOver");            

            section.Add(co);

            // Detail is copied from HoleValues once, not bound, so it would go stale without the
            // callback below.
            var values = new TextCell
            {
                Text = "Hole Values",
                Detail = settings.HoleValues
            };
            section.Add(values);

            values.Tapped += (sender, e) =>
            {
                // SkinsHoleValuesPage gets the same settings object, and its callback copies the
                // updated HoleValues string back into the cell's Detail.
                var vPage = new SkinsHoleValuesPage(settings, () => {
                    values.Detail = settings.HoleValues;
                });
                navigation.PushAsync(vPage);
            };

            view.Root.Add(section);
        }
    }
}
