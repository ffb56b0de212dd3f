/*
 * Static validators for individual JSON field values, with no state shared between them. The two
 * text-length checks return true when the value is invalid, and every other method returns true
 * when it is valid. Absent values often pass: null or empty strings in the optional checks, and a
 * one-element array holding only "" in the list checks.
 */
using System;
using System.Globalization;
using System.Linq;
using VallaTro.Models;

namespace VallaTro.AppConvert
{
    /// <summary>
    /// JSON値の妥当性チェック
    /// </summary>
    public static class JsonValueCheck
    {
        /// <summary>
        /// Only age and city have rules of their own in isValidCommon; the other members fall
        /// through to the default half-width rule.
        /// </summary>
        public enum CommonType
        {
            age,
            city,
            showRank,
            showkeiyaku,
        }

        /// <summary>
        /// 必須・桁数チェック（値がある場合は指定桁数であること）
        /// </summary>
        /// <returns>妥当でない場合 true</returns>
        public static bool isTextNotValid(string value, int length, bool required)
        {
            // Empty fails only when required; otherwise the length must match exactly, so for
            // length 5 both "1234" and "123456" return true.
            if (string.IsNullOrEmpty(value)) return required;
            return value.Length != length;
        }

        /// <summary>
        /// 必須・最大長チェック
        /// </summary>
        /// <returns>妥当でない場合 true</returns>
        public static bool IsTextNotValidGreater(string value, int length, bool required)
        {
            if (string.IsNullOrEmpty(value)) return required;
            return value.Length > length;
        }

        /// <summary>
        /// http(s) の絶対URLか（未設定は必須でなければ妥当）
        /// </summary>
        public static bool isValidUrl(string url, bool required = true)
        {
            if (string.IsNullOrWhiteSpace(url)) return !required;
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// 半角文字のみか
        /// </summary>
        public static bool isHankaku(this string value)
        {
            // Accepts every character up to U+007E, control characters included, plus the
            // halfwidth katakana block; null is treated as empty and returns true.
            return (value ?? "").All(c => c <= '\u007e' || (c >= '\uff61' && c <= '\uff9f'));
        }

        /// <summary>
        /// 数字のみか
        /// </summary>
        public static bool isValidNumber(this string value)
        {
            // Full-width digits fail; null and empty return false.
            return !string.IsNullOrEmpty(value) && value.All(c => c >= '0' && c <= '9');
        }

        /// <summary>
        /// 一覧の中でIDが一意か
        /// </summary>
        public static bool isUniqueId(string id, Array list)
        {
            // Only elements that are Topic are counted, so an id that appears nowhere also passes.
            return list.OfType<Topic>().Count(t => t.manage_id == id) <= 1;
        }

        /// <summary>
        /// 日時（yyyyMMddHHmm）か
        /// </summary>
        public static bool isValidDate(string value)
        {
            return DateTime.TryParseExact(value, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }

        /// <summary>
        /// 件数取得期間（未設定可）
        /// </summary>
        public static bool isValidCountDate(string value)
        {
            return string.IsNullOrEmpty(value) || isValidDate(value);
        }

        /// <summary>
        /// 一覧項目の妥当性（未設定 [""] は対象外として妥当）
        /// </summary>
        public static bool isValidCommon(CommonType type, string[] values)
        {
            // An empty array also passes, since All is true over no items.
            if (values.Length == 1 && values[0] == "") return true;
            switch (type)
            {
                case CommonType.age:
                    return values.All(v => v.isValidNumber() && v.Length <= 3);
                case CommonType.city:
                    // Two ASCII digits compare ordinally in numeric order, so only "01" to "47"
                    // pass; "1" and "48" fail.
                    return values.All(v => v.Length == 2 && v.isValidNumber() && v != "00" && string.CompareOrdinal(v, "47") <= 0);
                default:
                    return values.All(v => v != "" && v.isHankaku());
            }
        }

        /// <summary>
        /// 会員続柄（数字のカンマ区切り、未設定可）
        /// </summary>
        public static bool isValidRelation(string value) => isCodeList(value);

        /// <summary>
        /// 性別（数字のカンマ区切り、未設定可）
        /// </summary>
        public static bool isValidSex(string value) => isCodeList(value);

        /// <summary>
        /// 郵便番号（7桁までの数字、未設定 [""] 可）
        /// </summary>
        public static bool isValidPostCode(string[] values)
        {
            if (values.Length == 1 && values[0] == "") return true;
            return values.All(v => v.isValidNumber() && v.Length <= 7);
        }

        static bool isCodeList(string value)
        {
            // Split keeps empty pieces, so "1,,2" and "1, 2" fail while "1,2" passes.
            return string.IsNullOrEmpty(value) || value.Split(',').All(v => v.isValidNumber());
        }
    }
}
