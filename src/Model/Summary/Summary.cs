/*
 * Full details of one show: ids, airing schedule, runtime, rating, genres and links.
 * SummaryActivity displays part of this data as labelled text.
 */
using System;
using System.Collections.Generic;

namespace FollowTvShowApp.Model.Summary
{
    public class Ids
    {
        public int Trakt { get; set; }
        public string Slug { get; set; }
        /// <summary>
        /// Tvdb is nullable. SummaryActivity requests a banner only when Tvdb has a value, and
        /// otherwise passes an empty path to ShowImage.
        /// </summary>
        public int? Tvdb { get; set; }
        public string Imdb { get; set; }
        public int? Tmdb { get; set; }
        public int? Tvrage { get; set; }
    }

    public class Airs
    {
        public string Day { get; set; }
        public string Time { get; set; }
        public string Timezone { get; set; }
    }

    public class SummaryShow
    {
        public string Title { get; set; }
        /// <summary>
        /// Nullable: the summary screen leaves it blank, while following falls back to 0.
        /// </summary>
        public int? Year { get; set; }
        public Ids Ids { get; set; }
        public string Overview { get; set; }
        public DateTime? FirstAired { get; set; }
        public Airs Airs { get; set; }
        public int? Runtime { get; set; }
        public string Certification { get; set; }
        public string Network { get; set; }
        public string Country { get; set; }
        public string Trailer { get; set; }
        public string Homepage { get; set; }
        public string Status { get; set; }
        public double Rating { get; set; }
        public int Votes { get; set; }
        /// <summary>
        /// UpdatedAt is non-nullable, unlike FirstAired, so a missing value reads as DateTime's
        /// default.
        /// </summary>
        public DateTime UpdatedAt { get; set; }
        public string Language { get; set; }
        public List<string> AvailableTranslations { get; set; }
        public List<string> Genres { get; set; }
        public int AiredEpisodes { get; set; }
    }
}
