/*
 * Backs a grid of trending shows from a list of TrendingViewModel. The constructor copies each
 * show's TraktId, title, year and poster URL into four arrays at the same index. GetView reads all
 * four arrays at one position to fill a cell from the trends layout, and Count reports the number
 * of shows.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Trending;

namespace FollowTvShowApp.Adapter
{
    class TrendingAdapter : BaseAdapter
    {
        Context context;
        private int[] traktId { get; set; }
        private string[] title { get; set; }
        private int[] year { get; set; }
        private string[] imgUrl { get; set; }

        /// <summary>
        /// Each Select walks the list in the same order, so index i in every array describes the
        /// same show.
        /// </summary>
        public TrendingAdapter(Context context, List<TrendingViewModel> trends)
        {
            this.context = context;
            this.traktId = trends.Select(x => x.TraktId).ToArray();
            this.title = trends.Select(x => x.Title).ToArray();
            this.year = trends.Select(x => x.Year).ToArray();
            this.imgUrl = trends.Select(x => x.ImagePosterUrl).ToArray();
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // The title is what the adapter exposes as the item, so callers of GetItem get a
            // string.
            return title[position];
        }

        public override long GetItemId(int position)
        {
            // Item ids are TraktIds, not positions, which lets click handlers identify the show
            // directly.
            return traktId[position];
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            // This layout and the gridTrendsImageView id differ from the search grid's layout and
            // ids.
            view = inflater.Inflate(Resource.Layout.grid_view_trends_custom_layout, parent, false);
            TextView titleText = view.FindViewById<TextView>(Resource.Id.gridTextView);
            ImageView img = view.FindViewById<ImageView>(Resource.Id.gridTrendsImageView);

            titleText.SetTypeface(null, TypefaceStyle.Bold);
            titleText.Text = title[position] + "\n" + context.Resources.GetString(Resource.String.txt_year) + " :" + year[position];
            // The helper loads the poster from the URL stored at this position into the cell's
            // image view.
            APIHelper.ShowImage(context, imgUrl[position], img);
            return view;
        }

        public override int Count
        {
            get
            {
                // The count comes from the id array, which always matches the other arrays in
                // length.
                return traktId.Length;
            }
        }

    }

    class TrendsAdapterViewHolder : Java.Lang.Object

    {
   
    }
}
