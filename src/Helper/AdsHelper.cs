namespace FollowTvShowApp.Helper
{
    using Android.Gms.Ads;

    /// <summary>
    /// Loads a banner ad into the AdView the caller sets.
    /// </summary>
    public class AdsHelper
    {
        public AdView adView;

        public void RequestBanner()
        {
            AdRequest adRequest = new AdRequest.Builder().Build();
            this.adView.LoadAd(adRequest);
        }
    }
}
