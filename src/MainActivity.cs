/*
 * Sets up the launch screen and runs a title search. On create it prepares the database, registers
 * an hourly notification worker and wires the search grid and the navigation buttons. A search
 * awaits the show list for the typed text and then, one result at a time, a poster URL for each.
 * It binds the resulting view models to the grid. The searchViewModels field is shared with the
 * grid's click handler, which reads it by the tapped position to fill the extras for the summary
 * screen.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.Work;
using EDMTDialog;
using FollowTvShowApp.Adapter;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Search;

namespace FollowTvShowApp
{
    /// <summary>
    /// The launcher: search by title, and the way to the other screens.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true)]
    public class MainActivity : Activity
    {
        private EditText txtSearch;
        private GridView gridSearch;
        private List<SearchViewModel> searchViewModels;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);

            SQLHelper.CreateDatabase();

            // Unique work: a start with the worker already enqueued keeps the existing one.
            PeriodicWorkRequest notificationWork = PeriodicWorkRequest.Builder.From<NotificationWorker>(TimeSpan.FromHours(1)).Build();
            // The unique name comes from nameof, so it is the class name. Renaming
            // NotificationWorker would enqueue a second periodic work under the new name instead
            // of keeping the first.
            WorkManager.GetInstance(this).EnqueueUniquePeriodicWork(nameof(NotificationWorker), ExistingPeriodicWorkPolicy.Keep, notificationWork);

            txtSearch = FindViewById<EditText>(Resource.Id.txtSearch);
            gridSearch = FindViewById<GridView>(Resource.Id.gridSearch);
            gridSearch.ItemClick += GridSearch_ItemClick;

            FindViewById<Button>(Resource.Id.btnSearch).Click += BtnSearch_Click;
            FindViewById<Button>(Resource.Id.btnTrending).Click += (sender, e) => StartActivity(typeof(TrendingActivity));
            FindViewById<Button>(Resource.Id.btnFollowList).Click += (sender, e) => StartActivity(typeof(FollowListActivity));
            FindViewById<Button>(Resource.Id.btnOptions).Click += (sender, e) => StartActivity(typeof(OptionsActivity));
            FindViewById<Button>(Resource.Id.btnAbout).Click += (sender, e) => StartActivity(typeof(AboutActivity));
        }

        /// <summary>
        /// The handler is async void, so nothing awaits it. The try around the whole body is what
        /// turns a failed search or poster request into a toast instead of an unhandled exception.
        /// </summary>
        private async void BtnSearch_Click(object sender, EventArgs e)
        {
            var dialog = new EDMTDialogBuilder().SetContext(this).setCancelable(true).Build();
            try
            {
                if (!dialog.IsShowing)
                {
                    dialog.Show();
                }

                List<Search> searchList = await APIHelper.GetShowAsync(txtSearch.Text);

                // A fresh list is built on each search, and the adapter built below gets this same
                // list. That keeps the grid positions and the list indices in step.
                searchViewModels = new List<SearchViewModel>();
                foreach (var item in searchList)
                {
                    // A show without a TVDB id gets 0 here. That 0 is then used for the poster
                    // lookup and passed on as the tvdbId extra.
                    int tvdbId = item.Show.Ids.Tvdb.GetValueOrDefault();
                    var model = new SearchViewModel
                    {
                        TraktId = item.Show.Ids.Trakt,
                        TvDbId = tvdbId,
                        Title = item.Show.Title,
                        Year = item.Show.Year.GetValueOrDefault(),
                        ImagePosterUrl = await APIHelper.GetImgPosterFanart(tvdbId)
                    };
                    searchViewModels.Add(model);
                }

                gridSearch.Adapter = new SearchAdapter(this, searchViewModels);

                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            }
            catch (Exception ex)
            {
                // Dismiss is called without the IsShowing check, so the dialog closes whichever
                // step threw.
                dialog.Dismiss();
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        private void GridSearch_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Intent i = new Intent(this, typeof(SummaryActivity));
            // e.Position indexes searchViewModels, which is the list the grid's adapter was built
            // from.
            i.PutExtra("traktId", searchViewModels[e.Position].TraktId);
            i.PutExtra("tvdbId", searchViewModels[e.Position].TvDbId);
            i.PutExtra("showTitle", searchViewModels[e.Position].Title);
            StartActivity(i);
        }
    }
}
