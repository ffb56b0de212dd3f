/*
 * Defines a search request body, with Seq_no_from starting at 1, and a response listing Product
 * entries. Validation runs the inherited checks and each product's IsValid in order. While
 * checking, it flags every product whose Request_no appears more than once in the list. A null
 * list fails; exceptions are logged and give false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using VallaTro.AppLog;
using VallaTro.Models.TeldaVo;

namespace VallaTro.AppNet.Api
{
    public class WA0310Request
    {
        [JsonProperty(PropertyName = "user_id")]
        public long User_id { get; set; }	//会員ID M
        [JsonProperty(PropertyName = "brand_id")]
        public int Brand_id { get; set; }	//ブランドＩＤ M
        [JsonProperty(PropertyName = "kiki_cd")]
        public int Kiki_cd { get; set; }	//機器コード M
        [JsonProperty(PropertyName = "category")]
        public int Category { get; set; }	//カテゴリ M
        [JsonProperty(PropertyName = "subcategory_pack")]
        public string Subcategory_pack { get; set; }	//サブカテゴリ（J） O
        [JsonProperty(PropertyName = "shiborikomi_g_pack")]
        public string Shiborikomi_g_pack { get; set; }	//絞込みグループ（J） O
        [JsonProperty(PropertyName = "shiborikomi_cd_pack")]
        public string Shiborikomi_cd_pack { get; set; }	//絞込みコード（J） O
        [JsonProperty(PropertyName = "local_cd")]
        public string Local_cd { get; set; }	//地方コード O
        [JsonProperty(PropertyName = "ken_cd")]
        public int? Ken_cd { get; set; }	//県コード O
        [JsonProperty(PropertyName = "district_cd_pack")]
        public string District_cd_pack { get; set; }	//地区コード O
        [JsonProperty(PropertyName = "fre_kbn")]
        public string Fre_kbn { get; set; }	//フリーワード区分 M
        [JsonProperty(PropertyName = "count")]
        public int? Count { get; set; }	//検索結果件数
        /// <summary>
        /// Defaults to 1 when the caller does not set it.
        /// </summary>
        [JsonProperty(PropertyName = "seq_no_from")]
        public int Seq_no_from { get; set; } = 1;	//開始シーケンス番号 M
    }
        
    public class WA0310Response : WA0050Response
    {
        [JsonProperty(PropertyName = "values")]
        public List<Product> Values { get; set; }

        public bool IsValid()
        {
            try {
                if (!base.IsValid()) { return false; }
                if (Values != null)
                {
                    for (int i = 0; i < Values.Count; i++)
                    {
                        if (!Values[i].IsValid()) { return false; }

                        // Sets ShowTokutenGroup on each entry whose Request_no is shared with
                        // another entry; with request numbers A, B, A, the first and third are
                        // flagged. Only entries reached before an invalid one stops the loop are
                        // flagged. The flag is only ever set here, never cleared. Each pass scans
                        // the whole list, so the work grows with the square of the count.
                        if (Values.Where(item => item.Request_no == Values[i].Request_no).Count() > 1)
                            Values[i].ShowTokutenGroup = true;


                    }
                }
                else { return false; }
                return true;
            }

            catch (Exception e)
            {
                Log.Debug(GetType().Name + e.ToString());
                return false;
            }
        }
    }
}
