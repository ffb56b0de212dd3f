/*
 * Popup announcement record for SQLite and JSON, built like NewsBaseItem. SQLite ignores its three
 * array filters and stores them through comma-joined string twins.
 */
using System.Linq;
using Newtonsoft.Json;
using SQLite;

namespace VallaTro.Models
{
    /// <summary>
    /// ポップアップ告知（SQLite）。配列項目は [""] が「絞込みなし」
    /// </summary>
    public class PopUpItem
    {
        /// <summary>
        /// id is the table key, so the table holds one row per id.
        /// </summary>
        [PrimaryKey]
        public string id { get; set; }
        /// <summary>掲載開始（yyyyMMddHHmm）</summary>
        public string from { get; set; }
        /// <summary>
        /// relation and sex start as empty strings, not null.
        /// </summary>
        public string relation { get; set; } = "";
        public string sex { get; set; } = "";

        [Ignore] public string[] age { get; set; } = { "" };
        [Ignore] public string[] city { get; set; } = { "" };
        [Ignore] public string[] kyojyuzip { get; set; } = { "" };

        // DB用（カンマ区切り）
        [JsonIgnore, Column("age")] public string _age { get => string.Join(",", age ?? new string[0]); set => age = (value ?? "").Split(','); }
        [JsonIgnore, Column("city")] public string _city { get => string.Join(",", city ?? new string[0]); set => city = (value ?? "").Split(','); }
        [JsonIgnore, Column("kyojyuzip")] public string _kyojyuzip { get => string.Join(",", kyojyuzip ?? new string[0]); set => kyojyuzip = (value ?? "").Split(','); }

        /// <summary>
        /// 妥当性チェック（IDが一意であること）
        /// </summary>
        public bool IsValid(PopUpItem[] all)
        {
            return !string.IsNullOrWhiteSpace(id) && all.Count(a => a.id == id) == 1;
        }
    }
}
