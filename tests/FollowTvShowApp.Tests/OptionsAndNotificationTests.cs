/*
 * Drives OptionsActivity and MainActivity through the TestHost helpers, then checks what ends up
 * in the options row, the follow list, the toasts and the posted notifications. The tests cover
 * four things: the notification checkbox persisting, the two-tap Trakt device sign-in that imports
 * watch history, the reset after a failed token request, and the background work that posts
 * new-episode notifications. Each test starts from TestHost's fresh temp database, so state from
 * one test never reaches another.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using AndroidX.Work;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Options;
using FollowTvShowApp.Model.TraktToken;
using Xunit;

namespace FollowTvShowApp.Tests
{
    public class OptionsAndNotificationTests : TestHost
    {
        [Fact]
        public void NotificationSwitchIsStored()
        {
            SQLHelper.CreateDatabase();
            Start(typeof(OptionsActivity));
            // A new options row has notifications off, so the tap below must switch them on.
            Assert.False(Find<CheckBox>("cbNotification").Checked);

            Tap(Find<CheckBox>("cbNotification"));

            Assert.True(SQLHelper.GetOptions().IsNotification);
            // Restarting the activity shows that the checkbox state is read back from the database
            // rather than kept by the view.
            Start(typeof(OptionsActivity));
            Assert.True(Find<CheckBox>("cbNotification").Checked);
        }

        [Fact]
        public async Task TraktSignInInTwoTapsImportsTheWatchedHistory()
        {
            SQLHelper.CreateDatabase();
            Start(typeof(OptionsActivity));
            // The first tap requests a device code, and the user code shown on screen must be the
            // one saved in options.
            Tap(Find<Button>("btnTraktSync"));

            Options options = SQLHelper.GetOptions();
            Assert.Contains(options.UserCode, Find<TextView>("txtUserCode").Text);
            // The user's history on Trakt, written through another device's token for the same code.
            Options other = await APIHelper.GetTokenAccess(new TokenAccessRequest { code = options.DeviceCode }, new Options());
            using (var client = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Post, Server.Value + "/sync/history");
                request.Headers.Add("Authorization", "Bearer " + other.AccessToken);
                // Show 1001 has season 1 episodes 1 and 2 watched. Show 1002 has only season 1
                // episode 2, with a watched_at time.
                request.Content = new StringContent("{\"shows\":[{\"ids\":{\"trakt\":1001},\"seasons\":[{\"number\":1,\"episodes\":[{\"number\":1},{\"number\":2}]}]},{\"ids\":{\"trakt\":1002},\"seasons\":[{\"number\":1,\"episodes\":[{\"number\":2,\"watched_at\":\"2024-05-01T20:00:00.000Z\"}]}]}]}", Encoding.UTF8, "application/json");
                (await client.SendAsync(request)).EnsureSuccessStatusCode();
            }

            // The second tap, with the code now authorized, gets the token and imports the
            // history.
            Tap(Find<Button>("btnTraktSync"));

            Assert.True(SQLHelper.GetOptions().IsTraktSync);
            // The last watched episode of 1001 is 1x2, so its follow entry moves to the next one,
            // 1x3.
            Assert.Equal((1, 3, "Low Tide"), (SQLHelper.FindFollowing(1001).Season, SQLHelper.FindFollowing(1001).Episode, SQLHelper.FindFollowing(1001).TitleEpisode));
            // With no episode after the last watched one (season 2 has none listed yet), the show keeps
            // that episode and its watch date.
            Assert.Equal((1, 2, new DateTime(2024, 5, 1)), (SQLHelper.FindFollowing(1002).Season, SQLHelper.FindFollowing(1002).Episode, SQLHelper.FindFollowing(1002).FirstAired.Date));
            Assert.Equal("Trakt history imported into the follow list", Toast.Shown.Last());
        }

        [Fact]
        public void AFailedTokenRequestResetsTheCodes()
        {
            SQLHelper.CreateDatabase();
            Options options = SQLHelper.GetOptions();
            options.IsCreateUserCode = true;
            options.UserCode = "OLDCODE";
            // The server does not recognize this device code, which makes the token request fail.
            options.DeviceCode = "unknown";
            SQLHelper.SaveChangesOptions(options);
            Start(typeof(OptionsActivity));

            Tap(Find<Button>("btnTraktSync"));

            options = SQLHelper.GetOptions();
            // Both flags are cleared and both codes blanked, so the next tap starts a fresh
            // device-code request.
            Assert.False(options.IsCreateUserCode || options.IsTraktSync);
            Assert.Equal(("", ""), (options.UserCode, options.DeviceCode));
            Assert.Equal("Trakt sign-in failed, tap Trakt sync for a new code", Toast.Shown.Last());
        }

        [Fact]
        public void NewEpisodesAreNotifiedOnceAShowWhenNotificationsAreOnAndOpenEpisodesOverMain()
        {
            Start(typeof(MainActivity));
            // Checked in this order; Winter Relay has no seasons listed yet.
            Follow(1005, 350005, "Winter Relay", 1, 1);
            Follow(1001, 350001, "The Lantern Keepers", 1, 1);
            Follow(1004, 350004, "Orbit Diner", 1, 1);
            // With notifications still off, running the queued work must post nothing.
            Instrumentation.RunOnMainSync(() => WorkManager.RunEnqueuedWork());
            Assert.Empty(NotificationManager.Posted);

            Options options = SQLHelper.GetOptions();
            options.IsNotification = true;
            SQLHelper.SaveChangesOptions(options);
            ListenableWorker.Result result = null;
            // Once notifications are on, exactly one enqueued work item must run, and its result
            // is kept for the type check.
            Instrumentation.RunOnMainSync(() => result = Assert.Single(WorkManager.RunEnqueuedWork()));
            // A second run adds no posts, which the two-item assertion below confirms: each show
            // is notified only once.
            Instrumentation.RunOnMainSync(() => WorkManager.RunEnqueuedWork());

            Assert.IsType<ListenableWorker.Result.Success>(result);
            // Posts follow the order the shows were checked in, and Winter Relay posts nothing.
            Assert.Equal(new[] { ("New episode of The Lantern Keepers", "2x2 Last Watch"), ("New episode of Orbit Diner", "1x3 Closing Time") }, NotificationManager.Posted.Select(x => (x.ContentTitle, x.ContentText)));
            // Distinct ids keep the second notification from replacing the first.
            Assert.NotEqual(NotificationManager.Posted[0].Id, NotificationManager.Posted[1].Id);
            Instrumentation.RunOnMainSync(() => NotificationManager.Posted[0].ContentIntent.Send());
            // Sending the intent must add a MainActivity and then EpisodesActivity above the
            // MainActivity already started.
            Assert.Equal(new[] { typeof(MainActivity), typeof(MainActivity), typeof(EpisodesActivity) }, Instrumentation.BackStack.Select(x => x.GetType()));
            // EpisodesActivity opens on the notified show and season.
            Assert.Equal((1001, 2), (((EpisodesActivity)Current).traktId, ((EpisodesActivity)Current).seasonNum));

            // A show the server does not know fails the check.
            Follow(9999, 0, "Unknown", 1, 1);
            Instrumentation.RunOnMainSync(() => result = Assert.Single(WorkManager.RunEnqueuedWork()));
            Assert.IsType<ListenableWorker.Result.Failure>(result);
        }
    }
}
