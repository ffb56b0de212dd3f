/*
 * Holds one prefecture entry of the area data, with a code, a name and its district list. It
 * validates itself together with every District it contains. IsValid fails fast on the first
 * broken rule and turns any exception into a logged false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using VallaTro;
using VallaTro.AppLog;

namespace VallaTro.Models.TeldaVo
{
    /// <summary>
    /// キッズアプリ施設DROP複合エリア
    /// </summary>
    public class Ken
    {
        #region "定被変数"
        /// <summary>
        /// 都道府県コード最大値
        /// </summary>
        private const int ken_cd_max = 99;

        /// <summary>
        /// 都道府県名桁数
        /// </summary>
        private const int ken_nm_length = 8;
        #endregion

        #region "プロパティ"
        /// <summary>
        /// 道府県コード(01～47)
        /// </summary>
        [JsonProperty(PropertyName = "ken_cd")]
        public int? Ken_cd { get; set; }

        /// <summary>
        /// 道府県名
        /// </summary>
        [JsonProperty(PropertyName = "ken_name")]
        public string Ken_name { get; set; }

        /// <summary>
        /// 地区リスト
        /// </summary>
        [JsonProperty(PropertyName = "district_cds")]
        public List<District> District_cds { get; set; }
        #endregion

        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            try
            {
                if (Ken_cd == null)
                {
                    return false;
                }
                // Only an upper bound is applied: 0 and negative codes pass, and 100 fails.
                if (Ken_cd > ken_cd_max)
                {
                    return false;
                }
                if (Ken_name == null)
                {
                    return false;
                }
                // A null name fails, but an empty name passes; more than 8 characters fails.
                if (Ken_name.Length > ken_nm_length)
                {
                    return false;
                }
                if (District_cds != null)
                {
                    // An empty list passes. A null element makes the IsValid call throw
                    // NullReferenceException, which the catch turns into false.
                    for (int i = 0; i < this.District_cds.Count; i++)
                    {
                        if (!this.District_cds[i].IsValid())
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // The list itself is required, so a missing district_cds key fails the
                    // prefecture.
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
