/*
 * Exercises SQLHelper directly, without any activity. The tests cover upsert by TraktId, the
 * ordering of GetWatchList with and without its flag, DeleteShow's return value, and repeated
 * CreateDatabase calls. Each test runs against TestHost's per-test temp file.
 */
using System.Linq;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Following;
using SQLite;
using Xunit;

namespace FollowTvShowApp.Tests
{
    public class SQLHelperTests : TestHost
    {
        [Fact]
        public void SaveChangesFollowingInsertsThenUpdatesTheSameRow()
        {
            Assert.True(SQLHelper.SaveChangesFollowing(new Following { TraktId = 7, Title = "Kept", Episode = 1 }));
            // The row id of the first insert is compared after the second save.
            int id = SQLHelper.FindFollowing(7).Id;

            // Saving with the same TraktId updates that row instead of adding a second one.
            Assert.True(SQLHelper.SaveChangesFollowing(new Following { TraktId = 7, Title = "Kept", Episode = 2 }));

            Following stored = Assert.Single(SQLHelper.GetWatchList());
            Assert.Equal(id, stored.Id);
            Assert.Equal(2, stored.Episode);
        }

        [Fact]
        public void WatchListSortsAToZOnlyWhenAsked()
        {
            foreach (var (traktId, title) in new[] { (1, "Beta"), (2, "Alpha"), (3, "Gamma") })
            {
                SQLHelper.SaveChangesFollowing(new Following { TraktId = traktId, Title = title });
            }

            Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, SQLHelper.GetWatchList(true).Select(x => x.Title));
            // Without the flag, this test expects reverse insertion order, with Gamma (saved last)
            // first.
            Assert.Equal(new[] { "Gamma", "Beta", "Alpha" }, SQLHelper.GetWatchList().Select(x => x.Title));
        }

        [Fact]
        public void DeleteShowIsTrueOnceThenFalse()
        {
            SQLHelper.SaveChangesFollowing(new Following { TraktId = 9, Title = "Gone" });

            Assert.True(SQLHelper.DeleteShow(9));
            // The second delete finds no row and reports false.
            Assert.False(SQLHelper.DeleteShow(9));
            Assert.Null(SQLHelper.FindFollowing(9));
        }

        [Fact]
        public void CreateDatabaseTwiceKeepsOneOptionsRow()
        {
            Assert.True(SQLHelper.CreateDatabase());
            Assert.True(SQLHelper.CreateDatabase());

            // A separate connection on the same file counts rows without going through SQLHelper.
            using (var connection = new SQLiteConnection(SQLHelper.path))
            {
                Assert.Equal(1, connection.Table<Model.Options.Options>().Count());
            }
        }
    }
}
