/*
 * Lists the followed shows, one row per stored Following, with poster, title, next episode and its
 * air date, plus two buttons. The constructor copies each Following field into a parallel public
 * array indexed by row position and also keeps the original list in globalFollowList. One button
 * opens SummaryActivity for the row's show. The other marks the row's episode watched through
 * APIHelper.NextEpisode, sends it to the Trakt history only when sync is on, and recreates the
 * activity so the list shows the new progress.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using EDMTDialog;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Following;
using FollowTvShowApp.Model.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FollowTvShowApp.Adapter
{
    class FollowListAdapter : BaseAdapter
    {
        /// <summary>
        /// Each array holds one value per Following, in the order of the list passed in, so one
        /// position reads the same show from every array.
        /// </summary>
        public int[] TraktId { get; set; }
        public int[] TvDbId { get; set; }
        public string[] Title { get; set; }
        public string[] ImageUrl { get; set; }
        public string[] TitleEpisode { get; set; }
        public int[] Season { get; set; }
        public int[] Episode { get; set; }
        public DateTime[] FirstAired { get; set; }
        public string[] Overview { get; set; }
        public bool[] IsWatched { get; set; }

        /// <summary>
        /// Typed as Activity because the next-episode handler calls Recreate on it.
        /// </summary>
        Activity context;
        public List<Following> globalFollowList;

        APIHelper apiHelper = new APIHelper();

        public FollowListAdapter(Activity context, List<Following> followings)
        {
            this.context = context;
            TraktId = followings.Select(x => x.TraktId).ToArray();
            TvDbId = followings.Select(x => x.TvDbId).ToArray();
            Title = followings.Select(x => x.Title).ToArray();
            ImageUrl = followings.Select(x => x.ImageUrl).ToArray();
            TitleEpisode = followings.Select(x => x.TitleEpisode).ToArray();
            Season = followings.Select(x => x.Season).ToArray();
            Episode = followings.Select(x => x.Episode).ToArray();
            FirstAired = followings.Select(x => x.FirstAired).ToArray();
            Overview = followings.Select(x => x.Overview).ToArray();
            IsWatched = followings.Select(x => x.IsWatched).ToArray();
            globalFollowList = followings;
        }

        public override int Count
        {
            get { return TraktId.Length; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return Title[position];
        }

        public override long GetItemId(int position)
        {
            return TraktId[position];
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            // A fresh row is inflated on every call, so each click handler below is attached once
            // per view.
            view = inflater.Inflate(Resource.Layout.TvShowListFollowing, parent, false);

            TextView text_series_name = view.FindViewById<TextView>(Resource.Id.text_series_people);
            ImageView image_tvShowPoster = view.FindViewById<ImageView>(Resource.Id.image_tvShowPoster);
            TextView txt_nextEpisodeSeriesName = view.FindViewById<TextView>(Resource.Id.txt_nextEpisodeSeriesName);
            TextView txt_nextEpisodeSeasonEpisode = view.FindViewById<TextView>(Resource.Id.txt_nextEpisodeSeasonEpisode);
            TextView txt_nextEpisodeDateAired = view.FindViewById<TextView>(Resource.Id.txt_nextEpisodeDateAired);
            Button button_show_info = view.FindViewById<Button>(Resource.Id.button_favorite);
            Button button_next_episode = view.FindViewById<Button>(Resource.Id.button_unfavorite);

            text_series_name.Text = Title[position].ToString();
            APIHelper.ShowImage(context, ImageUrl[position], image_tvShowPoster);
            txt_nextEpisodeSeriesName.Text = TitleEpisode[position];
            // Shows season and episode joined by X, such as 3X7.
            txt_nextEpisodeSeasonEpisode.Text = Season[position].ToString() + "X" + Episode[position].ToString();
            txt_nextEpisodeDateAired.Text = FirstAired[position].ToLongDateString();

            // Passes the show's Trakt id, TVDB id and title as the extras traktId, tvdbId and
            // showTitle. The loading dialog is dismissed as soon as StartActivity returns, which
            // does not wait for SummaryActivity to appear.
            button_show_info.Click += delegate
            {
                try
                {
                    AndroidX.AppCompat.App.AlertDialog dialog = new EDMTDialogBuilder()
                        .SetContext(context)
                        .SetMessage(context.Resources.GetString(Resource.String.set_loading))
                        .setCancelable(true).Build();
                    if (!dialog.IsShowing) dialog.Show();

                    Intent summary = new Intent(context, typeof(SummaryActivity));
                    summary.PutExtra("traktId", TraktId[position]);
                    summary.PutExtra("tvdbId", TvDbId[position]);
                    summary.PutExtra("showTitle", Title[position]);
                    context.StartActivity(summary);

                    if (dialog.IsShowing) dialog.Dismiss();
                }
                catch (Exception ex)
                {
                    Toast.MakeText(context, ex.Message ?? "", ToastLength.Long).Show();
                }
            };

            // Marking is allowed only for an unwatched episode that aired today or earlier. An
            // unwatched episode dated tomorrow keeps the button disabled, and so does a watched
            // one dated last week.
            if (!IsWatched[position] && FirstAired[position].Date <= DateTime.Now.Date)
                button_next_episode.Enabled = true;
            else
                button_next_episode.Enabled = false;

            button_next_episode.Click += async delegate
            {
                // Built before the try so the catch can dismiss it.
                AndroidX.AppCompat.App.AlertDialog dialog = new EDMTDialogBuilder()
                    .SetContext(context)
                    .SetMessage(context.Resources.GetString(Resource.String.set_loading))
                    .setCancelable(true).Build();
                try
                {
                    if (!dialog.IsShowing) dialog.Show();

                    // Marks the shown episode watched and returns the show moved to the following
                    // episode.
                    var nextEpisode = await APIHelper.NextEpisode(TraktId[position], Season[position], Episode[position], true);

                    // Names the episode of this row, the one just marked watched.
                    string msg = $"{nextEpisode.Title} - {Season[position]}x{Episode[position]} {context.Resources.GetString(Resource.String.set_watched)}";
                    Toast.MakeText(context, msg, ToastLength.Short).Show();

                    Options options = SQLHelper.GetOptions();
                    // GetOptions returns null when no Options row exists, which means no sync.
                    if (options != null && options.IsTraktSync)
                        await APIHelper.AddToWatchedHistory(nextEpisode);

                    // Recreating the activity builds the list again, so the row shows the advanced
                    // episode; the dialog is then dismissed only if it is still showing.
                    context.Recreate();
                    if (dialog.IsShowing) dialog.Dismiss();
                }
                catch (Exception ex)
                {
                    // Failures from the API calls or the options read end here and show the
                    // exception message.
                    dialog.Dismiss();
                    Toast.MakeText(context, ex.Message ?? "", ToastLength.Long).Show();
                }
            };

            return view;
        }
    }

    class FollowListAdapterViewHolder : Java.Lang.Object
    { }
}
