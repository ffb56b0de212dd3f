/*
 * Defines a request with Seq_no_from starting at 1 and a response carrying lists of Tempo, Ken and
 * area entries plus a code. The response's IsValid checks only the inherited rules and that
 * Shsetsu_cd is exactly 7 characters. It does not call the nested IsValid methods of Ken and area.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using VallaTro.Models;
using VallaTro.Models.TeldaVo;

namespace VallaTro.AppNet.Api
{
    public class WA0330Request
    {
        [JsonProperty(PropertyName = "shisetsu_cd")]
        public string? Shisetsu_cd { get; set; }	//施設コード M
        [JsonProperty(PropertyName = "seq_no_from")]
        public int Seq_no_from { get; set; } = 1;	//開始シーケンス番号 M
        [JsonProperty(PropertyName = "count")]
        public int? Count { get; set; }	//検索結果件数
        [JsonProperty(PropertyName = "ken_cd")]
        public int? Ken_cd { get; set; }	//市区町村コード Null可
    }
        
    public class WA0330Response : WA0050Response
    {
        [JsonProperty(PropertyName = "values")]
        public List<Tempo> Values;
        [JsonProperty(PropertyName = "kens")]
        public List<Ken> Kens;
        [JsonProperty(PropertyName = "nm_areas")]
        public List<area> Nm_areas;
        // 施設コード（桁数チェック用）
        private int shisetsu_cd_length = 7;

        /// <summary>
        /// Bound to the JSON key shsetsu_cd, spelled as shown; the length check uses
        /// shisetsu_cd_length (7).
        /// </summary>
        [JsonProperty(PropertyName = "shsetsu_cd")]
        public string? Shsetsu_cd { get; set; }
        public class Ken
        {
            [JsonProperty(PropertyName = "ken_cd")]
            public int? Ken_cd { get; set; }
            [JsonProperty(PropertyName = "ken_nm")]
            public string? Ken_nm { get; set; }
            /// <summary>
            /// Limits the digit count of Ken_cd and the character length of Ken_nm.
            /// </summary>
            const int Ken_cd_length = 2;
            const int Ken_nm_length = 10;
            public bool IsValid()
            {
                // Ken_cd is required and may have at most 2 digits: 47 passes, 100 fails.
                if (Ken_cd == null || Ken_cd.ToString().Length > Ken_cd_length)
                {
                    return false;
                }
                if (Ken_nm != null && Ken_nm.Length > Ken_nm_length)
                {
                    return false;
                }
                return true;
            }
        }
        public class area
        {
            [JsonProperty(PropertyName = "nm_area_id")]
            public int? Nm_area_id { get; set; }
            [JsonProperty(PropertyName = "vc_area_nm")]
            public string? Vc_area_nm { get; set; }
            /// <summary>
            /// Limits that area.IsValid applies: at most 2 digits for the id and 20 characters for
            /// the name.
            /// </summary>
            int Nm_area_id_length = 2;
            int vc_area_nm_length = 20;
            public bool IsValid()
            {
                // The id is required and may have at most 2 digits; the name is optional.
                if (Nm_area_id == null || Nm_area_id.ToString().Length > Nm_area_id_length)
                {
                    return false;
                }
                if (Vc_area_nm != null && Vc_area_nm.Length > vc_area_nm_length)
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsValid()
        {
            try {
                if (!base.IsValid()) { return false; }
                
                // 施設コード
                if (string.IsNullOrEmpty(Shsetsu_cd)){ return false; }
                // An exact length is required: a 7-character code passes, and a 6- or 8-character
                // code fails.
                if (Shsetsu_cd.Length != shisetsu_cd_length) { return false; }

                return true;
            }
            catch(Exception)
            {
                // Exceptions give false here without being logged.
                return false;
            }
            
        }
    }
}
