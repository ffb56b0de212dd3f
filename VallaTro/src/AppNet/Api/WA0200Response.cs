/*
 * Pairs a request body (brand id, free-word type, result count) with a response listing HomeBanner
 * entries. The response is validated through the inherited checks and each entry's IsValid.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using VallaTro.Models.TeldaVo;

namespace VallaTro.AppNet.Api
{
    public class WA0200Request
    {
        [JsonProperty(PropertyName = "brand_id")]
        public int Brand_id { get; set; }	//ブランドＩＤ M
        [JsonProperty(PropertyName = "fre_kbn")]
        public string Fre_kbn { get; set; }	//フリーワード区分 M
        [JsonProperty(PropertyName = "count")]
        public int Count { get; set; }	//検索結果件数
    }
        
    public class WA0200Response : WA0050Response
    {
        
        [JsonProperty(PropertyName = "values")]
        public List<HomeBanner> Values { get; set; }

        public bool IsValid()
        {
            if (!base.IsValid()) { return false; }

            // Unlike the other list responses here, a null Values passes; only entries that are
            // present are checked.
            if (Values != null)
            {
                for (int i = 0; i < Values.Count; i++)
                {
                    if (!Values[i].IsValid()) { return false; }
                }
            }
            return true;
        }
    }
}
