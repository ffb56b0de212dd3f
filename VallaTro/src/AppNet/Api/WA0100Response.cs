/*
 * Pairs a request body carrying a brand id and a device code with a response holding a list of
 * Category entries. The response is validated by running the inherited checks and then each
 * entry's own IsValid.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using VallaTro.Models.TeldaVo;

namespace VallaTro.AppNet.Api
{
    public class WA0100Request
    {
        [JsonProperty(PropertyName = "brand_id")]
        public int Brand_id { get; set; }	//ブランドＩＤ M M L N 4
        [JsonProperty(PropertyName = "kiki_cd")]
        public int Kiki_cd { get; set; }	//機器コード M M L N 7
    }
        
    public class WA0100Response : WA0050Response
    {
        [JsonProperty(PropertyName = "values")]
        public List<Category> Values { get; set; }

        public bool IsValid()
        {
            // A null list fails. An empty list passes, because the loop never runs.
            if (!base.IsValid()) { return false; }

            if (Values != null)
            {
                for (int i = 0; i < Values.Count; i++)
                {
                    if (!Values[i].IsValid()) { return false; }
                }
            }
            else { return false; }
            return true;
        }
    }
}
