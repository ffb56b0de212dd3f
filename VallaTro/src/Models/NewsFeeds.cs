/*
 * Notice record kept in SQLite, with text fields for content and links, an int read marker and a
 * bool shown. It declares no primary key attribute.
 */
namespace VallaTro.Models
{
    /// <summary>
    /// お知らせ（SQLite）
    /// </summary>
    public class NewsFeeds
    {
        public string id { get; set; }
        public string title { get; set; }
        public string body { get; set; }
        public string summary { get; set; }
        public string image_url { get; set; }
        public string link_url { get; set; }
        public string startDate { get; set; }
        /// <summary>既読（1:既読）</summary>
        public int read { get; set; }
        public bool shown { get; set; }
    }
}
