/*
 * Shows one show's details, lets the user follow or unfollow it, and opens a chosen season.
 * OnCreate reads traktId, tvdbId and showTitle from the launching intent, wires up the buttons and
 * finds the views. OnResume then runs SummaryLoad, which fetches the summary and the season list
 * through APIHelper and fills the views, the poster, the season spinner and the ad banner. The
 * summary and seasonSummary fields are shared state: following reads summary.Year, and opening a
 * season maps the spinner text back to a season number. Follow and unfollow write through
 * SQLHelper and then start MainActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using EDMTDialog;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Following;
using FollowTvShowApp.Model.Seasons;
using FollowTvShowApp.Model.Summary;

namespace FollowTvShowApp
{
    [Activity(Label = "SummaryActivity")]
    public class SummaryActivity : Activity
    {
        /// <summary>
        /// traktId drives every API call and every SQLHelper lookup here. tvdbId is stored with a
        /// followed show, used for its poster lookup and passed on to EpisodesActivity; the banner
        /// uses the TVDB id from the fetched summary instead.
        /// </summary>
        public int traktId;
        public int tvdbId;
        public string showTitle;
        private Spinner spinner;
        /// <summary>
        /// summary and seasonSummary stay null until SummaryLoad's awaits complete, and are
        /// replaced on each resume.
        /// </summary>
        private SummaryShow summary;
        private List<SeasonSummary> seasonSummary;
        private ImageView img;
        private TextView txtTitle;
        private TextView txtYear;
        private TextView txtOverview;
        private TextView txtNetwork;
        private TextView txtSummaryCertification;
        private TextView txtHomepage;
        private TextView txtTrailer;
        private AdView adView;
        private AdsHelper ads;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.SummaryLayout);

            // A missing extra leaves traktId at 0 and tvdbId at 1, and showTitle is null when
            // absent.
            traktId = Intent.GetIntExtra("traktId", 0);
            tvdbId = Intent.GetIntExtra("tvdbId", 1);
            showTitle = Intent.GetStringExtra("showTitle");

            Button btnShow = FindViewById<Button>(Resource.Id.btnShow);
            Button btnSummaryFollow = FindViewById<Button>(Resource.Id.btnSummaryFollow);
            Button btnSummaryUnFollow = FindViewById<Button>(Resource.Id.btnSummaryUnFollow);

            // Button states are set only when GetWatchList(false) returns non-null; otherwise both
            // buttons keep the enabled state from the layout. A show found by
            // FindFollowing(traktId) gets unfollow enabled, and any other show gets follow
            // enabled.
            if (SQLHelper.GetWatchList(false) != null)
            {
                if (SQLHelper.FindFollowing(traktId) != null)
                {
                    btnSummaryFollow.Enabled = false;
                    btnSummaryUnFollow.Enabled = true;
                }
                else
                {
                    btnSummaryFollow.Enabled = true;
                    btnSummaryUnFollow.Enabled = false;
                }
            }

            // The handlers are attached here, before SummaryLoad has run. They can fire while its
            // fields are still null, and the follow and show handlers depend on those fields.
            btnShow.Click += BtnShow_Click;
            btnSummaryFollow.Click += BtnSummaryFollow_Click;
            btnSummaryUnFollow.Click += BtnSummaryUnFollow_Click;

            spinner = FindViewById<Spinner>(Resource.Id.spinner1);
            spinner.Prompt = Resources.GetString(Resource.String.select_season);
            img = FindViewById<ImageView>(Resource.Id.imgPoster);
            txtTitle = FindViewById<TextView>(Resource.Id.txtSummaryTitle);
            txtYear = FindViewById<TextView>(Resource.Id.txtSummaryYear);
            txtOverview = FindViewById<TextView>(Resource.Id.txtSummaryOverview);
            txtNetwork = FindViewById<TextView>(Resource.Id.txtSummaryNetwork);
            txtSummaryCertification = FindViewById<TextView>(Resource.Id.txtSummaryCertification);
            txtHomepage = FindViewById<TextView>(Resource.Id.txtSummaryHomepage);
            txtTrailer = FindViewById<TextView>(Resource.Id.txtSummaryTrailer);
            adView = FindViewById<AdView>(Resource.Id.adView);
        }

        /// <summary>
        /// Loading on each resume refetches the summary and seasons whenever the activity comes
        /// back to the front. It also rebuilds the spinner adapter and requests a fresh banner ad.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            SummaryLoad();
        }

        // Загрузка информации о сериале
        private async void SummaryLoad()
        {
            // A new dialog is built on each load and closed again when the load fails.
            var dialog = new EDMTDialogBuilder().SetContext(this).setCancelable(true).Build();
            try
            {
                if (!dialog.IsShowing)
                {
                    dialog.Show();
                }

                // The two requests run one after the other. If either throws, no view is filled
                // and the catch shows the exception message.
                summary = await APIHelper.GetSummaryAsync(traktId);
                seasonSummary = await APIHelper.GetSeasonSummariesAsync(traktId);

                txtTitle.Text = summary.Title;
                txtTitle.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                // The size is in raw pixels, so it does not scale with screen density or the
                // user's font setting.
                txtTitle.SetTextSize(Android.Util.ComplexUnitType.Px, 80);
                // Year is nullable in the summary model; a show with no year yet leaves it blank.
                txtYear.Text = Resources.GetString(Resource.String.year) + ": " + summary.Year;
                txtNetwork.Text = Resources.GetString(Resource.String.channel) + ": " + summary.Network;
                txtSummaryCertification.Text = Resources.GetString(Resource.String.certification) + ": " + summary.Certification;
                txtTrailer.Text = Resources.GetString(Resource.String.trailer) + ": " + summary.Trailer;
                txtHomepage.Text = Resources.GetString(Resource.String.homepage) + ": " + summary.Homepage;
                txtOverview.Text = Resources.GetString(Resource.String.overview) + ":\n" + summary.Overview;

                // img_path stays empty when the summary has no TVDB id, and ShowImage is still
                // called with that empty path.
                string img_path = "";
                if (summary.Ids.Tvdb.HasValue)
                {
                    img_path = await APIHelper.GetImgBannerFanart(summary.Ids.Tvdb.Value);
                }

                APIHelper.ShowImage(this, img_path, img);

                List<string> seasonList = new List<string>();
                // Seasons titled exactly "Specials" are left out of the spinner; the rest keep the
                // order the API returned them in.
                foreach (SeasonSummary season in seasonSummary)
                {
                    if (!season.Title.Equals("Specials"))
                    {
                        seasonList.Add(season.Title);
                    }
                }

                // Заполняем выпадающий список данными, полученными из сервера
                ArrayAdapter<string> spinnerAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, seasonList);
                spinner.Adapter = spinnerAdapter;

                // A new AdsHelper is created on each successful load, pointing at the same AdView.
                ads = new AdsHelper()
                {
                    adView = this.adView
                };

                ads.RequestBanner();

                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            }
            catch (Exception ex)
            {
                // Dismiss is called here without the IsShowing check used on success.
                dialog.Dismiss();
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        // Текущий сериал из списка отслеживаемых
        private void BtnSummaryUnFollow_Click(object sender, EventArgs e)
        {
            // Only a true result from DeleteShow shows the removal toast and returns to
            // MainActivity; on false the user stays here with no message.
            bool result = SQLHelper.DeleteShow(traktId);
            if (result)
            {
                string message = string.Format(Resources.GetString(Resource.String.SeriesRemoved), showTitle);
                Toast.MakeText(this, message, ToastLength.Long).Show();
                StartActivity(typeof(MainActivity));
            }

        }

        // Текущий сериал в список отслеживаемых
        private async void BtnSummaryFollow_Click(object sender, EventArgs e)
        {
            var dialog = new EDMTDialogBuilder().SetContext(this).SetMessage(Resources.GetString(Resource.String.waiting)).setCancelable(true).Build();
            try
            {
                if (!dialog.IsShowing)
                {
                    dialog.Show();
                }

                // The new row's Id is left at 0. SeasonBefore, EpisodeBefore and both notification
                // fields stay 0, so tracking starts from element 0 of the season 1 episode list.
                var watchListModel = new Following();

                // Season 1 is requested; indexing element 0 below throws when the request fails or
                // the list is empty, and the catch reports it as a toast.
                var episodesList = await APIHelper.GetEpisodesAsync(traktId, 1);

                watchListModel.TvDbId = tvdbId;
                watchListModel.TraktId = traktId;
                watchListModel.Title = showTitle;
                // If SummaryLoad has not filled summary yet, this line throws and the catch
                // reports the exception message.
                watchListModel.Year = summary.Year.GetValueOrDefault();
                // The poster is looked up by the intent's tvdbId, not by the summary's TVDB id.
                watchListModel.ImageUrl = await APIHelper.GetImgPosterFanart(tvdbId);
                watchListModel.TitleEpisode = episodesList[0].Title;
                watchListModel.Season = episodesList[0].Season;
                watchListModel.Episode = episodesList[0].Number;
                // Without an air date FirstAired keeps DateTime's default; with one, Date drops
                // the time of day.
                if (episodesList[0].first_aired.HasValue)
                {
                    watchListModel.FirstAired = episodesList[0].first_aired.Value.Date;
                }
                watchListModel.Overview = episodesList[0].Overview;
                watchListModel.IsWatched = false;

                SQLHelper.SaveChangesFollowing(watchListModel);

                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            }
            catch (Exception ex)
            {
                dialog.Dismiss();
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                // Returning here skips the success toast and the navigation, leaving the user on
                // this screen.
                return;
            }

            // The toast and navigation sit outside the try, so they run only after the row has
            // been saved.
            Toast.MakeText(this, GetString(Resource.String.addsummary) + " " + showTitle, ToastLength.Long).Show();
            StartActivity(typeof(MainActivity));
        }

        // Переход на сериал со списка сезонов
        private void BtnShow_Click(object sender, EventArgs e)
        {
            // Before the seasons load, or for a show with none, no season is picked to open.
            if (spinner.SelectedItem == null)
            {
                return;
            }

            Intent newIntent = new Intent(this, typeof(EpisodesActivity));
            newIntent.PutExtra("traktId", traktId);
            newIntent.PutExtra("tvdbId", tvdbId);
            newIntent.PutExtra("showTitle", showTitle);
            // The season number is found by matching the spinner's selected title.
            newIntent.PutExtra("seasonNum", seasonSummary.Where(x => x.Title == spinner.SelectedItem.ToString()).FirstOrDefault().Number);

            StartActivity(newIntent);
        }
    }
}
