using VallaTro.Models;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// 現在地取得基幹I/F用レスポンスクラス
    /// </summary>
    public class LocationProductResponse
    {
        /// <summary>
        /// レスポンスコード
        /// </summary>
        [JsonProperty(PropertyName = "return_code")]
        public string Return_code { get; set; }

        /// <summary>
        /// 該当件数
        /// </summary>
        [JsonProperty(PropertyName = "rec_count")]
        public string Rec_count { get; set; }

        /// <summary>
        /// 取得件数
        /// </summary>
        [JsonProperty(PropertyName = "hit_count")]
        public string Hit_count { get; set; }

        /// <summary>
        /// 商品一覧アイテム群
        /// </summary>
        [JsonProperty(PropertyName = "store_list")]
        public List<LocationProductItem> ProductItem { get; set; }

    }

}
