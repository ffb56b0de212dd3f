/*
 * Defines two deserialization targets for coupon endpoints. CouponResponse carries a required list
 * of CouponBaseItem, and CouponVersionResponse carries one required version string per region.
 * isValid checks each region's string in turn. When one fails, it overwrites that string in place
 * with the value stored in MAUI Preferences under the region's key, or with the hard-coded default
 * when nothing is stored. Every region is always checked, so one call repairs all bad fields at
 * once, and the return value only reports whether any repair happened.
 */
using VallaTro.AppNet.Api;
using VallaTro.Models;
using System.Collections.Generic;
using System.Numerics;
using System.Text.Json.Serialization;
using VallaTro.AppConvert;
using VallaTro.AppLog;
using Newtonsoft.Json;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// お気に入りクーポン情報取得のレスポンスクラス
    /// </summary>
    public class CouponResponse
    {
        /// <summary>
        /// お気に入りクーポン情報群
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<CouponBaseItem> coupon { get; set; }
    }

    /// <summary>
    /// クーポン情報バージョン取得のレスポンスクラス
    /// </summary>
    public class CouponVersionResponse
    {
        /// <summary>
        /// 全国エリア
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string zenkoku { get; set; }

        /// <summary>
        /// 北海道エリア
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string hokkaido { get; set; }

        /// <summary>
        /// 東北エリア
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string tohoku { get; set; }

        /// <summary>
        /// 関東エリア
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string kanto { get; set; }

        /// <summary>
        /// 甲信越エリア
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string koushinetsu { get; set; }

        /// <summary>
        /// 北陸&東海エリア
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string hokurikuTokai { get; set; }

        /// <summary>
        /// 近畿
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string kinki { get; set; }

        /// <summary>
        /// 中国
        /// </summary>
        [JsonProperty(Required = Required.Always, PropertyName = "chugoku")]
        public string cyuugoku { get; set; }

        /// <summary>
        /// 四国
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string shikoku { get; set; }

        /// <summary>
        /// 九州
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string kyushu { get; set; }

        /// <summary>
        /// 沖縄
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string okinawa { get; set; }

        /// <summary>
        /// 妥当性チェック
        /// </summary>
        /// <returns>検査結果</returns>
        public bool isValid()
        {

            // Starts true and is only ever cleared, so a single bad region makes the whole result
            // false while the remaining regions are still checked and repaired.
            bool ret = true;

            // Because || short-circuits, isValidNumber runs only when isTextNotValid (called with
            // 10 and true) returns false; either one failing routes to the fallback.
            // Preferences.Get returns the value stored for the key if there is one, else its
            // second argument. The value taken is not run through these checks again.
            if (JsonValueCheck.isTextNotValid(zenkoku, 10, true) || zenkoku.isValidNumber() == false)
            {
                // バージョン情報取得に失敗したので、前回取得したバージョンを設定する
                zenkoku = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_FAVRETE", "2019010100");
                ret = false;
            }
            else
            {
                // Second stage: a value that passed both earlier checks still falls back if
                // isHankaku rejects it. It uses the same key, so both failure paths give the same
                // replacement.
                if (!zenkoku.isHankaku())
                {
                    zenkoku = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_FAVRETE", "2019010100");
                    ret = false;
                }
            }
            // Hokkaido repeats the same two-stage pattern with its own key,
            // VERSION_COUPON_HOKKAIDO. Each following region does the same with its own key, so
            // adding a region means copying a whole block and choosing a new key.
            if (JsonValueCheck.isTextNotValid(hokkaido, 10, true) || hokkaido.isValidNumber() == false)
            {
                hokkaido = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_HOKKAIDO", "2019010100");
                ret = false;
            }
            else
            {
                if (!hokkaido.isHankaku())
                {
                    hokkaido = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_HOKKAIDO", "2019010100");
                    ret = false;
                }
            }
            if (JsonValueCheck.isTextNotValid(tohoku, 10, true) || tohoku.isValidNumber() == false)
            {
                tohoku = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_TOHOKU", "2019010100");
                ret = false;
            }
            else
            {
                if (!tohoku.isHankaku())
                {
                    tohoku = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_TOHOKU", "2019010100");
                    ret = false;
                }
            }
            if (JsonValueCheck.isTextNotValid(kanto, 10, true) || kanto.isValidNumber() == false)
            {
                kanto = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_KANTO", "2019010100");
                ret = false;
            }
            else
            {
                if (!kanto.isHankaku())
                {
                    kanto = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_KANTO", "2019010100");
                    ret = false;
                }
            }
            if (JsonValueCheck.isTextNotValid(koushinetsu, 10, true) || koushinetsu.isValidNumber() == false)
            {
                koushinetsu = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_KOUSHINETSU", "2019010100");
                ret = false;
            }
            else
            {
                if (!koushinetsu.isHankaku())
                {
                    koushinetsu = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_KOUSHINETSU", "2019010100");
                    ret = false;
                }
            }
            if (JsonValueCheck.isTextNotValid(hokurikuTokai, 10, true) || hokurikuTokai.isValidNumber() == false)
            {
                hokurikuTokai = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_HOKURIKUTOKAI", "2019010100");
                ret = false;
            }
            else
            {
                if (!hokurikuTokai.isHankaku())
                {
                    hokurikuTokai = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_HOKURIKUTOKAI", "2019010100");
                    ret = false;
                }
            }
            if (JsonValueCheck.isTextNotValid(kinki, 10, true) || kinki.isValidNumber() == false)
            {
                kinki = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_KINKI", "2019010100");
                ret = false;
            }
            else
            {
                if (!kinki.isHankaku())
                {
                    kinki = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_KINKI", "2019010100");
                    ret = false;
                }
            }
            // The cyuugoku property is filled from the JSON name chugoku, while its stored
            // fallback key is spelled VERSION_COUPON_CYUUGOKU.
            if (JsonValueCheck.isTextNotValid(cyuugoku, 10, true) || cyuugoku.isValidNumber() == false)
            {
                cyuugoku = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_CYUUGOKU", "2019010100");
                ret = false;
            }
            else
            {
                if (!cyuugoku.isHankaku())
                {
                    cyuugoku = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_CYUUGOKU", "2019010100");
                    ret = false;
                }
            }
            if (JsonValueCheck.isTextNotValid(shikoku, 10, true) || shikoku.isValidNumber() == false)
            {
                shikoku = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_SHIKOKU", "2019010100");
                ret = false;
            }
            else
            {
                if (!shikoku.isHankaku())
                {
                    shikoku = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_SHIKOKU", "2019010100");
                    ret = false;
                }
            }
            if (JsonValueCheck.isTextNotValid(kyushu, 10, true) || kyushu.isValidNumber() == false)
            {
                kyushu = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_KYUSHU", "2019010100");
                ret = false;
            }
            else
            {
                if (!kyushu.isHankaku())
                {
                    kyushu = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_KYUSHU", "2019010100");
                    ret = false;
                }
            }
            if (JsonValueCheck.isTextNotValid(okinawa, 10, true) || okinawa.isValidNumber() == false)
            {
                // okinawa is the last region. After it, no field holds a server value that failed
                // the checks, although the fallbacks themselves were never checked.
                okinawa = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_OKINAWA", "2019010100");
                ret = false;
            }
            else
            {
                if (!okinawa.isHankaku())
                {
                    okinawa = Microsoft.Maui.Storage.Preferences.Get("VERSION_COUPON_OKINAWA", "2019010100");
                    ret = false;
                }
            }
            // Example: if only kanto fails a check, kanto becomes the stored VERSION_COUPON_KANTO
            // value or the default, the other ten fields keep their server values, and false is
            // returned.
            return ret;
        }
    }
}
