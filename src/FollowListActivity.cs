/*
 * Lists the shows kept in the local database and opens EpisodesActivity for the one tapped. The
 * ListView is found once in OnCreate. Each OnResume reloads the list from SQLHelper, binds a fresh
 * FollowListAdapter and rewires the click handler, which reads the tapped position back out of
 * that same followList.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using FollowTvShowApp.Adapter;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Following;

namespace FollowTvShowApp
{
    [Activity(Label = "FollowListActivity")]
    public class FollowListActivity : Activity
    {
        ListView listFollowing;
        List<Following> followList;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_follow);

            this.listFollowing = FindViewById<ListView>(Resource.Id.listFollowing);
        }

        protected override void OnResume()
        {
            base.OnResume();
            InitLoad();
        }

        void InitLoad()
        {
            var dialog = new EDMTDialog.EDMTDialogBuilder()
                .SetContext(this)
                .SetMessage(Resources.GetString(Resource.String.loading_data))
                .setCancelable(true)
                .Build();
            try
            {
                if (!dialog.IsShowing)
                {
                    dialog.Show();
                }

                //Get watch list from db
                this.followList = SQLHelper.GetWatchList(true);
                if (this.followList != null)
                {
                    FollowListAdapter followListAdapter = new FollowListAdapter(this, this.followList);

                    this.listFollowing.Adapter = followListAdapter;

                    //Event
                    this.listFollowing.ItemClick -= ListFollowing_ItemClick;
                    // InitLoad runs on every resume, so removing the handler before adding it
                    // keeps exactly one attached. Without the removal, one tap would start
                    // EpisodesActivity once for every resume so far.
                    this.listFollowing.ItemClick += ListFollowing_ItemClick;
                }
                else
                {
                    Toast.MakeText(this, GetString(Resource.String.follow_list_empty), ToastLength.Long).Show();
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
        private void ListFollowing_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // GetItemId returns a long, and Convert.ToInt32 throws OverflowException for values
            // outside the int range. The id comes from the adapter while the other three fields
            // come from followList at the same position, so both must keep the same order.
            int traktId = Convert.ToInt32(this.listFollowing.Adapter.GetItemId(e.Position));
            int tvdbId = this.followList[e.Position].TvDbId;
            string showTitle = this.followList[e.Position].Title;
            int seasonNum = this.followList[e.Position].Season;

            var intent = new Intent(this, typeof(EpisodesActivity));
            // These four keys are the ones EpisodesActivity reads. If one is renamed on either
            // side, that screen gets its default value instead.
            intent.PutExtra("traktId", traktId);
            intent.PutExtra("tvdbId", tvdbId);
            intent.PutExtra("showTitle", showTitle);
            intent.PutExtra("seasonNum", seasonNum);
            StartActivity(intent);
        }
    }
}
