/*
 * Wraps the Trakt REST API and the fanart.tv image service in static async methods, and moves a
 * followed show's episode pointer forward or back using Trakt's season and episode lists. One
 * Refit client, built once, serves every Trakt call, while each fanart lookup builds its own
 * client. The wrappers that await through ContinueWith keep a default value unless the task ran to
 * completion, so a failed request gives null, an empty object or an empty string instead of an
 * exception. NextEpisode and RemoveEpisode read the stored Following through SQLHelper and rewrite
 * its fields, and GetWatchedsAsync seeds the local follow list from Trakt and then calls
 * NextEpisode for each show.
 */
namespace FollowTvShowApp.Helper
{
    using Android.Content;
    using Android.Widget;
    using FollowTvShowApp.Interface;
    using FollowTvShowApp.Model.Episodes;
    using FollowTvShowApp.Model.Following;
    using FollowTvShowApp.Model.Options;
    using FollowTvShowApp.Model.Search;
    using FollowTvShowApp.Model.Seasons;
    using FollowTvShowApp.Model.Summary;
    using FollowTvShowApp.Model.TraktSync.GetWatched;
    using FollowTvShowApp.Model.TraktSync.History;
    using FollowTvShowApp.Model.TraktToken;
    using FollowTvShowApp.Model.Trending;
    using Refit;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using UniversalImageLoader.Core;
    using UniversalImageLoader.Core.Display;
    using UniversalImageLoader.Core.Listener;
    using Episode = FollowTvShowApp.Model.TraktSync.History.Episode;
    using Season = FollowTvShowApp.Model.TraktSync.History.Season;
    using Show = FollowTvShowApp.Model.TraktSync.History.Show;

    public class APIHelper
    {
        /// <summary>
        /// The models name their JSON fields with Json.NET attributes, so the clients read and
        /// write with Json.NET.
        /// </summary>
        private static RefitSettings refitSettings = new RefitSettings(new NewtonsoftJsonContentSerializer());
        /// <summary>
        /// Created once when the type is first used. The base address comes from the TRAKT_API_URL
        /// environment variable or the default Trakt address, and every Trakt call in this class
        /// shares this client.
        /// </summary>
        private static IMyAPI myAPI = RestService.For<IMyAPI>(Environment.GetEnvironmentVariable("TRAKT_API_URL") ?? "https://api.trakt.tv", refitSettings);

        /// <summary>
        /// This wrapper and the ones just below await Refit directly, so a failed request reaches
        /// the caller as an exception rather than a default value.
        /// </summary>
        public static async Task<List<Trending>> GetTrendsAsync()
        {
            return await myAPI.GetTrends();
        }

        public static async Task<List<Search>> GetShowAsync(string query)
        {
            return await myAPI.GetShow(query);
        }

        public static async Task<SummaryShow> GetSummaryAsync(int traktId)
        {
            return await myAPI.GetSummary(traktId);
        }

        public static async Task<List<SeasonSummary>> GetSeasonSummariesAsync(int traktId)
        {
            return await myAPI.GetSeasonSummaries(traktId);
        }

        public static async Task<List<EpisodesShow>> GetEpisodesAsync(int traktId, int seasonNum)
        {
            List<EpisodesShow> episodesShowList = null;
            // The continuation runs for any outcome, so a faulted or canceled request leaves the
            // list null instead of throwing; callers must check for null.
            await myAPI.GetEpisodes(traktId, seasonNum).ContinueWith((x) => {
              if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
              {
                    episodesShowList = x.Result;
                }
            });

            return episodesShowList;
        }

        /// <summary>
        /// GetEpisodesAsync for NextEpisode and RemoveEpisode: a failed request, null there, fails
        /// the move with the message EpisodesActivity shows for it.
        /// </summary>
        private static async Task<List<EpisodesShow>> GetEpisodesForMoveAsync(int traktId, int seasonNum)
        {
            // Only null is turned into an exception; an empty episode list passes through
            // unchanged.
            return await GetEpisodesAsync(traktId, seasonNum)
                ?? throw new HttpRequestException(Android.App.Application.Context.GetString(Resource.String.sth_went_wrong2));
        }

        /// <summary>
        /// Calls the same endpoint as GetSeasonSummariesAsync, and failures propagate, so a failed
        /// season fetch aborts NextEpisode or RemoveEpisode.
        /// </summary>
        public static async Task<List<SeasonSummary>> GetSeasonsAsync(int traktId)
        {
            return await myAPI.GetSeasonSummaries(traktId);
        }

        /// <summary>
        /// Builds a sync body holding one show, one season and one episode, taken from SeasonBefore
        /// and EpisodeBefore and stamped with the current local time. Only the trakt and tvdb ids
        /// come from the Following; tmdb is 0 and imdb and slug are empty.
        /// </summary>
        public static async Task<HistoryAdd> AddToWatchedHistory(Following following)
        {
            IdsLocal ids = new IdsLocal()
            {
                trakt = following.TraktId,
                tvdb = following.TvDbId,
                tmdb = 0,
                imdb = string.Empty,
                slug = string.Empty
            };

            List<Episode> episodes = new List<Episode>();
            episodes.Add(new Episode()
            {
                number = following.EpisodeBefore,
                watched_at = DateTime.Now,
            });

            List<Season> seasons = new List<Season>();
            seasons.Add(new Season()
            {
                number = following.SeasonBefore,
                watched_at = DateTime.Now,
                episodes = episodes
            });

            List<Show> shows = new List<Show>();
            shows.Add(new Show()
            {
                ids = ids,
                seasons = seasons,
                title = following.Title,
                year = 0
            });

            AddToWatchedHistory watchedHistory = new AddToWatchedHistory()
            {
                shows = shows
            };
            // Starts as an empty HistoryAdd and is replaced only on success, so a failed request
            // returns this empty object rather than null.
            HistoryAdd result = new HistoryAdd();
            // The access token is read from the stored options at call time and sent as a bearer
            // header; an empty token is still sent.
            await myAPI.AddToWatchedHistory("bearer " + SQLHelper.GetOptions().AccessToken, watchedHistory).ContinueWith((ret) =>
            {
                if (ret.IsCompleted && ret.Status == TaskStatus.RanToCompletion)
                {
                    result = ret.Result;
                }
            });
            return result;
        }

        /// <summary>
        /// Sends the current Season and Episode, not the Before fields, and reuses the
        /// AddToWatchedHistory body type. On failure an empty HistoryRemove comes back.
        /// </summary>
        public static async Task<HistoryRemove> RemoveFromHistory(Following following)
        {
            IdsLocal ids = new IdsLocal()
            {
                trakt = following.TraktId,
                tvdb = following.TvDbId,
                tmdb = 0,
                imdb = string.Empty,
                slug = string.Empty
            };

            List<Episode> episodes = new List<Episode>();
            episodes.Add(new Episode()
            {
                number = following.Episode,
                watched_at = DateTime.Now,
            });

            List<Season> seasons = new List<Season>();
            seasons.Add(new Season()
            {
                number = following.Season,
                watched_at = DateTime.Now,
                episodes = episodes
            });

            List<Show> shows = new List<Show>();
            shows.Add(new Show()
            {
                ids = ids,
                seasons = seasons,
                title = following.Title,
                year = 0
            });

            AddToWatchedHistory watchedHistory = new AddToWatchedHistory()
            {
                shows = shows
            };
            HistoryRemove result = new HistoryRemove();
            await myAPI.RemoveFromHistory("bearer " + SQLHelper.GetOptions().AccessToken, watchedHistory).ContinueWith((ret) =>
            {
                if (ret.IsCompleted && ret.Status == TaskStatus.RanToCompletion)
                {
                    result = ret.Result;
                }
            });
            return result;
        }

        /// <summary>
        /// Turns every show Trakt lists as watched into a stored Following, then lets NextEpisode
        /// move it one episode past the last watched one. For example, a show last watched at S2E5
        /// is saved at S2E5 and then moved to S2E6 if that episode is listed and has an air date.
        /// </summary>
        public static async Task<List<Watched>> GetWatchedsAsync()
        {
            List<Watched> watcheds = new List<Watched>();
            await myAPI.GetWatched("bearer " + SQLHelper.GetOptions().AccessToken).ContinueWith((token) =>
            {
                if (token.IsCompleted && token.Status == TaskStatus.RanToCompletion)
                {
                    watcheds = token.Result;
                }
            });

            if (watcheds.Count > 0 && watcheds != null)
            {
                foreach (Watched watched in watcheds)
                {
                    Model.Following.Following watchListModel = new Model.Following.Following()
                    {
                        TraktId = watched.Show.Ids.Trakt,
                        TvDbId = watched.Show.Ids.Tvdb,
                        Title = watched.Show.Title,
                    };

                    watchListModel.ImageUrl = await GetImgPosterFanart(watchListModel.TvDbId);
                    // Placeholder title and overview; NextEpisode overwrites them only when it
                    // finds an episode to move to.
                    watchListModel.TitleEpisode = "Episode Title";
                    // Uses the last season in the order the response lists them, and that season's
                    // last listed episode; FirstAired temporarily holds the time it was last
                    // watched.
                    watchListModel.Season = watched.Seasons.LastOrDefault().Number;
                    watchListModel.Episode = watched.Seasons.LastOrDefault().Episodes.LastOrDefault().Number;
                    watchListModel.FirstAired = watched.Seasons.LastOrDefault().Episodes.LastOrDefault().LastWatchedAt;
                    watchListModel.Overview = "Overview";
                    watchListModel.IsWatched = false;

                    // Saved before NextEpisode runs because NextEpisode loads the show back
                    // through FindFollowing by TraktId.
                    SQLHelper.SaveChangesFollowing(watchListModel);

                    await NextEpisode(watchListModel.TraktId, watchListModel.Season, watchListModel.Episode, true);
                }
            }
            return watcheds;
        }

        /// <summary>
        /// First step of the device login. It writes the device and user codes onto the passed
        /// options object and returns that same object. IsTraktSync stays false either way until
        /// GetTokenAccess succeeds.
        /// </summary>
        public static async Task<Options> GetTokenUserCode(TokenDeviceRequest traktTokenBody, Options options)
        {
            await myAPI.RequestTokenDevice(traktTokenBody).ContinueWith((results) =>
            {
                if (results.IsCompleted && results.Status == TaskStatus.RanToCompletion)
                {
                    options.DeviceCode = results.Result.device_code;
                    options.UserCode = results.Result.user_code;
                    options.IsCreateUserCode = true;
                    options.IsTraktSync = false;
                }
                else
                {
                    options.DeviceCode = string.Empty;
                    options.UserCode = string.Empty;
                    options.IsCreateUserCode = false;
                    options.IsTraktSync = false;
                }
            });
            return options;
        }

        /// <summary>
        /// Exchanges the device code for an access token, which later calls send as the bearer
        /// header. A failure clears all device-flow fields, so a new user code must be requested.
        /// </summary>
        public static async Task<Options> GetTokenAccess(TokenAccessRequest tokenAccessRequest, Options options)
        {
            await myAPI.RequestTokenAccess(tokenAccessRequest).ContinueWith((token) =>
            {
                if (token.IsCompleted && token.Status == TaskStatus.RanToCompletion)
                {
                    options.IsTraktSync = true;
                    options.AccessToken = token.Result.access_token;
                }
                else
                {
                    options.DeviceCode = string.Empty;
                    options.UserCode = string.Empty;
                    options.AccessToken = string.Empty;
                    options.IsCreateUserCode = false;
                    options.IsTraktSync = false;
                }
            });
            return options;
        }

        /// <summary>
        /// Records the given position as SeasonBefore/EpisodeBefore, then looks for episode + 1 in
        /// the same season. If it is missing, it looks for season + 1 and takes that season's first
        /// listed episode. Example: at S1E10 in a ten-episode season, E11 is absent, and if season
        /// 2 exists the pointer moves to its first episode. If neither is found, only the Before
        /// fields change.
        /// </summary>
        public static async Task<Model.Following.Following> NextEpisode(int traktId, int seasonNum, int episodeNum, bool forUpdate = false)
        {
            Model.Following.Following following = SQLHelper.FindFollowing(traktId);
            following.SeasonBefore = seasonNum;
            following.EpisodeBefore = episodeNum;
            var episodesList = await GetEpisodesForMoveAsync(following.TraktId, seasonNum);
            if (episodesList.Exists(x => x.Number == (episodeNum + 1)))
            {
                EpisodesShow newEpisodes = episodesList.Where(x => x.Number == (episodeNum + 1)).FirstOrDefault();
                // A next episode without an air date leaves the pointer on the current episode.
                if (newEpisodes.first_aired != null)
                {
                    following.ImageUrl = await GetImgPosterFanart(following.TvDbId);
                    following.TitleEpisode = newEpisodes.Title;
                    following.Season = newEpisodes.Season;
                    following.Episode = newEpisodes.Number;
                    // Only the date is kept; the time of day is dropped.
                    following.FirstAired = newEpisodes.first_aired.Value.Date;
                    following.Overview = newEpisodes.Overview;
                    following.IsWatched = false;
                }
            }
            else
            {
                var seasonList = await GetSeasonsAsync(following.TraktId);
                if (seasonList.Exists(x => x.Number == (seasonNum + 1)))
                {
                    List<EpisodesShow> newEpisodeShowList = await GetEpisodesForMoveAsync(following.TraktId, seasonNum + 1);
                    // A season listed before its episodes has no next episode yet, so the show
                    // keeps its current fields.
                    if (newEpisodeShowList.Count > 0)
                    {
                        following.ImageUrl = await GetImgPosterFanart(following.TvDbId);
                        following.TitleEpisode = newEpisodeShowList[0].Title;
                        following.Season = newEpisodeShowList[0].Season;
                        following.Episode = newEpisodeShowList[0].Number;
                        if (newEpisodeShowList[0].first_aired != null)
                        {
                            following.FirstAired = newEpisodeShowList[0].first_aired.Value.Date;
                        }
                        else
                        {
                            // The first episode of a new season is taken even without an air date,
                            // and DateTime.MaxValue marks the unknown date.
                            following.FirstAired = DateTime.MaxValue;
                        }

                        following.Overview = newEpisodeShowList[0].Overview;
                        following.IsWatched = false;
                    }
                }
            }

            // Without forUpdate the changes exist only on the returned object and are not stored.
            if (forUpdate)
            {
                SQLHelper.SaveChangesFollowing(following);
            }

            return following;
        }

        /// <summary>
        /// Steps back to the given episode, the one being unwatched, when the season lists it and
        /// it has an air date. Example: called with (1, 3), the pointer becomes S1E3 and
        /// EpisodeBefore becomes 2 if episode 2 exists. If episode 3 is not listed, the same season
        /// is fetched again and its first listed episode is used, with EpisodeBefore set to 0.
        /// </summary>
        public static async Task<Model.Following.Following> RemoveEpisode(int traktId, int seasonNum, int episodeNum, bool forUpdate = false)
        {
            Model.Following.Following following = SQLHelper.FindFollowing(traktId);
            following.SeasonBefore = seasonNum;
            following.EpisodeBefore = episodeNum;
            var episodesList = await GetEpisodesForMoveAsync(following.TraktId, seasonNum);
            if (episodesList.Exists(x => x.Number == episodeNum))
            {
                EpisodesShow newEpisodes = episodesList.Where(x => x.Number == episodeNum).FirstOrDefault();
                if (newEpisodes.first_aired != null)
                {
                    following.ImageUrl = await GetImgPosterFanart(following.TvDbId);
                    following.TitleEpisode = newEpisodes.Title;
                    following.Season = newEpisodes.Season;
                    following.SeasonBefore = newEpisodes.Season;
                    following.Episode = newEpisodes.Number;
                    following.FirstAired = newEpisodes.first_aired.Value.Date;
                    following.Overview = newEpisodes.Overview;
                    following.IsWatched = false;
                    if (episodesList.Exists(x => x.Number == (episodeNum - 1)))
                    {
                        // EpisodeBefore drops by one only if that episode exists. Called with
                        // episode 1, there is no episode 0, so EpisodeBefore stays 1.
                        following.EpisodeBefore = newEpisodes.Number - 1;
                    }
                }
            }
            else
            {
                var seasonList = await GetSeasonsAsync(following.TraktId);
                if (seasonList.Exists(x => x.Number == (seasonNum)))
                {
                    List<EpisodesShow> newEpisodeShowList = await GetEpisodesForMoveAsync(following.TraktId, seasonNum);
                    // A season with no episodes listed yet leaves the show's fields as they are.
                    if (newEpisodeShowList.Count > 0)
                    {
                        following.ImageUrl = await GetImgPosterFanart(following.TvDbId);
                        following.TitleEpisode = newEpisodeShowList[0].Title;
                        following.Season = newEpisodeShowList[0].Season;
                        following.Episode = newEpisodeShowList[0].Number;
                        following.EpisodeBefore = 0;
                        if (newEpisodeShowList[0].first_aired != null)
                        {
                            following.FirstAired = newEpisodeShowList[0].first_aired.Value.Date;
                        }
                        else
                        {
                            following.FirstAired = DateTime.MaxValue;
                        }

                        following.Overview = newEpisodeShowList[0].Overview;
                        following.IsWatched = false;
                    }
                }
            }

            if (forUpdate)
            {
                SQLHelper.SaveChangesFollowing(following);
            }

            return following;
        }

        /// <summary>
        /// Initializes the shared loader with the default configuration on every call, then starts
        /// an asynchronous load with memory caching, exact scaling and a 300 ms fade-in.
        /// </summary>
        public static void ShowImage(Context context, string imgUrl, ImageView imageView)
        {
            var imageLoader = ImageLoader.Instance;
            imageLoader.Init(ImageLoaderConfiguration.CreateDefault(context));
            DisplayImageOptions options = new DisplayImageOptions
            .Builder()
            .CacheInMemory(true)
            .ImageScaleType(UniversalImageLoader.Core.Assist.ImageScaleType.Exactly)
            .Displayer(new FadeInBitmapDisplayer(300))
            .Build();
            imageLoader.DisplayImage(imgUrl, imageView, options);
            // The loader is a singleton, so the handler is removed before it is added again.
            imageLoader.LoadingFailed -= ImageLoader_LoadingFailed;
            imageLoader.LoadingFailed += ImageLoader_LoadingFailed;
        }

        private static void ImageLoader_LoadingFailed(object sender, LoadingFailedEventArgs e)
        {
            // A failed load is only logged under the ImgError tag; the view keeps whatever it
            // showed before.
            Android.Util.Log.Info("ImgError", e.FailReason.ToString());
        }

        /// <summary>
        /// Only formats a TheTVDB banner address from the two ids; no request is made.
        /// </summary>
        public static string ImageEpisodeUrl(int showId, int episodeId)
        {
            return string.Format(
                "https://www.thetvdb.com/banners/episodes/{0}/{1}.jpg", showId, episodeId);
        }

        /// <summary>
        /// Builds a fanart client from FANART_API_URL or the default fanart address on every call.
        /// It prefers the first TV poster, then the first HD logo, and otherwise returns an empty
        /// string. A showId of 0 skips the request and returns an empty string, as does a failed
        /// request.
        /// </summary>
        public static async Task<string> GetImgPosterFanart(int showId)
        {
            var myApi = RestService.For<IMyAPI>(Environment.GetEnvironmentVariable("FANART_API_URL") ?? "http://webservice.fanart.tv", refitSettings);
            string imgUrl = "";
            if (showId != 0)
            {
                await myApi.GetFanarts(showId).ContinueWith((get) =>
                {
                    if (get.IsCompleted && get.Status == TaskStatus.RanToCompletion)
                    {
                        if (get.Result.Tvposter != null && get.Result.Tvposter.Count > 0)
                        {
                            imgUrl = get.Result.Tvposter[0].Url;
                        }
                        else if (get.Result.Hdtvlogo != null && get.Result.Hdtvlogo.Count > 0)
                        {
                            imgUrl = get.Result.Hdtvlogo[0].Url;
                        }
                        else
                        {
                            imgUrl = "";
                        }
                    }
                    else
                    {
                        imgUrl = "";
                    }
                });
            }

            return imgUrl;
        }

        /// <summary>
        /// Like GetImgPosterFanart, but it prefers the first TV banner and has no check for 0, so
        /// the request is sent for any id.
        /// </summary>
        public static async Task<string> GetImgBannerFanart(int showId)
        {
            var myApi = RestService.For<IMyAPI>(Environment.GetEnvironmentVariable("FANART_API_URL") ?? "http://webservice.fanart.tv", refitSettings);
            string imgUrl = string.Empty;

            await myApi.GetFanarts(showId).ContinueWith((get) =>
            {
                if (get.IsCompleted && get.Status == TaskStatus.RanToCompletion)
                {
                    if (get.Result.Tvbanner != null && get.Result.Tvbanner.Count > 0)
                    {
                        imgUrl = get.Result.Tvbanner[0].Url;
                    }
                    else if (get.Result.Hdtvlogo != null && get.Result.Hdtvlogo.Count > 0)
                    {
                        imgUrl = get.Result.Hdtvlogo[0].Url;
                    }
                    else
                    {
                        imgUrl = "";
                    }
                }
                else
                {
                    imgUrl = "";
                }
            });

            return imgUrl;
        }
    }
}
