/*
 * Response after adding history: counts of added movies and episodes, plus the items that were not
 * found.
 */
using System.Collections.Generic;

namespace FollowTvShowApp.Model.TraktSync.History
{
    public class Added
    {
        public int movies { get; set; }
        public int episodes { get; set; }
    }

    public class Ids
    {
        public string imdb { get; set; }
    }

    public class Movie
    {
        public Ids ids { get; set; }
    }

    /// <summary>
    /// Only not-found movies are typed, each with just an imdb id; shows, seasons and episodes stay
    /// untyped objects. HistoryRemove reuses this type.
    /// </summary>
    public class NotFound
    {
        public IList<Movie> movies { get; set; }
        public IList<object> shows { get; set; }
        public IList<object> seasons { get; set; }
        public IList<object> episodes { get; set; }
    }

    public class HistoryAdd
    {
        public Added added { get; set; }
        public NotFound not_found { get; set; }
    }
}
