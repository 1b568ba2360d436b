/*
 * Builds a form for entering a new golfer's names, initials, nickname, handicap index,
 * plus-handicap flag and SCGA number, with every cell bound to the Player the caller sets as
 * BindingContext. The Save toolbar item reads that same Player back and rejects it when either
 * name is null. Otherwise it fills in a missing nickname and initials from the names, stores the
 * Player through App.Context.SavePlayer and pops the page. The page keeps no state of its own, and
 * BindingContext must hold a Player before Save is tapped.
 */
using System;

using Xamarin.Forms;

namespace branoria
{
	public partial class AddPlayerPage : ContentPage
	{
        public AddPlayerPage ()
		{
			InitializeComponent ();

         
            ToolbarItem saveButton = new ToolbarItem("Save", null, () => {
                Player emp = (Player)BindingContext;
                // Only null counts as missing here; the alert is shown and the page stays open so
                // the user can finish the names.
                if (emp.FirstName == null || emp.LastName == null)
                {
                    DisplayAlert("Data Error", "First name and last name are required fields", "OK");
                }
                else
                {
                    // An unset or empty nickname falls back to the first name, so FirstName "Ann"
                    // gives NickName "Ann".
                    if (emp.NickName == null || emp.NickName == String.Empty)
                    {
                        emp.NickName = emp.FirstName;
                    }
                    // Initials are built only when none were typed, by appending the first letter
                    // of each non-empty name: "Ann" and "Lee" give "AL", and an empty last name
                    // gives just "A".
                    if (emp.Initials == null || emp.Initials == String.Empty)
                    {
                        if (emp.FirstName.Length > 0)
                            emp.Initials += emp.FirstName.Substring(0, 1);
                        if (emp.LastName.Length > 0)
                            emp.Initials += emp.LastName.Substring(0, 1);
                    }
                    // Saves the bound Player, now carrying the filled-in defaults, then returns to
                    // the page that pushed this form.
                    App.Context.SavePlayer((Player)BindingContext);
                    Navigation.PopAsync();
                }
            });
            ToolbarItems.Add(saveButton);

            // Each EntryCell binds its Text to a Player property by name, so typed values land in
            // the BindingContext that the Save handler reads.
            var firstNameCell = new EntryCell
            {
                Label = "First Name:",
                Placeholder = "First Name",
                Keyboard = Keyboard.Text
            };
            firstNameCell.SetBinding(EntryCell.TextProperty, "FirstName");
            var lastNameCell = new EntryCell
            {
                Label = "Last Name:",
                Placeholder = "Last Name",
                Keyboard = Keyboard.Text
            };
            lastNameCell.SetBinding (EntryCell.TextProperty, "LastName");
            var initialsCell = new EntryCell
            {
                Label = "Initials:",
                Placeholder = "Initials",
                Keyboard = Keyboard.Text
            };
            initialsCell.SetBinding(EntryCell.TextProperty, "Initials");
            var nickNameCell = new EntryCell
            {
                Label = "Nick Name:",
                Placeholder = "Nick Name",
                Keyboard = Keyboard.Text
            };
            nickNameCell.SetBinding(EntryCell.TextProperty, "NickName");
            var handicapIndexCell = new EntryCell
            {
                Label = "Hdcp Index:",
                Placeholder = "Hdcp Index",
                Keyboard = Keyboard.Numeric
            };
            handicapIndexCell.SetBinding(EntryCell.TextProperty, "HandicapIndex");
            // The switch state is stored apart from the numeric index; SelectPlayerPage copies it
            // to RoundPlayer.PlusHandicap without changing the computed handicap.
            var plusHandicapIndexCell = new SwitchCell
            {
                Text = "Plus Handicap"
            };
            plusHandicapIndexCell.SetBinding(SwitchCell.OnProperty, "PlusHandicapIndex");
            var scgaNumberCell = new EntryCell
            {
                Label = "SCGA:",
                Placeholder = "SCGA",
                Keyboard = Keyboard.Numeric
            };
            scgaNumberCell.SetBinding(EntryCell.TextProperty, "SCGANumber");

            // Form intent shows the cells as one data-entry section, in order from first name to
            // SCGA number.
            TableView tableView = new TableView
            {
                Intent = TableIntent.Form
            };
            TableSection tableSection = new TableSection();
            tableSection.Add(firstNameCell);
            tableSection.Add(lastNameCell);
            tableSection.Add(initialsCell);
            tableSection.Add(nickNameCell);
            tableSection.Add(handicapIndexCell);
            tableSection.Add(plusHandicapIndexCell);
            tableSection.Add(scgaNumberCell);
            tableView.Root.Add(tableSection);

            var layout = new StackLayout();
            layout.Children.Add(tableView);
            Content = layout;
        }
    }
}
