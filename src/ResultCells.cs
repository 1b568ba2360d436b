using Xamarin.Forms;

namespace branoria
{
    /// <summary>
    /// One Nassau match's result for a player: front, back, overall and money total. A null Back
    /// is shown masked, as it is for an unpurchased game.
    /// </summary>
    public class NassauResultsCell : StackLayout
    {
        Label titleLabel = new Label { FontAttributes = FontAttributes.Bold };
        Label frontLabel = new Label();
        Label backLabel = new Label();
        Label overallLabel = new Label();
        Label totalLabel = new Label();
        string back;
        bool gray;

        public NassauResultsCell()
        {
            Padding = new Thickness(15, 5, 5, 5);
            Children.Add(titleLabel);
            Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { frontLabel, backLabel } });
            Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { overallLabel, totalLabel } });
        }

        public NassauMatch NassauMatch { get; set; }

        public string Title
        {
            get { return titleLabel.Text; }
            set { titleLabel.Text = value; }
        }

        public string Front
        {
            get { return frontLabel.Text; }
            set { frontLabel.Text = "Front: " + value; }
        }

        public string Back
        {
            get { return back; }
            set { back = value; backLabel.Text = "Back: " + (value ?? "X"); }
        }

        public string Overall
        {
            get { return overallLabel.Text; }
            set { overallLabel.Text = "Overall: " + value; }
        }

        public string Total
        {
            get { return totalLabel.Text; }
            set { totalLabel.Text = "Total: " + value; }
        }

        public bool Gray
        {
            get { return gray; }
            set { gray = value; BackgroundColor = value ? Color.LightGray : Color.Default; }
        }
    }

    /// <summary>
    /// One game's result for a player: a labelled overall value and a labelled money total.
    /// </summary>
    public class MatchResultCell : StackLayout
    {
        Label labelOverall = new Label();
        Label valueOverall = new Label { FontAttributes = FontAttributes.Bold };
        Label labelTotal = new Label();
        Label valueTotal = new Label { FontAttributes = FontAttributes.Bold };

        public MatchResultCell()
        {
            Orientation = StackOrientation.Horizontal;
            Padding = new Thickness(15, 5, 5, 5);
            Children.Add(labelOverall);
            Children.Add(valueOverall);
            Children.Add(labelTotal);
            Children.Add(valueTotal);
        }

        public string LabelOverall
        {
            get { return labelOverall.Text; }
            set { labelOverall.Text = value; }
        }

        public string ValueOverall
        {
            get { return valueOverall.Text; }
            set { valueOverall.Text = value; }
        }

        public string LabelTotal
        {
            get { return labelTotal.Text; }
            set { labelTotal.Text = value; }
        }

        public string ValueTotal
        {
            get { return valueTotal.Text; }
            set { valueTotal.Text = value; }
        }
    }
}
