/*
 * Three list pages that each pop themselves after one selection. SelectTeePage lists the tees of
 * the course held in the shared App.RoundSetup, writes the chosen tee's slope and ID back into it,
 * then tells the owning RoundSetupPage before popping. TablePicker and EnumPicker instead hand the
 * chosen row's index to a callback supplied by the caller.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace branoria
{
    public partial class SelectTeePage : ContentPage
    {
        RoundSetupPage roundSetupPage;
        public SelectTeePage(RoundSetupPage page)
        {
            InitializeComponent();
            roundSetupPage = page;
            this.Title = "Select Tee";
            ListView lv = new ListView();
            List<CourseTee> tees = App.Context.GetCourseTeesForCourse(App.RoundSetup.CourseId);
            lv.ItemsSource = tees;
            Content = lv;
            lv.ItemSelected += (sender, e) =>
            {
                CourseTee selectedTee = (CourseTee)e.SelectedItem;
                App.RoundSetup.TeeSlope = selectedTee.Slope;
                App.RoundSetup.TeeId = selectedTee.ID;
                // App.RoundSetup is updated first, so it already holds the new tee when
                // SelectionMade runs.
                roundSetupPage.SelectionMade();
                Navigation.PopAsync();
            };
        }
    }

    public partial class TablePicker : ContentPage
    {
        public TablePicker(string title, List<string> items, Action<int>callback)
        {
            InitializeComponent();
            this.Title = title;
            ListView lv = new ListView();
            lv.ItemsSource = items;
            lv.ItemSelected += (sender, e) =>
            {
                // IndexOf returns the first match, so with duplicate strings the callback receives
                // the earliest index.
                int index = items.IndexOf((string)e.SelectedItem);
                callback(index);
                Navigation.PopAsync();
            };

            Content = lv;
        }
    }

    public partial class EnumPicker : ContentPage
    {
        public EnumPicker(string title, Type enumType, Action<int> callback)
        {
            InitializeComponent();
            this.Title = title;
            ListView lv = new ListView();
            List<string> names = new List<string>();
            
            // Enum.GetValues yields values sorted by magnitude, so the index given to the callback
            // is a position in that order, which matches the underlying value only when values run
            // 0, 1, 2 without gaps.
            foreach (var name in Enum.GetValues(enumType))
            {
                names.Add(EnumHelp.GetDescription(enumType, name.ToString()));
            }

            lv.ItemsSource = names;

            lv.ItemSelected += (sender, e) =>
            {
                int index = names.IndexOf((string)e.SelectedItem);
                callback(index);
                Navigation.PopAsync();
            };

            Content = lv;
            
        }

    }


}
