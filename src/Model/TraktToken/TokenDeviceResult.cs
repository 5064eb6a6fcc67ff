namespace FollowTvShowApp.Model.TraktToken
{
    /// <summary>
    /// Device-code response: a code for the device, a code for the user and the URL to visit.
    /// Expires_in and interval set how long and how often to poll.
    /// </summary>
    public class TokenDeviceResult
    {
        public string device_code { get; set; }
        public string user_code { get; set; }
        public string verification_url { get; set; }
        public int expires_in { get; set; }
        public int interval { get; set; }
    }
}
