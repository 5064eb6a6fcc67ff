using System.Collections.Generic;
using Newtonsoft.Json;

namespace FollowTvShowApp.Model.FanartTv
{
    /// <summary>
    /// Fanart.tv images of one show; a kind of image the show has none of may be absent.
    /// </summary>
    public class FanartTv
    {
        [JsonProperty("tvposter")]
        public List<Tvposter> Tvposter { get; set; }

        [JsonProperty("tvbanner")]
        public List<Tvbanner> Tvbanner { get; set; }

        [JsonProperty("hdtvlogo")]
        public List<Hdtvlogo> Hdtvlogo { get; set; }
    }
}
