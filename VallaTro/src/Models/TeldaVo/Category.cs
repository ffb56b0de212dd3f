/*
 * Holds one category read from JSON under the snake_case names in its JsonProperty attributes,
 * together with its list of SubCategory entries. IsValid checks the fields in a fixed order and
 * returns false at the first one that fails. Once the category's own fields pass, it calls IsValid
 * on each sub-category in turn and stops at the first failure. Any exception thrown during the
 * checks is logged with the type name and reported as false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;
using VallaTro.AppLog;

namespace VallaTro.Models.TeldaVo
{
    /// <summary>
    /// クラブオフ カテゴリ
    /// </summary>
    public class Category
    {
        /// <summary>
        /// Inclusive upper bound for Ctgr_id, so the accepted range is 0 to 9999; for example,
        /// 10000 fails.
        /// </summary>
        private const int ctgr_id_Maximum = 9999;

        /// <summary>
        /// Maximum number of characters allowed in Cat_nm; a string of exactly 255 characters still
        /// passes.
        /// </summary>
        private const int name_length = 255;
        /// <summary>
        /// St_dt and Ed_dt are checked only by how many characters their decimal text has, which
        /// must be 8 or 14; for example, 123456789 has 9 characters and fails.
        /// </summary>
        private const int dt_length = 8;
        private const int dt_length_real = 14;

        /// <summary>
        /// カテゴリコード
        /// </summary>
        [JsonProperty(PropertyName = "ctgr_id")]
        public int? Ctgr_id { get; set; }

        /// <summary>
        /// カテゴリ名
        /// </summary>
        [JsonProperty(PropertyName = "cat_nm")]
        public string Cat_nm { get; set; }

        /// <summary>
        /// URL
        /// </summary>
        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }

        /// <summary>
        /// URL用フラグ
        /// </summary>
        [JsonProperty(PropertyName = "url_flag")]
        public int? Url_flag { get; set; }

        /// <summary>
        /// 掲示開始日時
        /// </summary>
        [JsonProperty(PropertyName = "st_dt")]
        public long? St_dt { get; set; }

        /// <summary>
        /// 掲示終了日時
        /// </summary>
        [JsonProperty(PropertyName = "ed_dt")]
        public long? Ed_dt { get; set; }

        /// <summary>
        /// サブカテゴリ情報
        /// </summary>

        [JsonProperty(PropertyName = "sub_categories")]
        public List<SubCategory> Sub_categories { get; set; }

        /// <summary>
        /// モデルの妥当性チェック
        /// </summary>
        /// <returns>nullがある場合、返却はfalse</returns>
        public bool IsValid()
        {
            // Every branch below assigns result or returns, so the single return at the end always
            // has a value.
            bool result;
            try
            {
                if (Ctgr_id == null)
                {
                    result = false;
                }
                // 0 ≦ ctgr_id ≦ 9999
                else if (Ctgr_id < 0 || Ctgr_id > ctgr_id_Maximum)
                {
                    result = false;
                }
                else if (Cat_nm == null)
                {
                    result = false;
                }
                else if (Cat_nm.Length > name_length)
                {
                    result = false;
                }
                // 0:表示せず、1:URLを表示する
                else if (Url_flag == null)
                {
                    result = false;
                }
                // 0:表示せず、1:URLを表示する
                else if (!new List<int?>() { 1, 0 }.Contains(Url_flag))
                {
                    // Contains compares the nullable value against the list {1, 0}, so only 0 or 1
                    // passes; for example, 2 fails.
                    result = false;
                }
                // 掲示開始日時不整合
                else if (St_dt == null)
                {
                    result = false;
                }
                // 掲示開始日時不整合
                else if (St_dt.ToString().Length != dt_length && St_dt.ToString().Length != dt_length_real)
                {
                    // The length is taken from the decimal text of the long, so leading zeros in
                    // the source value are not counted.
                    result = false;
                }
                // 掲示終了日時不整合
                else if (Ed_dt == null)
                {
                    result = false;
                }
                // 掲示終了日時不整合
                else if (Ed_dt.ToString().Length != dt_length && Ed_dt.ToString().Length != dt_length_real)
                {
                    result = false;
                }               
                else if (Sub_categories != null)
                {
                    // A null Sub_categories list is accepted by the else branch below, and an
                    // empty list passes because the loop never runs.
                    for (int i = 0; i < Sub_categories.Count; i++)
                    {
                        if (!Sub_categories[i].IsValid())
                        {
                            result = false;
                            // Returns right away so that the sub-categories after the first
                            // invalid one are not checked.
                            return result;
                        }
                    }
                    result = true;
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Turns a failure inside any check, including a sub-category's IsValid, into a
                // plain false, with the exception text logged at debug level.
                Log.Debug(GetType().Name + ex.ToString());
                result = false;
            }
            return result;
        }
    }
}
