/*
 * Stores one match's skins options as a SQLite row, with the per-hole stakes kept as one
 * comma-separated string that GetValueForHole splits and parses.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using Xamarin.Forms;

namespace branoria
{
    public class SkinsHoleSettings
    {
        public SkinsHoleSettings() : base()
        {
            HoleValues = "5,5,5,5,5,5,5,5,5,5,5,5,5,5,5,5,5,5";
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public int MatchId { get; set; }

        public HandicapMethods HandicapMethod { get; set; }
        public ValidationMethod ValidationMethod { get; set; }
        public bool CarryOver { get; set; }
        public string HoleValues { get; set; }

        /// <summary>
        /// The hole index is zero-based, so with the default string GetValueForHole(0) returns 5.0;
        /// an index past the last value throws.
        /// </summary>
        public double GetValueForHole(int hole)
        {
            string[] strVals = HoleValues.Split(',');
            return Double.Parse(strVals[hole]);
        }

    }
}
