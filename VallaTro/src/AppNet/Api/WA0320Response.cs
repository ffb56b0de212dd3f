/*
 * Defines a request keyed by Request_no and a response describing one item: codes, status, names,
 * descriptive texts and an optional list of Tokuten entries. IsValid runs the inherited checks,
 * then tests each field against a required flag, an exact length, a maximum length or a fixed set
 * of allowed values, stopping at the first failure. Fields such as the two URLs, the Da_tekiyo
 * dates, SubCategory and Vc_tokuten_group_cd are not examined. Any exception is logged at debug
 * level and gives false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using VallaTro.AppLog;
using VallaTro.Models.TeldaVo;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// Only Request_no is marked M; the other three are marked O.
    /// </summary>
    public class WA0320Request
    {
        [JsonProperty(PropertyName = "request_no")]
        public string Request_no { get; set; }	//申請書番号 M
        [JsonProperty(PropertyName = "vc_tokuten_group_cd")]
        public string Vc_tokuten_group_cd { get; set; }	//特典グループコード O
        [JsonProperty(PropertyName = "brand_id")]
        public int? Brand_id { get; set; }	//ブランドＩＤ O
        [JsonProperty(PropertyName = "kiki_cd")]
        public int? Kiki_cd { get; set; }	//機器コード O
    }
        
    public class WA0320Response : WA0050Response
    {
        /// <summary>
        /// A public field rather than a property; Newtonsoft.Json still binds it through the values
        /// key.
        /// </summary>
        [JsonProperty(PropertyName = "values")]
        public List<Tokuten> Values;

        // 施設コード（桁数チェック用）
        private int shisetsu_cd_length = 7;
        // 申請書番号（桁数チェック用）
        private int request_no_length = 7;
        // 特典グループコード（桁数チェック用）
        private int vc_tokuten_group_cd_length = 3;
        // 画像ファイル名（桁数チェック用）
        private const int image_file_name_length = 283;
        // 商品ステータス
        private List<string> shohin_status_case = new List<string> { "0", "1", "2", "3", "4" };

        // クーポン表示可否
        private List<string> coupon_flg_case = new List<string> { "0", "1" };
        // 商品名称（桁数チェック用）
        private int shohin_name_length = 50;
        // 商品略称（桁数チェック用）
        private int shohin_ryaku_length = 28;
        // 特典グループ名称（桁数チェック用）
        private int vc_tokuten_group_name_length = 100;
        // 特典グループ備考（桁数チェック用）
        private int vc_tokuten_group_biko_length = 2000;
        // 緊急連絡（区民慶応利用終了、締切日の表示合致時のみ表示する。）（桁数チェック用）
        private int vc_kinkyu_length = 1000;
        // 商品引用( クーポン対象となる為、　操作利用へ遷移するブツ)（桁数チェック用）
        private int read_length = 2000;

        /// <summary>
        /// Maximum length of the Category text: "1234" passes, "12345" fails.
        /// </summary>
        private const int Category_length = 4;

        [JsonProperty(PropertyName = "shisetsu_cd")]
        public string Shisetsu_cd { get; set; }	//施設コード M
        [JsonProperty(PropertyName = "request_no")]
        public string Request_no { get; set; }	//申請書番号 M
        [JsonProperty(PropertyName = "vc_tokuten_group_cd")]
        public string Vc_tokuten_group_cd { get; set; }	//特典グループコード M
        [JsonProperty(PropertyName = "shohin_status")]
        public string Shohin_status { get; set; }	//商品ステータス M
        [JsonProperty(PropertyName = "image_file_name")]
        public string? Image_file_name { get; set; }	//画像ファイル名
        [JsonProperty(PropertyName = "shohin_name")]
        public string Shohin_name { get; set; }	//商品名称 M	
        [JsonProperty(PropertyName = "shohin_kana")]
        public string? Shohin_kana { get; set; }	//商品名称カナ
        [JsonProperty(PropertyName = "shohin_ryaku")]
        public string? Shohin_ryaku { get; set; }	//商品略称
        [JsonProperty(PropertyName = "vc_tokuten_group_name")]
        public string? Vc_tokuten_group_name { get; set; }	//特典グループ名称
        [JsonProperty(PropertyName = "vc_tokuten_group_biko")]
        public string? Vc_tokuten_group_biko { get; set; }	//特典グループ備考
        [JsonProperty(PropertyName = "da_tekiyo_from")]
        public int? Da_tekiyo_from { get; set; }	//利用可能日from
        [JsonProperty(PropertyName = "da_tekiyo_to")]
        public int? Da_tekiyo_to { get; set; }	//利用可能日to
        [JsonProperty(PropertyName = "vc_kinkyu")]
        public string? Vc_kinkyu { get; set; }	//緊急連絡（区民慶応利用終了、締切日の表示合致時のみ表示する。）
        [JsonProperty(PropertyName = "coupon_flg")]
        public string? Coupon_flg { get; set; }	//クーポン利用可否
        [JsonProperty(PropertyName = "coupon_url")]
        public string? Coupon_url { get; set; }	//クーポン線字編
        [JsonProperty(PropertyName = "read")]
        public string? Read { get; set; }	//商品引用(クーポン対象となる為、商品利用へ遷移するXML)
        [JsonProperty(PropertyName = "shohin_riyo_url")]
        public string? Shohin_riyo_url { get; set; }	//商品引用格納ファイル	
        [JsonProperty(PropertyName = "category")]
        public string? Category { get; set; }	//カテゴリ
        [JsonProperty(PropertyName = "sub_category")]
        public string? SubCategory { get; set; }	//サブカテゴリ

        /// <summary>
        /// Checks run top to bottom and stop at the first failure, so a later field is never
        /// examined once an earlier one fails.
        /// </summary>
        public bool IsValid()
        {
            try
            {
                // 共通パラメータチェック
                if (!base.IsValid()) { return false; }

                // 施設コード
                if (string.IsNullOrEmpty(Shisetsu_cd)) { return false; }
                // An exact length, not a maximum: a 6- or 8-character code fails, as does a null
                // or empty one.
                if (Shisetsu_cd.Length != shisetsu_cd_length) { return false; }

                // 申請書番号
                if (string.IsNullOrEmpty(Request_no)) { return false; }
                // Request_no must likewise be exactly 7 characters long.
                if (Request_no.Length != request_no_length) { return false; }

                // 商品ステータス
                if (string.IsNullOrEmpty(Shohin_status)) { return false; }
                // The status must equal one of the texts "0" to "4"; "5" or " 1" fails.
                if (!shohin_status_case.Contains(Shohin_status)) { return false; }

                // 画像ファイル名
                if (Image_file_name != null
                    && Image_file_name.Length > image_file_name_length) { return false; }

                // 商品名称
                if (string.IsNullOrEmpty(Shohin_name)) { return false; }
                // Required and at most 50 characters; the optional kana form below reuses the same
                // 50-character limit.
                if (Shohin_name.Length > shohin_name_length) { return false; }

                // 商品名称カナ
                if (Shohin_kana != null
                    && Shohin_kana.Length > shohin_name_length) { return false; }

                // 商品略称
                if (Shohin_ryaku != null
                    && Shohin_ryaku.Length > shohin_ryaku_length) { return false; }

                // 特典グループ名称
                if (Vc_tokuten_group_name != null
                    && Vc_tokuten_group_name.Length > vc_tokuten_group_name_length) { return false; }

                // 特典グループ備考
                if (Vc_tokuten_group_biko != null
                	&& Vc_tokuten_group_biko.Length > vc_tokuten_group_biko_length) { return false; }

                // 区民慶応利用終了、締切日の表示合致時のみ表示する。）
                if (Vc_kinkyu != null
                    && Vc_kinkyu.Length > vc_kinkyu_length) { return false; }

                // クーポン表示可否
                if (Coupon_flg != null
                    && !coupon_flg_case.Contains(Coupon_flg)) { return false; }

                // 商品引用(クーポン対象となる為、商品利用へ遷移するXML)
                if (Read != null
                    && Read.Length > read_length) { return false; }
                // Optional; when present it may be at most 4 characters.
                if (Category != null && Category.Length > Category_length)
                {
                    return false;
                }

                // Unlike the required fields above, a null Values list is accepted; each entry
                // that is present runs its own IsValid.
                if (Values != null)
                {
                    for (int i = 0; i < Values.Count; i++)
                    {
                        if (!Values[i].IsValid()) { return false; }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Debug(this.GetType().Name + e.ToString());
                return false;
            }
        }
    }
}
