/*
 * SQLite table row for a followed show. It holds the show's ids, title, poster URL and year, and
 * the episode currently tracked. It also keeps season and episode counters for the previous
 * episode and for the last notified one. SummaryActivity fills a new row when the user follows a
 * show.
 */
using System;
using Android.Graphics;
using SQLite;

namespace FollowTvShowApp.Model.Following
{
    public class Following
    {
        /// <summary>
        /// Id is the local row key that SQLite assigns on insert. It is separate from TraktId,
        /// which SummaryActivity passes to FindFollowing and DeleteShow.
        /// </summary>
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }
        public int TraktId { get; set; }
        public int TvDbId { get; set; }
        public string Title { get; set; }
        public string ImageUrl { get; set; }
        public string TitleEpisode { get; set; }
        public int SeasonBefore { get; set; }
        public int EpisodeBefore { get; set; }
        public int Season { get; set; }
        public int Episode { get; set; }
        /// <summary>
        /// FirstAired is non-nullable; when the episode has no air date, SummaryActivity leaves it
        /// at DateTime's default.
        /// </summary>
        public DateTime FirstAired { get; set; }
        public string Overview { get; set; }
        public bool IsWatched { get; set; }
        public int LastNotificationSeason { get; set; }
        public int LastNotificationEpisode { get; set; }
        public int Year { get; set; }

        /// <summary>
        /// Lists all sixteen properties in declaration order under a WatchList label.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[WatchList:Id = {0}, TraktId = {1}, TvDbId = {2}, Title = {3}, ImageUrl = {4}, TitleEpisode = {5}, SeasonBefore = {6}, EpisodeBefore = {7}, Season = {8}, Episode = {9}, FirstAired = {10}, Overview = {11}, IsWatched = {12}, LastNotificationSeason = {13}, LastNotificationEpisode = {14}, Year = {15}]", Id, TraktId, TvDbId, Title, ImageUrl, TitleEpisode, SeasonBefore, EpisodeBefore, Season, Episode, FirstAired, Overview, IsWatched, LastNotificationSeason, LastNotificationEpisode, Year);
        }
    }
}
