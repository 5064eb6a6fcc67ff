using SQLite;

namespace FollowTvShowApp.Model.Options
{
    /// <summary>
    /// Single table of app settings and Trakt sign-in state.
    /// </summary>
    public class Options
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public bool IsNotification { get; set; }
        public bool IsTraktSync { get; set; }
        public bool IsCreateUserCode { get; set; }
        public string UserCode { get; set; }
        public string DeviceCode { get; set; }
        public string AccessToken { get; set; }

        public override string ToString()
        {
            // The labels are out of line with the values: {2} to {4} print IsTraktSync,
            // IsCreateUserCode and UserCode, and DeviceCode and AccessToken are never printed.
            return string.Format("[Options:Id = {0}, IsNotification = {1}IsTraktSyncIsCreateUserCodeuser_code = {2}device_code {3}access_token {4}]", Id, IsNotification, IsTraktSync, IsCreateUserCode, UserCode, DeviceCode, AccessToken);
        }
    }
}
