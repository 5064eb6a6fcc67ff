/*
 * Request body for adding watched history: a list of shows, each identified by title, year and
 * ids, with its seasons and the episodes in them. The lowercase property names become the JSON
 * keys when the body is serialized.
 */
using System;
using System.Collections.Generic;

namespace FollowTvShowApp.Model.TraktSync.History
{
    public class IdsLocal
    {
        public int trakt { get; set; }
        public string slug { get; set; }
        public int? tvdb { get; set; }
        public string imdb { get; set; }
        public int? tmdb { get; set; }
    }

    public class Episode
    {
        public DateTime watched_at { get; set; }
        public int number { get; set; }
    }

    public class Season
    {
        /// <summary>
        /// watched_at appears at both season and episode level; left unset, it holds DateTime's
        /// default, year 1.
        /// </summary>
        public DateTime watched_at { get; set; }
        public int number { get; set; }
        public List<Episode> episodes { get; set; }
    }

    public class Show
    {
        public string title { get; set; }
        public int year { get; set; }
        public IdsLocal ids { get; set; }
        public List<Season> seasons { get; set; }
    }

    public class AddToWatchedHistory
    {
        public List<Show> shows { get; set; }
    }

}
