using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Gms.Ads;
using Android.Views;
using Android.Widget;
using AndroidX.Work;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Following;
using Xunit;

namespace FollowTvShowApp.Tests
{
    /// <summary>
    /// The jobs as a user runs them on the device, one test a job, against the stand-in server's
    /// shows (see APIHelperTests).
    /// </summary>
    public class JobTests : TestHost
    {
        [Fact]
        public void StartCreatesTheDatabaseEnqueuesTheWorkerOnceAndOpensEachScreen()
        {
            Start(typeof(MainActivity));
            // Starting main twice checks that a second start does not enqueue the worker again.
            Start(typeof(MainActivity));

            Assert.NotNull(SQLHelper.GetOptions());
            // Assert.Single fails if the second start enqueued another request.
            Assert.Equal(typeof(NotificationWorker), Assert.Single(WorkManager.Enqueued).Request.WorkerType);
            foreach (var (button, screen) in new[] { ("btnTrending", typeof(TrendingActivity)), ("btnFollowList", typeof(FollowListActivity)), ("btnOptions", typeof(OptionsActivity)), ("btnAbout", typeof(AboutActivity)) })
            {
                Tap(Find<Button>(button));
                Assert.IsType(screen, Current);
                // Back returns to main, so the next button is found on that screen.
                Instrumentation.Back();
            }
        }

        [Fact]
        public void SearchListsMatchingShowsAndOpensSummary()
        {
            Start(typeof(MainActivity));
            // The text is set on the main thread, where view changes run.
            Instrumentation.RunOnMainSync(() => Find<EditText>("txtSearch").Text = "KEEPERS");
            Tap(Find<Button>("btnSearch"));

            // The query is upper case while the titles are mixed case, so matching must ignore
            // case.
            Assert.Equal(new[] { "The Lantern Keepers\nYear :2017", "Marsh Keepers\nYear :2019" }, Column("gridSearch", "gridTextView"));
            Assert.Equal("https://img.example.com/350002/poster.jpg", Row<ImageView>("gridSearch", 1, "gridImageView").ImageUri);

            // The click passes no view, so the handler has to work from the position alone.
            Instrumentation.RunOnMainSync(() => Find<GridView>("gridSearch").PerformItemClick(null, 1, 0));
            Assert.Equal((1002, 350002, "Marsh Keepers"), (((SummaryActivity)Current).traktId, ((SummaryActivity)Current).tvdbId, ((SummaryActivity)Current).showTitle));
        }

        [Fact]
        public void TrendingListsMostWatchedFirstAndOpensSummary()
        {
            Start(typeof(TrendingActivity));

            Assert.Equal(new[] { "The Lantern Keepers", "Marsh Keepers", "Copper Valley", "Orbit Diner", "Winter Relay", "Glass Harbor" }, Column("listView1", "gridTextView").Select(x => x.Split('\n')[0]));
            // Row 2 has a logo and row 3 none; an empty URI is read as null, so either way of
            // showing no image passes.
            Assert.Equal(new[] { "https://img.example.com/350003/logo.png", null }, new[] { 2, 3 }.Select(row => Row<ImageView>("listView1", row, "gridTrendsImageView").ImageUri).Select(x => x == "" ? null : x));

            // Row 2 is the third most watched show, Copper Valley.
            Instrumentation.RunOnMainSync(() => Find<ListView>("listView1").PerformItemClick(null, 2, 0));
            Assert.Equal((1003, 350003), (((SummaryActivity)Current).traktId, ((SummaryActivity)Current).tvdbId));
        }

        [Fact]
        public void SummaryShowsTheShowSeasonsWithoutSpecialsAnAdAndTheFollowState()
        {
            // Nothing is followed here, so Follow starts enabled and UnFollow disabled.
            SQLHelper.CreateDatabase();
            Start(typeof(SummaryActivity), 1001, 350001, "The Lantern Keepers");

            Assert.Equal("The Lantern Keepers", Find<TextView>("txtSummaryTitle").Text);
            Assert.Equal(new[] { "Year: 2017", "Network: Harbor Channel", "Certification: TV-14", "Trailer: https://video.example.com/lantern-keepers", "Homepage: https://harbor-channel.example.com/lantern", "Overview:\nTwo sisters run a remote lighthouse and its secrets." },
                new[] { "txtSummaryYear", "txtSummaryNetwork", "txtSummaryCertification", "txtSummaryTrailer", "txtSummaryHomepage", "txtSummaryOverview" }.Select(id => Find<TextView>(id).Text));
            Assert.Equal("https://img.example.com/350001/banner.jpg", Find<ImageView>("imgPoster").ImageUri);
            Spinner spinner = Find<Spinner>("spinner1");
            // Specials must be left out, so the spinner lists only the numbered seasons.
            Assert.Equal(new[] { "Season 1", "Season 2" }, Enumerable.Range(0, spinner.Adapter.Count).Select(i => spinner.Adapter.GetItem(i).ToString()));
            // A second ad load would fail Assert.Single.
            Assert.Single(Find<AdView>("adView").LoadedRequests);
            Assert.True(Find<Button>("btnSummaryFollow").Enabled);
            Assert.False(Find<Button>("btnSummaryUnFollow").Enabled);
        }

        [Fact]
        public void AnAnnouncedShowWithNoYearOrSeasonsShowsItsSummaryButOpensNoSeasonAndIsNotFollowed()
        {
            SQLHelper.CreateDatabase();
            Start(typeof(SummaryActivity), 1005, 350005, "Winter Relay");

            // An empty year still keeps its label.
            Assert.Equal(("Year: ", "Network: Northlight"), (Find<TextView>("txtSummaryYear").Text, Find<TextView>("txtSummaryNetwork").Text));
            Assert.Single(Find<AdView>("adView").LoadedRequests);
            // An empty year or season list must not raise an error dialog.
            Assert.Empty(Dialog.OpenDialogs);

            // With no seasons, Show opens nothing and the summary stays on screen.
            Tap(Find<Button>("btnShow"));
            Assert.IsType<SummaryActivity>(Current);

            // Following needs a first episode; with none, nothing is saved and no toast or dialog
            // appears.
            Tap(Find<Button>("btnSummaryFollow"));
            Assert.Null(SQLHelper.FindFollowing(1005));
            Assert.IsType<SummaryActivity>(Current);
            Assert.DoesNotContain(Toast.Shown, x => x.StartsWith("Added"));
            Assert.Empty(Dialog.OpenDialogs);
        }

        [Fact]
        public void FollowSavesTheFirstEpisodeAndGoesBackToMain()
        {
            Start(typeof(SummaryActivity), 1001, 350001, "The Lantern Keepers");
            Tap(Find<Button>("btnSummaryFollow"));

            Following following = SQLHelper.FindFollowing(1001);
            // The first episode of season 1 is stored, along with the show's year.
            Assert.Equal((1, 1, "First Flame", new DateTime(2017, 3, 6), 2017), (following.Season, following.Episode, following.TitleEpisode, following.FirstAired, following.Year));
            Assert.Equal("Added to the follow list: The Lantern Keepers", Toast.Shown.Last());
            Assert.IsType<MainActivity>(Current);
        }

        [Fact]
        public void UnfollowDeletesTheShow()
        {
            // Seeded as followed, so Follow starts disabled.
            Follow(1002, 350002, "Marsh Keepers", 1, 1);
            Start(typeof(SummaryActivity), 1002, 350002, "Marsh Keepers");
            Assert.False(Find<Button>("btnSummaryFollow").Enabled);

            Tap(Find<Button>("btnSummaryUnFollow"));

            Assert.Null(SQLHelper.FindFollowing(1002));
            Assert.Equal("Marsh Keepers removed from the follow list", Toast.Shown.Last());
            Assert.IsType<MainActivity>(Current);
        }

        [Fact]
        public void EpisodesOfThePickedSeasonCheckTheWatchedAndLockTheUnaired()
        {
            Follow(1003, 350003, "Copper Valley", 1, 2);
            Start(typeof(SummaryActivity), 1003, 350003, "Copper Valley");
            Tap(Find<Button>("btnShow"));

            Assert.Equal(1, ((EpisodesActivity)Current).seasonNum);
            Assert.Equal(new[] { "1 X 1", "1 X 2", "1 X 3", "1 X 4" }, Column("listViewEpisodes", "ep_title"));
            // Only aired episodes can be checked; 1x3 and 1x4 stay locked.
            Assert.Equal(new[] { true, true, false, false }, Enumerable.Range(0, 4).Select(row => Row<CheckBox>("listViewEpisodes", row, "cb_epWatched").Enabled));
            // Episodes before the followed one (1x2) show as watched.
            Assert.Equal(new[] { true, false, false, false }, Enumerable.Range(0, 4).Select(row => Row<CheckBox>("listViewEpisodes", row, "cb_epWatched").Checked));
        }

        [Fact]
        public void CheckingTheNextEpisodeMovesOnAndUncheckingStepsBack()
        {
            Follow(1001, 350001, "The Lantern Keepers", 1, 1);
            Start(typeof(EpisodesActivity), 1001, 350001, "The Lantern Keepers", 1);
            // Checking 1x1 while it is the next episode moves the show on to 1x2.
            Tap(Row<CheckBox>("listViewEpisodes", 0, "cb_epWatched"));

            Assert.Equal((1, 2, "Fog Signal"), (SQLHelper.FindFollowing(1001).Season, SQLHelper.FindFollowing(1001).Episode, SQLHelper.FindFollowing(1001).TitleEpisode));
            Assert.IsType<MainActivity>(Current);

            // The page is opened again because the check returned to main; unchecking 1x1 puts the
            // show back at 1x1.
            Start(typeof(EpisodesActivity), 1001, 350001, "The Lantern Keepers", 1);
            Tap(Row<CheckBox>("listViewEpisodes", 0, "cb_epWatched"));

            Assert.Equal((1, 1, "First Flame"), (SQLHelper.FindFollowing(1001).Season, SQLHelper.FindFollowing(1001).Episode, SQLHelper.FindFollowing(1001).TitleEpisode));
        }

        [Fact]
        public void CheckingAnEpisodeOfAnUnfollowedShowFollowsItAtTheNextEpisode()
        {
            // No Follow call, so the show is not in the database before the check.
            Start(typeof(EpisodesActivity), 1002, 350002, "Marsh Keepers", 1);
            Tap(Row<CheckBox>("listViewEpisodes", 0, "cb_epWatched"));

            Following following = SQLHelper.FindFollowing(1002);
            Assert.Equal(("Marsh Keepers", 1, 2, "Flood Gates"), (following.Title, following.Season, following.Episode, following.TitleEpisode));
        }

        [Fact]
        public void EpisodesOfASeasonTheServerLacksGoBackToMain()
        {
            // Season 5 does not exist there, so the page gives the error toast and leaves rather
            // than showing an empty list.
            Start(typeof(EpisodesActivity), 1002, 350002, "Marsh Keepers", 5);

            Assert.Equal("Something went wrong, please try again", Toast.Shown.Last());
            Assert.IsType<MainActivity>(Current);
        }

        [Fact]
        public async Task WithTraktSyncOnlyTheNextEpisodeIsMarkedAndItIsSentToTheHistory()
        {
            // Signing in first stores a token in the options.
            await SignInAsync();
            Follow(1001, 350001, "The Lantern Keepers", 1, 1);
            Start(typeof(EpisodesActivity), 1001, 350001, "The Lantern Keepers", 1);

            // Row 2 is 1x3, not the next episode 1x1, so only a dialog naming 1x1 opens and the
            // show stays at 1x1.
            Tap(Row<CheckBox>("listViewEpisodes", 2, "cb_epWatched"));
            Dialog dialog = Assert.Single(Dialog.OpenDialogs, x => x.Title == "Next episode");
            Assert.Contains("1x1", dialog.Message);
            Assert.Equal(1, SQLHelper.FindFollowing(1001).Episode);
            Instrumentation.RunOnMainSync(() => dialog.ClickButton("Ok"));
            Assert.IsType<MainActivity>(Current);

            Start(typeof(EpisodesActivity), 1001, 350001, "The Lantern Keepers", 1);
            // Checking the next episode sends it to the Trakt history, which is then read back
            // through the API.
            Tap(Row<CheckBox>("listViewEpisodes", 0, "cb_epWatched"));

            var watched = Assert.Single(await APIHelper.GetWatchedsAsync());
            Assert.Equal((1001, 1, 1), (watched.Show.Ids.Trakt, watched.Seasons.Single().Number, watched.Seasons.Single().Episodes.Single().Number));
        }

        [Fact]
        public void FollowListIsAToZAndItsRowsOpenEpisodesSummaryAndMarkTheNextEpisode()
        {
            // Inserted out of title order, to show that the list sorts by title.
            Follow(1001, 350001, "The Lantern Keepers", 1, 3, new DateTime(2017, 3, 20));
            // This next episode has not aired yet.
            Follow(1003, 350003, "Copper Valley", 1, 3, new DateTime(2099, 1, 4));
            Follow(1002, 350002, "Marsh Keepers", 1, 1, new DateTime(2019, 4, 2));
            Start(typeof(FollowListActivity));

            Assert.Equal(new[] { "Copper Valley", "Marsh Keepers", "The Lantern Keepers" }, Column("listFollowing", "text_series_people"));
            Assert.Equal(new[] { "1X3", "1X1", "1X3" }, Column("listFollowing", "txt_nextEpisodeSeasonEpisode"));
            // Copper Valley's next episode has not aired, so it cannot be marked.
            Assert.False(Row<Button>("listFollowing", 0, "button_unfavorite").Enabled);

            // A row click opens the episodes of the show's current season.
            Instrumentation.RunOnMainSync(() => Find<ListView>("listFollowing").PerformItemClick(null, 2, 0));
            Assert.Equal((1001, 1), (((EpisodesActivity)Current).traktId, ((EpisodesActivity)Current).seasonNum));
            Instrumentation.Back();

            // button_favorite opens the summary, not the episodes.
            Tap(Row<Button>("listFollowing", 1, "button_favorite"));
            Assert.Equal(1002, ((SummaryActivity)Current).traktId);
            Instrumentation.Back();

            // Season 1 ends at 1x3 here, so marking it moves the show to 2x1.
            Tap(Row<Button>("listFollowing", 2, "button_unfavorite"));
            Assert.Equal("The Lantern Keepers - 1x3 marked as watched", Toast.Shown.Last());
            Assert.Equal("2X1", Row<TextView>("listFollowing", 2, "txt_nextEpisodeSeasonEpisode").Text);
        }

        [Fact]
        public void FollowListReportsAMoveWhoseEpisodesRequestFailsAndKeepsTheShow()
        {
            // Season 5 does not exist there, so the move fails.
            Follow(1004, 350004, "Orbit Diner", 5, 1, new DateTime(2016, 1, 7));
            Start(typeof(FollowListActivity));

            Tap(Row<Button>("listFollowing", 0, "button_unfavorite"));

            Assert.Equal("Something went wrong, please try again", Toast.Shown.Last());
            Assert.Empty(Dialog.OpenDialogs);
            // A failed move leaves the stored episode as it was.
            Assert.Equal((5, 1), (SQLHelper.FindFollowing(1004).Season, SQLHelper.FindFollowing(1004).Episode));
        }

        [Fact]
        public void AboutShowsTheVersionEachSiteAndThisYear()
        {
            Start(typeof(AboutActivity));
            ViewGroup page = (ViewGroup)Current.ContentView;
            // Every child of the page is read as a TextView.
            string[] rows = Enumerable.Range(0, page.ChildCount).Select(i => ((TextView)page.GetChildAt(i)).Text).ToArray();

            Assert.Contains("Version: 1", rows);
            // The current year is used, so this assert never goes stale.
            Assert.Contains("Copyright " + DateTime.Now.Year + " by Alex Morgan", rows);
            foreach (string link in new[] { "Data Referance - Trakt.tv - https://trakt.tv/", "Logo Referance - Flaticon - https://www.flaticon.com/", "Image Referance - The TvDb - https://www.thetvdb.com/", "Image Referance - Fanart.tv - https://fanart.tv/" })
            {
                Assert.Contains(link, rows);
            }
        }
    }
}
