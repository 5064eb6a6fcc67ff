using System;
using System.Net.Http;
using System.Threading.Tasks;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Following;
using FollowTvShowApp.Model.Options;
using FollowTvShowApp.Model.TraktToken;
using Xunit;

namespace FollowTvShowApp.Tests
{
    /// <summary>
    /// APIHelper's rules against the stand-in server's shows: The Lantern Keepers (1001, seasons
    /// 1 and 2), Copper Valley (1003, logo only, 1x3 in 2099 and 1x4 undated), Orbit Diner (1004,
    /// no fanart).
    /// </summary>
    public class APIHelperTests : TestHost
    {
        [Fact]
        public async Task NextEpisodeMovesOnInTheSeasonThenToTheNextSeason()
        {
            Follow(1001, 350001, "Show", 1, 2);

            Following next = await APIHelper.NextEpisode(1001, 1, 2, true);
            // SeasonBefore and EpisodeBefore keep the episode the show moved on from, 1x2.
            Assert.Equal((1, 3, "Low Tide", 1, 2), (next.Season, next.Episode, next.TitleEpisode, next.SeasonBefore, next.EpisodeBefore));

            // 1x3 ends season 1, so the next episode is 2x1, and the stored following moves there
            // too.
            next = await APIHelper.NextEpisode(1001, 1, 3, true);
            Assert.Equal((2, 1, "New Lens", new DateTime(2018, 3, 5)), (next.Season, next.Episode, next.TitleEpisode, next.FirstAired));
            Assert.Equal("https://img.example.com/350001/poster.jpg", next.ImageUrl);
            Assert.Equal((2, 1), (SQLHelper.FindFollowing(1001).Season, SQLHelper.FindFollowing(1001).Episode));
        }

        [Fact]
        public async Task NextEpisodeKeepsTheCurrentOneWhenTheNextHasNoAirDate()
        {
            SQLHelper.SaveChangesFollowing(new Following { TraktId = 1003, TvDbId = 350003, TitleEpisode = "Current", Season = 1, Episode = 3 });

            // 1x4 has no air date, so 1x3 stays current and is also its own episode before.
            Following next = await APIHelper.NextEpisode(1003, 1, 3);

            Assert.Equal((1, 3, "Current", 1, 3), (next.Season, next.Episode, next.TitleEpisode, next.SeasonBefore, next.EpisodeBefore));
        }

        [Fact]
        public async Task RemoveEpisodeStepsBackToTheEpisode()
        {
            Follow(1001, 350001, "Show", 2, 1);

            // Stepping back from 2x1 makes 1x3 current and 1x2 the episode before.
            Following back = await APIHelper.RemoveEpisode(1001, 1, 3, true);

            Assert.Equal((1, 3, "Low Tide", 1, 2), (back.Season, back.Episode, back.TitleEpisode, back.SeasonBefore, back.EpisodeBefore));
            Assert.Equal(3, SQLHelper.FindFollowing(1001).Episode);

            // Marsh Keepers' season 2 is announced with no episodes yet; season 9 is unknown.
            Follow(1002, 350002, "Marsh Keepers", 1, 2);
            // Season 2 has no episodes, so the following comes back unchanged at 1x2.
            back = await APIHelper.RemoveEpisode(1002, 2, 1, true);
            Assert.Equal((1, 2, "Marsh Keepers"), (back.Season, back.Episode, back.Title));
            // An unknown season makes the server answer 404; the stored following must stay at
            // 1x2.
            await Assert.ThrowsAsync<HttpRequestException>(() => APIHelper.RemoveEpisode(1002, 9, 1, true));
            Assert.Equal((1, 2), (SQLHelper.FindFollowing(1002).Season, SQLHelper.FindFollowing(1002).Episode));
        }

        [Fact]
        public async Task PosterFanartTakesThePosterElseTheLogoElseNothing()
        {
            Assert.Equal("https://img.example.com/350001/poster.jpg", await APIHelper.GetImgPosterFanart(350001));
            Assert.Equal("https://img.example.com/350003/logo.png", await APIHelper.GetImgPosterFanart(350003));
            // A show without fanart and an unmatched tvdb id both give an empty string, not null.
            Assert.Equal("", await APIHelper.GetImgPosterFanart(350004));
            Assert.Equal("", await APIHelper.GetImgPosterFanart(0));
        }

        [Fact]
        public async Task EpisodesOfAnUnknownSeasonAreNull()
        {
            Assert.Null(await APIHelper.GetEpisodesAsync(1001, 9));
        }

        [Fact]
        public async Task TraktSignInTakesAUserCodeThenAToken()
        {
            Options options = await APIHelper.GetTokenUserCode(new TokenDeviceRequest { client_id = "id" }, new Options());
            Assert.True(options.IsCreateUserCode);
            Assert.False(options.IsTraktSync);
            Assert.NotEmpty(options.UserCode);

            options = await APIHelper.GetTokenAccess(new TokenAccessRequest { code = options.DeviceCode, client_id = "id", client_secret = "secret" }, options);
            Assert.True(options.IsTraktSync);
            Assert.NotEmpty(options.AccessToken);

            // The unknown code gets a 400, which resets the options: both flags off, codes and
            // token emptied.
            options = await APIHelper.GetTokenAccess(new TokenAccessRequest { code = "unknown" }, options);
            Assert.False(options.IsTraktSync || options.IsCreateUserCode);
            Assert.Equal(("", "", ""), (options.UserCode, options.DeviceCode, options.AccessToken));
        }
    }
}
