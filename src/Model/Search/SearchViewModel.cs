/*
 * Flat row data for a search list, carrying both a banner and a poster URL alongside the two ids,
 * the title and the year.
 */
namespace FollowTvShowApp.Model.Search
{
    class SearchViewModel
    {
        public int TraktId { get; set; }
        public int TvDbId { get; set; }
        public string Title { get; set; }
        public int Year { get; set; }
        public string ImageBannerUrl { get; set; }
        public string ImagePosterUrl { get; set; }
    }
}
