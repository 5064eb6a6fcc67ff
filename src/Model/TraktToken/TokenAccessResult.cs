/*
 * Token response with access and refresh tokens; expires_in and created_at are plain integers from
 * which any expiry check must be computed.
 */
namespace FollowTvShowApp.Model.TraktToken
{
    public class TokenAccessResult
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
        public string refresh_token { get; set; }
        public string scope { get; set; }
        public int created_at { get; set; }
    }
}
