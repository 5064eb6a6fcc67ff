using System;

namespace FollowTvShowApp.Model.Episodes
{
    public class Ids
    {
        public int Trakt { get; set; }
        public int? Tvdb { get; set; }
    }

    /// <summary>
    /// One episode of a season; first_aired is null when the episode has no air date yet.
    /// </summary>
    public class EpisodesShow
    {
        public int Season { get; set; }
        public int Number { get; set; }
        public string Title { get; set; }
        public Ids Ids { get; set; }
        public string Overview { get; set; }
        public DateTime? first_aired { get; set; }
    }
}
