/*
 * Holds one home-screen banner record read from JSON and checks it with IsValid before use.
 * Newtonsoft.Json maps each snake_case key onto its property through JsonProperty. IsValid then
 * walks the fields in a fixed order and returns false at the first failing rule; any exception is
 * logged rather than thrown. The check also writes back: a null image URL, link URL or memo
 * becomes an empty string, so reads after the check see "" rather than null.
 */
using System;
using Newtonsoft.Json;
using VallaTro;
using VallaTro.AppLog;
using VallaTro.AppConvert;

namespace VallaTro.Models.TeldaVo
{
    public class HomeBanner
    {
        /// <summary>
        /// nm_content_meisai_idの桁数
        /// </summary>
        private const int nm_content_meisai_id_length = 10;

        /// <summary>
        /// Banner_type(01)
        /// </summary>
        private const string Banner_type_01 = "01";

        /// <summary>
        /// Banner_type(02)
        /// </summary>
        private const string Banner_type_02 = "02";

        /// <summary>
        /// Memo
        /// </summary>
        private const int memo_length = 255;

        #region "プロパティ"
        /// <summary>
        /// nm_content_meisai_id
        /// </summary>
        [JsonProperty(PropertyName = "nm_content_meisai_id")]
        public int? Nm_content_meisai_id { get; set; }

        /// <summary>
        /// banner_type
        /// </summary>
        [JsonProperty(PropertyName = "banner_type")]
        public string Banner_type { get; set; }

        /// <summary>
        /// img_url
        /// </summary>
        [JsonProperty(PropertyName = "img_url")]
        public string Img_url { get; set; }

        /// <summary>
        /// banner_link_url
        /// </summary>
        [JsonProperty(PropertyName = "banner_link_url")]
        public string Banner_link_url { get; set; }

        /// <summary>
        /// memo
        /// </summary>
        [JsonProperty(PropertyName = "memo")]
        public string Memo { get; set; }

        /// <summary>
        /// お知らせ画像画像(プログラム側で使用）
        /// </summary>
        public Microsoft.Maui.Controls.UriImageSource Img_url_UriImageSource { get; set; }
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
                // nm_content_meisai_id
                if (this.Nm_content_meisai_id != null)
                {
                    // The length of the decimal text decides here. int.MaxValue has 10 digits, so
                    // only a ten-digit negative id such as -1234567890 (11 characters) exceeds the
                    // 10-character limit.
                    if (this.Nm_content_meisai_id.ToString().Length > nm_content_meisai_id_length)
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing id fails the whole banner; unlike the URLs and the memo, it is not
                    // defaulted.
                    return false;
                }

                // Banner_type
                if (Banner_type != null)
                {
                    // Comparison is ordinal and exact, so "1" or " 01" is rejected, and a null
                    // type fails in the else branch.
                    if ((Banner_type != Banner_type_01) && (Banner_type != Banner_type_02))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                // img_url
                if (Img_url != null)
                {
                    if (JsonValueCheck.isValidUrl(Img_url, false))
                    {
                        return false;
                    }
                }
                else
                {
                    // Null becomes an empty string even if a later rule then fails, so a rejected
                    // banner may still have been changed.
                    Img_url = "";
                }

                // banner_link_url
                if (Banner_link_url != null)
                {
                    if (JsonValueCheck.isValidUrl(Banner_link_url, false))
                    {
                        return false;
                    }
                }
                else
                {
                    Banner_link_url = "";
                }

                // memo
                if (Memo != null)
                {
                    // Length counts UTF-16 code units, so a memo of exactly 255 passes and one of
                    // 256 fails.
                    if (Memo.Length > memo_length)
                    {
                        return false;
                    }
                }
                else
                {
                    Memo = "";
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged with the class name as prefix and turned into a false
                // result, so callers never see it thrown from this method.
                AppLog.Log.Debug(this.GetType().Name + ex.ToString());
                return false;
            }
        }
        #endregion
    }
}
