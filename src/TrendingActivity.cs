/*
 * Loads trending shows when the activity is created, pairs each with a poster URL, lists them, and
 * opens a show's summary on tap. OnCreate awaits GetTrendsAsync, then fetches the posters one at a
 * time while building trendingViewModels. That same list backs TrendingAdapter, and
 * ListView_ItemClick reads it again by row position. Any exception during the load dismisses the
 * dialog and shows its message, and no adapter is set.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using EDMTDialog;
using FollowTvShowApp.Adapter;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Trending;

namespace FollowTvShowApp
{
    [Activity(Label = "TrendingActivity")]
    public class TrendingActivity : Activity
    {
        private ListView listView;
        private List<TrendingViewModel> trendingViewModels;

        /// <summary>
        /// With async void, the base setup and layout finish synchronously and the data arrives
        /// after the awaits, so the screen appears before the list is filled.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.TrendingLayout);
            listView = FindViewById<ListView>(Resource.Id.listView1);

            var dialog = new EDMTDialogBuilder().SetContext(this).setCancelable(true).Build();
            try
            {
                if (!dialog.IsShowing)
                {
                    dialog.Show();
                }

                List<Trending> trendingList = await APIHelper.GetTrendsAsync();

                trendingViewModels = new List<TrendingViewModel>();
                // Posters are requested one after the other, one await per show, so load time
                // grows with the list, and a single failed lookup leaves the whole list unshown.
                foreach (var item in trendingList)
                {
                    var model = new TrendingViewModel
                    {
                        TraktId = item.Show.Ids.Trakt,
                        TvDbId = item.Show.Ids.Tvdb,
                        Title = item.Show.Title,
                        Year = item.Show.Year,
                        ImagePosterUrl = await APIHelper.GetImgPosterFanart(item.Show.Ids.Tvdb)
                    };
                    trendingViewModels.Add(model);
                }

                var adapter = new TrendingAdapter(this, trendingViewModels);

                listView.Adapter = adapter;
                listView.ItemClick += ListView_ItemClick;

                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            }
            catch (Exception ex)
            {
                dialog.Dismiss();
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // traktId comes from the adapter's GetItemId, while tvdbId and the title come from
            // trendingViewModels at the same position, so the adapter must keep its rows in list
            // order. Convert.ToInt32 throws if the id is outside the int range.
            int traktId = Convert.ToInt32(listView.Adapter.GetItemId(e.Position));
            int tvdbId = trendingViewModels[e.Position].TvDbId;

            Intent i = new Intent(this, typeof(SummaryActivity));
            i.PutExtra("traktId", traktId);
            i.PutExtra("tvdbId", tvdbId);
            i.PutExtra("showTitle", trendingViewModels[e.Position].Title);
            StartActivity(i);
        }
    }
}
