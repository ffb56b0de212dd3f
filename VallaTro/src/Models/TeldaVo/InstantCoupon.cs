/*
 * Holds one instant-coupon record deserialized from JSON and builds its image source from a base
 * URL held on the running App plus the record's file name. IsValid applies length limits and
 * allowed-value lists in a fixed order and stops at the first failure. Required fields fail on
 * null, while optional ones are skipped when null. Exceptions are logged and become false. Only
 * the date-range field is rewritten, from null to an empty string. Subcategory and
 * ShowTokutenGroup take no part in the check.
 */
using System;
using Newtonsoft.Json;
using VallaTro;
using VallaTro.AppLog;
using System.Collections.Generic;
using VallaTro.AppConvert;

namespace VallaTro.Models.TeldaVo
{
    public class InstantCoupon
    {
        /// <summary>
        /// shisetsu_cd
        /// </summary>
        private const int shisetsu_cd_length = 7;
        /// <summary>
        /// request_no
        /// </summary>
        private const int request_no_length = 7;
        /// <summary>
        /// vc_tokuten_group_cd
        /// </summary>
        private const int vc_tokuten_group_cd_length = 3;
        /// <summary>
        /// vc_tokuten_group_name
        /// </summary>
        private const int vc_tokuten_group_name_length = 100;
        /// <summary>
        /// image_file_name
        /// </summary>
        private const int image_file_name_length = 283;
        /// <summary>
        /// shohin_name
        /// </summary>
        private const int shohin_name_length = 50;
        /// <summary>
        /// comment
        /// </summary>
        private const int comment_length = 22;

        /// <summary>
        /// shohin_status有効チェック用リスト
        /// </summary>
        private List<string> shohin_status_case = new List<string> { "0", "2", "3", "4" };

        /// <summary>
        /// copon_flg有効チェック用リスト
        /// </summary>
        private List<string> coupon_flg_case = new List<string> { "0", "1" };

        #region プロパティ
        /// <summary>
        /// request_no
        /// </summary>
        [JsonProperty(PropertyName = "request_no")]
        public string Request_no { get; set; }

        /// <summary>
        /// shisetsu_cd
        /// </summary>
        [JsonProperty(PropertyName = "shisetsu_cd")]
        public string Shisetsu_cd { get; set; }

        /// <summary>
        /// vc_tokuten_group_cd
        /// </summary>
        [JsonProperty(PropertyName = "vc_tokuten_group_cd")]
        public string Vc_tokuten_group_cd { get; set; }

        /// <summary>
        /// vc_tokuten_group_name
        /// </summary>
        [JsonProperty(PropertyName = "vc_tokuten_group_name")]
        public string Vc_tokuten_group_name { get; set; }

        /// <summary>
        /// shohin_status
        /// </summary>
        [JsonProperty(PropertyName = "shohin_status")]
        public string Shohin_status { get; set; }

        /// <summary>
        /// image_file_name
        /// </summary>
        [JsonProperty(PropertyName = "image_file_name")]
        public string Image_file_name { get; set; }

        /// <summary>
        /// shohin_name
        /// </summary>
        [JsonProperty(PropertyName = "shohin_name")]
        public string Shohin_name { get; set; }

        /// <summary>
        /// comment
        /// </summary>
        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }

        /// <summary>
        /// copon_flagt
        /// </summary>
        [JsonProperty(PropertyName = "copon_flag")]
        public string Copon_flag { get; set; }

        /// <summary>
        /// sub_category
        /// </summary>
        [JsonProperty(PropertyName = "sub_category")]
        public string Subcategory { get; set; }

        /// <summary>
        /// da_tekiyo_from_to
        /// </summary>
        [JsonProperty(PropertyName = "datekiyo_from_to")]
        public string Da_tekiyo_from_to { get; set; }

        /// <summary>
        /// 画像のURL取得
        /// </summary>
        public Microsoft.Maui.Controls.UriImageSource imageSource
        {
            get
            {
                try
                {
                    // Each read of the property builds a new source with caching on. The base
                    // string and file name are joined with no separator added, so the base must
                    // end where the file name begins, for example a base ending in "/img/" plus
                    // "a.png". A null file name leaves just the base.
                    var _source = new Microsoft.Maui.Controls.UriImageSource
                    {
                        CachingEnabled = true,
                        Uri = new System.Uri(App.Instance.userItem.Br_url_w_sp + this.Image_file_name),
                    };
                    return _source;
                }
                catch (System.Exception)
                {
                    // Reached when App.Instance or its userItem is null, or when the joined text
                    // is not an absolute URI (an empty join also throws). The returned source then
                    // has a null Uri instead of an exception escaping the getter.
                    var _source = new Microsoft.Maui.Controls.UriImageSource
                    {
                        CachingEnabled = true,
                        Uri = null,
                    };
                    return _source;
                }
            }
        }

        /// <summary>
        /// 特典グループ(番号)表示/非表示
        /// </summary>
        public bool ShowTokutenGroup
        {
            // Defaults to false; it carries no JsonProperty attribute, and IsValid does not read
            // it.
            get; set;
        }
        #endregion

        #region "共通メソッド"
        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            try
            {
                // shisetsu_cd
                if (this.Shisetsu_cd == null)
                {
                    return false;
                }
                // Empty text passes but null does not: "" and "1234567" are accepted, while "123"
                // and null are rejected.
                if (this.Shisetsu_cd.Length != shisetsu_cd_length && this.Shisetsu_cd.Length != 0)
                {
                    return false;
                }

                // request_no
                if (string.IsNullOrEmpty(this.Request_no))
                {
                    return false;
                }
                // Unlike shisetsu_cd, an empty request number is not allowed; it must be exactly 7
                // characters.
                if (this.Request_no.Length != request_no_length)
                {
                    return false;
                }

                // Vc_tokuten_group_cd
                if (this.Vc_tokuten_group_cd != null)
                {
                    // A null group code and a null group name are both allowed; only a length over
                    // 3 or over 100 fails.
                    if (this.Vc_tokuten_group_cd.Length > vc_tokuten_group_cd_length)
                    {
                        return false;
                    }
                }

                // vc_tokuten_group_name
                if (this.Vc_tokuten_group_name != null)
                {
                    if (this.Vc_tokuten_group_name.Length > vc_tokuten_group_name_length)
                    {
                        return false;
                    }
                }
                // shohin_status
                if (string.IsNullOrEmpty(this.Shohin_status))
                {
                    return false;
                }
                // Membership is exact string matching against "0", "2", "3" and "4", so "1" and
                // "02" fail.
                if (!this.shohin_status_case.Contains(this.Shohin_status))
                {
                    return false;
                }

                // Image_file_name
                if (this.Image_file_name != null)
                {
                    // Null is allowed here, even though imageSource then appends nothing to the
                    // base URL; only a name over 283 characters fails.
                    if (this.Image_file_name.Length > image_file_name_length)
                    {
                        return false;
                    }
                }

                // Shohin_name
                if (this.Shohin_name == null)
                {
                    // Required but may be empty: null fails, "" passes, and more than 50
                    // characters fails.
                    return false;
                }
                if (this.Shohin_name.Length > shohin_name_length)
                {
                    return false;
                }

                // comment
                if (this.Comment != null)
                {
                    if (this.Comment.Length > comment_length)
                    {
                        return false;
                    }
                }

                // copon_flg
                if (string.IsNullOrEmpty(this.Copon_flag))
                {
                    return false;
                }
                // Only "0" and "1" are accepted; the empty case has already failed above.
                if (!this.coupon_flg_case.Contains(this.Copon_flag))
                {
                    return false;
                }

                // da_tekiyo_from_to
                if (this.Da_tekiyo_from_to != null)
                {
                    // This field reuses comment_length, so its limit is 22 characters, the same as
                    // the comment's.
                    if (this.Da_tekiyo_from_to.Length > comment_length)
                    {
                        return false;
                    }
                }
                else
                {
                    // Reached only when every earlier rule has passed, so a rejected coupon keeps
                    // a null value here.
                    this.Da_tekiyo_from_to = "";
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged with the class name as prefix and reported as false.
                AppLog.Log.Debug(this.GetType().Name + ex.ToString());
                return false;
            }
        }
        #endregion
    }
}
