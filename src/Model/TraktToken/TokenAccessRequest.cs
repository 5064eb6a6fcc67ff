/*
 * Body that exchanges a code for an access token, using snake_case names as the JSON keys.
 */
namespace FollowTvShowApp.Model.TraktToken
{
    public class TokenAccessRequest
    {
        public string code { get; set; }
        public string client_id { get; set; }
        public string client_secret { get; set; }
    }
}
