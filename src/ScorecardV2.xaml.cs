/*
 * Shows a scorecard page that draws the front or back nine in a CocosSharp scene. The starting
 * half comes from the active round's current hole. A toolbar button flips frontIsCurrent and
 * redraws from hole offset 0 or 9. The scene and _sCard are built only when the view-created
 * callback runs.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using CocosSharp;
using CocosSharp.Forms;

namespace branoria
{
	public partial class ScorecardV2 : ContentPage
	{
		private ScorecardV2View _sCard;
		private bool frontIsCurrent;

		public ScorecardV2 ()
		{
			InitializeComponent ();
			int h = App.ActiveRound.CurrentHole;
			string c = "Back";
			frontIsCurrent = true;
			// A current hole above 8 (e.g. 9) starts on the back half, so the button offers Front.
			if (h>8)
			{
				c = "Front";
				frontIsCurrent = false;
			}
			// Declared before the lambda so the lambda can capture it and relabel its own button.
			ToolbarItem tbi = null;

			tbi = new ToolbarItem(c, null, ()=> {
				if (frontIsCurrent)
				{
					frontIsCurrent = false;
					tbi.Text = "Front";
					_sCard.DrawCard(9);
				}
				else
				{	//	back is current
					frontIsCurrent = true;
					tbi.Text = "Back";
					_sCard.DrawCard(0);
				}
			}, ToolbarItemOrder.Default, 0);
			ToolbarItems.Add(tbi);

			var layout = new Grid ();

			var cocosSharpView = new CocosSharpView ()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				ViewCreated = HandleViewCreated
			};

			layout.Children.Add (cocosSharpView);

			Content = layout;
		}

		private void HandleViewCreated (object sender, EventArgs e)
		{
			var view = sender as CCGameView;

			if (view != null)
			{
				view.DesignResolution = new CCSizeI(1080, 1734);
				_sCard = new ScorecardV2View (view);
				view.RunWithScene (_sCard);
				// Uses the same offsets as the toolbar: 0 for front, 9 for back.
				int h = 0;
				if (frontIsCurrent == false)
				{
					h = 9;
				}
				_sCard.DrawCard (h);
			}
		}
	}
}
