/*
 * News record stored in SQLite and read from JSON. [Ignore] keeps the five array filters out of
 * the table. Each array has a comma-joined string twin that SQLite stores under the array's column
 * name and that JSON skips. IsValid checks the id against the whole batch.
 */
using System.Linq;
using Newtonsoft.Json;
using SQLite;

namespace VallaTro.Models
{
    /// <summary>
    /// 配信ニュース（SQLite）。配列項目は [""] が「絞込みなし」
    /// </summary>
    public class NewsBaseItem
    {
        /// <summary>
        /// news_id is the table key, so the table holds one row per id.
        /// </summary>
        [PrimaryKey]
        public string news_id { get; set; }
        /// <summary>既読（"0":未読 "1":既読）</summary>
        public string news_read { get; set; } = "0";
        /// <summary>特典保存（"0":未 "1":済）</summary>
        public string gift_saved { get; set; } = "0";
        /// <summary>掲載期間（yyyyMMddHHmm）</summary>
        public string expiration_from { get; set; }
        public string expiration_to { get; set; }
        /// <summary>ヘッダー表示ポイント（"0"以外で表示）</summary>
        public string inpoint { get; set; }
        public string relation { get; set; }
        public string sex { get; set; }

        /// <summary>
        /// The default, an array holding one empty string, is what the twin column writes as an
        /// empty string and reads back into.
        /// </summary>
        [Ignore] public string[] show_rank { get; set; } = { "" };
        [Ignore] public string[] show_keiyaku { get; set; } = { "" };
        [Ignore] public string[] age { get; set; } = { "" };
        [Ignore] public string[] city { get; set; } = { "" };
        [Ignore] public string[] kyojyuzip { get; set; } = { "" };

        // DB用（カンマ区切り）
        [JsonIgnore, Column("show_rank")] public string _show_rank { get => string.Join(",", show_rank ?? new string[0]); set => show_rank = (value ?? "").Split(','); }
        [JsonIgnore, Column("show_keiyaku")] public string _show_keiyaku { get => string.Join(",", show_keiyaku ?? new string[0]); set => show_keiyaku = (value ?? "").Split(','); }
        [JsonIgnore, Column("age")] public string _age { get => string.Join(",", age ?? new string[0]); set => age = (value ?? "").Split(','); }
        [JsonIgnore, Column("city")] public string _city { get => string.Join(",", city ?? new string[0]); set => city = (value ?? "").Split(','); }
        [JsonIgnore, Column("kyojyuzip")] public string _kyojyuzip { get => string.Join(",", kyojyuzip ?? new string[0]); set => kyojyuzip = (value ?? "").Split(','); }

        /// <summary>
        /// 妥当性チェック（IDが一意であること）
        /// </summary>
        public bool IsValid(NewsBaseItem[] all)
        {
            // Fails for a blank id, or when all contains this news_id any number of times other
            // than exactly once. all must not be null.
            return !string.IsNullOrWhiteSpace(news_id) && all.Count(a => a.news_id == news_id) == 1;
        }
    }
}
