/*
 * Declares two boolean feed checks and a home-card list getter, plus a nested enum whose two
 * members are valued 0 and 1.
 */
using System.Collections.Generic;
using VallaTro.UI.Pages;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// Braze コンテンツカード（ホームバナー・お知らせ）
    /// </summary>
    public interface IToolbarDeleagte
    {
        bool checkBannerFeeds();
        bool checkNewFeeds(bool isGetUnRead);
        List<ShowHomeCard> getHomeCardList();

        enum BrazeType
        {
            Home,
            Info,
        }
    }
}
