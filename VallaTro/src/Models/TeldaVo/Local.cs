/*
 * Holds one combined area with its code, its name and a list of Ken prefectures. It validates the
 * whole tree by calling Ken.IsValid on each entry, which in turn checks that entry's districts.
 * The first failing rule returns false, and any exception is logged and returned as false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using VallaTro;
using VallaTro.AppLog;

namespace VallaTro.Models.TeldaVo
{
    /// <summary>
    /// キッズアプリドロップ複合エリア[共通]
    /// </summary>
    public class Local
    {
        #region　定数
        /// <summary>
        /// 複合エリアコード桁数
        /// </summary>
        private const int local_cd_length = 4;

        /// <summary>
        /// 複合エリア名フォルダ名桁数
        /// </summary>
        private const int local_nm_length = 20;
        #endregion


        #region プロパティ
        /// <summary>
        /// 複合エリアコード
        /// </summary>
        [JsonProperty(PropertyName = "local_cd")]
        public string Local_cd { get; set; }

        /// <summary>
        /// 複合エリア名
        /// </summary>
        [JsonProperty(PropertyName = "local_nm")]
        public string Local_nm { get; set; }

        /// <summary>
        /// 都道府リスト
        /// </summary>
        [JsonProperty(PropertyName = "ken_cds")]
        public List<Ken> Ken_cds { get; set; }
        #endregion

        /// <summary>
        /// 入力パラメータチェック
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            try
            {
                // Both code and name are required and must be non-empty. Only maximum lengths
                // follow, so a one-character code passes.
                if (string.IsNullOrEmpty(Local_cd))
                {
                    return false;
                }
                if (Local_cd.Length > local_cd_length)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(Local_nm))
                {
                    return false;
                }
                // A name of 20 characters passes and one of 21 fails.
                if (Local_nm.Length > local_nm_length)
                {
                    return false;
                }
                if (Ken_cds != null)
                {
                    // An empty list passes, while a null element throws inside the loop and ends
                    // as a logged false.
                    for (int i = 0; i < this.Ken_cds.Count; i++)
                    {
                        if (!this.Ken_cds[i].IsValid())
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // A missing ken_cds list fails the area, even though an empty one is accepted.
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                AppLog.Log.Debug(this.GetType().Name + ex.ToString());
                return false;
            }
        }
    }
}
