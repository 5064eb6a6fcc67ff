using System;
using System.IO;
using Android.App;
using FollowTvShowApp.Helper;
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
        private static readonly Lazy<string> Server = new Lazy<string>(() =>
        {
            string address = StandInServer.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("TRAKT_API_URL", address);
            Environment.SetEnvironmentVariable("FANART_API_URL", address);
            return address;
        });

        protected TestHost()
        {
            _ = Server.Value;
            SQLHelper.path = Path.Combine(Path.GetTempPath(), "followtv-" + Guid.NewGuid().ToString("N") + ".db3");
        }

        public void Dispose()
        {
            Instrumentation.Reset();
            File.Delete(SQLHelper.path);
        }
    }
}
