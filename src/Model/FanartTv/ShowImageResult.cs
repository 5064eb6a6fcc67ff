/*
 * Newtonsoft.Json data classes for a show's image entries, with one class for each of the eight
 * image kinds. Each class has id, url, lang and likes as strings, bound to lowercase JSON keys
 * through JsonProperty. Seasonposter and Showbackground also have a season string.
 */
using Newtonsoft.Json;

namespace FollowTvShowApp.Model.FanartTv
{
    public class Seasonposter
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("lang")]
        public string Lang { get; set; }

        /// <summary>
        /// Likes is a string, so sorting entries by popularity needs a numeric parse first;
        /// compared as text, "9" sorts after "10".
        /// </summary>
        [JsonProperty("likes")]
        public string Likes { get; set; }

        /// <summary>
        /// Season is also text, so matching it against an integer season number needs int parsing
        /// or a string comparison.
        /// </summary>
        [JsonProperty("season")]
        public string Season { get; set; }
    }

    /// <summary>
    /// Hdtvlogo, Tvbanner, Tvthumb, Tvposter, Hdclearart and Characterart have the same four
    /// fields. They are separate types with no common base, so one cannot be passed where another
    /// is expected.
    /// </summary>
    public class Hdtvlogo
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("lang")]
        public string Lang { get; set; }

        [JsonProperty("likes")]
        public string Likes { get; set; }
    }

    public class Tvbanner
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("lang")]
        public string Lang { get; set; }

        [JsonProperty("likes")]
        public string Likes { get; set; }
    }

    public class Tvthumb
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("lang")]
        public string Lang { get; set; }

        [JsonProperty("likes")]
        public string Likes { get; set; }
    }

    public class Tvposter
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("lang")]
        public string Lang { get; set; }

        [JsonProperty("likes")]
        public string Likes { get; set; }
    }

    public class Showbackground
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("lang")]
        public string Lang { get; set; }

        [JsonProperty("likes")]
        public string Likes { get; set; }

        /// <summary>
        /// Showbackground keeps season as a string too, the same as Seasonposter.
        /// </summary>
        [JsonProperty("season")]
        public string Season { get; set; }
    }

    public class Hdclearart
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("lang")]
        public string Lang { get; set; }

        [JsonProperty("likes")]
        public string Likes { get; set; }
    }

    public class Characterart
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("lang")]
        public string Lang { get; set; }

        [JsonProperty("likes")]
        public string Likes { get; set; }
    }
}
