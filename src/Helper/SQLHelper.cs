/*
 * Stores the followed shows and a single app options row in a SQLite file under the user's
 * documents folder. Its static methods each open and close their own connection. Writes are
 * upserts: SaveChangesOptions inserts only into an empty table and otherwise updates, and
 * SaveChangesFollowing matches rows by Trakt id. Each method catches only SQLiteException, logs it
 * and returns false or null, so callers must handle null results, while other exception types
 * reach the caller.
 */
using Android.Util;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Following;
using FollowTvShowApp.Model.Options;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FollowTvShowApp.Helper
{
    public class SQLHelper
    {
        /// <summary>
        /// The single database file path used by every method.
        /// </summary>
        public static string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "FollowList.db3");

        /// <summary>
        /// CreateTable creates each table only when it is missing, so existing rows survive repeat
        /// calls; a new default Options is then saved through the upsert below.
        /// </summary>
        public static bool CreateDatabase()
        {
            try
            {
                using (var connection = new SQLiteConnection(path))
                {
                    connection.CreateTable<Following>();
                    connection.CreateTable<Options>();

                    Options options = new Options();
                    SaveChangesOptions(options);

                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                Log.Info("SQLiteEx", ex.Message);
                return false;
            }
        }

        public static bool SaveChangesOptions(Options options)
        {
            try
            {
                using (var connection = new SQLiteConnection(path))
                {
                    // An Options row is inserted only into an empty table and updated otherwise,
                    // which keeps the table at the one row GetOptions expects.
                    if (connection.Table<Options>().Count() > 0)
                    {
                        connection.Update(options);
                        return true;
                    }

                    connection.Insert(options);
                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                Log.Info("SQLiteEx", ex.Message);
                return false;
            }
        }

        public static bool SaveChangesFollowing(Following data)
        {
            try
            {
                // A null list, from a failed query, or an empty one runs CreateDatabase first, so
                // both tables exist before the insert.
                if (GetWatchList() == null || GetWatchList().Count == 0)
                    CreateDatabase();

                using (var connection = new SQLiteConnection(path))
                {
                    // A row matching the Trakt id is updated in place; otherwise the data is
                    // inserted as a new row.
                    Following following = FindFollowing(data.TraktId);
                    if (following == null)
                    {
                        connection.Insert(data);
                        return true;
                    }

                    // Copies the changeable fields onto the stored row so its Id is kept for
                    // Update; TraktId and TvDbId keep their stored values.
                    following.ImageUrl = data.ImageUrl;
                    following.Title = data.Title;
                    following.TitleEpisode = data.TitleEpisode;
                    following.Season = data.Season;
                    following.SeasonBefore = data.SeasonBefore;
                    following.Episode = data.Episode;
                    following.EpisodeBefore = data.EpisodeBefore;
                    following.FirstAired = data.FirstAired;
                    following.Overview = data.Overview;
                    following.LastNotificationSeason = data.LastNotificationSeason;
                    following.LastNotificationEpisode = data.LastNotificationEpisode;
                    following.IsWatched = data.IsWatched;
                    connection.Update(following);

                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                Log.Info("SQLiteEx", ex.Message);
                return false;
            }
        }

        public static List<Following> GetWatchList(bool sortByAz = false)
        {
            try
            {
                using (var connection = new SQLiteConnection(path))
                {
                    List<Following> following = null;
                    // Ascending by title when sortByAz is true, descending by default.
                    if (sortByAz)
                        following = connection.Table<Following>().OrderBy(x => x.Title).ToList();
                    else
                        following = connection.Table<Following>().OrderByDescending(x => x.Title).ToList();

                    return following;
                }
            }
            catch (SQLiteException ex)
            {
                Log.Info("SQLiteEx", ex.Message);
                return null;
            }
        }

        public static Options GetOptions()
        {
            try
            {
                using (var connection = new SQLiteConnection(path))
                {
                    // SingleOrDefault returns null for an empty table and throws
                    // InvalidOperationException, which reaches the caller, if more than one row
                    // exists.
                    Options options = connection.Table<Options>().SingleOrDefault();
                    return options;
                }
            }
            catch (SQLiteException ex)
            {
                Log.Info("SQLiteEx", ex.Message);
                return null;
            }
        }

        public static Following FindFollowing(int traktId)
        {
            try
            {
                using (var connection = new SQLiteConnection(path))
                {
                    // The first row with the given Trakt id, or null when none matches.
                    Following following = connection.Table<Following>().FirstOrDefault(x => x.TraktId == traktId);
                    return following;
                }
            }
            catch (SQLiteException ex)
            {
                Log.Info("SQLiteEx", ex.Message);
                return null;
            }
        }

        public static bool DeleteShow(int traktId)
        {
            bool result = false;
            try
            {
                using (var connection = new SQLiteConnection(path))
                {
                    // Existence is checked first, so an unknown id returns false without deleting
                    // anything.
                    if (FindFollowing(traktId) != null)
                    {
                        Following following = connection.Table<Following>().FirstOrDefault(x => x.TraktId == traktId);
                        // Delete by primary key returns the count of deleted rows, which
                        // Convert.ToBoolean turns into true for 1 and false for 0.
                        result = Convert.ToBoolean(connection.Delete<Following>(following.Id));
                    }
                    return result;
                }
            }
            catch (SQLiteException ex)
            {
                Log.Info("SQLiteEx", ex.Message);
                return false;
            }
        }
    }
}
