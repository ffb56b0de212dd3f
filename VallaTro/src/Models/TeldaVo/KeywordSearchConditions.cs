/*
 * Carries search conditions that Newtonsoft.Json writes or reads under the snake_case keys given
 * by JsonProperty; the class has no validation or behaviour of its own. The regions group the
 * fields by a case value from "2" to "5": keyword, category with narrowing packs, area codes, and
 * brand and device. Paging and timing fields are shared by all cases. Nothing in the class
 * enforces which group is filled.
 */
using Newtonsoft.Json;

namespace VallaTro.Models.TeldaVo
{
    /// <summary>
    /// Get_num and Page_num are non-nullable ints, so an unset count serializes as 0 and a missing
    /// key deserializes to 0, while unset strings go out as null. Ken_cd is a string here, unlike
    /// the int? used by Ken.
    /// </summary>
    public class KeywordSearchConditions
    {
        #region プロパティ in case="2"
        /// <summary>
        /// キーワード
        /// </summary>
        [JsonProperty(PropertyName = "keyword")]
        public string Keyword { get; set; }
        #endregion

        #region プロパティ in case="3"
        /// <summary>
        /// カテゴリーID
        /// </summary>
        [JsonProperty(PropertyName = "ctgr_id")]
        public string Ctgr_id { get; set; }

        /// <summary>
        /// サブカテゴリーID
        /// </summary>
        [JsonProperty(PropertyName = "sub_ctgr_id")]
        public string Sub_ctgr_id { get; set; }

        /// <summary>
        /// 絞り込みグループCD(パック)
        /// </summary>
        [JsonProperty(PropertyName = "shiborikomi_g_pack")]
        public string Shiborikomi_g_pack { get; set; }

        /// <summary>
        /// 絞り込み条件(パック)
        /// </summary>
        [JsonProperty(PropertyName = "shiborikomi_cd_pack")]
        public string Shiborikomi_cd_pack { get; set; }
        #endregion

        #region プロパティ in case="4"
        /// <summary>
        /// 複合エリアコード
        /// </summary>
        [JsonProperty(PropertyName = "local_cd")]
        public string Local_cd { get; set; }
        /// <summary>
        /// 都道府県コード
        /// </summary>
        [JsonProperty(PropertyName = "ken_cd")]
        public string Ken_cd { get; set; }

        /// <summary>
        /// 地区コード
        /// </summary>
        [JsonProperty(PropertyName = "district_cd")]
        public string District_cd { get; set; }
        #endregion

        #region プロパティ in case="5"
        /// <summary>
        /// ブランドID
        /// </summary>
        [JsonProperty(PropertyName = "brand_id")]
        public string Brand_id { get; set; }

        /// <summary>
        /// 機器コード
        /// </summary>
        [JsonProperty(PropertyName = "kiki_cd")]
        public string Kiki_cd { get; set; }
        #endregion

        #region プロパティ
        /// <summary>
        /// 呼出し優先区分
        /// </summary>
        [JsonProperty(PropertyName = "fre_kbn")]
        public string Fre_kbn { get; set; }

        /// <summary>
        /// 取得件数
        /// </summary>
        [JsonProperty(PropertyName = "get_num")]
        public int Get_num { get; set; }

        /// <summary>
        /// 開始件数
        /// </summary>
        [JsonProperty(PropertyName = "page_num")]
        public int Page_num { get; set; }

        /// <summary>
        /// データ取得時間
        /// </summary>
        [JsonProperty(PropertyName = "search_time")]
        public string Search_time { get; set; }
        #endregion
    }
}
