using System.ComponentModel;

namespace branoria
{
    // The pickers list these by Description and cast the picked index back, so the values run
    // 0, 1, 2 in order.

    public enum HandicapMethods
    {
        [Description("None")]
        None,
        [Description("Off Scorecard")]
        OffScorecard,
        [Description("Off Lowest Player")]
        OffLowestPlayer
    }

    public enum ValidationMethod
    {
        [Description("None")]
        None,
        [Description("Gross Par or Better")]
        GrossParOrBetter,
        [Description("Net Par or Better")]
        NetParOrBetter,
        [Description("Ties or Beats Next Hole")]
        TiesOrBeatsNextHole
    }

    public enum NassauType
    {
        [Description("Front/Back/Overall")]
        FrontBackOverall,
        [Description("Closeout Match")]
        CloseoutMatch
    }

    public enum ScoringStyle
    {
        [Description("One Low")]
        OneLow,
        [Description("High/Low")]
        HighLow,
        [Description("Second Ball Breaks Tie")]
        SecondBallBreaksTie,
        [Description("Aggregate")]
        Aggregate
    }

    public enum PressOption
    {
        [Description("None")]
        None,
        [Description("Auto 2 Down")]
        Auto2Down
    }

    public enum HoleSet
    {
        Front,
        Back,
        All
    }

    public enum NassauSettingsMode
    {
        Both,
        FBO,
        Skins
    }

    public enum ScorecardStyle
    {
        Vertical
    }
}
