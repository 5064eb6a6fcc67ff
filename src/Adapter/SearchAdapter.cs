/*
 * Turns a list of search results into cells for an Android list or grid. The constructor copies
 * each result's id, title, year and poster URL into four arrays at the same index, so every
 * accessor reads them by one shared position. GetView fills one cell per position with a bold
 * title, a year line and the poster image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Search;
using FollowTvShowApp.Model.Trending;

namespace FollowTvShowApp.Adapter
{
    class SearchAdapter : BaseAdapter
    {
        Context context;
        int[] traktId;
        string[] title;
        int[] year;
        private string[] imgUrl { get; set; }

        /// <summary>
        /// ToArray copies the values, so later edits to the passed list do not reach the adapter.
        /// </summary>
        public SearchAdapter(Context context, List<SearchViewModel> searchViewModels)
        {
            this.context = context;
            this.traktId = searchViewModels.Select(x => x.TraktId).ToArray();
            this.title = searchViewModels.Select(x => x.Title).ToArray();
            this.year = searchViewModels.Select(x => x.Year).ToArray();
            this.imgUrl = searchViewModels.Select(x => x.ImagePosterUrl).ToArray();
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Only the title string is returned as the item, not the whole search result.
            return title[position];
        }

        public override long GetItemId(int position)
        {
            // Android passes this value to item click listeners, so they receive the show's
            // TraktId rather than the row position.
            return traktId[position];
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            // attachToRoot is false because the parent AdapterView adds the returned view itself.
            view = inflater.Inflate(Resource.Layout.grid_view_custom_layout, parent, false);
            TextView titleText = view.FindViewById<TextView>(Resource.Id.gridTextView);
            ImageView img = view.FindViewById<ImageView>(Resource.Id.gridImageView);

            titleText.SetTypeface(null, TypefaceStyle.Bold);
            // For the title "Dark" and year 2017, the text is "Dark", a newline, the txt_year
            // resource text, " :" and then 2017.
            titleText.Text = title[position] + "\n" + context.Resources.GetString(Resource.String.txt_year) + " :" + year[position];

            APIHelper.ShowImage(context, imgUrl[position], img);
            return view;
        }

        public override int Count
        {
            get
            {
                // All four arrays come from the same list, so their lengths always match.
                return traktId.Length;
            }
        }

    }


    class SearchAdapterViewHolder : Java.Lang.Object

    {

    }
}
