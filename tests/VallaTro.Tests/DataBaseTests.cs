/*
 * Exercises the local SQLite store directly. A user record is saved and read back, favourites are
 * added, counted and removed, and URL entries fetched from the test server are stored and looked
 * up by code.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using VallaTro.AppNet.Api;
using VallaTro.Data;
using VallaTro.DB;
using Xunit;

namespace VallaTro.Tests
{
    public class DataBaseTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own database file,
        /// named by a fresh GUID, and sees no rows from other tests.
        /// </summary>
        readonly DorreRexDataBase db = new DorreRexDataBase(Path.Combine(TestEnvironment.DataDirectory, $"db-{Guid.NewGuid():N}.db"));

        [Fact]
        public async Task SavedUserIsReadBack()
        {
            await db.AddTableColum();
            await db.saveUserItem(new WA0020Response { User_id = 12345678, Brand_name = "テストブランド", Brand_id = 101, Kiki_cd = 7, Br_url_w_sp = "http://127.0.0.1/brand/", Fre_kbn = "2", T_user_id2 = "T2" });

            var user = await db.GetUserItemAsync();

            Assert.Equal(12345678, user.User_id);
            Assert.Equal(101, user.Brand_id);
            Assert.Equal("http://127.0.0.1/brand/", user.Br_url_w_sp);
            // Fre_kbn "2" is the value the home tests treat as a paid member, and isVIP reports
            // true for it.
            Assert.True(user.isVIP());
            Assert.Equal("T2", await db.GetUserId2Asny("12345678"));
        }

        [Fact]
        public async Task FavouritesAreAddedCountedAndRemoved()
        {
            var first = new TB_PRODUCT_FAV_ITEM { request_no = "1000001", vc_tokuten_group_cd = "001" };
            var second = new TB_PRODUCT_FAV_ITEM { request_no = "1000002", vc_tokuten_group_cd = "002" };
            await db.InsertProductFavAsync(first);
            await db.InsertProductFavAsync(second);
            Assert.Equal(2, await db.GetLikeCount());

            // Favourites are matched on request number and group code together.
            await db.DeleteProductFavAsync(first);

            Assert.Equal(1, await db.GetLikeCount());
            Assert.False(await db.IsProductFav("1000001", "001"));
            Assert.True(await db.IsProductFav("1000002", "002"));
        }

        [Fact]
        public async Task UrlInfoFromServerIsStoredByCode()
        {
            var server = TestEnvironment.ServerUrl;

            // The save is expected to return 5 for the URL entries the test server supplies.
            Assert.Equal(5, await db.SaveTbUrlInfoItemAsync());

            var terms = await db.GetUrl("Terms");
            // Stored URLs point at the configured server, and each code maps to its own URL.
            Assert.StartsWith(server, terms);
            Assert.NotEqual(terms, await db.GetUrl("Privacy"));
        }
    }
}
