/*
 * Shows one numeric entry per comma-separated value in settings.HoleValues, labelled Hole 1
 * upward, in a form table; Done joins the entries' texts back into that string in the same order,
 * calls done, then pops the page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace branoria
{
    /// <summary>
    /// Edits the value of each of the 18 holes in settings.HoleValues. Done writes them back,
    /// comma-separated, and calls done.
    /// </summary>
    public partial class SkinsHoleValuesPage : ContentPage
    {
        public SkinsHoleValuesPage(SkinsHoleSettings settings, Action done)
        {
            InitializeComponent();
            Title = "Hole Values";

            var entries = new List<Entry>();
            var section = new TableSection("Value of each hole");
            // The row count follows the stored string: eighteen values give Hole 1 to Hole 18.
            string[] values = settings.HoleValues.Split(',');
            for (int i = 0; i < values.Length; i++)
            {
                var entry = new NoHelperEntry { Text = values[i], Keyboard = Keyboard.Numeric, HorizontalOptions = LayoutOptions.FillAndExpand };
                entries.Add(entry);
                var row = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(15, 0, 5, 0) };
                row.Children.Add(new Label { Text = "Hole " + (i + 1), VerticalOptions = LayoutOptions.Center });
                row.Children.Add(entry);
                section.Add(new ViewCell { View = row });
            }

            ToolbarItems.Add(new ToolbarItem("Done", null, () =>
            {
                settings.HoleValues = string.Join(",", entries.ConvertAll(x => x.Text));
                // done runs before the pop, so it already sees the new HoleValues.
                done();
                Navigation.PopAsync();
            }));

            var tableView = new TableView { Intent = TableIntent.Form };
            tableView.Root.Add(section);
            Content = tableView;
        }
    }
}
