using Newtonsoft.Json;
using System.Collections.Generic;
using VallaTro.Models;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// Every field, including page size and page number, is a string, so callers format numbers
    /// themselves and the server gets JSON strings, not numbers. The wire names come from the
    /// JsonProperty attributes, not the property names. They match exactly, including the
    /// upper-case MIDDLECD, SMALLCD and SMALLSHIBCD and the underscored oyarank_kbn. Renaming a
    /// property keeps its wire name only while its attribute stays unchanged. Every property is a
    /// plain string with no default, so any field a caller does not set stays null.
    /// </summary>
    public class keyWordSearchRequest
    {
        /// <summary>
        /// キーワード
        /// </summary>
        [JsonProperty(PropertyName = "keyWord")]
        public string keyWord { get; set; }

        /// <summary>
        /// ページ毎件数
        /// </summary>
        [JsonProperty(PropertyName = "rpp")]
        public string rpp { get; set; }

        /// <summary>
        /// ページ数
        /// </summary>
        [JsonProperty(PropertyName = "pageNo")]
        public string pageNo { get; set; }

        /// <summary>
        /// システム区分
        /// </summary>
        [JsonProperty(PropertyName = "sysKbn")]
        public string sysKbn { get; set; }

        /// <summary>
        /// ブランドID
        /// </summary>
        [JsonProperty(PropertyName = "brandid")]
        public string brandid { get; set; }

        /// <summary>
        /// 倶楽部区分
        /// </summary>
        [JsonProperty(PropertyName = "clubkbn")]
        public string clubkbn { get; set; }

        /// <summary>
        /// ランク区分
        /// </summary>
        [JsonProperty(PropertyName = "rankkbn")]
        public string rankkbn { get; set; }

        /// <summary>
        /// サービスタイプ
        /// </summary>
        [JsonProperty(PropertyName = "serviceType")]
        public string serviceType { get; set; }

        /// <summary>
        /// 請求教義タイプ
        /// </summary>
        [JsonProperty(PropertyName = "chargeType")]
        public string chargeType { get; set; }

        /// <summary>
        /// コーポレートグループコード
        /// </summary>
        [JsonProperty(PropertyName = "corpGroupId")]
        public string corpGroupId { get; set; }

        /// <summary>
        /// コーポレートコード
        /// </summary>
        [JsonProperty(PropertyName = "corpCd")]
        public string corpCd { get; set; }

        /// <summary>
        /// コーポレートブランチコード
        /// </summary>
        [JsonProperty(PropertyName = "corpBranchCd")]
        public string corpBranchCd { get; set; }

        /// <summary>
        /// ステータス
        /// </summary>
        [JsonProperty(PropertyName = "sts")]
        public string sts { get; set; }

        /// <summary>
        /// 機器コード
        /// </summary>
        [JsonProperty(PropertyName = "kikicd")]
        public string kikicd { get; set; }

        /// <summary>
        /// 契約コード
        /// </summary>
        [JsonProperty(PropertyName = "keiyakucd")]
        public string keiyakucd { get; set; }

        /// <summary>
        /// 親ランク区分
        /// </summary>
        [JsonProperty(PropertyName = "oyarank_kbn")]
        public string oyarank_kbn { get; set; }

        /// <summary>
        /// 大業態コード
        /// </summary>
        [JsonProperty(PropertyName = "MIDDLECD")]
        public string MIDDLECD { get; set; }

        /// <summary>
        /// 中業態コード
        /// </summary>
        [JsonProperty(PropertyName = "SMALLCD")]
        public string SMALLCD { get; set; }

        /// <summary>
        /// 小業態コード
        /// </summary>
        [JsonProperty(PropertyName = "SMALLSHIBCD")]
        public string SMALLSHIBCD { get; set; }

        /// <summary>
        /// 地方コード
        /// </summary>
        [JsonProperty(PropertyName = "chihocd")]
        public string chihocd { get; set; }

        /// <summary>
        /// 県コード
        /// </summary>
        [JsonProperty(PropertyName = "kencd")]
        public string kencd { get; set; }

        /// <summary>
        /// エリアコード
        /// </summary>
        [JsonProperty(PropertyName = "areacd")]
        public string areacd { get; set; }

        /// <summary>
        /// 特色分類情報
        /// </summary>
        [JsonProperty(PropertyName = "usgKodawariType")]
        public string usgKodawariType { get; set; }
    }
    /// <summary>
    /// 基幹キーワード検索レスポンスクラス
    /// </summary>
    public class keyWordSearchResponse : WA0050Response
    {
        /// <summary>
        /// ステータス
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string status { get; set; }

        /// <summary>
        /// 基幹件数
        /// </summary>
        [JsonProperty(PropertyName = "total_count")]
        public string totalCount { get; set; }

        /// <summary>
        /// トータルページ数
        /// </summary>
        [JsonProperty(PropertyName = "total_page")]
        public string totalPage { get; set; }

        /// <summary>
        /// 現在のページ数
        /// </summary>
        [JsonProperty(PropertyName = "current_page")]
        public string currentPage { get; set; }

        /// <summary>
        /// 検索結果リスト
        /// </summary>
        [JsonProperty(PropertyName = "request_no_list")]
        public List<KeyWordResultItem> requestNoList { get; set; }
    }
}
