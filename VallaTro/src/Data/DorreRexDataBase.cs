
/*
 * Keeps the app's local SQLite store behind one shared async connection and exposes table-specific
 * reads and writes for users, news, notices, pop-ups, coupons, categories, regions, URLs,
 * favorites and logs. The constructor creates the folder and the tables up front, leaving
 * TB_USER_SEND_FLG to CreateTbUserSendFlg. Most methods wrap failures in DBReadException or
 * DBWriteException, while a few log or swallow the error and return a default such as 0, null or
 * fixed text. Save methods for server-delivered lists mostly clear the table and then insert the
 * new list; news and notices instead carry local read and gift state across refreshes and filter
 * by date window, platform and the stored Profile. Writes that change what counts as unread
 * broadcast "NEWS_COUNT_UPDATED" or "NOTICE_COUNT_UPDATED" through MessagingCenter, and pop-ups
 * are cached in the public PopUpItems field, so GetPopUpItem must run before GetPopUpItemsAsync
 * returns anything.
 */
using SQLite;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using Mopups.Services;
using Newtonsoft.Json;
using VallaTro.AppLog;
using VallaTro.AppDateTime;

using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.DB;
using VallaTro.Models;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Pages;

namespace VallaTro.Data
{
    /// <summary>
    /// Data-access class wrapping a single connection; GetNewsItemsAsync reads the profile through
    /// App.DataBase rather than through this instance, so the two are expected to be the same
    /// store.
    /// </summary>
    public class DorreRexDataBase
    {
        /// <summary>
        /// Assigned only in the constructor. If opening or table creation throws there, the
        /// exception is caught and the object is still built, so later calls fail and surface
        /// through each method's own catch.
        /// </summary>
        readonly SQLiteAsyncConnection database;

        /// <summary>
        /// Cache of valid pop-ups, replaced by GetPopUpItem and returned as-is by
        /// GetPopUpItemsAsync; it starts empty, so reading it before any load yields no items.
        /// </summary>
        public List<PopUpItem> PopUpItems = new List<PopUpItem>();

        /// <summary>
        /// Blocks on every table creation, so callers get an object whose schema already exists;
        /// constructing it on the UI thread therefore waits for all of this disk work.
        /// </summary>
        public DorreRexDataBase(string dbPath)
        {
            // SQLite creates the database file itself but not missing parent folders, so the
            // directory must exist before the connection opens.
            var file = new FileInfo(dbPath);
            var dir = file.Directory;
            if (!dir.Exists) dir.Create();

            try
            {
                // DateTime properties are stored as tick integers; changing this flag on an
                // existing file would make previously written date columns read back in a
                // different format.
                database = new SQLiteAsyncConnection(dbPath, storeDateTimeAsTicks: true);

                // CreateTableAsync creates a missing table and adds columns for new model
                // properties, but it does not drop columns; Wait makes each step finish before the
                // next starts.
                database.CreateTableAsync<User>().Wait();
                database.CreateTableAsync<NoticeItem>().Wait();
                database.CreateTableAsync<CouponLog>().Wait(); 
                database.CreateTableAsync<DebugLog>().Wait(); 
                database.CreateTableAsync<CouponItem>().Wait();
                database.CreateTableAsync<CouponFavItem>().Wait();
                database.CreateTableAsync<CategoryItem>().Wait();

                database.CreateTableAsync<NewsBaseItem>().Wait();
                database.CreateTableAsync<PopUpItem>().Wait();

                database.CreateTableAsync<Topic>().Wait();
                database.CreateTableAsync<Profile>().Wait();
                database.CreateTableAsync<MemberSiteItem>().Wait();
                database.CreateTableAsync<NewsFeeds>().Wait();

                //clubオフ
                database.CreateTableAsync<TB_HOME_ITEM>().Wait();
                // These TB_ tables hold the server-supplied catalog, user, URL, favorite and
                // error-report data used by the Tb methods and by InitApp.
                database.CreateTableAsync<TB_PRODUCT_FAV_ITEM>().Wait();
                database.CreateTableAsync<TB_CATEGORY_ITEM>().Wait();
                database.CreateTableAsync<TB_SUB_CATEGORY_ITEM>().Wait();
                database.CreateTableAsync<TB_LOCAL_ITEM>().Wait();
                database.CreateTableAsync<TB_KEN_ITEM>().Wait();
                database.CreateTableAsync<TB_DISTRICT_ITEM>().Wait();
                database.CreateTableAsync<TB_USER_ITEM>().Wait();
                database.CreateTableAsync<TB_URL_INFO_ITEM>().Wait();
                database.CreateTableAsync<TB_DEBUG_SEND_ERROR_ITEM>().Wait();
            }
            catch (Exception e)
            {
                // The error is logged and shown to the user but not rethrown, so construction
                // continues with whatever state the connection reached.
                Log.Error($"{e}", e);
               
                // The alert's task is not awaited; the constructor returns without waiting for the
                // user to close the dialog.
                Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(string.Empty, Translator.Instance["db_write_error"], Translator.Instance["btn_close"]);
            }
        }

        /// <summary>
        /// gets the like count in the database.
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetLikeCount()
        {
            try
            {
                // COUNT(*) always yields one row, so an empty favorites table returns 0 rather
                // than a missing value.
                string sql = "SELECT COUNT(*) FROM TB_PRODUCT_FAV_ITEM";
                var row = await database.ExecuteScalarAsync<int>(sql);
                return row;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        //12232021拡大対応
        /// <summary>
        ///２回目以降の初回表示フラグ
        /// </summary>
        /// <param name="colum"></param>
        /// <param name="value"></param>
        public async Task<int> UpdateTbUserSendFlgToZero(String colum,String value)
        {
            try
            {
                // The column name is spliced into the SQL text because parameters bind only
                // values, never identifiers, so colum must be an existing column of
                // TB_USER_SEND_FLG; value is bound and only rows with first_time = 1 change, and
                // the result is the number of rows changed.
                string sql = $"UPDATE TB_USER_SEND_FLG SET {colum} = ? WHERE first_time = 1";
                var row = await database.ExecuteAsync(sql, value);
                return row;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        ///２回目以降の初回表示フラグ
        /// </summary> 
        public async Task<TB_USER_SEND_FLG> GetUserSendFlgAsync()
        {
            try
            {
                // Returns the first flag row, or null when the table is empty; the table exists
                // only after CreateTbUserSendFlg, so calling earlier ends in DBReadException.
                return await database.Table<TB_USER_SEND_FLG>().FirstOrDefaultAsync();
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }


        /// <summary>
        /// Deletes the tb product all fav items. 
        /// </summary>
        /// <param name="Count"></param>
        /// <returns></returns> 
        public async Task<int> DeleteAllProductFavAsync (int Count)
        {
            try
            {
                for(int i =0; i < Count; i ++)
                    await database.DeleteAllAsync<TB_PRODUCT_FAV_ITEM>();
                // The returned value is the Count argument itself, not a number of rows removed.
                return Count;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// saves the user item.
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public async Task<int> saveUserItem(WA0020Response user)
        {
            try
            {
                // The table is emptied first so it holds exactly the one user row written below.
                Log.Trace("ユーザ情報TBLのデータ削除");
                await database.DeleteAllAsync<TB_USER_ITEM>();

                // A positional INSERT with no column list binds values in the table's column
                // order, so the nine arguments must stay in that order; t_user_id2 is last because
                // ALTER TABLE ADD COLUMN in AddTableColum appends it after the existing columns.
                string sql = "INSERT INTO TB_USER_ITEM VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)";
                var row = await database.ExecuteAsync(sql,
                    user.Error_code,
                    user.Error_message,
                    user.User_id,
                    user.Brand_name,
                    user.Brand_id,
                    user.Kiki_cd,
                    user.Br_url_w_sp,
                    user.Fre_kbn,
                    user.T_user_id2
                );

                // ExecuteAsync returns the rows affected, which is 1 after a successful insert.
                return row;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }
        /// <summary>
        /// Gets the user id2 asny.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public async Task<String> GetUserId2Asny(String userId)
        {
            try
            {
                // ExecuteScalarAsync reads the first column of the first row; with no matching
                // User_id it returns the default, which for string is null.
                string sql = "SELECT t_user_id2 FROM TB_USER_ITEM WHERE User_id = ?";
                var row = await database.ExecuteScalarAsync<string>(sql, userId);
                return row;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e); 
            }
        }
        /// <summary>
        /// ２回目以降の初回表示フラグ
        ///  初回表示フラグの更新
        /// </summary>
        /// <param name="colum"></param>
        /// <param name="ifFistTime"></param>
        /// <returns></returns>
        public async Task<int> UpdateTbUserSendFlg(String colum,String ifFistTime)
        {
            try
            {
                // Sets the named column to 1 on each flag row whose first_time equals the bound
                // value; as with UpdateTbUserSendFlgToZero, colum must be a real column name
                // because it is inserted into the SQL text.
                string sql = $"UPDATE TB_USER_SEND_FLG SET {colum} = 1 WHERE first_time = ?";
                var row = await database.ExecuteAsync(sql, ifFistTime);
                return row;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }
        /// <summary>
        /// ２回目以降の初回表示フラグ
        /// </summary>
        /// <returns></returns>
        public async Task<int> SetFirstTime()
        {
            try
            {

                // Moves rows from first_time 0 to 1; a second call changes nothing and returns 0,
                // so the result shows whether this call made the transition.
                string sql = "UPDATE TB_USER_SEND_FLG SET first_time = 1 WHERE first_time = 0";
                var row = await database.ExecuteAsync(sql);
                return row;

            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }
        /// <summary>
        /// ２回目以降の初回表示フラグ
        /// </summary>
        public async Task<TB_USER_SEND_FLG> SelectFirstTime()
        {
            try
            {
                // Same read as GetUserSendFlgAsync: the first flag row, or null when the table has
                // no rows.
                return await database.Table<TB_USER_SEND_FLG>().FirstOrDefaultAsync();
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// ２回目以降の初回表示フラグ
        /// </summary>
        public async Task<int> AddTableColum()
        {
            try
            {
                // TB_USER_ITEMにt_user_id2列を追加
                string sql = "ALTER TABLE TB_USER_ITEM ADD COLUMN t_user_id2 TEXT";
                // The statement returns no rows, so the scalar result is 0; SQLite rejects adding
                // a column that already exists, so a repeat call ends in DBReadException and
                // callers must check before running it again.
                var row = await database.ExecuteScalarAsync<int>(sql);
                return row;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// ２回目以降の初回表示フラグ
        /// </summary>
        public async Task DeleteTbIfExit()
        {
            try
            {
                // IF EXISTS turns a missing table into a no-op; once dropped, the NewsFeeds
                // methods fail until the table is created again, which this class does only in its
                // constructor.
                string sql = $"DROP TABLE IF EXISTS NewsFeeds";
                var row = await database.ExecuteScalarAsync<int>(sql);
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);

            }
        }
        /// <summary>
        /// Synchronous: blocks until the table exists and the starting row is written.
        /// </summary>
        public void CreateTbUserSendFlg()
        {
            try
            {
                // Creation is idempotent, but the insert after it runs on every call; CheckTbExit
                // reports whether the table is already there before this is called.
                database.CreateTableAsync<TB_USER_SEND_FLG>().Wait();
                database.InsertAsync(new TB_USER_SEND_FLG(false)).Wait();

            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        public async Task<int> CheckTbExit()
        {
            try
            {
                // sqlite_master lists schema objects and table names are unique, so the count is 1
                // when TB_USER_SEND_FLG exists and 0 otherwise.
                string sql = $"SELECT count(*) FROM sqlite_master WHERE TYPE = 'table' AND name = 'TB_USER_SEND_FLG'";
                var row = await database.ExecuteScalarAsync<int>(sql);
                return row;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Gets the topics async.
        /// </summary>
        /// <returns>The topics async.</returns>
        public async Task<List<Topic>> GetTopicsAsync()
        {
            try
            {
                // Loads all topics; filtering happens in memory because IsValid needs the whole
                // set.
                var topicList = await database.Table<Topic>().ToListAsync();
                // Each topic is checked against an array of every loaded topic, so whether one
                // topic stays can depend on the others in the table.
                return topicList.FindAll(x => x.IsValid(topicList.ToArray()));
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Saves the topic async.
        /// </summary>
        /// <returns>The topic async.</returns>
        /// <param name="topics">Topics.</param>
        public async Task<int> SaveTopicAsync(List<Topic> topics)
        {
            try
            {
                // Passing false runs each insert on its own rather than in one transaction, so a
                // failure part-way leaves the earlier rows stored; the table is not cleared here,
                // so DeleteTopicAsync must run first to replace the list.
                var result = await database.InsertAllAsync(topics, false);
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// Deletes the topic async.
        /// </summary>
        /// <returns>The topic async.</returns>
        public Task<int> DeleteTopicAsync()
        {
            try
            {
                // The task is returned without await, so only errors raised while starting the
                // call reach this catch; failures during execution arrive unwrapped when the
                // caller awaits the task. The same holds for every method here that returns the
                // database task directly.
                var result = database.ExecuteAsync("DELETE FROM [Topic]");
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// NewsFeeds
        /// </summary>
        /// <param name="newsFeedsList"></param>
        /// <returns>The news feeds async.</returns>
        public async Task<int> SaveNewsFeedsAsync(List<NewsFeeds> newsFeedsList)
        {
            try
            {
                // Replaces the whole table, so read flags set by SetNewsHasRead are not carried
                // over to the new list.
                await DeleteNewsFeedsAsync();
                var result = await database.InsertAllAsync(newsFeedsList, false);
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// Sets the news has read.
        /// </summary>
        /// <returns>The news has read.</returns>
        /// <param name="newsID">News ID.</param>
        public async Task<int> SetNewsHasRead(string newsID)
        {
            try
            {
                // id
                string sql = "UPDATE NewsFeeds SET read=1 WHERE id=?";
                var result = await database.ExecuteAsync(sql, new object[] { newsID });
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// GetNewsFeed
        /// </summary>
        /// <returns>NewsFeedsの一覧.</returns>
        public async Task<List<NewsFeeds>> GetNewsFeed()
        {
            try
            {
                var result = await database.Table<NewsFeeds>().ToListAsync();
                // Removes duplicate ids, keeping the first occurrence in table order.
                for (var i = 0; i < result.Count; i++)
                {
                    // Walking j backwards means RemoveAt only shifts entries already checked. For
                    // ids A,B,A,C,B: pass i=0 removes the second A, giving A,B,C,B; pass i=1
                    // removes the last B, giving A,B,C.
                    for (var j = result.Count - 1; j > i; j--)
                    {
                        if (result[i].id == result[j].id)
                        {
                            result.RemoveAt(j);
                        }
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Deletes the news feeds async.
        /// </summary>
        /// <returns>The news feeds async.</returns>
        public Task<int> DeleteNewsFeedsAsync()
        {
            try
            {
                // Clears every feed row; SaveNewsFeedsAsync calls this before inserting.
                var result = database.ExecuteAsync("DELETE FROM [NewsFeeds]");
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// Deletes the site async.
        /// </summary>
        /// <returns>The site async.</returns>
        public Task<int> DeleteMemberSiteAsync()
        {
            try
            {
                // Clears all member sites; SaveSitesAsync appends, so this runs first when the
                // list is replaced.
                var result = database.ExecuteAsync("DELETE FROM [MemberSiteItem]");
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// Saves the sites async.
        /// </summary>
        /// <returns>The sites async.</returns>
        /// <param name="sites">Sites.</param>
        public async Task<int> SaveSitesAsync(List<MemberSiteItem> sites)
        {
            try
            {
                // Inserts without clearing and without a transaction, returning the number of rows
                // inserted.
                var result = await database.InsertAllAsync(sites, false);
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        public async Task<List<MemberSiteItem>> GetMemberSiteAsync()
        {
            try
            {
                var sitesList = await database.Table<MemberSiteItem>().ToListAsync();
                // Same whole-set validity check as GetTopicsAsync: each site is judged against the
                // full list.
                return sitesList.FindAll(x => x.IsValid(sitesList.ToArray()));
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }


        /// <summary>
        /// Gets the profile async.
        /// </summary>
        /// <returns>The profile async.</returns>
        public async Task<List<Profile>> GetProfileAsync()
        {
            try
            {
                // Returns every row; the filters in this class treat the first row as the user's
                // profile.
                var allProfiles = await database.Table<Profile>().ToListAsync();
                return allProfiles;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Saves the profile async.
        /// </summary>
        /// <returns>The profile async.</returns>
        /// <param name="profile">Profile.</param>
        public async Task<int> SaveProfileAsync(Profile profile)
        {
            try
            {
                // Insert-or-replace keys on the model's primary key, so saving an existing profile
                // overwrites it instead of adding a row.
                var count = await database.InsertOrReplaceAsync(profile);
                Log.Event($"-----count------{count}");
                // News visibility in GetNewsItemsAsync depends on the profile, so the unread news
                // count can change after a save and listeners are told to refresh.
                Microsoft.Maui.Controls.MessagingCenter.Send(this, "NEWS_COUNT_UPDATED");
                return count;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// Gets the user async.
        /// </summary>
        /// <returns>The user async.</returns>
        public async Task<User> GetUserAsync()
        {
            try
            {
                // The User table is kept to one row by SaveUserAsync; this returns that row, or
                // null when none is saved.
                var user = await database.Table<User>().FirstOrDefaultAsync();

                return user;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Gets the notice async.
        /// </summary>
        /// <returns>The notice by identifier.</returns>
        /// <param name="id">Identifier.</param>
        public Task<List<NewsFeeds>> GetNoticeByID(string id)
        {
            try
            {
                // Queries NewsFeeds, not NoticeItem, for rows whose id equals the argument; the
                // Where is translated into an SQL equality test.
                var notic = database.Table<NewsFeeds>().Where(item => item.id.Equals(id)).ToListAsync();
                return notic;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        //*****************Notice****
        /// <summary>
        /// Gets the notice items async.
        /// </summary>
        /// <returns>The notice items async.</returns>
        public async Task<List<NoticeItem>> GetNoticeItemsAsync()
        {
            List<NoticeItem> noticeItems = new List<NoticeItem>();
            for (int i = 0; i < 10; i++)
            {
                noticeItems.Add(new NoticeItem()
                {
                    notificationId = i,
                    os = "i/a",
                    title = $"test{i}",
                    message = "test",
                    url = "http://www.google.co.jp",
                    startDate = "20191201 0000",
                    endDate = "99991231 0000"
                });
            }

            return noticeItems;
        }

        //*****************News****
        /// <summary>
        /// Gets the news items async.
        /// </summary>
        /// <returns>The news items async.</returns>
        public async Task<List<NewsBaseItem>> GetNewsItemsAsync()
        {
            try
            {
                // The current time in the API's string format; the ordinal comparisons below put
                // dates in order only if this format and the stored expiration strings are
                // fixed-width with the largest unit first.
                var now = AppDateTimeConverter.GetApiDateTime(DateTime.Now);

                // Newest start time first; the later LINQ filters keep this order.
                var items = await database.Table<NewsBaseItem>().OrderByDescending(NewsItem => NewsItem.expiration_from)
                    .ToListAsync();
                // Same whole-set validity check as topics: each item is judged against every
                // loaded news item.
                items = items.FindAll(x => x.IsValid(items.ToArray()));

                // Keeps items whose window contains now, inclusive at both ends, and whose
                // show_rank and show_keiyaku arrays start with an empty string; an empty array
                // makes the index throw, which becomes DBReadException.
                var newsList = items.Where(item => string.Compare(item.expiration_from, now, StringComparison.Ordinal) <= 0)
                    .Where(item => string.Compare(item.expiration_to, now, StringComparison.Ordinal) >= 0)
                    .Where(item => item.show_rank[0] == "")
                    .Where(item => item.show_keiyaku[0] == "").ToList();

                // The profile is read through the shared App.DataBase instance; with no profile
                // stored, the demographic filters are skipped and all date-valid items are
                // returned.
                var UserProfiles = await App.DataBase.GetProfileAsync();
                if (UserProfiles.Count > 0) {
                    Profile UserProfile = UserProfiles[0];
                    // An empty relation or sex matches everyone, otherwise the profile value must
                    // be a substring. Each age entry is the lower bound of a ten-year band:
                    // profile age 34 matches entry 30 because 30 <= 34 and 40 > 34, but not 20.
                    // City and zip arrays need an exact element match unless their first element
                    // is empty. Non-numeric ages make Int32.Parse throw.
                    newsList = newsList.Where(item => string.IsNullOrEmpty(item.relation) || item.relation.Contains(UserProfile.relation))
                        .Where(item => string.IsNullOrEmpty(item.sex) || item.sex.Contains(UserProfile.sex)) 
                        .Where(item => item.age[0] == "" || item.age.ToList().Exists(a => Int32.Parse(a) <= Int32.Parse(UserProfile.age) && Int32.Parse(a) + 10 > Int32.Parse(UserProfile.age)))
                        .Where(item => item.city[0] == "" || item.city.Contains(UserProfile.cityCode))
                        .Where(item => item.kyojyuzip[0] == "" || item.kyojyuzip.Contains(UserProfile.zipcode)).ToList();

                }
                return newsList;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Gets the news unread count async.
        /// </summary>
        /// <returns>The news unread count async.</returns>
        public async Task<int> GetNewsUnReadCountAsync()
        {
            try
            {
                var result = await GetNewsItemsAsync();
                // Counts only items that pass every visibility filter and whose news_read is the
                // string "0", so the badge matches the list the user can see.
                return result.Where(item => item.news_read == "0").ToList().Count;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Sets the news gift has saved.
        /// </summary>
        /// <returns>The news gift has saved.</returns>
        /// <param name="newsID">News ID.</param>
        public async Task<int> SetNewsGiftHasSaved(string newsID)
        {
            try
            {
                // id
                string sql = "UPDATE NewsBaseItem SET gift_saved=1 WHERE news_id=?";
                var result = await database.ExecuteAsync(sql, new object[] { newsID });
                // Tells listeners to recount, since saved-gift state is part of what the news
                // screens show.
                Microsoft.Maui.Controls.MessagingCenter.Send(this, "NEWS_COUNT_UPDATED");
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// Gets whether the news gift is not yet saved.
        /// </summary>
        /// <returns>The news gift has saved.</returns>
        /// <param name="newsID">News ID.</param>
        public async Task<bool> GetIfNewsGiftSaved(string newsID)
        {
            try
            {
                // Loads every news row and filters in memory.
                var nList = await database.Table<NewsBaseItem>().ToListAsync();
                // True means a row with this news_id exists and its gift_saved is still "0"; a
                // saved gift and an unknown id both give false.
                return nList.Where(item => item.gift_saved == "0" && item.news_id == newsID).Count() > 0;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        public async Task<bool> GetIfNewsHeaderDisplay()
        {
            try
            {
                // Reads all news rows with no date or profile filtering; the sort order does not
                // affect the count.
                var newsItems = await database.Table<NewsBaseItem>().OrderByDescending(NewsItem => NewsItem.expiration_from).ToListAsync();
                // Any row whose inpoint is set and not "0" makes the header show.
                var noticesHeaderInpoint = newsItems.Where(item => !string.IsNullOrEmpty(item.inpoint) && item.inpoint != "0").ToList().Count;
                if (noticesHeaderInpoint > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Gets the notice not read count async.
        /// </summary>
        /// <returns>The notice not read count async.</returns>
        public async Task<int> GetNoticeNotReadCountAsync()
        {
            try
            {
                // Counts notices whose push_read is 0 among those returned by GetNoticeItemsAsync.
                var result = await GetNoticeItemsAsync();
                return result.Where(item => item.push_read == 0).ToList().Count;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Sets the notice has read.
        /// </summary>
        /// <returns>The notice has read.</returns>
        /// <param name="noticeID">Notice ID.</param>
        public async Task<int> SetNoticeHasRead(int noticeID)
        {
            try
            {
                // notificationId
                string sql = "UPDATE NoticeItem SET push_read=1 WHERE notificationId=?";
                // Returns the rows updated; a notice delivered again later comes back unread,
                // because SaveNoticesByJsonAsync resets push_read to 0 and SaveNoticesAsync
                // replaces the stored row.
                var result = await database.ExecuteAsync(sql, new object[] { noticeID });
                // Listeners recount unread notices after the flag changes.
                Microsoft.Maui.Controls.MessagingCenter.Send(this, "NOTICE_COUNT_UPDATED");
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        // ポップアップをフィルタリングする。
        public List<PopUpItem> FilteByProfile(List<PopUpItem> ItemList){
            // Blocks on the profile query with Result, so the calling thread waits for the
            // database.
            try
            {
                var UserProfiles = database.Table<Profile>().ToListAsync().Result;

                // With no stored profile every pop-up is dropped, unlike GetNewsItemsAsync, which
                // keeps all news when no profile exists.
                if (UserProfiles.Count > 0)
                {
                    Profile UserProfile = UserProfiles[0];
                    // Same band and membership rules as the news filter, except that only the
                    // empty string counts as "no restriction" for relation and sex: a null there
                    // reaches Contains and the resulting exception becomes DBReadException.
                    return ItemList.Where(item =>
                        (item.relation == "" || item.relation.Contains(UserProfile.relation))
                        && (item.sex == "" || item.sex.Contains(UserProfile.sex))
                       && (item.age[0] == "" || item.age.ToList()
                           .Exists(a => Int32.Parse(a) <= Int32.Parse(UserProfile.age) &&
                                        Int32.Parse(a) + 10 > Int32.Parse(UserProfile.age)))
                           && (item.city[0] == "" || item.city.Contains(UserProfile.cityCode))
                                   && (item.kyojyuzip[0] == "" || item.kyojyuzip.Contains(UserProfile.zipcode))
                ).ToList();
                }
                else{
                    return new List<PopUpItem>();
                }
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        public  List<PopUpItem> GetPopUpItemsAsync()
        {
            try
            {
                // Returns the cached list itself, not a copy, so callers share one instance until
                // GetPopUpItem replaces the field.
                return PopUpItems;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        public async Task<int> GetPopUpItem()
        {
            try
            {
                // Newest start first; the loaded list is assigned to the shared field before
                // validation.
                PopUpItems = await database.Table<PopUpItem>().OrderByDescending(PopUpItem => PopUpItem.from).ToListAsync();
                // ToArray inside the predicate still sees the full loaded list, because the field
                // is reassigned only after FindAll returns.
                PopUpItems = PopUpItems.FindAll(x => x.IsValid(PopUpItems.ToArray()));
                // The result is the number of valid pop-ups now cached for GetPopUpItemsAsync.
                return PopUpItems.Count;


            }

            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }

        }

        /// <summary>
        /// Saves the popup items async.
        /// </summary>
        /// <returns>The popup items async.</returns>
        /// <param name="popupItems">Popup items.</param>
        public async Task<int> SavePopUpItem(List<PopUpItem> popupItems)
        {
            try
            {
                int delCount = 0;

                _ = database.TableMappings;

                // 既存データを削除
                var popupItemsFromDB = await database.Table<PopUpItem>().ToListAsync();
                // Removes each stored pop-up by id inside one transaction, which empties the rows
                // present when the table was read.
                if (popupItemsFromDB != null && popupItemsFromDB.Count > 0)
                {
                    // トランザクションで更新する(delete)
                    await database.RunInTransactionAsync(sQLiteConnection =>
                    {
                        foreach (var i in popupItemsFromDB)
                        {
                            // The id is bound as a parameter; delCount only counts attempted
                            // deletes and is not returned.
                            sQLiteConnection.Execute("DELETE FROM PopUpItem WHERE id=? ", new object[] { i.id });
                            delCount++;
                        }
                    });
                }
                int count = 0;

                // 新規データインサート
                await database.RunInTransactionAsync(obj =>
                {
                    // Insert runs in a second, separate transaction, so if it fails the delete
                    // above is already committed and the table stays without the old rows.
                    foreach (var item in popupItems)
                    {
                        // InsertOrReplace returns 1 per row written, so count normally equals the
                        // number of items passed in.
                        count += obj.InsertOrReplace(item);
                    }
                });
                return count;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

/// <summary>
/// Saves the news async.
/// </summary>
/// <returns>The news async.</returns>
/// <param name="newsItems">News items.</param>
public async Task<int> SaveNewsAsync(List<NewsBaseItem> newsItems)
        {
            try
            {
                Log.Event("[SaveNewsAsync] イベント start");
                int delCount = 0;

                // Stored rows are read first so per-user state can be copied before the table is
                // rewritten.
                var noticesFromDB = await database.Table<NewsBaseItem>().ToListAsync();
                if (noticesFromDB != null && noticesFromDB.Count > 0)
                {

                    // For each incoming item that matches a stored news_id, the stored gift_saved
                    // and news_read win over the server copy; for example, a stored item already
                    // read and gift-saved stays read and saved after refresh.
                    foreach(NewsBaseItem newitem in newsItems)
                    {
                        var currIdx = noticesFromDB.FindIndex(a => a.news_id == newitem.news_id);
                        if (currIdx >= 0)
                        {
                            // ★★通知取得後の更新情報を保存する。
                            newitem.gift_saved = noticesFromDB[currIdx].gift_saved;
                            newitem.news_read = noticesFromDB[currIdx].news_read;
                        }
                    }


                    // 既存データを削除
                    await database.RunInTransactionAsync(sQLiteConnection =>
                    {
                        // Each stored row is deleted by news_id in one transaction; stored items
                        // missing from the new list are dropped together with their flags.
                        foreach (var i in noticesFromDB)
                        {
                            sQLiteConnection.Execute("DELETE FROM NewsBaseItem WHERE news_id=? ", new object[] { i.news_id });
                            delCount++;
                        }
                        Log.Event($"[SaveNewsAsync] delete complete");
                    });
                    Log.Event($"[SaveNewsAsync] delete commit");
                }
                int count = 0;

                // 新規データインサート
                await database.RunInTransactionAsync(obj =>
                {
                    // The insert transaction is separate from the delete, so a failure here leaves
                    // the table without the old rows.
                    foreach (var item in newsItems)
                    {
                        count += obj.InsertOrReplace(item);
                    }
                    Log.Event($"[SaveNewsAsync] insert complete");
                });
                Log.Event($"[SaveNewsAsync] insert commit");
                // Read and gift flags may have changed through the new list, so listeners recount
                // unread news.
                Microsoft.Maui.Controls.MessagingCenter.Send(this, "NEWS_COUNT_UPDATED");
                return count;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// Takes raw push payloads, each a JSON array of notices, and returns the number stored;
        /// errors are logged and reported, never thrown.
        /// </summary>
        public async Task<int> SaveNoticesByJsonAsync(List<string> jsonArr)
        {
            Log.Event($"[SaveNoticesByJsonAsync] Push通知を保存　イベント start");

            // A null or empty batch returns 0 without touching the database.
            if (jsonArr == null || jsonArr.Count == 0)
            {
                Log.Trace("[SaveNoticesByJsonAsync] No. 00");
                return 0;
            }
            Log.Trace($"[SaveNoticesByJsonAsync] json array {jsonArr.ToArray()}");

            var noticeItems = new List<NoticeItem>();
            foreach (var noticeJson in jsonArr)
            {
                // Blank payloads are skipped rather than parsed.
                if (string.IsNullOrWhiteSpace(noticeJson))
                {
                    Log.Trace($"[SaveNoticesByJsonAsync] No. 01 {noticeJson}");
                    continue;
                }

                List<NoticeItem> noticesFromJson = null;
                try
                {
                    // A payload that fails to parse is logged and reported through ExceptionCheck,
                    // leaves noticesFromJson null, and is then skipped.
                    noticesFromJson = JsonConvert.DeserializeObject<List<NoticeItem>>(noticeJson);
                    Log.Trace($"[SaveNoticesByJsonAsync] No. 02");
                }
                catch (Exception e)
                {
                    Log.Trace($"[SaveNoticesByJsonAsync] No. 03");
                    Log.Error("", e);
                    ExceptionCheck.DBExceptionCheck(e, PageID.Other);
                }
                if (noticesFromJson == null || noticesFromJson.Count == 0)
                {
                    Log.Trace($"[SaveNoticesByJsonAsync] No. 04");
                    continue;
                }

                foreach (var notice in noticesFromJson)
                {
                    if (notice == null)
                    {
                        Log.Trace($"[SaveNoticesByJsonAsync] No. 05");
                        continue;
                    }
                    // Every incoming notice is marked unread, overriding whatever the payload
                    // held.
                    notice.push_read = 0;

                    // Deduplicates by notificationId across all payloads, keeping the last copy at
                    // the end: payloads [1,2] then [1] give [2,1], with the second copy of notice
                    // 1.
                    var currentIndex = noticeItems.FindIndex(n => n.notificationId == notice.notificationId);
                    if (currentIndex >= 0)
                    {
                        Log.Trace($"[SaveNoticesByJsonAsync] No. 06 {currentIndex}, {notice}");
                        noticeItems.RemoveAt(currentIndex);
                    }
                    noticeItems.Add(notice);
                    Log.Trace($"[SaveNoticesByJsonAsync] No. 07");
                }

            }
            // When every payload was blank, unparsable or empty, nothing reaches SaveNoticesAsync.
            if (noticeItems.Count == 0)
            {
                Log.Trace($"[SaveNoticesByJsonAsync] No. 08");
                return 0;
            }


            var count = 0;
            try
            {
                // A failure in SaveNoticesAsync is caught here, reported and logged, leaving count
                // at 0 for the caller.
                count = await SaveNoticesAsync(noticeItems);
            }
            catch (Exception e)
            {
                ExceptionCheck.DBExceptionCheck(e, PageID.Other);
                Log.Trace($"[SaveNoticesByJsonAsync] No. 09");
                Log.Error("", e);
            }
            Log.Trace($"[SaveNoticesByJsonAsync] No. 10 Count {count}");
            Log.End($"[SaveNoticesByJsonAsync] End");
            return count;
        }


        /// <summary>
        /// Saves the notices async.
        /// </summary>
        /// <returns>The notices async.</returns>
        /// <param name="noticeItems">Notice items.</param>
        public async Task<int> SaveNoticesAsync(List<NoticeItem> noticeItems)
        {
            // Unlike news and pop-ups, this keeps stored notices that are still within their dates
            // and only prunes expired ones before inserting.
            try
            {
                Log.Event($"[SaveNoticesAsync] Push通知を保存　イベント start ");

                // 値が無いならSQLiteに入力せず終わり
                if (noticeItems == null || noticeItems.Count == 0)
                {
                    Log.Trace($"[SaveNoticesAsync] No. 00");
                    return 0;
                }

                int delCount = 0;


                // 古いデータを削除
                var noticesFromDB = await database.Table<NoticeItem>().ToListAsync();
                // Only stored notices outside their display window are deleted, so a notice not
                // re-delivered keeps its push_read state until it expires.
                if (noticesFromDB != null && noticesFromDB.Count > 0)
                {
                    await database.RunInTransactionAsync(sQLiteConnection =>
                    {
                        foreach (var i in noticesFromDB)
                        {
                            // Uses the same date rule as the incoming filter below, so both old
                            // and new notices are judged against the current local time.
                            if (!ShouldNoticeShowByDate(i))
                            {
                                sQLiteConnection.Execute("DELETE FROM NoticeItem WHERE notificationId=? ", new object[] { i.notificationId });
                                delCount++;
                            }
                        }
                    });
                }
                Log.Trace($"[SaveNoticesAsync] No. 01 delCount: {delCount}");

                // Platform情報 の取得
                var runtimePlatform = DeviceInfo.Platform == DevicePlatform.Android ? "a" : "i";
                // Android maps to "a" and every other platform to "i". The filter just above keeps
                // incoming notices that are inside their date window and whose os is blank or
                // contains that letter, so an os of "i/a" matches both.
                Log.Trace($"[SaveNoticesAsync] No. 02 runtimePlatform: {runtimePlatform}");
                // 新規データインサート フィルタリング
                var newNotices = noticeItems.Where(newItem => ShouldNoticeShowByDate(newItem) && (string.IsNullOrWhiteSpace(newItem.os) || newItem.os.Contains(runtimePlatform))).ToList();
                Log.Trace($"[SaveNoticesAsync] No. 03 newNotices: {newNotices}");
                var count = 0;
                // Insert-or-replace by key means a re-delivered notice overwrites the stored copy,
                // including its push_read.
                await database.RunInTransactionAsync(obj =>
                {
                    foreach (var item in newNotices)
                    {
                        count += obj.InsertOrReplace(item);
                    }
                });
                Log.Trace($"[SaveNoticesAsync] No. 04 count: {count}");
                // Notice counts change after the prune and insert, so listeners recount.
                Microsoft.Maui.Controls.MessagingCenter.Send(this, "NOTICE_COUNT_UPDATED");
                Log.End($"[SaveNoticesAsync] Push通知を保存　イベント end");
                return count;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// Decides whether a notice is inside its display window at the current local time.
        /// </summary>
        private bool ShouldNoticeShowByDate(NoticeItem item)
        {
            try
            {
                // Stored dates look like "yyyyMMdd HHmm"; removing the space gives the same
                // twelve-digit layout as today below, and equal-length digit strings compare in
                // time order.
                var startDay = item.startDate.Replace(" ", "");
                var endDay = item.endDate.Replace(" ", "");
                var today = DateTime.Now.ToString("yyyyMMddHHmm");
                // Both ends are inclusive; a notice starting at this minute or ending at this
                // minute is shown.
                var shouldShow = startDay.CompareTo(today) <= 0 && endDay.CompareTo(today) >= 0;
                Log.Trace($"ShouldNoticeShowByDate　shouldShow: {shouldShow}, startDay: {startDay}, endDay: {endDay}, today: {today}");
                return shouldShow;
            }
            catch (Exception e)
            {
                // Null start or end dates throw and surface as DBReadException, which inside
                // SaveNoticesAsync aborts the prune transaction.
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// エラーログ：クーポン
        /// </summary>
        /// <param name="couponLog">CouponLog.</param>
        public Task<int> InsertCouponErrorLogAsync(CouponLog couponLog)
        {
            try
            {
                // Appends one coupon error-log row and returns the task for the caller to await.
                var result = database.InsertAsync(couponLog);
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// エラーログ：全部取得
        /// </summary>
        /// <returns>ログ.</returns>
        public Task<List<CouponLog>> getAllCouponErrorLogAsync()
        {
            try
            {
                // Returns every stored coupon error-log row in table order.
                return database.Table<CouponLog>().ToListAsync();
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// エラーログ：クリア
        /// </summary>
        public Task<int> clearCouponErrorLogAsync()
        {
            try
            {
                // Empties the coupon error log in one statement.
                return database.ExecuteAsync("DELETE FROM CouponLog");
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// デバッグログ：挿入
        /// </summary>
        /// <param name="debugLog">DebugLog.</param>
        public Task<int> InsertDebugErrorLogAsync(DebugLog debugLog)
        {
            try
            {
                // Appends one debug-log row.
                var result = database.InsertAsync(debugLog);
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// デバッグログ：全部取得
        /// </summary>
        /// <returns>ログ.</returns>
        public Task<List<DebugLog>> getAllDebugErrorLogAsync()
        {
            try
            {
                // Returns every stored debug-log row.
                return database.Table<DebugLog>().ToListAsync();
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// デバッグログ：クリア
        /// </summary>
        public Task<int> clearDebugErrorLogAsync()
        {
            try
            {
                // Empties the debug log in one statement.
                return database.ExecuteAsync("DELETE FROM DebugLog");
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// Saves the User.
        /// </summary>
        /// <returns>The user.</returns>
        /// <param name="user">User.</param>
        public async Task<int> SaveUserAsync(User user)
        {
            try
            {
                // Clearing first keeps the User table at one row; the delete and insert are
                // separate statements, so a failed insert leaves no user stored.
                await database.DeleteAllAsync<User>();
                var result = await database.InsertAsync(user);
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        public async Task DeleteUserAsync()
        {
            try
            {
                // Removes the saved user, after which GetUserAsync returns null.
                await database.DeleteAllAsync<User>();
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }


        /// <summary>
        /// エリアクーポンを取得する。
        /// </summary>
        /// <returns>クーポン.</returns>
        public Task<List<CouponItem>> GetCouponAreaItemsAllAsync()
        {
            try
            {
                // Returns all area coupons, with no area, category or date filtering.
                return database.Table<CouponItem>().ToListAsync();
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        public Task<List<CouponFavItem>> GetCouponById(string id)
        {
            try
            {
                // Looks up nationwide favorite coupons by shgrid; the result is a list because
                // several rows can share the id.
                var cp = database.Table<CouponFavItem>().Where(item => item.shgrid == id).ToListAsync();
                return cp;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        public Task<List<CouponItem>> GetareaCouponById(string id, string area)
        {
            try
            {
                // Matches both shgrid and area, since the same coupon id can be stored once per
                // area.
                var cp = database.Table<CouponItem>().Where(item => item.shgrid == id && item.area == area).ToListAsync();
                return cp ;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// お気に入り全国クーポンを取得する。
        /// </summary>
        /// <returns>クーポン.</returns>
        public Task<List<CouponFavItem>> GetCouponFavItemsAllAsync()
        {
            try
            {
                // Returns every nationwide favorite coupon, with no date filtering.
                return database.Table<CouponFavItem>().ToListAsync();
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        public async Task<List<CouponBaseItem>> GetCouponItemsAsync(string area, CouponBaseViewModel viewModel,
            string now)
        {
             return new List<CouponBaseItem>() { new CouponBaseItem() };
        }

        public async Task<List<CouponFavItem>> GetCouponFavItemsAsync(string category, string now)
        {
            try
            {
                // A blank category returns every favorite coupon still within its validity window.
                if (string.IsNullOrWhiteSpace(category))
                {
                    var allCouponItems = await database.Table<CouponFavItem>().ToListAsync();
                    return allCouponItems.Where(e =>
                        string.Compare(e.expiration_from, now, StringComparison.Ordinal) <= 0 &&
                        string.Compare(e.expiration_to, now, StringComparison.Ordinal) >= 0).ToList();
                }

                // The category filter runs in SQL; the date window is then applied in memory with
                // ordinal string comparison, so now must use the same fixed-width format as the
                // expiration fields.
                var couponItemsByCategoryId =
                    await database.Table<CouponFavItem>().Where(e => e.category_id == category).ToListAsync();
                return couponItemsByCategoryId.Where(e =>
                    string.Compare(e.expiration_from, now, StringComparison.Ordinal) <= 0 &&
                    string.Compare(e.expiration_to, now, StringComparison.Ordinal) >= 0).ToList();
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        public async Task<List<CouponItem>> GetCouponAreaItemsAsync(string area, string category, string now)
        {
            try
            {
                // Four cases: neither filter, category only, area only, or both; each then applies
                // the same inclusive date window.
                if (string.IsNullOrWhiteSpace(area))
                {
                    if (string.IsNullOrWhiteSpace(category))
                    {
                        var allCouponItems = await database.Table<CouponItem>().ToListAsync();
                        return allCouponItems.Where(e =>
                            string.Compare(e.expiration_from, now, StringComparison.Ordinal) <= 0 &&
                            string.Compare(e.expiration_to, now, StringComparison.Ordinal) >= 0).ToList();
                    }

                    // No area given: filter by category alone.
                    var couponItems = await database.Table<CouponItem>().Where(e => e.category_id == category)
                        .ToListAsync();
                    return couponItems.Where(e =>
                        string.Compare(e.expiration_from, now, StringComparison.Ordinal) <= 0 &&
                        string.Compare(e.expiration_to, now, StringComparison.Ordinal) >= 0).ToList();
                }

                if (string.IsNullOrWhiteSpace(category))
                {
                    // Area given with blank category: every category in that area.
                    var couponItems = await database.Table<CouponItem>().Where(e => e.area.Equals(area))
                        .ToListAsync();
                    return couponItems.Where(e =>
                        string.Compare(e.expiration_from, now, StringComparison.Ordinal) <= 0 &&
                        string.Compare(e.expiration_to, now, StringComparison.Ordinal) >= 0).ToList();
                }

                // Both given: the row must match area and category.
                var couponItemList = await database.Table<CouponItem>().Where(e => (e.area == area && e.category_id == category))
                    .ToListAsync();
                return couponItemList.Where(e =>
                    string.Compare(e.expiration_from, now, StringComparison.Ordinal) <= 0 &&
                    string.Compare(e.expiration_to, now, StringComparison.Ordinal) >= 0).ToList();
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }


        /// <summary>
        /// エリアクーポンを削除する。
        /// </summary>
        /// <returns>The coupon async.</returns>
        public Task<int> DeleteCouponAsync(string area)
        {
            try
            {
                // The "zenkoku" area clears the whole favorite table; any other area deletes only
                // CouponItem rows tagged with it, and a null area is bound as an empty string.
                if ("zenkoku".Equals(area))
                {
                    return database.ExecuteAsync("DELETE FROM [CouponFavItem]");
                }
                return database.ExecuteAsync("DELETE FROM [CouponItem] WHERE [area] = ?", area ?? "");
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        public async Task<int> InsertCouponAsync(string area, List<CouponBaseItem> items)
        {
            try
            {
                var result = 0;
                // Mirrors DeleteCouponAsync: "zenkoku" items go to CouponFavItem, everything else
                // to CouponItem.
                if ("zenkoku".Equals(area))
                {
                    var favItems = new List<CouponFavItem>();
                    foreach (var item in items)
                    {
                        // A JSON round trip copies the properties whose serialized names match
                        // between the two models; others are left at their defaults.
                        var favItem = JsonConvert
                            .DeserializeObject<CouponFavItem>(JsonConvert.SerializeObject(item));
                        favItems.Add(favItem);
                    }

                    result = await database.InsertAllAsync(favItems, false);
                }
                else
                {
                    var couponItems = new List<CouponItem>();
                    foreach (var item in items)
                    {
                        var couponItem = JsonConvert.DeserializeObject<CouponItem>(JsonConvert.SerializeObject(item));
                        // Tags each row with its area so DeleteCouponAsync and the area queries
                        // can find it.
                        couponItem.area = area;
                        couponItems.Add(couponItem);
                    }

                    // Inserts without clearing and without a transaction; replacing an area's
                    // coupons needs DeleteCouponAsync first.
                    result = await database.InsertAllAsync(couponItems, false);
                }

                return result;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// メニュー情報を取得する。
        /// </summary>
        /// <returns>The category items async.</returns>
        public async Task<List<CategoryItem>> GetCategoryItemsAsync(string area)
        {
            try
            {
                // Matches areaname exactly, so area must be the same resource string
                // InsertCategoryAsync wrote.
                var categoryList = await database.Table<CategoryItem>().Where(item => item.areaname == area)
                    .ToListAsync();
                // Drops categories whose own IsVaild check fails.
                return categoryList.FindAll(x => x.IsVaild());
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Deletes the category async.
        /// </summary>
        /// <returns>The category async.</returns>
        public Task<int> DeleteCategoryAsync()
        {
            try
            {
                // Clears every category for all areas; InsertCategoryAsync does not clear, so this
                // runs first when reloading.
                var result = database.ExecuteAsync("DELETE FROM [CategoryItem]");
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// Stores each region's categories from one response, stamping the localized region name so
        /// GetCategoryItemsAsync can select them; returns the total rows inserted over the eleven
        /// lists.
        /// </summary>
        public async Task<int> InsertCategoryAsync(CategoryResponse response)
        {
            try
            {
                var result = 0;

                // Each InsertAsync commits on its own, so if a later region list is null or an
                // insert fails, regions already processed stay stored and the exception becomes
                // DBWriteException.
                foreach (var categoryItem in response.zenkoku)
                {
                    categoryItem.areaname = AppResources.zenkoku;
                    int i = await database.InsertAsync(categoryItem);
                    result += i;
                }

                foreach (var categoryItem in response.hokkaido)
                {
                    categoryItem.areaname = AppResources.hokkaido;
                    int i = await database.InsertAsync(categoryItem);
                    result += i;
                }

                foreach (var categoryItem in response.tohoku)
                {
                    categoryItem.areaname = AppResources.tohoku;
                    int i = await database.InsertAsync(categoryItem);
                    result += i;
                }

                foreach (var categoryItem in response.kanto)
                {
                    categoryItem.areaname = AppResources.kanto;
                    int i = await database.InsertAsync(categoryItem);
                    result += i;
                }

                foreach (var categoryItem in response.koushinetsu)
                {
                    categoryItem.areaname = AppResources.koushinetsu;
                    int i = await database.InsertAsync(categoryItem);
                    result += i;
                }

                foreach (var categoryItem in response.hokurikuTokai)
                {
                    categoryItem.areaname = AppResources.hokurikuTokai;
                    int i = await database.InsertAsync(categoryItem);
                    result += i;
                }

                foreach (var categoryItem in response.kinki)
                {
                    categoryItem.areaname = AppResources.kinki;
                    int i = await database.InsertAsync(categoryItem);
                    result += i;
                }

                foreach (var categoryItem in response.cyuugoku)
                {
                    categoryItem.areaname = AppResources.cyuugoku;
                    int i = await database.InsertAsync(categoryItem);
                    result += i;
                }

                foreach (var categoryItem in response.shikoku)
                {
                    categoryItem.areaname = AppResources.shikoku;
                    int i = await database.InsertAsync(categoryItem);
                    result += i;
                }

                foreach (var categoryItem in response.kyushu)
                {
                    categoryItem.areaname = AppResources.kyushu;
                    int i = await database.InsertAsync(categoryItem);
                    result += i;
                }

                foreach (var categoryItem in response.okinawa)
                {
                    categoryItem.areaname = AppResources.okinawa;
                    int i = await database.InsertAsync(categoryItem);
                    result += i;
                }

                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        //******************************

        /// <summary>
        /// Saves the Tb User item.
        /// </summary>
        /// <returns>The user.</returns>
        /// <param name="user">User.</param>
        public async Task<int> SaveTbUserItemAsync(WA0020Response user)
        {
            // Errors are swallowed and 0 is returned; if the delete succeeded and the insert
            // failed, the table is left empty.
            int result = 0;
            try
            {
                Log.Trace("ユーザ情報TBLのデータ削除");
                await database.DeleteAllAsync<TB_USER_ITEM>();
                Log.Trace("ユーザ情報TBLに保存する");
                // Builds the row through the TB_USER_ITEM constructor rather than the positional
                // INSERT used by saveUserItem.
                result = await database.InsertAsync(new TB_USER_ITEM(user));
                return result;
            }
            catch (Exception)
            {
                return result;

            }
        }
        public async Task<TB_USER_ITEM> GetUserItemAsync()
        {
            try
            {
                // Returns the first user row, or null when none is stored.
                return await database.Table<TB_USER_ITEM>().FirstOrDefaultAsync();
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Saves the TbCategoryItem async.
        /// </summary>
        /// <returns>The Category async.</returns>
        /// <param name="category">Category.</param>
        public async Task<int> SaveTbCategoryItemAsync(List<TB_CATEGORY_ITEM> category)
        {
            try
            {
                Log.Trace("Category情報TBLのデータ削除");
                // Full replace: the table holds exactly the list passed in, inserted without a
                // transaction.
                await database.DeleteAllAsync<TB_CATEGORY_ITEM>();
                Log.Trace("Category情報TBLに保存する");
                return await database.InsertAllAsync(category, false);
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }
        public async Task<List<TB_CATEGORY_ITEM>> GetTbCategoryItemAsync()
        {
            try
            {
                // Returns all categories in table order; the name and id lookups below search this
                // list.
                return await database.Table<TB_CATEGORY_ITEM>().ToListAsync();
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Saves the TbSubCategoryItem async.
        /// </summary>
        /// <returns>The SubCategory async.</returns>
        /// <param name="subCategory">SubCategory.</param>
        public async Task<int> SaveTbSubCategoryItemAsync(List<TB_SUB_CATEGORY_ITEM> subCategory)
        {
            try
            {
                Log.Trace("SUB_CATEGORY情報TBLのデータ削除");
                // Full replace of sub-categories, same pattern as categories.
                await database.DeleteAllAsync<TB_SUB_CATEGORY_ITEM>();
                Log.Trace("SUB_CATEGORY情報TBLに保存する");
                return await database.InsertAllAsync(subCategory, false);
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }
        public async Task<List<TB_SUB_CATEGORY_ITEM>> GetTbSubCategoryItemAsync()
        {
            try
            {
                // Returns all sub-categories; the lookups below search this list in memory.
                return await database.Table<TB_SUB_CATEGORY_ITEM>().ToListAsync();
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Saves the TbLocalItem async.
        /// </summary>
        /// <returns>The local async.</returns>
        /// <param name="local">local.</param>
        public async Task<int> SaveTbLocalItemAsync(List<TB_LOCAL_ITEM> local)
        {
            try
            {
                // Full replace of region data.
                await database.DeleteAllAsync<TB_LOCAL_ITEM>();
                return await database.InsertAllAsync(local, false);
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }
        public async Task<string> GetTbLocalNameAsync(string Local_cd)
        {
            try
            {
                // Matches local_cd exactly in SQL.
                var localItems = await database.Table<TB_LOCAL_ITEM>().Where(item => item.local_cd.Equals(Local_cd))
                    .ToListAsync();
                // The first match's name, or a fixed fallback label when the code is unknown.
                return localItems.Count>0?localItems[0].local_nm: "エリア指定なし";
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }
        public async Task<TB_USER_ITEM> GetTbUserItemAsync()
        {
            try
            {

                // ToListAsync returns a list even when empty, so the null check never fires; an
                // empty table makes the index throw, and the catch returns null.
                var result = await database.Table<TB_USER_ITEM>().ToListAsync();

                if (result != null)
                    return result[0];
                else
                    return null;
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
                return null;
            }
        }

        /// <summary>
        /// Saves the TbKenItem async.
        /// </summary>
        /// <returns>The ken async.</returns>
        /// <param name="ken">ken.</param>
        public async Task<int> SaveTbKenItemAsync(List<TB_KEN_ITEM> ken)
        {
            try
            {
                // Full replace of prefecture data.
                await database.DeleteAllAsync<TB_KEN_ITEM>();
                return await database.InsertAllAsync(ken, false);
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        public async Task<string> GetTbKenNameAsync(string ken_cd)
        {
            try
            {
               var kenItems = await database.Table<TB_KEN_ITEM>().Where(item => item.ken_cd.Equals(ken_cd))
                        .ToListAsync();
                // An unknown code leaves the list empty and the index throws, ending in
                // DBWriteException rather than a fallback.
                return kenItems[0].ken_nm;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        public async Task<string> GetLocalByKenAsync(string ken_cd)
        {
            try
            {
               var kenItems = await database.Table<TB_KEN_ITEM>().Where(item => item.ken_cd.Equals(ken_cd))
                        .ToListAsync();
                // Returns the prefecture's local_cd, which GetTbLocalNameAsync can turn into a
                // region name; an unknown code throws as above.
                return kenItems[0].local_cd;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }
        public async Task<string> GetTbSubCategoryNameAsync(string subCategory_cd)
        {
            try
            {
                // Matches SCtgr_id in SQL against the code string.
                var subCategoryItems = await database.Table<TB_SUB_CATEGORY_ITEM>()
                    .Where(item => item.SCtgr_id.Equals(subCategory_cd)).ToListAsync();
                // The first match's name, or a fixed fallback label when no sub-category has that
                // id.
                return subCategoryItems.Count>0?subCategoryItems[0].Cat_nm:"DB情報未登録";
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// Saves the TbUrlInfoItem async.
        /// </summary>
        /// <returns>The TbUrlInfoItem async.</returns>
        public async Task<int> SaveTbUrlInfoItemAsync()
        {
            try
            {
                // Fetches the URL list from the server; network failures land in the catch below
                // and return 0.
                var resObj = await AppNet.Network.URLPostAsync();
                var urlInfos = resObj.DeserializedObject;

                // Only a valid response replaces the table, so a bad response keeps the previously
                // stored URLs.
                if (urlInfos.IsValid())
                {
                    Log.Trace("url情報TBLのデータ削除");
                    await database.DeleteAllAsync<TB_URL_INFO_ITEM>();
                    Log.Trace("url情報TBLに保存する");

                    // Stores one row per link, built from a code name and its URL; GetUrl looks
                    // rows up by these codes.
                    List<TB_URL_INFO_ITEM> items = new List<TB_URL_INFO_ITEM>()
                    {
                        new TB_URL_INFO_ITEM("License", urlInfos.License),
                        new TB_URL_INFO_ITEM("Terms", urlInfos.Terms),
                        new TB_URL_INFO_ITEM("Faq", urlInfos.Faq),
                        new TB_URL_INFO_ITEM("Privacy", urlInfos.Privacy),
                        new TB_URL_INFO_ITEM("Inquiry", urlInfos.Inquiry)
                    };

                    return await database.InsertAllAsync(items, false);
                }
                else
                {
                    // An invalid response is reported with the device id; nothing is written and 0
                    // is returned.
                    ErrorLogSend.Log(App.Instance.deviceID, "1", ErrorLogSend.GetCrashlogBody("SaveTbUrlInfoItemAsync", "URL管理ファイル取得の無し"));
                }
                return 0;
            }
            catch (Exception)
            {
                // Any failure, including the network call, returns 0 instead of throwing.
                return 0;
            }
        }

        /// <summary>
        /// Saves the TbDistritItem async.
        /// </summary>
        /// <returns>The Distrit async.</returns>
        /// <param name="distrit">Distrit.</param>
        public async Task<int> SaveTbDistritItemAsync(List<TB_DISTRICT_ITEM> distrit)
        {
            try
            {
                // Full replace of district data.
                await database.DeleteAllAsync<TB_DISTRICT_ITEM>();
                return await database.InsertAllAsync(distrit, false);
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }
        
        public async Task<string> GetTbDistritNameAsync(string distrit_cd)
        {
            try
            {
                // Loads every district and compares in memory so codes can be matched by numeric
                // value.
                var districtItems = await database.Table<TB_DISTRICT_ITEM>().ToListAsync();
                // Both codes are parsed and reformatted, so leading zeros do not matter: "007"
                // matches "7". A non-numeric code in the argument or in any row checked before the
                // match throws, and the catch returns the fallback label.
                var target = districtItems.Find(item => $"{int.Parse(item.district_cd)}".Equals($"{int.Parse(distrit_cd)}"));
                return target != null ? target.district_name : "エリア指定なし";
            } 
            catch (Exception e)
            {
                Log.Debug($"{e}");
                return "エリア指定なし";
            }
        }

        /// <summary>
        /// Saves the TbHomeItem async.
        /// </summary>
        /// <returns>The Home async.</returns>
        /// <param name="homeItem">homeItem.</param>
        public async Task<int> SaveTbHomeItemAsync(List<TB_HOME_ITEM> homeItem)
        {
            try
            {
                // Full replace of home banners.
                await database.DeleteAllAsync<TB_HOME_ITEM>();
                return await database.InsertAllAsync(homeItem, false);
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        public async Task<TB_URL_INFO_ITEM> GetTbUrlInfoItemAsync(string url_code)
        {
            try
            {
                // Matches url_code exactly.
                var list = await database.Table<TB_URL_INFO_ITEM>().Where(item => item.url_code.Equals(url_code))
                    .ToListAsync(); ;
                // No row for the code makes the index throw, which becomes DBReadException; GetUrl
                // turns that into an empty result.
                return list[0];
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Gets the url async.
        /// </summary>
        /// <returns>The url async.</returns>
        /// <param name="url_code">Url info key.</param>
        public async Task<string> GetUrl(string url_code)
        {
            try
            {
                // Any lookup failure is reported through ExceptionCheck and an empty string is
                // returned.
                var url = await GetTbUrlInfoItemAsync(url_code);
                return url.url;
            }
            catch (Exception e)
            {
                ExceptionCheck.DBExceptionCheck(e, PageID.Other);
                return "";
            }
        }
        public async Task<int> GetTbUrlInfoItemCountAsync()
        {
            try
            {
                // Counts by loading every row; after a successful SaveTbUrlInfoItemAsync this is
                // 5.
                var result = await database.Table<TB_URL_INFO_ITEM>().ToListAsync();
                return result.Count;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Gets the productFav async.
        /// </summary>
        /// <returns>The productFav async.</returns>
        public async Task<List<TB_PRODUCT_FAV_ITEM>> GetProductFav()
        {
            try
            {
                // Newest favorites first by ins_date.
                var productFav = await database.Table<TB_PRODUCT_FAV_ITEM>()
                    .OrderByDescending(a => a.ins_date)
                    .ToListAsync();
                return productFav;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Gets productFav Home page async.
        /// </summary>
        /// <returns>The productFav Home page async.</returns>
        public async Task<List<TB_PRODUCT_FAV_ITEM>> GetProductFavHome()
        {
            try
            {
                // Same order limited to five rows, applied in SQL.
                var productFav = await database.Table<TB_PRODUCT_FAV_ITEM>()
                    .OrderByDescending(item => item.ins_date)
                    .Take(5)
                    .ToListAsync();
                return productFav;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        public async Task<bool> IsProductFav(string Request_no, string groupCd)
        {
            try
            {
                // True when at least one favorite row has both this request_no and this group
                // code.
                var result = await database.Table<TB_PRODUCT_FAV_ITEM>()
                    .CountAsync(a => a.request_no.Equals(Request_no) && a.vc_tokuten_group_cd.Equals(groupCd)) > 0;
                return result;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Gets the home banners async.
        /// </summary>
        /// <returns>The home banners async.</returns>
        public async Task<List<TB_HOME_ITEM>> GetHomeBanners()
        {
            try
            {
                // Banners are returned in ascending sort_no order.
                var banners = await database.Table<TB_HOME_ITEM>()
                    .OrderBy(a => a.sort_no)
                    .ToListAsync();
                return banners;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// Saves the productFav async.
        /// </summary>
        /// <returns>The productFav async.</returns>
        /// <param name="productFav">TB_PRODUCT_FAV_ITEM.</param>
        public async Task<int> SaveProductFavAsync(List<TB_PRODUCT_FAV_ITEM> productFav)
        {
            try
            {
                // Full replace of favorites; the insert runs without a transaction, so a failure
                // part-way leaves a partial list.
                await database.DeleteAllAsync<TB_PRODUCT_FAV_ITEM>();

                return await database.InsertAllAsync(productFav, false);
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        /// <summary>
        /// Insert the productFav async.
        /// </summary>
        /// <returns>The productFav async.</returns>
        /// <param name="productFav">TB_PRODUCT_FAV_ITEM.</param>
        public async Task<int> InsertProductFavAsync(TB_PRODUCT_FAV_ITEM productFav)
        {
            try
            {
                // Adds one favorite without checking for an existing row with the same keys;
                // IsProductFav can be checked first.
                var rtn = await database.InsertAsync(productFav);
                return rtn;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        public async Task<int> DeleteProductFavSplashAsync(TB_PRODUCT_FAV_ITEM productFav, string userId)
        {
            try
            {
                // id
                await database.RunInTransactionAsync(sQLiteConnection =>
                {
                    // Deletes only this user's rows for the request and group pair; the method
                    // returns 0 whatever was deleted.
                    sQLiteConnection.Execute("DELETE FROM TB_PRODUCT_FAV_ITEM WHERE request_no =? AND vc_tokuten_group_cd =? AND user_id =?", new object[] { productFav.request_no, productFav.vc_tokuten_group_cd, userId });
                });

                return 0;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        public async Task<int> DeleteProductFavAsync(TB_PRODUCT_FAV_ITEM productFav)
        {
            try
            {
                // id
                await database.RunInTransactionAsync(sQLiteConnection =>
                {
                    // Same pair match without the user_id condition, so matching rows of every
                    // user are removed; the result is always 0.
                    sQLiteConnection.Execute("DELETE FROM TB_PRODUCT_FAV_ITEM WHERE request_no=? AND vc_tokuten_group_cd=? ", new object[] { productFav.request_no , productFav.vc_tokuten_group_cd});
                });

                return 0;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        public Task<int> InsertErrorLogAsync(TB_DEBUG_SEND_ERROR_ITEM errorList)
        {
            try
            {
                // Appends one error-report row.
                var result = database.InsertAsync(errorList);
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        public Task<List<TB_DEBUG_SEND_ERROR_ITEM>> getAllErrorLogAsync()
        {
            try
            {
                // Returns every pending error-report row.
                return database.Table<TB_DEBUG_SEND_ERROR_ITEM>().ToListAsync();
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        public Task<int> clearErrorLogAsync()
        {
            try
            {
                // Empties the error-report table.
                var result = database.ExecuteAsync("DELETE FROM [TB_DEBUG_SEND_ERROR_ITEM]");
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }

        public Task<int> deleteErrorLogItemAsync(TB_DEBUG_SEND_ERROR_ITEM item)
        {
            try
            {
                // Deletes one report by its no column; the key is bound as its string form.
                string sqlquery = "DELETE FROM [TB_DEBUG_SEND_ERROR_ITEM] WHERE [no] = ?";
                var result = database.ExecuteAsync(sqlquery, $"{item.no}");
                return result;
            }
            catch (Exception e)
            {
                throw new DBWriteException(e.Message, e);
            }
        }
        /// <summary>
        /// Gets the category identifier async.
        /// </summary>
        /// <returns>The category identifier async.</returns>
        /// <param name="name">Name.</param>
        public async Task<int> GetCategoryIdByName(string name)
        {
            try
            {
                // Searches the in-memory category list instead of querying by name.
                var result = await GetTbCategoryItemAsync();
                // A null name throws on Equals; no match leaves data null, and the dereference
                // below throws. Both cases and a null Ctgr_id end in the catch, which returns -1.
                var data = result.Find(item => name.Equals(item.Cat_nm));
                return data.Ctgr_id.Value;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Gets the category IdBysub category ID async.
        /// </summary>
        /// <returns>The category IdBysub category ID async.</returns>
        /// <param name="SCtgr_id">Sub category ID.</param>
        public async Task<int?> GetCategoryIdBysubCategoryID(string SCtgr_id)
        {
            try
            {
                // Looks up the sub-category and returns its parent ctgr_id.
                var result = await GetTbSubCategoryItemAsync();
                // Matches the argument against the id's default string form, so "07" does not
                // match 7; rows with a null SCtgr_id throw, and the catch returns null, as it does
                // when nothing matches.
                var data = result.Find(item => SCtgr_id.Equals($"{item.SCtgr_id.Value}"));
                return data.ctgr_id;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the sub category identifier async.
        /// </summary>
        /// <returns>The sub category identifier async.</returns>
        /// <param name="name">Name.</param>
        public async Task<int> GetSubCategoryIdByName(string name)
        {
            try
            {
                // Name lookup over sub-categories; unlike GetCategoryIdByName, a miss returns 0.
                var result = await GetTbSubCategoryItemAsync();
                var data = result.Find(item => name.Equals(item.Cat_nm));
                return data.SCtgr_id.Value;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the category identifier by name from all.
        /// </summary>
        /// <returns>The category identifier by name from all.</returns>
        /// <param name="name">Name.</param>
        public async Task<int> GetCategoryIdByNameFromAll(string name)
        {
            try
            {
                // Categories are searched first, so a category wins over a sub-category of the
                // same name; both kinds of id come back in the same int, and an id of 0 is treated
                // as no match.
                var categories = await GetTbCategoryItemAsync();
                var category = categories.Find(x => x.Cat_nm.Equals(name));
                if (category != null && category.Ctgr_id != 0)
                    return category.Ctgr_id.Value;

                // Falls back to sub-categories only when no category with a non-zero id matched.
                var subCategories = await GetTbSubCategoryItemAsync();
                var subCategory = subCategories.Find(x => x.Cat_nm.Equals(name));
                if (subCategory != null && subCategory.SCtgr_id != 0)
                    return subCategory.SCtgr_id.Value;
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public async Task<string> GetCategoryNameById(string Id)
        {
            try
            {
                // Filters in SQL by comparing the category id with the given string.
                var categoryItems = await database.Table<TB_CATEGORY_ITEM>().Where(item => item.Ctgr_id.Equals(Id)).ToListAsync();
                // A single space, not an empty string, is returned when nothing matches or the
                // query fails.
                return categoryItems.Count > 0 ? categoryItems[0].Cat_nm : " ";
            }
            catch (Exception)
            {
                return " ";
            }
        }
        public async Task<int> UpdateTbUserSendFlgAsync()
        {
            try
            {
                // No WHERE clause: all six send flags are set to 1 on every flag row, and the
                // result is the number of rows changed.
                string sql = $"UPDATE TB_USER_SEND_FLG SET brand_name = 1,brand_id = 1,kikicd = 1,frekbn = 1,tuser_id2 = 1,favnum = 1";
                var row = await database.ExecuteAsync(sql);
                return row;
            }
            catch (Exception e)
            {
                throw new DBReadException(e.Message, e);
            }
        }

        /// <summary>
        /// アプリ初期化 行なう事
        /// 1. 「SQLite/ユーザー設定/認証フラグ」のリセットをする
        /// 2. 各種保存情報の削除
        ///    直近のクーポン、地区、エリア情報、イベント情報、ユーザー情報
        /// </summary>
        public async Task InitApp()
        {
            // Each step is awaited in turn, so if one fails the catch only logs it, earlier
            // deletions stay done and later steps are skipped.
            try
            {
                // 1. アプリに保持している情報削除
                Log.Trace($"削除 - ユーザー情報");
                // Clears user, category, region, district and banner tables; favorites, URL data,
                // error reports and the non-TB tables are left in place.
                await database.DeleteAllAsync<TB_USER_ITEM>();
                Log.Trace($"削除 - 中カテゴリ情報");
                await database.DeleteAllAsync<TB_CATEGORY_ITEM>();
                Log.Trace($"削除 - 小カテゴリ");
                await database.DeleteAllAsync<TB_SUB_CATEGORY_ITEM>();
                Log.Trace($"削除 - 地方情報");
                await database.DeleteAllAsync<TB_LOCAL_ITEM>();
                Log.Trace($"削除 - 都道府県情報");
                await database.DeleteAllAsync<TB_KEN_ITEM>();
                Log.Trace($"削除 - 地区(エリア)情報");
                await database.DeleteAllAsync<TB_DISTRICT_ITEM>();
                Log.Trace($"削除 - バナー情報");
                await database.DeleteAllAsync<TB_HOME_ITEM>();

                // PreferenceInfoデータ削除
                Log.Trace($"削除 - 直近閲覧した申込Noを管理");
                // Removes the remembered selections and recent-view keys kept in Preferences, so
                // the next session starts without them.
                Preferences.Remove("REQUEST_NO");
                Log.Trace($"削除 - 直近閲覧した特典グループコードを管理");
                Preferences.Remove("GROUP_CD");
                Log.Trace($"削除 - 直近のエラーメッセージコード");
                Preferences.Remove("ERR_MSGCD");
                Log.Trace($"削除 - 選択した都道府県情報");
                Preferences.Remove("PREFECTURES");
                Log.Trace($"削除 - 選択したエリア情報");
                Preferences.Remove("AREA");
                Log.Trace($"削除 - 選択した中カテゴリ情報");
                Preferences.Remove("CAGR_NM");
                Log.Trace($"削除 - 選択した小カテゴリ情報");
                Preferences.Remove("SUB_CAGR_NM");
                Log.Trace($"削除 - すぐにつかえる提示クーポン情報");
                Preferences.Remove("USE_NOW_CP");
                Log.Trace($"削除 - 受付中のみクーポン情報");
                Preferences.Remove("RECEPTION_CP");

                // Clears the stored auth method, then drops the in-memory user item held on
                // App.Instance so nothing stale remains after the database rows are gone.
                Preferences.Remove("AUTH_METHOD");
                App.Instance.userItem = null;
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }
    }
}
