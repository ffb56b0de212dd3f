/*
 * Describes a topic that is read from JSON under short property names and stored through SQLite
 * attributes. Each multi-value field is a List<string> marked Ignore for SQLite. It is paired with
 * a JsonIgnore string property that is mapped to a column, joins the list with commas when written
 * and splits it when read, so the list survives a database round trip as one text column. IsValid
 * runs the fields through JsonValueCheck helpers in a fixed order and returns false at the first
 * failure. Its Array argument is used only for the ID uniqueness check.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using VallaTro.AppConvert;
using SQLite;

namespace VallaTro.Models
{
    /// <summary>
    /// Topicモデル
    /// </summary>
    public class Topic
    {
        /// <summary>
        /// This value is accepted for count_to in addition to "" and values that pass isValidDate.
        /// It is 12 characters long, the same as the limit passed for the date fields.
        /// </summary>
        const string endlessDate = "999999999999";

        /// <summary>
        /// ID
        /// </summary>
        [JsonProperty("id")]
        public string manage_id { get; set; }

        /// <summary>
        /// トピックタイトル(日)
        /// </summary>
        [JsonProperty("title")]
		public string japanese_title { get; set; }

        /// <summary>
        /// トピックタイトル(英)
        /// </summary>
        [JsonProperty("entitle")]
		public string english_title { get; set; }

        /// <summary>
        /// トピックタイトル(中)
        /// </summary>
        [JsonProperty("chtitle")]
		public string chinese_title { get; set; }

        /// <summary>
        /// トピック内容(日)
        /// </summary>
        [JsonProperty("catch")]
		public string japanese_content { get; set; }

        /// <summary>
        /// トピック内容(英)
        /// </summary>
        [JsonProperty("encatch")]
		public string english_content { get; set; }

        /// <summary>
        /// トピック内容(中)
        /// </summary>
        [JsonProperty("chcatch")]
		public string chinese_content { get; set; }

        /// <summary>
        /// トピック画像
        /// </summary>
        [JsonProperty("imgpath")]
		public string topic_image_path { get; set; }

        /// <summary>
        /// 有効期限FROM
        /// </summary>
        [JsonProperty("from")]
		public string expiration_from { get; set; }

        /// <summary>
        /// 有効期限TO
        /// </summary>
        [JsonProperty("to")]
		public string expiration_to { get; set; }

        /// <summary>
        /// 件数取得FROM
        /// </summary>
        [JsonProperty("countfrom")]
		public string count_from { get; set; }

        /// <summary>
        /// 件数取得TO
        /// </summary>
        [JsonProperty("countto")]
		public string count_to { get; set; }

        /// <summary>
        /// リンク先
        /// </summary>
        [JsonProperty("link")]
		public string link_destination { get; set; }

        /// <summary>
        /// ランク
        /// </summary>
        [JsonProperty("showrank"), Ignore] // List<string>型だと字面の状態でSQLiteに保存できないのでString型へ変換する
        public List<string> show_rank { get; set; }

        /// <summary>
        /// ランク DB用（カンマ区切り）
        /// </summary>
        [JsonIgnore, Column("showrank")]
        public string _show_rank
        {
            // A null list and an empty list both become "", so the column holds an empty string
            // rather than null; for example, ["A","B"] becomes "A,B".
            get { return show_rank != null && show_rank.Count > 0 ? String.Join(",", show_rank) : String.Empty; }
            set
            {
                // A null, empty or whitespace-only column value gives an empty list rather than
                // null, so a topic loaded this way reaches the isValidCommon check in IsValid
                // instead of skipping it.
                if (String.IsNullOrWhiteSpace(value))
                {
                    show_rank = new List<string>();
                }
                else
                {
                    // Split keeps empty entries and spaces, so "A,,B" gives ["A","","B"]. An entry
                    // that itself contained a comma comes back as two entries.
                    show_rank = new List<string>(value.Split(','));
                }
            }
        }

        /// <summary>
        /// 契約コード
        /// </summary>
        [JsonProperty("showkeiyaku"), Ignore]
        public List<string> show_contractor { get; set; }


        /// <summary>
        /// 契約コード
        /// </summary>
        [JsonIgnore, Column("showkeiyaku")]
        public string _show_contractor
        {
            // Uses the same comma join and split as _show_rank, here for the contract codes stored
            // in the showkeiyaku column.
            get { return show_contractor != null && show_contractor.Count > 0 ? String.Join(",", show_contractor) : String.Empty; }
            set
            {
                if (String.IsNullOrWhiteSpace(value))
                {
                    show_contractor = new List<string>();
                }
                else
                {
                    show_contractor = new List<string>(value.Split(','));
                }
            }
        }

        /// <summary>
        /// 会員続柄
        /// </summary>
        [JsonProperty("relation")]
		public string member_relation { get; set; }

        /// <summary>
        /// 性別
        /// </summary>
        [JsonProperty("sex")]
		public string gender { get; set; }

        /// <summary>
        /// 年齢カンマ区切り DB用
        /// </summary>
        [JsonIgnore, Column("age")]
        public string _birth
        {
            // The column is named "age" while the list it fills is birth; the join and split rules
            // match _show_rank.
            get { return birth != null && birth.Count > 0 ? String.Join(",", birth) : String.Empty; }
            set
            {
                if (String.IsNullOrWhiteSpace(value))
                {
                    birth = new List<string>();
                }
                else
                {
                    birth = new List<string>(value.Split(','));
                }
            }
        }
        /// <summary>
        /// 年齢
        /// </summary>
        [JsonProperty("age"), Ignore]
        public List<string> birth { get; set; }

        /// <summary>
        /// 都道府県
        /// </summary>
		[JsonProperty("city"), Ignore]
        public List<string> city { get; set; }

        /// <summary>
        /// 都道府県カンマ区切り DB用
        /// </summary>
        [JsonIgnore, Column("city")]
        public string _city
        {
            // Same comma round trip as _show_rank: a blank column value gives an empty city list.
            get { return city != null && city.Count > 0 ? String.Join(",", city) : String.Empty; }
            set
            {
                if (String.IsNullOrWhiteSpace(value))
                {
                    city = new List<string>();
                }
                else
                {
                    city = new List<string>(value.Split(','));
                }
            }
        }
        /// <summary>
        /// 郵便番号
        /// </summary>
		[JsonProperty("kyojyuzip"), Ignore]
        public List<string> home_postcode { get; set; }

        /// <summary>
        /// 郵便番号カンマ区切り DB用
        /// </summary>
        [JsonIgnore, Column("kyojyuzip")]
        public string _home_postcode
        {
            // Same comma round trip as _show_rank, for the postcode list stored in the kyojyuzip
            // column.
            get { return home_postcode != null && home_postcode.Count > 0 ? String.Join(",", home_postcode) : String.Empty; }
            set
            {
                if (String.IsNullOrWhiteSpace(value))
                {
                    home_postcode = new List<string>();
                }
                else
                {
                    home_postcode = new List<string>(value.Split(','));
                }
            }
        }

        /// <summary>
        /// 出力件数
        /// </summary>
        [JsonProperty("num")]
		public string num { get; set; }

        // ========================================
        // method
        // ========================================

        /// <summary>
        /// Topic情報の妥当性チェック
        /// </summary>
        /// <returns>妥当性エラーの場合、false</returns>
        public bool IsValid(Array List)
        {
            // ID nullチェック
            if (JsonValueCheck.isTextNotValid(manage_id, 7, true))
            {
                // The ID is checked with a limit of 7 and the flag true, while the title and
                // content checks below pass false.
                return false;
            }
            // ID 半角チェック
            // ID 一意性チェック
            if (!JsonValueCheck.isHankaku(manage_id) || !JsonValueCheck.isUniqueId(manage_id, List))
            {
                // Because of the || short-circuit, isUniqueId runs only when the ID passes
                // isHankaku; the List argument is compared here and nowhere else.
                return false;
            }
            // トピックタイトル(日) text最大長チェック
            if (JsonValueCheck.IsTextNotValidGreater(japanese_title, 50, false))
            {
                // The three title fields each pass a limit of 50 and the flag false.
                return false;
            }
            // トピックタイトル(英) text最大長チェック
            if (JsonValueCheck.IsTextNotValidGreater(english_title, 50, false))
            {
                return false;
            }
            // トピックタイトル(中) text最大長チェック
            if (JsonValueCheck.IsTextNotValidGreater(chinese_title, 50, false))
            {
                return false;
            }
            // トピック内容(日) text最大長チェック
            if (JsonValueCheck.IsTextNotValidGreater(japanese_content, 300, false))
            {
                // The three content fields each pass a limit of 300 and the flag false.
                return false;
            }
            // トピック内容(英) text最大長チェック
            if (JsonValueCheck.IsTextNotValidGreater(english_content, 300, false))
            {
                return false;
            }
            // トピック内容(中) text最大長チェック
            if (JsonValueCheck.IsTextNotValidGreater(chinese_content, 300, false))
            {
                return false;
            }
            // トピック画像 text最大長チェック
            if (JsonValueCheck.IsTextNotValidGreater(topic_image_path, 1000, false) || !JsonValueCheck.isValidUrl(topic_image_path, false))
            {
                // The image path passes false to both its length check (limit 1000) and its URL
                // check. The link destination below passes true to the same two helpers.
                return false;
            }
            // トピック画像 半角チェック
            if (!JsonValueCheck.isHankaku(topic_image_path))
            {
                return false;
            }
            // キャンペーン掲示期間（自） nullチェック
            // キャンペーン掲示期間（自）YYYYMMDDチェック
            if (JsonValueCheck.isTextNotValid(expiration_from, 12, true) || !JsonValueCheck.isValidDate(expiration_from))
            {
                // The date helper runs only when the text check passes; the limit passed is 12,
                // the same length as endlessDate.
                return false;
            }
            // キャンペーン掲示期間（自）半角チェック
            if (!JsonValueCheck.isHankaku(expiration_from))
            {
                return false;
            }
            // キャンペーン掲示期間（至） nullチェック
            // キャンペーン掲示期間（至）YYYYMMDDチェック
            if (JsonValueCheck.isTextNotValid(expiration_to, 12, true) || !JsonValueCheck.isValidDate(expiration_to))
            {
                // expiration_to is checked the same way as expiration_from, with no comparison
                // between the two values.
                return false;
            }
            // キャンペーン掲示期間（至）半角チェック
            if (!JsonValueCheck.isHankaku(expiration_to))
            {
                return false;
            }
            // 件数取得期間（自） text最大長チェック
            if (JsonValueCheck.isTextNotValid(count_from, 12, false))
            {
                // count_from passes the flag false, unlike the true passed for the expiration
                // fields.
                return false;
            }
            // 件数取得期間（自）半角チェック
            // 件数取得期間（自）YYYYMMDDチェック
            if (!JsonValueCheck.isHankaku(count_from) || !JsonValueCheck.isValidCountDate(count_from))
            {
                // count_from is validated with isValidCountDate, not isValidDate, and it has no
                // endlessDate exception.
                return false;
            }
            // 件数取得期間（至） text最大長チェック
            if (JsonValueCheck.isTextNotValid(count_to, 12, false))
            {
                return false;
            }
            // 件数取得期間（至）半角チェック
            // 件数取得期間（至）YYYYMMDDチェック
            if (!JsonValueCheck.isHankaku(count_to) || (!JsonValueCheck.isValidDate(count_to) && count_to != endlessDate && count_to != ""))
            {
                // count_to passes if isValidDate accepts it, or if it equals endlessDate or "";
                // for example, "999999999999" passes even when isValidDate rejects it.
                return false;
            }
            // リンク先 text最大長チェック
            if (JsonValueCheck.IsTextNotValidGreater(link_destination, 1000, true) || !JsonValueCheck.isValidUrl(link_destination, true))
            {
                // The link destination passes a limit of 1000 and the flag true to both helpers.
                return false;
            }
            // リンク先 半角チェック
            if (!JsonValueCheck.isHankaku(link_destination))
            {
                return false;
            }
            // ランク 妥当性チェック 
            // ランク 未設定(nullの場合はスキップ)
            if (show_rank != null && !JsonValueCheck.isValidCommon(JsonValueCheck.CommonType.showRank, show_rank.ToArray()))
            {
                // Only a null list skips this check; an empty list is still passed as an empty
                // array.
                return false;
            }
            // 契約コード 妥当性チェック
            // 契約コード 未設定(nullの場合はスキップ)
            if (show_contractor != null && !JsonValueCheck.isValidCommon(JsonValueCheck.CommonType.showkeiyaku, show_contractor.ToArray()))
            {
                return false;
            }
            // 会員続柄の妥当性チェック
            if (!JsonValueCheck.isValidRelation(member_relation))
            {
                // member_relation has no null guard here and is handed to the helper as it is.
                return false;
            }
            // 性別の妥当性チェック
            if (!JsonValueCheck.isValidSex(gender))
            {
                // gender is handed to isValidSex without a null guard, in the same way as
                // member_relation.
                return false;
            }
            // 年齢の妥当性チェック
            if (birth != null && !JsonValueCheck.isValidCommon(JsonValueCheck.CommonType.age, birth.ToArray()))
            {
                return false;
            }
            // 都道府県の妥当性チェック
            if (city != null && !JsonValueCheck.isValidCommon(JsonValueCheck.CommonType.city, city.ToArray()))
            {
                // Age and prefecture lists use the same isValidCommon helper with different
                // CommonType values, and are skipped only when null.
                return false;
            }
            // 郵便番号の妥当性チェック
            if (home_postcode != null && !JsonValueCheck.isValidPostCode(home_postcode.ToArray()))
            {
                // Postcodes go through their own helper instead of isValidCommon.
                return false;
            }
            // 出力件数 text最大長チェック
            if (JsonValueCheck.IsTextNotValidGreater(num, 3, true))
            {
                // num passes a limit of 3 and the flag true.
                return false;
            }
            // 出力件数 半角チェック
            // 出力件数 数値チェック
            if (!JsonValueCheck.isValidNumber(num) || !JsonValueCheck.isHankaku(num))
            {
                // isValidNumber runs first, and isHankaku is reached only when num passes it.
                return false;
            }
            // Reached only when every check above has passed.
            return true;
        }

    }
}
