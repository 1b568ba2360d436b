/*
 * Holds the choices gathered while setting up a round and turns them into stored records.
 * SaveToNewRound saves the Round first to get its ID, stamps that ID on every RoundPlayer and
 * saves each, then builds a description from the course name and player initials, updates the
 * round, and creates 18 RoundHole rows. SortForWheel reorders RoundPlayers in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Android.Content.PM;

namespace branoria
{
    public class RoundSetup
    {
        public RoundSetup()
        {
            RoundPlayers = new List<RoundPlayer>();
        }

        public DateTime TimeCreated { get; set; }
        public int CourseId { get; set; }
        public string CourseName { get; set; }
        public int TeeId { get; set; }
        public int StartingHole { get; set; }
        public double TeeSlope { get; set; }
        public List<RoundPlayer> RoundPlayers { get; set; }
        public bool RecalculateRoundHandicaps { get; set; }
        public bool ShuffleHandicaps { get; set; }


        public Round SaveToNewRound()
        {
            Round r = new Round();
            r.Time = TimeCreated;
            // The "t" specifier gives only the first letter of the AM/PM designator, so "M" is
            // appended to complete it.
            r.Name = TimeCreated.ToString("MMMMM dd yyyy  hh:mm t") + "M";
            r.CourseID = CourseId;
            r.StartingHole = StartingHole;
            r.SelectedTeeID = TeeId;
            r.ShuffleHandicaps = ShuffleHandicaps;
            int roundId = App.Context.SaveRound(r);
            for(int i=0; i<RoundPlayers.Count; i++)
            {
                RoundPlayers[i].RoundID = roundId;
                App.Context.SaveRoundPlayer(RoundPlayers[i]);
            }
            string players = " (";
            for(int i=0; i<RoundPlayers.Count; i++)
            {
                players += RoundPlayers[i].Player.Initials;
                if (i != RoundPlayers.Count - 1)
                    players += ",";
            }
            players += ")";
            // With players AB and CD this gives the course name, two spaces, then "(AB,CD)"; with
            // no players it ends in " ()".
            r.Description = CourseName + " " + players;
            App.Context.Connection.Update(r);

            for (int i = 0; i < 18; i++)
            {
                RoundHole h = new RoundHole();
                h.HoleNumber = i + 1;
                h.RoundID = roundId;
                App.Context.SaveRoundHole(h);
            }
            return r;
        }



        public void SortForWheel(List<RoundPlayer> playersOnWheel)
        {
            List<RoundPlayer> temp = new List<RoundPlayer>();
            // Wheel players come first in their given order, then the rest in their existing
            // order; for RoundPlayers [A,B,C] and wheel [C,A] the result is [C,A,B].
            for(int i=0; i<playersOnWheel.Count; i++)
            {
                temp.Add(playersOnWheel[i]);
            }
            for(int i=0; i<RoundPlayers.Count; i++)
            {
                if(!temp.Contains(RoundPlayers[i]))
                    temp.Add(RoundPlayers[i]);
            }

            // The same list object is refilled rather than replaced, so anyone holding
            // RoundPlayers sees the new order.
            RoundPlayers.Clear();
            foreach(RoundPlayer p in temp)
            {
                RoundPlayers.Add(p);
            }
        }


    }



}
