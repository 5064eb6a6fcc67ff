/*
 * Shapes of one search hit: a type, an optional score, and a show with a title, an optional year
 * and a set of ids.
 */
using System;

namespace FollowTvShowApp.Model.Search
{
    public class Search
    {
        public string Type { get; set; }
        public double? Score { get; set; }
        public SearchShow Show { get; set; }
    }

    public class SearchIds
    {
        public int Trakt { get; set; }
        public string Slug { get; set; }
        /// <summary>
        /// Only Trakt is a plain int; the other numeric ids are nullable and may be absent for a
        /// hit.
        /// </summary>
        public int? Tvdb { get; set; }
        public string Imdb { get; set; }
        public int? Tmdb { get; set; }
        public int? Tvrage { get; set; }
    }

    public class SearchShow
    {
        public string Title { get; set; }
        public int? Year { get; set; }
        public SearchIds Ids { get; set; }
    }
}
