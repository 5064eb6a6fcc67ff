/*
 * Declares the HTTP endpoints that Refit turns into a typed client. They cover trending shows,
 * show search, full show, season and episode details, fanart lookup, the OAuth device sign-in and
 * the user's watched history. Each method returns a Task of the deserialized model. Refit fills
 * the braces in a route from the parameter with the same name. Trakt calls send a fixed
 * API-version and key header. The history calls also take a per-call Authorization value, which
 * comes from the device sign-in.
 */
using FollowTvShowApp.Model.Episodes;
using FollowTvShowApp.Model.FanartTv;
using FollowTvShowApp.Model.Search;
using FollowTvShowApp.Model.Seasons;
using FollowTvShowApp.Model.Summary;
using FollowTvShowApp.Model.TraktSync.GetWatched;
using FollowTvShowApp.Model.TraktSync.History;
using FollowTvShowApp.Model.TraktToken;
using System.Collections.Generic;
using System.Threading.Tasks;
using FollowTvShowApp.Model.Trending;
using Refit;
namespace FollowTvShowApp.Interface
{
    public interface IMyAPI
    {
        #region Trends
        /// <summary>
        /// Takes no parameters and returns the currently trending shows as a list.
        /// </summary>
        [Get("/shows/trending")]
        [Headers("trakt-api-version: 2", "trakt-api-key: YOUR_TRAKT_API_KEY")]
        Task<List<Trending>> GetTrends();
        #endregion

        #region Search

        /// <summary>
        /// Refit URL-encodes the query argument when it places it in the query string.
        /// </summary>
        [Get("/search/show?query={query}")]
        [Headers("trakt-api-version: 2", "trakt-api-key: YOUR_TRAKT_API_KEY")]
        Task<List<Search>> GetShow(string query);

        #endregion

        #region Summary

        /// <summary>
        /// extended=full asks for the detailed show record instead of the minimal one.
        /// </summary>
        [Headers("trakt-api-version: 2", "trakt-api-key: YOUR_TRAKT_API_KEY")]
        [Get("/shows/{traktId}?extended=full")]
        Task<SummaryShow> GetSummary(int traktId);

        [Headers("trakt-api-version: 2", "trakt-api-key: YOUR_TRAKT_API_KEY")]
        [Get("/shows/{traktId}/seasons?extended=full")]
        Task<List<SeasonSummary>> GetSeasonSummaries(int traktId);

        /// <summary>
        /// Both the show id and the season number are route parameters, so one call returns the
        /// episodes of a single season.
        /// </summary>
        [Headers("trakt-api-version: 2", "trakt-api-key: YOUR_TRAKT_API_KEY")]
        [Get("/shows/{traktId}/seasons/{seasonNum}/episodes?extended=full")]
        Task<List<EpisodesShow>> GetEpisodes(int traktId, int seasonNum);

        #endregion

        #region Fanarts
        /// <summary>
        /// This call is keyed by the TVDB id, not the Trakt id, so the caller needs the show's TVDB
        /// id first.
        /// </summary>
        [Get("/v3/tv/{tvDbId}?api_key=YOUR_FANART_API_KEY")]
        Task<FanartTv> GetFanarts(int tvDbId);
        #endregion

        #region Trakt

        #region Device
        /// <summary>
        /// The device sign-in starts here. The returned device code is then sent through
        /// RequestTokenAccess until the user has approved the device.
        /// </summary>
        [Headers("Content-Type:application/json")]
        [Post("/oauth/device/code")]
        Task<TokenDeviceResult> RequestTokenDevice([Body(BodySerializationMethod.Json)] TokenDeviceRequest body);

        /// <summary>
        /// Under the OAuth device flow, this call fails until the user enters the code, so callers
        /// poll it.
        /// </summary>
        [Headers("Content-Type:application/json")]
        [Post("/oauth/device/token")]
        Task<TokenAccessResult> RequestTokenAccess([Body(BodySerializationMethod.Json)] TokenAccessRequest body);
        #endregion

        #region Watch

        #region Get

        /// <summary>
        /// Refit sends the Authorization value verbatim, so the caller must pass the full header
        /// text, such as "Bearer " followed by the access token.
        /// </summary>
        [Headers("Content-Type:application/json",
            "trakt-api-version: 2",
            "trakt-api-key: YOUR_TRAKT_API_KEY")]
        [Get("/sync/watched/shows")]
        Task<List<Watched>> GetWatched([Header("Authorization")] string bearerToken);
        #endregion

        #region Add
        /// <summary>
        /// The body is serialized to JSON and posted along with the bearer token.
        /// </summary>
        [Headers("Content-Type:application/json",
              "trakt-api-version: 2",
              "trakt-api-key: YOUR_TRAKT_API_KEY")]
        [Post("/sync/history")]
        Task<HistoryAdd> AddToWatchedHistory([Header("Authorization")] string bearerToken, [Body(BodySerializationMethod.Json)] AddToWatchedHistory body);

        #endregion

        #region Remove

        /// <summary>
        /// Removal reuses the AddToWatchedHistory body type, so the same item payload both adds and
        /// removes history entries.
        /// </summary>
        [Headers("Content-Type:application/json",
              "trakt-api-version: 2",
              "trakt-api-key: YOUR_TRAKT_API_KEY")]
        [Post("/sync/history/remove")]
        Task<HistoryRemove> RemoveFromHistory([Header("Authorization")] string bearerToken, [Body(BodySerializationMethod.Json)] AddToWatchedHistory body);
        #endregion
        #endregion

        #endregion
    }
}
