/*
 * Push notification record keyed in SQLite by its integer notificationId, so each id maps to one
 * row. The display window is held as two strings, and push_read is an int marker.
 */
using SQLite;

namespace VallaTro.Models
{
    /// <summary>
    /// プッシュ通知（SQLite）
    /// </summary>
    public class NoticeItem
    {
        [PrimaryKey]
        public int notificationId { get; set; }
        public string title { get; set; }
        public string message { get; set; }
        public string url { get; set; }
        /// <summary>対象OS（i/a）</summary>
        public string os { get; set; }
        /// <summary>表示期間（yyyyMMdd HHmm）</summary>
        public string startDate { get; set; }
        public string endDate { get; set; }
        /// <summary>既読（1:既読）</summary>
        public int push_read { get; set; }
    }
}
