/*
 * Nearby store entry read from JSON. It holds coordinates and an icon URL as strings, plus a list
 * of column/text pairs whose col keys tell which value each text holds.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VallaTro.Models
{
    /// <summary>
    /// 現在地周辺の特典（店舗）
    /// </summary>
    public class LocationProductItem
    {
        [JsonProperty("lat")]
        public string Lat { get; set; }

        [JsonProperty("lon")]
        public string Lon { get; set; }

        [JsonProperty("icon_url")]
        public string Icon_url { get; set; }

        /// <summary>表示項目（NAME:名称 COL_11:リクエストNo COL_20:カテゴリID）</summary>
        [JsonProperty("content")]
        public List<Content> ContentItem { get; set; }

        /// <summary>
        /// One column/text pair. Reading a value means scanning ContentItem for the matching col
        /// key.
        /// </summary>
        public class Content
        {
            [JsonProperty("col")]
            public string col { get; set; }

            [JsonProperty("text")]
            public string text { get; set; }
        }
    }
}
