/*
 * Background work that checks each followed show for a newly aired episode and posts one
 * notification per show. DoWork blocks on DisplayNotification, which does nothing unless
 * notifications are enabled in the stored options. For each show from GetWatchList(false), it
 * takes the highest-numbered season and that season's latest episode aired by today. It compares
 * that episode with the LastNotificationSeason/Episode stored on the show. When they differ, it
 * posts a notification that opens MainActivity and then EpisodesActivity for that season, and
 * saves the new values so the episode is not announced again.
 */
namespace FollowTvShowApp.Helper
{
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Media;
    using Android.OS;
    using AndroidX.Work;
    using FollowTvShowApp.Model.Episodes;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class NotificationWorker : Worker
    {
        /// <summary>
        /// Base for both notification ids and pending-intent request codes; each show's Id is added
        /// to it.
        /// </summary>
        private static readonly int NOTIFICATION_ID = 1000;
        /// <summary>
        /// The context given by WorkManager, used for resources, intents and the notification
        /// manager.
        /// </summary>
        private Context globalContext;

        public NotificationWorker(Context context, WorkerParameters workerParameters) : base(context, workerParameters)
        {
            this.globalContext = context;
        }

        /// <summary>
        /// WorkManager calls DoWork on a background thread, so it waits there for the check to
        /// finish and reports a failed check as a failure.
        /// </summary>
        public override Result DoWork()
        {
            try
            {
                // Wait wraps any exception from the task in an AggregateException, so every failed
                // check lands in the catch below.
                this.DisplayNotification().Wait();
            }
            catch (System.AggregateException)
            {
                return Result.InvokeFailure();
            }

            return Result.InvokeSuccess();
        }

        public async Task DisplayNotification()
        {
            int seasonNum = 0;

            if (SQLHelper.GetOptions().IsNotification)
            {
                foreach (var show in SQLHelper.GetWatchList(false))
                {
                    // A failed season request is not caught here, so it ends the whole run and
                    // DoWork reports failure.
                    var seasons = await APIHelper.GetSeasonsAsync(show.TraktId);
                    // Checks only the highest-numbered season; a show with no seasons listed yet
                    // is skipped.
                    if (seasons.Count == 0)
                    {
                        continue;
                    }

                    seasonNum = seasons.OrderByDescending(x => x.Number).FirstOrDefault().Number;

                    List<EpisodesShow> episodesList = null;
                    // GetEpisodesAsync already yields null on failure, and null skips this show
                    // below.
                    await APIHelper.GetEpisodesAsync(show.TraktId, seasonNum).ContinueWith((x) =>
                    {
                        if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                        {
                            episodesList = x.Result;
                        }
                    });

                    if (episodesList != null)
                    {
                        // Episodes with no air date fail the comparison and drop out. first_aired
                        // keeps its time of day while Now.Date is midnight, so an episode airing
                        // later today is found only on a run after midnight. Example: with one
                        // episode aired yesterday and one next week, yesterday's is picked.
                        var latestAired = episodesList.OrderByDescending(x => x.first_aired).Where(x => x.first_aired <= System.DateTime.Now.Date).FirstOrDefault();
                        // Notifies when either the season or the episode number differs from the
                        // last one announced for this show.
                        if (latestAired != null && (latestAired.Season != show.LastNotificationSeason || latestAired.Number != show.LastNotificationEpisode))
                        {
                            string contentTitle = string.Format(
                                globalContext.Resources.GetString(Resource.String.notification_TitleEpisode),
                                show.Title);
                            string contentText = string.Format(
                                globalContext.Resources.GetString(Resource.String.notification_DescEpisode),
                                latestAired.Season,
                                latestAired.Number,
                                latestAired.Title);

                            Intent mainIntent = new Intent(this.globalContext, typeof(MainActivity));
                            // NewTask is set because the activities are started from a worker's
                            // context, not from an activity.
                            mainIntent.SetFlags(ActivityFlags.NewTask);
                            Intent episodeIntent = new Intent(this.globalContext, typeof(EpisodesActivity));
                            episodeIntent.PutExtra("traktId", show.TraktId);
                            episodeIntent.PutExtra("tvdbId", show.TvDbId);
                            episodeIntent.PutExtra("showTitle", show.Title);
                            episodeIntent.PutExtra("seasonNum", latestAired.Season);
                            // A request code of its own per show keeps each notification's extras.
                            PendingIntent pendingIntent = PendingIntent.GetActivities(
                                globalContext, NOTIFICATION_ID + show.Id, new[] { mainIntent, episodeIntent },
                                PendingIntentFlags.UpdateCurrent);

                            using (NotificationManager notificationManager = NotificationManager.FromContext(globalContext))
                            {
                                // Returning here ends the whole method, so on versions before
                                // Android O no show is handled and no stored values change.
                                if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                                {
                                    return;
                                }

                                // The channel id is the package name. The channel is created only
                                // the first time, when the lookup returns null.
                                string id = globalContext.PackageName;
                                string channelName = globalContext.Resources.GetString(Resource.String.notification_channelName);
                                NotificationChannel channel = notificationManager.GetNotificationChannel(id);
                                if (channel == null)
                                {
                                    channel = new NotificationChannel(id, channelName, NotificationImportance.High);
                                    channel.EnableVibration(true);
                                    channel.EnableLights(true);
                                    channel.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification), new AudioAttributes.Builder().SetUsage(AudioUsageKind.Notification).Build());
                                    channel.LockscreenVisibility = NotificationVisibility.Public;

                                    notificationManager.CreateNotificationChannel(channel);
                                }

                                channel.Dispose();

                                Notification notification = new Notification.Builder(globalContext, id)
                                    .SetContentTitle(contentTitle)
                                    .SetContentText(contentText)
                                    .SetAutoCancel(true)
                                    .SetSmallIcon(Resource.Drawable.ic_onboot)
                                    .SetLargeIcon(BitmapFactory.DecodeResource(globalContext.Resources, Resource.Drawable.ic_launcher))
                                    .SetContentIntent(pendingIntent)
                                    .Build();
                                // One id per followed show, so a newer episode replaces only that
                                // show's notification.
                                notificationManager.Notify(NOTIFICATION_ID + show.Id, notification);

                                notification.Dispose();

                                // Stored only after Notify, so the next run skips this episode
                                // unless a newer one has aired.
                                show.LastNotificationSeason = latestAired.Season;
                                show.LastNotificationEpisode = latestAired.Number;
                                SQLHelper.SaveChangesFollowing(show);
                            }
                        }
                    }
                }
            }
        }    
    }
}
