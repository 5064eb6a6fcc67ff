/*
 * Request body carrying only client_id, used to start a device-code sign-in.
 */
namespace FollowTvShowApp.Model.TraktToken
{
    public class TokenDeviceRequest
    {
        public string client_id { get; set; }
    }
}
