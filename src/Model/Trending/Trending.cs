/*
 * Trending entry: a watcher count and a show with title, year and ids. TrendingActivity reads
 * Trakt, Tvdb, Title and Year from it.
 */
namespace FollowTvShowApp.Model.Trending
{
    public class Trending
    {
        public int Watchers { get; set; }
        public Show Show { get; set; }
    }

    public class Show
    {
        public string Title { get; set; }
        public int Year { get; set; }
        public Ids Ids { get; set; }
    }

    public class Ids
    {
        public int Trakt { get; set; }
        public string Slug { get; set; }
        /// <summary>
        /// Tvdb is a plain int here, and TrendingActivity passes it straight to the poster lookup.
        /// </summary>
        public int Tvdb { get; set; }
        public string Imdb { get; set; }
        public int Tmdb { get; set; }
        public int? Tvrage { get; set; }
    }
}
