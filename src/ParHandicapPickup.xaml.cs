/*
 * Walks through 18 holes, taking a par and then a handicap index for each hole from button taps
 * and writing them into the given CourseHole objects. The constructor starts at index 0 with the
 * handicap grid hidden. A par tap swaps in the handicap grid, and a handicap tap moves on to the
 * next hole, or pops the page after the eighteenth. courseHoles must hold at least 18 entries,
 * because indexes 0 through 17 are read.
 */
namespace branoria
{
    using System.Collections.Generic;

    using Xamarin.Forms;

    public partial class ParHandicapPickup : ContentPage
	{
		private int currentHole;
		private CourseHole currentCourseHole;
		private List<CourseHole> courseHoles;

		public ParHandicapPickup(List<CourseHole> courseHoles)
		{
			this.InitializeComponent();
			this.courseHoles = courseHoles;
			this.Title = "Hole #1";

			this.currentHole = 0;
			this.currentCourseHole = courseHoles[0];

			this.InitUI();

			this.HandicapEntryGrid.IsVisible = false;
		}

		public void InitUI()
		{
			// The par buttons read 3, 4 and 5 (i + 3).
			for (int i = 0; i < 3; i++)
			{
				var button = new Button { Text = (i + 3).ToString(), BorderColor = Color.Gray, BorderWidth = 1, FontSize = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
				var buttonRef = button;
				this.ParEntryGrid.Children.Add(buttonRef);

				button.Clicked += (sender, e) =>
					{
						// The par value is parsed back from the button text, so the displayed
						// value and the stored value stay the same.
						var value = ((Button)sender).Text;
						var numericValue = int.Parse(value);
						this.CurrentPar.Text = value;
						this.currentCourseHole.Par = numericValue;
						this.ParEntryGrid.IsVisible = false;
						this.HandicapLabel.IsVisible = true;
						this.HandicapEntryGrid.IsVisible = true;
					};
			}

			// k runs from 1 to 18 down each column: column i holds 6i+1 to 6i+6, so column 1, row
			// 2 gets 9.
			int k = 1;

			for (int i = 0; i < 3; i++)
			{
				this.HandicapEntryGrid.ColumnDefinitions.Add(new ColumnDefinition());

				for (int j = 0; j < 6; j++)
				{
					this.HandicapEntryGrid.RowDefinitions.Add(new RowDefinition() { Height = 45 });
					Button button = new Button { HeightRequest = 35, Text = k.ToString(), BorderColor = Color.Gray, BorderWidth = 1, FontSize = 30, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

					var buttonRef = button;
					if (Device.OS == TargetPlatform.Android)
					{
						buttonRef.FontSize = 18;
					}

					this.HandicapEntryGrid.Children.Add(buttonRef);
					Grid.SetRow(buttonRef, j);
					Grid.SetColumn(buttonRef, i);
					button.Clicked += (sender, e) =>
						{
							var button2 = (Button)sender;
							// Disabling the tapped button keeps a handicap index from being chosen
							// for two holes, and no shown code enables it again.
							button2.IsEnabled = false;
							var value = button2.Text;
							var numericValue = int.Parse(value);
							this.CurrentHandicap.Text = value;
							this.currentCourseHole.Handicap = numericValue;
							this.HandicapLabel.IsVisible = false;
							this.currentHole++;
							// The eighteenth handicap tap brings currentHole to 18 and pops the
							// page; before that, the fields reset and the par grid comes back for
							// the next hole.
							if (this.currentHole == 18)
							{
								this.Navigation.PopAsync();
							}
							else
							{
								this.CurrentPar.Text = string.Empty;
								this.CurrentHandicap.Text = string.Empty;
								this.currentCourseHole = courseHoles[this.currentHole];
								this.Title = "Hole #" + (this.currentHole + 1);
								this.HandicapEntryGrid.IsVisible = false;
								this.ParEntryGrid.IsVisible = true;
							}
						};

					k++;
				}
			}
		}
	}
}
