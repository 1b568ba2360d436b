/*
 * Builds a Nassau settings screen as a TableView. The first section edits two app-wide game type
 * defaults, which are read from KVSettings rows and written straight back to the database on each
 * pick. The rows added by AddSettingsRows follow. Enum rows push an EnumPicker whose callback
 * stores the chosen index and refreshes the cell's Detail text. Numeric rows are EntryCells bound
 * by property name to the same settings object the page binds to. The Done handler passes that
 * object to the game's save path, then runs DoneClicked and pops the page.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoria
{
    public partial class NassauSettingsPage : ContentPage
    {
        public NassauSettingsPage(NassauGame game, NassauSettings settings)
        {
            // Loads the XAML part; its content is replaced when Content is set to the TableView at
            // the end of the constructor.
            InitializeComponent();

            // With the back button hidden, Done is the page's own way out, so leaving through it
            // runs a save.
            NavigationPage.SetHasBackButton(this, false);

            BindingContext = settings;

            ToolbarItem done = null;
            done = new ToolbarItem("Done", null, () => {
                // A NassauMatchId of 0 sends these settings to SaveDefault; any other id calls
                // game.Save() with no argument.
                if (settings.NassauMatchId == 0) {
                    game.SaveDefault(settings);
                }
                else
                {
                    game.Save();
                }
                // DoneClicked is optional and runs after the save and before the page is popped.
                if (DoneClicked != null)
                {
                    DoneClicked();
                }
                this.Navigation.PopAsync();
            });
            ToolbarItems.Add(done);

            Title = "Nassau Settings";

            TableView mainview = new TableView
            {
                Intent = TableIntent.Settings
            };

            TableSection defaultSection = new TableSection { Title = "Game Type Defaults" };

            // The row must exist and its Value must be a NassauType member name; otherwise
            // kvIndividual is null or Enum.Parse throws, and the page cannot be built.
            var kvIndividual = App.Context.Connection.Table<KVSettings>().Where(x => x.Key == "IndividualNassauDefault").FirstOrDefault();
            NassauType individualDefault = (NassauType)Enum.Parse(typeof(NassauType), kvIndividual.Value);
            TextCell nassauIndividualTypeCell = new TextCell
            {
                Text = "Individual Nassau Default",
                Detail = EnumHelp.GetDescription(typeof(NassauType), individualDefault.ToString())
            };
            nassauIndividualTypeCell.Tapped += (sender, e) =>
            {
                // The picker index is cast straight to NassauType, so it is taken as the enum's
                // numeric value; the captured local, the cell text and the row are all updated
                // together.
                EnumPicker picker = new EnumPicker("Nassau Type", typeof(NassauType), index =>
                {
                    individualDefault = (NassauType)index;
                    nassauIndividualTypeCell.Detail = EnumHelp.GetDescription(typeof(NassauType), individualDefault.ToString());
                    kvIndividual.Value = individualDefault.ToString();
                    // The row is written to the database at once, so this default is stored even
                    // if Done is never pressed.
                    App.Context.Connection.Update(kvIndividual);
                });
                Navigation.PushAsync(picker);
            };
            defaultSection.Add(nassauIndividualTypeCell);
            // Uses the same lookup and parse rules as the individual default, with the
            // "TeamNassauDefault" row.
            var kvTeam = App.Context.Connection.Table<KVSettings>().Where(x => x.Key == "TeamNassauDefault").FirstOrDefault();
            NassauType teamDefault = (NassauType)Enum.Parse(typeof(NassauType), kvTeam.Value);
            TextCell nassauTeamTypeCell = new TextCell
            {
                Text = "Team Nassau Default",
                Detail = EnumHelp.GetDescription(typeof(NassauType), teamDefault.ToString())
            };
            nassauTeamTypeCell.Tapped += (sender, e) =>
            {
                EnumPicker picker = new EnumPicker("Nassau Type", typeof(NassauType), index =>
                {
                    teamDefault = (NassauType)index;
                    nassauTeamTypeCell.Detail = EnumHelp.GetDescription(typeof(NassauType), teamDefault.ToString());
                    kvTeam.Value = teamDefault.ToString();
                    App.Context.Connection.Update(kvTeam);
                });
                Navigation.PushAsync(picker);
            };
            defaultSection.Add(nassauTeamTypeCell);
            mainview.Root.Add(defaultSection);

            // Passing true and Both gives the full set: a tappable scoring style, handicap,
            // front/back/overall and press rows, and closeout.
            AddSettingsRows(mainview, settings, this.Navigation, true, NassauSettingsMode.Both);

            Content = mainview;
        }

        /// <summary>
        /// Set by the caller before Done is tapped; a null value is skipped.
        /// </summary>
        public Action DoneClicked { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Appends one "Nassau Match Settings" section to the view, after any sections already in
        /// it. Picker callbacks write into settings in memory only; they do not save it.
        /// </summary>
        public static void AddSettingsRows(TableView view, NassauSettings settings, INavigation navigation, bool showScoringOptions, NassauSettingsMode mode)
        {
            TableSection section = new TableSection { Title = "Nassau Match Settings" };
        
            var scoringStyleCell = new TextCell
            {
                Text = "Scoring Style",
                Detail = EnumHelp.GetDescription(typeof(ScoringStyle), settings.ScoringStyle.ToString())
            };
            // If scoring options are hidden, the cell gets no Tapped handler and
            // settings.ScoringStyle is forced to OneLow right away, overwriting whatever the
            // caller passed in.
            if (showScoringOptions)
            {
                scoringStyleCell.Tapped += (sender, e) =>
                {
                    EnumPicker picker = new EnumPicker("Scoring Style", typeof(ScoringStyle), index =>
                    {
                        settings.ScoringStyle = (ScoringStyle)index;
                        scoringStyleCell.Detail = EnumHelp.GetDescription(typeof(ScoringStyle), settings.ScoringStyle.ToString());
                    });
                    navigation.PushAsync(picker);
                };
            }
            else
            {
                settings.ScoringStyle = ScoringStyle.OneLow;
                scoringStyleCell.Detail = EnumHelp.GetDescription(typeof(ScoringStyle), "OneLow");
                scoringStyleCell.TextColor = Color.Gray;
            }
            
            section.Add(scoringStyleCell);

            var hcdMethod = new TextCell
                {
                    Text = "Handicap Method",
                    Detail = EnumHelp.GetDescription(typeof(HandicapMethods), settings.HandicapMethod.ToString())
                };
            hcdMethod.Tapped += (sender, e) =>
            {
                // The index is cast to HandicapMethods, so picker order has to match the enum
                // values.
                EnumPicker picker = new EnumPicker("Handicap Method", typeof(HandicapMethods), index =>
                {
                    settings.HandicapMethod = (HandicapMethods)index;
                    hcdMethod.Detail = EnumHelp.GetDescription(typeof(HandicapMethods), settings.HandicapMethod.ToString());
                });
                navigation.PushAsync(picker);
            };
            section.Add(hcdMethod);

            // FBO adds the three value rows, the press option and the two press values; Skins adds
            // only closeout. For example, mode Skins yields three rows: scoring style, handicap
            // method, closeout value.
            if (mode == NassauSettingsMode.FBO || mode == NassauSettingsMode.Both)
            {
                var frontValue = new EntryCell
                {
                    Label = "Front Value:",
                    Placeholder = "Value",
                    Keyboard = Keyboard.Numeric,
                    BindingContext = settings
                };
                // This is a binding by property name string; a renamed settings property would
                // leave the cell unbound and would not throw.
                frontValue.SetBinding(EntryCell.TextProperty, "FrontValue");

                section.Add(frontValue);

                var backValue = new EntryCell
                {
                    Label = "Back Value:",
                    Placeholder = "Value",
                    Keyboard = Keyboard.Numeric,
                    BindingContext = settings
                };
                backValue.SetBinding(EntryCell.TextProperty, "BackValue");

                section.Add(backValue);

                var allValue = new EntryCell
                {
                    Label = "Over All Value:",
                    Placeholder = "Value",
                    Keyboard = Keyboard.Numeric,
                    BindingContext = settings
                };
                allValue.SetBinding(EntryCell.TextProperty, "OverAllValue");
                section.Add(allValue);

                var pressOptionCell = new TextCell
                {
                    Text = "Press Option",
                    Detail = EnumHelp.GetDescription(typeof(PressOption), settings.PressOption.ToString())
                };
                pressOptionCell.Tapped += (sender, e) =>
                {
                    EnumPicker picker = new EnumPicker("Press Option", typeof(PressOption), index =>
                    {
                        // The new press option is stored only on the settings object; the two
                        // press value rows show whatever it holds.
                        settings.PressOption = (PressOption)index;
                        pressOptionCell.Detail = EnumHelp.GetDescription(typeof(PressOption), settings.PressOption.ToString());
                    });
                    navigation.PushAsync(picker);
                };
                section.Add(pressOptionCell);

                var frontPress = new EntryCell
                {
                    Label = "Front Press Value:",
                    Placeholder = "Value",
                    Keyboard = Keyboard.Numeric,
                    BindingContext = settings
                };
                frontPress.SetBinding(EntryCell.TextProperty, "FrontPressValue");

                section.Add(frontPress);

                var backPress = new EntryCell
                {
                    Label = "Back Press Value:",
                    Placeholder = "Value",
                    Keyboard = Keyboard.Numeric,
                    BindingContext = settings
                };
                backPress.SetBinding(EntryCell.TextProperty, "BackPressValue");
                section.Add(backPress);
            }

            if (mode == NassauSettingsMode.Skins || mode == NassauSettingsMode.Both)
            {
                var closeoutValue = new EntryCell
                {
                    Label = "Closeout Value:",
                    Placeholder = "Value",
                    Keyboard = Keyboard.Numeric,
                    BindingContext = settings
                };
                // Closeout value is the only row that Skins mode adds beyond scoring style and
                // handicap method.
                closeoutValue.SetBinding(EntryCell.TextProperty, "CloseoutValue");
                section.Add(closeoutValue);
            }

            view.Root.Add(section);
        }
        
    }
}
