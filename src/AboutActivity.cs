/*
 * Builds a static about screen with the AndroidAboutPage library: OnCreate reads the app's version
 * code, chains a header, a contact group and a reference group into one page, and hands the
 * finished view to SetContentView. CreateCopyright supplies the last row.
 */
using Android.App;
using Android.OS;
using System;

namespace FollowTvShowApp
{
    [Activity(Label = "AboutActivity")]
    public class AboutActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // VersionCode is the integer build number, not the version name, so a package with
            // version code 7 shows "Version: 7". Passing the package's own name makes the lookup
            // describe this app, and flags 0 asks for no extra detail.
            var version = Android.App.Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Android.App.Application.Context.ApplicationContext.PackageName, 0).VersionCode.ToString();

            // Each of these strings is used twice below: as the Value of a reference row and as
            // the target of the website row after it.
            string traktUriText = "https://trakt.tv/";
            string flaticonUrlText = "https://www.flaticon.com/";
            string tvdbUrlText = "https://www.thetvdb.com/";
            string fanartUrlText = "https://fanart.tv/";
            string fontUrlText = "https://fonts.google.com/specimen/Roboto?preview.text_type=custom";
            string designUrlText = "http://samrivera.example/";

            // Each AddItem is followed by an AddWebsite for the same link, so every reference
            // shows as two rows.
            var aboutPage = new AndroidAboutPage.AboutPage(this)
                .IsRtl(false)
               .SetImage(Resource.Drawable.ic_easy_tv)
               .SetDescription(Resources.GetString(Resource.String.description_trakt_tv))
               .AddItem(new AndroidAboutPage.Element() { Title = "Version: " + version })
               .AddGroup("Connect with me")
                    .AddPlayStore(this.PackageName)
                    .AddEmail("alex.morgan@mail.example")
                    .AddWebsite("alexmorgan.example", "alexmorgan.example")
                    .AddTwitter("alexmorgan")
                    .AddInstagram("alexmorgan")
                .AddGroup("Referances")
                    .AddItem(new AndroidAboutPage.Element() { Title = "Designer: Sam Rivera", Value = designUrlText })
                        .AddWebsite(designUrlText, "Designer")
                    .AddItem(new AndroidAboutPage.Element() { Title = "Font reference - fonts.google.com", Value = fontUrlText })
                        .AddWebsite(fontUrlText, "Font")
                    .AddItem(new AndroidAboutPage.Element() { Title = "Data Reference - Trakt.tv", Value = traktUriText })
                        .AddWebsite(traktUriText, "Data Referance - Trakt.tv")
                    .AddItem(new AndroidAboutPage.Element() { Title = "Logo Referance - Flaticon.com", Value = flaticonUrlText })
                        .AddWebsite(flaticonUrlText, "Logo Referance - Flaticon")
                    .AddItem(new AndroidAboutPage.Element() { Title = "Image Referance - TheTvDb.com", Value = tvdbUrlText })
                        .AddWebsite(tvdbUrlText, "Image Referance - The TvDb")
                    .AddItem(new AndroidAboutPage.Element() { Title = "Image Referance 2- Fanart.tv", Value = fanartUrlText })
                        .AddWebsite(fanartUrlText, "Image Referance - Fanart.tv")
                    .AddItem(this.CreateCopyright())
                    .Create();
            SetContentView(aboutPage);
        }
        /// <summary>
        /// Returns a row with only a title and an icon. It has no Value, so unlike the reference
        /// rows it carries no link.
        /// </summary>
        AndroidAboutPage.Element CreateCopyright()
        {
            // DateTime.Now uses the device's local clock, so the year shown follows that clock and
            // is worked out again each time OnCreate runs.
            var currentYear = DateTime.Now.Year;
            var copyrightsElement = new AndroidAboutPage.Element();
            var copyrightsString = string.Format("Copyright {0} by Alex Morgan", currentYear);
            copyrightsElement.Title = copyrightsString;
            copyrightsElement.IconDrawable = Resource.Drawable.ic_easy_tv;
            return copyrightsElement;
        }
    }
}
