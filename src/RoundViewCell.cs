/*
 * Builds a list row for rounds that shows a bound name above a smaller grey description and offers
 * Delete and Re-Tee context actions. Each action carries the row's whole bound item as its
 * parameter. Its handler casts that item back to a RoundViewModel and passes it to App.RoundsPage.
 * RoundViewModel supplies the Name and Description the labels bind to, and it also holds the
 * underlying Round.
 */
using System;

using Xamarin.Forms;

namespace branoria
{
    public class RoundViewCell : ViewCell
    {
        private string _name;
        private string _description;

        private Label label;
        private Label labelDecription;

        public RoundViewCell()
        {
            var grid = new Grid { RowDefinitions = { new RowDefinition(), new RowDefinition() } };
            grid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
            grid.Padding = new Thickness(15, 11, 0, 0);
            label = new Label { FontSize = 20 };
            // Bindings resolve against the cell's BindingContext, which the list sets to each
            // item, so items need Name and Description properties.
            label.SetBinding(Label.TextProperty, "Name");
            grid.Children.Add(label);

            labelDecription = new Label { FontSize = 13, TextColor = Color.Gray, VerticalOptions = LayoutOptions.Start };
            labelDecription.SetBinding(Label.TextProperty, "Description");
            grid.Children.Add(labelDecription);
            Grid.SetRow(labelDecription, 1);

            var deleteAction = new MenuItem { Text = "Delete", IsDestructive = true };
            // Binding "." passes the bound item itself, so the handlers receive the same
            // RoundViewModel the row displays.
            deleteAction.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
            deleteAction.Clicked += OnDelete;

            var reTeeAction = new MenuItem { Text = "Re-Tee", IsDestructive = false };
            reTeeAction.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
            reTeeAction.Clicked += OnReTee;

            this.ContextActions.Add(deleteAction);
            this.ContextActions.Add(reTeeAction);
            
            View = grid;
        }

        /// <summary>
        /// Returns the label text, so this reflects the bound Name rather than holding a separate
        /// value.
        /// </summary>
        public string Name
        {
            get { return label.Text; }
        }

        public string Description
        {
            get { return labelDecription.Text; }
        }

        void OnDelete(object sender, EventArgs e)
        {
            var item = ((MenuItem)sender);
            // The cast succeeds only when the cell is bound to a RoundViewModel.
            var round = (RoundViewModel)item.CommandParameter;
            App.RoundsPage.DeleteRound(round);
        }

        void OnReTee(object sender, EventArgs e)
        {
            var item = ((MenuItem)sender);
            var round = (RoundViewModel)item.CommandParameter;
            App.RoundsPage.ReTee(round);
        }

        void OnDebug(object sender, EventArgs e)
        {
            var item = ((MenuItem)sender);
            var round = (RoundViewModel)item.CommandParameter;

            App.RoundsPage.DebugRound(round);
        }
    }

    public class RoundViewModel
    {
        public RoundViewModel()
        {

        }

        public string Name { get; set; }
        public string Description { get; set; }
        public Round Round { get; set; }
    }
}
