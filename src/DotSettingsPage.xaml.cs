/*
 * Shows and edits the dot game's default settings as a table with one numeric entry bound to the
 * settings' Value. A Done toolbar item saves the settings and then pops the page. The static row
 * builder lets another page add the same rows to its own table.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoria
{
    public partial class DotSettingsPage : ContentPage
    {
        public DotSettingsPage(DotGame game, DotSettings settings)
        {
            InitializeComponent();

            Title = "Dot Defaults";

            this.BindingContext = settings;

            // The navigation bar's back button is hidden, so the toolbar's Done is the way back,
            // and it saves before popping.
            NavigationPage.SetHasBackButton(this, false);
            ToolbarItem currentItem = null;
            currentItem = new ToolbarItem("Done", null, () =>
            {
                // A MatchId of zero marks default settings, which are saved with SaveDefault; any
                // other value belongs to a match, and the whole game is saved instead.
                if (settings.MatchId == 0)
                {
                    game.SaveDefault(settings);
                }
                else
                {
                    game.Save();
                }
                Navigation.PopAsync();
            });
            ToolbarItems.Add(currentItem);

            var view = new TableView { Intent = TableIntent.Settings };

            DotSettingsPage.AddSettingsRows(view, settings, Navigation);

            Content = view;
        }

        public static void AddSettingsRows(TableView view, DotSettings settings, INavigation navigation)
        {

            var section = new TableSection { };

            EntryCell valueCell = new EntryCell { Label = "Value:", Placeholder = "Value", Keyboard = Keyboard.Numeric, BindingContext = settings };
            valueCell.SetBinding(EntryCell.TextProperty, "Value");
            section.Add(valueCell);
            view.Root.Add(section);
        }
    }
}
