/*
 * Lets the user pick a starting hole from 1 to 18 and records it in App.RoundSetup as a zero-based
 * index, with hole 1 stored as 0 and hole 18 as 17.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace branoria
{
    public partial class StartingHolePage : ContentPage
    {
        public StartingHolePage()
        {
            InitializeComponent();
            this.Title = "Starting Hole";
            List<int> holes = new List<int>();
            for (int i = 0; i < 18; i++)
                holes.Add(i + 1);

            ListView lv = new ListView();
            lv.ItemsSource = holes;
            Content = lv;
            // The handler is async so the page pops only after the alert is answered.
            lv.ItemSelected += async (sender, e) =>
            {
                int selectedHole = (int)e.SelectedItem;
                if(selectedHole != 1)
                {
                    // Only a starting hole other than 1 offers reordering; the answer decides
                    // ShuffleHandicaps, while hole 1 always clears it.
                    bool answer = await DisplayAlert("Reorder Handicaps Option", "A starting hole other than 1 was selected.  Would you like to reorder the handicaps (odd on first 9, even on second 9) with ranking preserved?", "Yes", "No");
                    if (answer == true)
                    {
                        App.RoundSetup.ShuffleHandicaps = true;
                    }
                    else
                    {
                        App.RoundSetup.ShuffleHandicaps = false;
                    }
                    App.RoundSetup.StartingHole = selectedHole - 1;
                }
                else
                {
                    App.RoundSetup.ShuffleHandicaps = false;
                    App.RoundSetup.StartingHole = selectedHole - 1;
                }
                await Navigation.PopAsync();
            };






        }
    }
}
