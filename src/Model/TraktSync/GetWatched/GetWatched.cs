/*
 * Newtonsoft.Json shapes for a list of watched shows. Each Watched entry holds play totals and
 * timestamps, the show with its ids, and its seasons. Each season is broken down into episodes,
 * each with its own play count and last watch time. JsonProperty attributes map the snake_case
 * keys to PascalCase properties.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FollowTvShowApp.Model.TraktSync.GetWatched
{
    public class Ids
    {
        [JsonProperty("trakt")]
        public int Trakt { get; set; }

        [JsonProperty("slug")]
        public string Slug { get; set; }

        /// <summary>
        /// Tvdb and Tmdb are plain ints, so the JSON must give numbers for them; only Tvrage
        /// accepts null.
        /// </summary>
        [JsonProperty("tvdb")]
        public int Tvdb { get; set; }

        [JsonProperty("imdb")]
        public string Imdb { get; set; }

        [JsonProperty("tmdb")]
        public int Tmdb { get; set; }

        [JsonProperty("tvrage")]
        public int? Tvrage { get; set; }
    }

    public class Show
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("year")]
        public int Year { get; set; }

        [JsonProperty("ids")]
        public Ids Ids { get; set; }
    }

    public class Episode
    {
        [JsonProperty("number")]
        public int Number { get; set; }

        [JsonProperty("plays")]
        public int Plays { get; set; }

        [JsonProperty("last_watched_at")]
        public DateTime LastWatchedAt { get; set; }
    }

    public class Season
    {
        [JsonProperty("number")]
        public int Number { get; set; }

        [JsonProperty("episodes")]
        public IList<Episode> Episodes { get; set; }
    }

    public class Watched
    {
        [JsonProperty("plays")]
        public int Plays { get; set; }

        [JsonProperty("last_watched_at")]
        public DateTime LastWatchedAt { get; set; }

        [JsonProperty("last_updated_at")]
        public DateTime LastUpdatedAt { get; set; }

        /// <summary>
        /// ResetAt is typed object, so whatever JSON value arrives is kept without conversion to a
        /// specific type.
        /// </summary>
        [JsonProperty("reset_at")]
        public object ResetAt { get; set; }

        [JsonProperty("show")]
        public Show Show { get; set; }

        [JsonProperty("seasons")]
        public IList<Season> Seasons { get; set; }
    }

}
