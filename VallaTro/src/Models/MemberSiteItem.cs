/*
 * Favorite members-site entry with id, name and URL, plus a validity check against the whole list.
 */
using System;
using System.Linq;
using VallaTro.AppConvert;

namespace VallaTro.Models
{
    /// <summary>
    /// お気に入りメンバーズサイト（SQLite）
    /// </summary>
    public class MemberSiteItem
    {
        public string id { get; set; }
        public string name { get; set; }
        public string url { get; set; }

        /// <summary>
        /// 妥当性チェック（IDが一意でURLが正しいこと）
        /// </summary>
        public bool IsValid(MemberSiteItem[] all)
        {
            // Counts matching ids across all, so duplicates make every copy invalid. An item
            // absent from all counts 0 and also fails. all must be non-null.
            return !string.IsNullOrWhiteSpace(id) && all.Count(a => a.id == id) == 1 && JsonValueCheck.isValidUrl(url);
        }
    }
}
