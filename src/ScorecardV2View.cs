using System.Collections.Generic;
using CocosSharp;

namespace branoria
{
    /// <summary>
    /// The scorecard scene: nine holes of App.ActiveRound, one row a hole (number, par, stroke
    /// index and each player's score) under a header row and over the nine's totals. It is laid
    /// out vertically for the 1080 x 1734 design resolution, origin at the bottom left.
    /// </summary>
    public class ScorecardV2View : CCScene
    {
        const float Width = 1080;
        const float Height = 1734;
        const int Rows = 11;

        public ScorecardV2View(CCGameView gameView) : base(gameView)
        {
        }

        /// <summary>
        /// Draws the nine holes from the play-order index firstHoleIndex: 0 for the front nine, 9
        /// for the back.
        /// </summary>
        public void DrawCard(int firstHoleIndex)
        {
            RemoveAllChildren();
            RoundState round = App.ActiveRound;
            int players = round.RoundPlayers.Count;

            var header = new List<string> { "Hole", "Par", "Hcp" };
            header.AddRange(round.GetPlayerNames());
            AddRow(0, header);

            int parTotal = 0;
            var playerTotals = new int[players];
            for (int row = 1; row <= 9; row++)
            {
                int hole = firstHoleIndex + row - 1;
                var cells = new List<string>
                {
                    ((round.StartingHole + hole) % 18 + 1).ToString(),
                    round.Pars[hole].ToString(),
                    round.HoleHandicaps[hole].ToString()
                };
                parTotal += round.Pars[hole];
                for (int p = 0; p < players; p++)
                {
                    int score = round.GetScore(hole, p);
                    playerTotals[p] += score;
                    cells.Add(score == 0 ? "-" : score.ToString());
                }
                AddRow(row, cells);
            }

            var totals = new List<string> { firstHoleIndex == 0 ? "Out" : "In", parTotal.ToString(), "" };
            foreach (int total in playerTotals)
            {
                totals.Add(total.ToString());
            }
            AddRow(10, totals);
        }

        void AddRow(int row, List<string> cells)
        {
            float columnWidth = Width / cells.Count;
            float rowHeight = Height / Rows;
            for (int column = 0; column < cells.Count; column++)
            {
                var label = new CCLabel(cells[column])
                {
                    Position = new CCPoint(column * columnWidth + columnWidth / 2, Height - (row * rowHeight + rowHeight / 2))
                };
                AddChild(label);
            }
        }
    }
}
