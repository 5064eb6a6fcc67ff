/*
 * Flat row data for the trending list, built in TrendingActivity from each entry plus its fetched
 * poster URL.
 */
namespace FollowTvShowApp.Model.Trending
{
    class TrendingViewModel
    {
        public int TraktId { get; set; }
        public int TvDbId { get; set; }
        public string Title { get; set; }
        public int Year { get; set; }
        public string ImagePosterUrl { get; set; }
    }
}
