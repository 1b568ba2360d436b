/*
 * Code-behind for a XAML player view whose handicap controls (stk1, stk2, lblHcp, lblPlus) are
 * dimmed to 0.35 opacity and disabled while the player is out of the match. When the binding
 * context is set, its InMatch value decides the starting state. After that, ToggleChanged reads a
 * Switch's IsToggled and turns the same four controls on or off.
 */
using System;

using Xamarin.Forms;

namespace branoria
{
	public partial class InOutMatchPlayerViewCell : ContentView
	{
		public InOutMatchPlayerViewCell ()
		{
			InitializeComponent ();


            // Only Android and iOS get padding here; any other platform keeps what the XAML sets.
            if (Device.OS == TargetPlatform.Android)
            {
                HcpEntryGrid.Padding = new Thickness(39, 16, 0, 0);
            }
            else if (Device.OS == TargetPlatform.iOS)
            {
                HcpEntryGrid.Padding = new Thickness(48, 28, 0, 0);
            }

            // This handler only applies the out-of-match look; an in-match player keeps the
            // enabled look defined in the XAML.
            BindingContextChanged += (sender, e) =>
            {
                var playr = (InOrOutMatchPlayer)BindingContext;

                if (!playr.InMatch)
                {
                    stk1.IsEnabled = false;
                    stk2.IsEnabled = false;
                    stk1.Opacity = 0.35;
                    stk2.Opacity = 0.35;
                    lblHcp.Opacity = 0.35;
                    lblPlus.Opacity = 0.35;
                }
            };
		}

		string _playerName;
		/// <summary>
		/// The setter writes straight to LblName, so the label changes only when this property is
		/// assigned.
		/// </summary>
		public string PlayerName 
		{
			get { return _playerName; }

			set { 
				_playerName = value;
				LblName.Text = _playerName;
			}
		}

        public void ToggleChanged(object sender, EventArgs e)
        {
            var toggle = (Switch)sender;

            if (toggle.IsToggled == true)
            {
                stk1.IsEnabled = true;
                stk2.IsEnabled = true;
                stk1.Opacity = 1;
                stk2.Opacity = 1;
                lblHcp.Opacity = 1;
                lblPlus.Opacity = 1;
            }
            else
            {
                // Uses the same 0.35 opacity as the binding-context handler, so both paths give
                // the same dimmed look.
                stk1.IsEnabled = false;
                stk2.IsEnabled = false;
                stk1.Opacity = 0.35;
                stk2.Opacity = 0.35;
                lblHcp.Opacity = 0.35;
                lblPlus.Opacity = 0.35;
            }
        }
	}
}
