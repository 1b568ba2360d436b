/*
 * Shows a list row with the bound item's FullName and a destructive Delete context action. The
 * handler casts the action's parameter to Player and passes it to App.PlayersPage.DeletePlayer.
 */
using System;

using Xamarin.Forms;

namespace branoria
{
	public class PlayerViewCell : ViewCell
	{
		public PlayerViewCell ()
		{


			var layout = new StackLayout ();
			layout.Padding = new Thickness (15, 11, 0, 0);

			Label label = new Label ();
            label.SetBinding (Label.TextProperty, "FullName");

			layout.Children.Add (label);


			var deleteAction = new MenuItem { Text = "Delete", IsDestructive = true };
			// The "." path binds the whole row object, so OnDelete receives the Player itself
			// rather than one of its properties.
			deleteAction.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
			deleteAction.Clicked += OnDelete;
			ContextActions.Add(deleteAction);

			View = layout;
		}

		void OnDelete(object sender, EventArgs e)
		{
			var mi = ((MenuItem)sender);
			var player2Delete = (Player)mi.CommandParameter;

			App.PlayersPage.DeletePlayer (player2Delete);

		}

	}
}
