/*
 * Response after removing history: counts of deleted movies and episodes, plus the NotFound lists
 * shared with HistoryAdd.
 */
namespace FollowTvShowApp.Model.TraktSync.History
{
    public class Deleted
    {
        public int movies { get; set; }
        public int episodes { get; set; }
    }

    public class HistoryRemove
    {
        public Deleted deleted { get; set; }
        public NotFound not_found { get; set; }
    }
}
