/*
 * Holds a district code and name read from JSON. IsValid requires a non-empty code of exactly 4
 * characters and allows the name to be null, but it limits a name that is present to 100
 * characters. Any exception is logged and reported as false.
 */
using System;
using Newtonsoft.Json;

namespace VallaTro.Models.TeldaVo
{
    /// <summary>
    /// 地区別
    /// </summary>
    public class District
    {
        private const int district_cd_length = 4;
        private const int district_name_length = 100;

        /// <summary>
        /// 地区コード
        /// </summary>
        [JsonProperty(PropertyName = "district_cd")]
        public string District_cd { get; set; }

        /// <summary>
        /// 地区別の名称
        /// </summary>
        [JsonProperty(PropertyName = "district_name")]
        public string District_name { get; set; }

        /// <summary>
        /// モデルの妥当性チェック
        /// </summary>
        /// <returns>null、長さ制限超過はfalse</returns>
        public bool IsValid()
        {
            try
            {
                // Null and empty codes are rejected here before the length test runs.
                if(string.IsNullOrEmpty(District_cd))
                {
                    return false;
                }
                if (District_cd.Length != district_cd_length)
                {
                    return false;
                }
                // The name is optional: both null and "" pass, and only a name longer than 100
                // characters fails.
                if (District_name != null && District_name.Length > district_name_length)
                {
                    return false;
                }
              
                return true;
            }
            catch (Exception ex)
            {
                VallaTro.AppLog.Log.Debug(GetType().Name + ex.ToString());
                return false;
            }

        }
    }
}
