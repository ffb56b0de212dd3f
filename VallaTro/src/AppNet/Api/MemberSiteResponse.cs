/*
 * Defines the member-site list response and the member-site version response. IsVailed accepts
 * site only when the text check passes and the value is both a valid number and hankaku. Unlike
 * the coupon version, nothing is replaced on failure.
 */
using Newtonsoft.Json;
using VallaTro.AppConvert;
using VallaTro.AppLog;
using VallaTro.Models;
using System.Collections.Generic;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// メンバーズサイト一覧取得のレスポンスクラス
    /// </summary>
    public class MemberSiteResponse
    {
        /// <summary>
        /// お気に入りメンバーズサイト情報群
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<MemberSiteItem> site { get; set; }        
   
    }

    /// <summary>
    /// メンバーズサイトバージョン取得のレスポンスクラス
    /// </summary>
    public class MemberSiteVersionResponse
    {
        /// <summary>
        /// メンバーズサイト領域
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string site { get; set; }

        /// <summary>
        /// 妥当性チェック
        /// </summary>
        public bool IsVailed()
        {
            if (JsonValueCheck.isTextNotValid(site, 10, true))
            {
                return false;
            }
            // Both extension checks must hold; failing either one returns false.
            if (site.isValidNumber() && site.isHankaku())
            {
                return true;
            }
            return false;
        }
    }
}
