/*
 * Supplies the notice page's data: a comma-joined read list kept in Preferences, news items loaded
 * from App.DataBase with empty-list fallback, and one fixed link for a single command key.
 */
using VallaTro.Models;
using VallaTro.Service;
using VallaTro.UI.Pages;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;

using System.Threading.Tasks;

namespace VallaTro.UI.Pages
{
    public class NoticeModel
    {
        /// <summary>
        /// 既読済みのニュースリストを取得・更新する
        /// </summary>
        public List<string> readList
        {
            // Each get builds a new list, so in-place changes are lost unless assigned back;
            // entries containing commas split on read.
            get => new List<string>(Preferences.Get("READ_NOTICE_LIST", "").Split(','));
            set => Preferences.Set("READ_NOTICE_LIST", string.Join(",", value));
        }

        // お知らせページを取得する
        public async Task<List<NewsBaseItem>> GetNoticeItemsAsync()
        {
		    List<NewsBaseItem> newsList = new List<NewsBaseItem>();
            try
            {
			    newsList = await App.DataBase.GetNewsItemsAsync();
            }
            catch (Exception e)
            {
                // On failure, the empty list created earlier is returned.
                Service.ExceptionCheck.DBExceptionCheck(e, AppLog.PageID.NewsList);
            }

            return newsList;
        }

        /// <summary>
        /// URLチェック
        /// </summary>
        public void CheckLinkNavigationCommand(string checkUrlParmater)
        {
            // Only this exact key triggers navigation; any other value, null included, does
            // nothing.
            if (checkUrlParmater == "CHECK_INTRODUCTION")
            {
                Utils.ScreenTransition("https://www.members.example/apps/top/AASC22411.cfm?RECID=24806");
            }
        }
    }
}
