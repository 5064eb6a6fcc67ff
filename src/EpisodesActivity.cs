/*
 * Shows the episodes of one season. OnCreate copies the show's identifiers, title and season
 * number from the launching Intent into fields. Each OnResume then calls InitLoad, which fetches
 * the episodes through APIHelper and binds them to the ListView via EpisodesAdapter, or returns
 * the user to MainActivity when the result is null.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using FollowTvShowApp.Adapter;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Episodes;

namespace FollowTvShowApp
{
    [Activity(Label = "EpisodesActivity")]
    public class EpisodesActivity : Activity
    {
        public int traktId;
        public int tvdbId;
        public string showTitle;
        public int seasonNum;
        List<EpisodesShow> episodesList;
        ListView listViewEpisodes;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_episodes);

            // The keys match those FollowListActivity puts. When an extra is missing, the second
            // argument is used instead, so traktId 0, tvdbId 1 or seasonNum 2 would be passed on
            // as they are.
            this.traktId = Intent.GetIntExtra("traktId", 0);
            this.tvdbId = Intent.GetIntExtra("tvdbId", 1);
            this.showTitle = Intent.GetStringExtra("showTitle");
            this.seasonNum = Intent.GetIntExtra("seasonNum", 2);
        }

        protected override void OnResume()
        {
            base.OnResume();
            InitLoad();
        }

        /// <summary>
        /// This is async void, so OnResume does not wait for it. Control goes back to the UI thread
        /// at the await, and this try/catch is where a failed request ends up.
        /// </summary>
        async void InitLoad()
        {
            TextView showTitleView = FindViewById<TextView>(Resource.Id.showTitleEpisodes);
            showTitleView.Text = this.showTitle;

            this.listViewEpisodes = FindViewById<ListView>(Resource.Id.listViewEpisodes);

            var dialog = new EDMTDialog.EDMTDialogBuilder()
                .SetContext(this)
                .setCancelable(true)
                .Build();
            try
            {
                if (!dialog.IsShowing)
                {
                    dialog.Show();
                }

                this.episodesList = await Helper.APIHelper.GetEpisodesAsync(this.traktId, this.seasonNum);
                if (this.episodesList != null)
                {
                    EpisodesAdapter episodesAdapter = new EpisodesAdapter(this,
                        this.episodesList,
                        this.traktId,
                        this.tvdbId,
                        this.showTitle
                        );

                    listViewEpisodes.Adapter = episodesAdapter;
                }
                else
                {
                    // Both the toast and the MainActivity launch happen, and the dialog below is
                    // still dismissed.
                    Toast.MakeText(this, Resource.String.sth_went_wrong2, ToastLength.Long).Show();
                    var intent = new Intent(this, typeof(MainActivity));
                    StartActivity(intent);
                }
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            }
            catch (Exception ex)
            {
                dialog.Dismiss();
                Toast.MakeText(this, ex.Message ?? "", ToastLength.Long).Show();
            }
        }
    }
}
