using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace branoria
{
    /// <summary>
    /// One bet of a Nassau match: Results holds its running standing after each of its holes, from
    /// the first person's side (+ up, - down). StartingHole is on the 18-hole scale, from 0.
    /// </summary>
    public class NassauResultsList
    {
        public NassauResultsList()
        {
            Results = new List<int>();
        }

        public List<int> Results { get; set; }
        public int BetValue { get; set; }
        public bool IsManualPress { get; set; }
        public int StartingHole { get; set; }
    }

    /// <summary>
    /// A press added by hand to a Nassau match, from StartingHole on the 18-hole scale, from 0.
    /// </summary>
    public class ManualPress
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        [Indexed]
        public int NassauMatchID { get; set; }

        public int StartingHole { get; set; }
    }

    /// <summary>
    /// Turns the nine hole results (+1, 0 or -1) of a front or back nine into its bets: row 0 is
    /// the main bet over the nine, then the match's manual presses in this nine, then automatic
    /// presses as they start.
    /// </summary>
    public class NassauPressCalculator
    {
        NassauMatch match;
        List<int> holeResults;
        HoleSet holeSet;

        public NassauPressCalculator(NassauMatch match, List<int> nineHoleResults, RoundState round, HoleSet holeSet)
        {
            this.match = match;
            this.holeResults = nineHoleResults;
            this.holeSet = holeSet;
        }

        public List<NassauResultsList> GetResults()
        {
            NassauSettings settings = match.Settings;
            int firstHole = holeSet == HoleSet.Back ? 9 : 0;
            int pressValue = holeSet == HoleSet.Back ? settings.BackPressValue : settings.FrontPressValue;

            var bets = new List<NassauResultsList>();
            bets.Add(new NassauResultsList { BetValue = holeSet == HoleSet.Back ? settings.BackValue : settings.FrontValue, StartingHole = firstHole });
            foreach (var press in PressesForMatch(match).Where(x => x.StartingHole >= firstHole && x.StartingHole < firstHole + 9))
            {
                bets.Add(new NassauResultsList { BetValue = pressValue, IsManualPress = true, StartingHole = press.StartingHole });
            }

            // The list grows while it is walked: an automatic press is played after the bets
            // before it.
            for (int i = 0; i < bets.Count; i++)
            {
                int standing = 0;
                bool pressed = false;
                for (int hole = bets[i].StartingHole - firstHole; hole < 9; hole++)
                {
                    standing += holeResults[hole];
                    bets[i].Results.Add(standing);
                    // A bet presses once, the first time either side is two down.
                    if (settings.PressOption == PressOption.Auto2Down && !pressed && Math.Abs(standing) == 2)
                    {
                        pressed = true;
                        if (hole < 8)
                        {
                            bets.Add(new NassauResultsList { BetValue = pressValue, StartingHole = firstHole + hole + 1 });
                        }
                    }
                }
            }
            return bets;
        }

        public static List<ManualPress> PressesForMatch(NassauMatch match)
        {
            return App.Context.Connection.Table<ManualPress>().Where(x => x.NassauMatchID == match.ID).OrderBy(x => x.StartingHole).ToList();
        }
    }

    /// <summary>
    /// Turns the 18 hole results of a closeout match into its bets: row 0 is the match over the 18
    /// holes. A bet that is closed out, its lead more than the holes left, stops there and a new
    /// bet starts on the next hole. Each manual press of the match is a bet from its hole.
    /// </summary>
    public class CloseoutPressCalculator
    {
        NassauMatch match;
        List<int> holeResults;

        public CloseoutPressCalculator(NassauMatch match, List<int> eighteenHoleResults, RoundState round)
        {
            this.match = match;
            this.holeResults = eighteenHoleResults;
        }

        public List<NassauResultsList> GetResults()
        {
            int value = match.Settings.CloseoutValue;
            var bets = new List<NassauResultsList>();
            bets.Add(new NassauResultsList { BetValue = value, StartingHole = 0 });
            foreach (var press in NassauPressCalculator.PressesForMatch(match))
            {
                bets.Add(new NassauResultsList { BetValue = value, IsManualPress = true, StartingHole = press.StartingHole });
            }

            for (int i = 0; i < bets.Count; i++)
            {
                int standing = 0;
                for (int hole = bets[i].StartingHole; hole < 18; hole++)
                {
                    standing += holeResults[hole];
                    bets[i].Results.Add(standing);
                    if (Math.Abs(standing) > 17 - hole)
                    {
                        if (hole < 17)
                        {
                            bets.Add(new NassauResultsList { BetValue = value, StartingHole = hole + 1 });
                        }
                        break;
                    }
                }
            }
            return bets;
        }
    }
}
