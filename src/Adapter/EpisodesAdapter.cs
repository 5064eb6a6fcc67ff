/*
 * Binds a show's episode list to list rows, each showing season and episode number, title, air
 * date, overview and a still image, with a checkbox for watch progress. The constructor flattens
 * the episode models into parallel arrays indexed by row position, and GetView reads them for each
 * row. Which checkboxes start checked comes from the show's stored Following record: every episode
 * before its saved season and episode. Toggling a checkbox first creates that record if it is
 * missing. It then advances or rewinds progress through APIHelper and restarts MainActivity, or,
 * when Trakt sync is on and the row is not the expected episode, only shows a dialog.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using EDMTDialog;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Following;
using FollowTvShowApp.Model.Options;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FollowTvShowApp.Adapter
{
    class EpisodesAdapter : BaseAdapter
    {
        Context context;
        /// <summary>
        /// TVDB id of the show, combined with each episode's TVDB id to build image URLs and stored
        /// as the show id when a Following record is created here.
        /// </summary>
        int tvDbId;
        /// <summary>
        /// Trakt id of the show; it is the key for the stored Following record and the show
        /// argument of every APIHelper progress call.
        /// </summary>
        int baseTraktId;
        string imgUrl;
        string showTitle;
        /// <summary>
        /// Reassigned from the database in every GetView call and read by every checkbox handler.
        /// It holds the record as last looked up, or the one a handler has just created.
        /// </summary>
        Following following;

        /// <summary>
        /// One entry per episode, all in the order of the list given to the constructor, so the
        /// same position reads the same episode from every array.
        /// </summary>
        int[] traktId;
        string[] title;
        string[] firstAired;
        string[] overview;
        int[] seasonNum;
        int[] episodeNum;
        int[] episodeTvdbId;

        public EpisodesAdapter(Context context, List<Model.Episodes.EpisodesShow> episodes, int baseTraktId, int tvDbId, string showTitle)
        {
            this.context = context;
            this.tvDbId = tvDbId;
            this.baseTraktId = baseTraktId;
            this.showTitle = showTitle;
            // Episodes without a TVDB id get 0, so this array stays the same length as the others.
            episodeTvdbId = episodes.Select(x => 
            {
                if (x.Ids.Tvdb == null)
                    return 0;
                return x.Ids.Tvdb.Value;
            }).ToArray();
            seasonNum = episodes.Select(x => x.Season).ToArray();
            episodeNum = episodes.Select(x => x.Number).ToArray();
            traktId = episodes.Select(x => x.Ids.Trakt).ToArray();
            title = episodes.Select(x => x.Title).ToArray();
            // Missing air dates become an empty string, which GetView treats as not aired, so the
            // checkbox stays disabled.
            firstAired = episodes.Select(x =>
            {
                if (x.first_aired == null)
                    return "";
                return x.first_aired.Value.ToShortDateString();
            }).ToArray();
            overview = episodes.Select(x => x.Overview).ToArray();
        }

        public override int Count
        {
            get { return traktId.Length; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return title[position];
        }

        /// <summary>
        /// The row id is the episode's Trakt id rather than its position.
        /// </summary>
        public override long GetItemId(int position)
        {
            return traktId[position];
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            // A new row view is inflated on every call, so the handler attached below is never
            // added to a recycled view.
            view = inflater.Inflate(Resource.Layout.TvShowEpisodesDesign, parent, false);

            ImageView episodeImage = view.FindViewById<ImageView>(Resource.Id.image_tvShowPoster);
            TextView numEpisode = view.FindViewById<TextView>(Resource.Id.ep_title);
            TextView titleEpisode = view.FindViewById<TextView>(Resource.Id.ep_episodeTitle);
            TextView firstAired = view.FindViewById<TextView>(Resource.Id.ep_firstAired);
            TextView overview = view.FindViewById<TextView>(Resource.Id.ep_overview);
            CheckBox checkEp = view.FindViewById<CheckBox>(Resource.Id.cb_epWatched);


            // Renders, for example, season 2 episode 5 as 2 X 5.
            numEpisode.Text = seasonNum[position].ToString() + " X " + episodeNum[position].ToString();
            titleEpisode.Text = title[position];
            firstAired.Text = this.firstAired[position];
            overview.Text = this.overview[position];

            imgUrl = APIHelper.ImageEpisodeUrl(tvDbId, episodeTvdbId[position]);
            APIHelper.ShowImage(context, imgUrl, episodeImage);

            // The checkbox is enabled only when the stored date string parses to today or earlier;
            // an empty date keeps it disabled.
            checkEp.Enabled = false;
            if (!string.IsNullOrEmpty(this.firstAired[position]))
            {
                if (Convert.ToDateTime(this.firstAired[position]).Date <= DateTime.Now.Date)
                {
                    checkEp.Enabled = true;
                }
                else
                    checkEp.Enabled = false;
            }

            following = SQLHelper.FindFollowing(baseTraktId);
            // An episode counts as watched when it comes before the stored next episode. With
            // Season 2, Episode 5 stored, 1x10 and 2x4 start checked while 2x5 and 3x1 do not;
            // with no record, no row is checked.
            bool isChecked = false;
            if (following != null)
            {
                if (seasonNum[position] < following.Season)
                    isChecked = true;

                else if (seasonNum[position] == following.Season && episodeNum[position] < following.Episode)
                    isChecked = true;
            }

            // Checked is set before the handler is attached, so restoring the saved state does not
            // fire it.
            checkEp.Checked = isChecked;
            checkEp.CheckedChange += async (o, e) =>
            {
                // A loading dialog is built for each toggle and dismissed at the end of the try or
                // in the catch.
                AndroidX.AppCompat.App.AlertDialog dialog = new EDMTDialogBuilder()
                    .SetContext(context)
                    .SetMessage(context.Resources.GetString(Resource.String.set_loading))
                    .setCancelable(true).Build();
                try
                {
                    if (!dialog.IsShowing) dialog.Show();

                    // With no stored record, a Following is built from this row's entry in the
                    // season's episode list and saved with notifications and Trakt sync both off.
                    // It is kept in the shared field, so later toggles skip this step.
                    if (following == null)
                    {
                        following = new Following();
                        var episodesList = await APIHelper.GetEpisodesAsync(baseTraktId, seasonNum[position]);

                        following.TvDbId = tvDbId;
                        following.TraktId = baseTraktId;
                        following.Title = showTitle;
                        following.ImageUrl = await APIHelper.GetImgPosterFanart(tvDbId);
                        following.TitleEpisode = episodesList[position].Title;
                        following.Season = episodesList[position].Season;
                        following.Episode = episodesList[position].Number;
                        if (episodesList[position].first_aired != null)
                            following.FirstAired = episodesList[position].first_aired.Value.Date;
                        following.Overview = episodesList[position].Overview;
                        following.IsWatched = false;

                        Options options = new Options();
                        options.IsNotification = false;
                        options.IsTraktSync = false;

                        // CreateDatabase runs first so both tables exist before the two saves.
                        SQLHelper.CreateDatabase();
                        SQLHelper.SaveChangesFollowing(following);
                        SQLHelper.SaveChangesOptions(options);
                    }

                    // Read back from the database so the checks below use the stored progress
                    // values.
                    Following follow = SQLHelper.FindFollowing(baseTraktId);

                    if (e.IsChecked)
                    {
                        // Under Trakt sync, only the stored next episode may be checked; for any
                        // other row the dialog names that episode and returns to MainActivity
                        // without changing progress. Without sync, the else branch advances from
                        // this row.
                        if (SQLHelper.GetOptions().IsTraktSync && (follow.Season != seasonNum[position] || follow.Episode != episodeNum[position]))
                        {
                            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(context);

                            builder.SetTitle(context.GetString(Resource.String.dialog_next_epinfo_title));
                            builder.SetCancelable(false);
                            builder.SetMessage(string.Format(context.GetString(Resource.String.dialog_next_epinfo_message), follow.Season, follow.Episode));
                            builder.SetIcon(Resource.Drawable.ic_info_outline_24);
                            builder.SetNeutralButton("Ok", (object sender, DialogClickEventArgs ev) =>
                            {
                                builder.Dispose();
                                context.StartActivity(typeof(MainActivity));
                            });
                            builder.Show();
                        }
                        else
                        {
                            // Advances stored progress past this row's episode, adds the returned
                            // record to the watched history, then returns to MainActivity.
                            follow = await APIHelper.NextEpisode(baseTraktId, seasonNum[position], episodeNum[position], true);
                            await APIHelper.AddToWatchedHistory(follow);
                            context.StartActivity(typeof(MainActivity));
                        }
                    }
                    else if (SQLHelper.GetOptions().IsTraktSync && (follow.SeasonBefore != seasonNum[position] || follow.EpisodeBefore != episodeNum[position]))
                    {
                        // Under Trakt sync, unchecking is accepted only for the episode stored as
                        // SeasonBefore and EpisodeBefore; any other row gets a dialog naming that
                        // episode instead.
                        Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(context);

                        builder.SetTitle(context.GetString(Resource.String.dialog_next_epinfo_title));
                        builder.SetCancelable(false);
                        builder.SetMessage(string.Format(context.GetString(Resource.String.dialog_next_epinfo_message), follow.SeasonBefore, follow.EpisodeBefore));
                        builder.SetIcon(Resource.Drawable.ic_info_outline_24);
                        builder.SetNeutralButton("Ok", (object sender, DialogClickEventArgs ev) =>
                        {
                            builder.Dispose();
                            context.StartActivity(typeof(MainActivity));
                        });
                        builder.Show();
                    }
                    else
                    {
                        // Moves progress back to this row's episode and removes the returned
                        // record from the history.
                        follow = await APIHelper.RemoveEpisode(baseTraktId, seasonNum[position], episodeNum[position], true);
                        await APIHelper.RemoveFromHistory(follow);
                        context.StartActivity(typeof(MainActivity));
                    }

                    if (dialog.IsShowing) dialog.Dismiss();
                }
                catch (Exception ex)
                {
                    // Any failure, including from the awaited API calls, closes the dialog and
                    // shows the exception message as a toast.
                    dialog.Dismiss();
                    Toast.MakeText(context, ex.Message ?? "", ToastLength.Long).Show();
                }
            };
            return view;
        }
    }

    class EpisodesAdapterViewHolder : Java.Lang.Object
    { }
}
