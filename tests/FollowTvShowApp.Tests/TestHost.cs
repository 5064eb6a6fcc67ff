/*
 * Base class for the app tests. The constructor gives each test its own database path and makes
 * sure the server is running, with the Trakt and Fanart API URLs pointed at it. The helpers start
 * activities with the extras the app reads, find views by resource name, tap on the main thread,
 * read list columns, seed follow rows and sign in. Dispose resets Instrumentation and deletes the
 * database file. Parallel runs are disabled because SQLHelper.path, the environment variables and
 * Instrumentation are shared static state.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Following;
using FollowTvShowApp.Model.Options;
using FollowTvShowApp.Model.TraktToken;
using TraktServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FollowTvShowApp.Tests
{
    /// <summary>
    /// Each test gets a new temp database and an empty device; the stand-in server is started once,
    /// before APIHelper reads its addresses.
    /// </summary>
    public abstract class TestHost : IDisposable
    {
        /// <summary>
        /// Lazy runs this once per process across all test classes, and GetResult blocks the first
        /// caller until the server returns its address.
        /// </summary>
        protected static readonly Lazy<string> Server = new Lazy<string>(() =>
        {
            string address = StandInServer.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("TRAKT_API_URL", address);
            Environment.SetEnvironmentVariable("FANART_API_URL", address);
            return address;
        });

        protected TestHost()
        {
            // Reading Value forces the start here, before any test body can reach APIHelper.
            _ = Server.Value;
            // The GUID name gives each test its own file, e.g. followtv-<32 hex chars>.db3 in the
            // temp folder.
            SQLHelper.path = Path.Combine(Path.GetTempPath(), "followtv-" + Guid.NewGuid().ToString("N") + ".db3");
        }

        protected static Activity Current => Instrumentation.CurrentActivity;

        /// <summary>
        /// Every extra is always put, with zero or null as defaults, so an activity reading any of
        /// them gets a defined value.
        /// </summary>
        protected static Activity Start(Type activity, int traktId = 0, int tvdbId = 0, string showTitle = null, int seasonNum = 0)
        {
            Intent intent = new Intent(Application.Context, activity);
            intent.PutExtra("traktId", traktId);
            intent.PutExtra("tvdbId", tvdbId);
            intent.PutExtra("showTitle", showTitle);
            intent.PutExtra("seasonNum", seasonNum);
            return Instrumentation.StartActivitySync(intent);
        }

        protected static T Find<T>(string id, View root = null) where T : View
        {
            // Looks up the resource id from its name at runtime, with null for the package
            // argument.
            int resourceId = Application.Context.Resources.GetIdentifier(id, "id", null);
            return root == null ? Current.FindViewById<T>(resourceId) : root.FindViewById<T>(resourceId);
        }

        /// <summary>
        /// The search is limited to one row's view, so the same id in other rows is not matched.
        /// The row index counts the AdapterView's laid-out children, not adapter positions.
        /// </summary>
        protected static T Row<T>(string list, int row, string id) where T : View => Find<T>(id, Find<AdapterView>(list).GetChildAt(row));

        /// <summary>
        /// RunOnMainSync waits for the click handler to return before the test continues.
        /// </summary>
        protected static void Tap(View view) => Instrumentation.RunOnMainSync(() => view.PerformClick());

        protected static string[] Column(string list, string id) =>
            Enumerable.Range(0, Find<AdapterView>(list).ChildCount).Select(row => Row<TextView>(list, row, id).Text).ToArray();

        /// <summary>
        /// When firstAired is omitted it is DateTime.MinValue.
        /// </summary>
        protected static void Follow(int traktId, int tvdbId, string title, int season, int episode, DateTime firstAired = default)
        {
            SQLHelper.SaveChangesFollowing(new Following { TraktId = traktId, TvDbId = tvdbId, Title = title, Season = season, Episode = episode, FirstAired = firstAired });
        }

        protected static async Task<Options> SignInAsync()
        {
            SQLHelper.CreateDatabase();
            // Requests a device code first, then exchanges it for a token, and saves the result so
            // activities see a signed-in state.
            Options options = await APIHelper.GetTokenUserCode(new TokenDeviceRequest { client_id = "id" }, SQLHelper.GetOptions());
            options = await APIHelper.GetTokenAccess(new TokenAccessRequest { code = options.DeviceCode }, options);
            SQLHelper.SaveChangesOptions(options);
            return options;
        }

        public void Dispose()
        {
            Instrumentation.Reset();
            // Removes this test's database file so temp files do not pile up between tests.
            File.Delete(SQLHelper.path);
        }
    }
}
