/*
 * Per-season data with its own set of ids. SummaryActivity puts each Title in the season spinner
 * and sends the matching Number to EpisodesActivity.
 */
using System;

namespace FollowTvShowApp.Model.Seasons
{
    public class Ids
    {
        public int Trakt { get; set; }
        public int? Tvdb { get; set; }
        public int? Tmdb { get; set; }
        public int? Tvrage { get; set; }
    }

    public class SeasonSummary
    {
        public int Number { get; set; }
        public Ids Ids { get; set; }
        public double Rating { get; set; }
        public int? Votes { get; set; }
        /// <summary>
        /// Episode_Count is a plain int while Aired_Episodes and Votes are nullable, so a missing
        /// count reads as 0 here but as null there.
        /// </summary>
        public int Episode_Count { get; set; }
        public int? Aired_Episodes { get; set; }
        public string Title { get; set; }
        public string Overview { get; set; }
        public DateTime? First_Aired { get; set; }
        public string Network { get; set; }
    }
}
