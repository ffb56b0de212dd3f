/*
 * Defines WA0340Request, which inherits WA0350Request and adds a packed group code. The response
 * lists FavProduct entries. Validation checks each entry and flags those sharing a Request_no with
 * another entry. A null list fails; exceptions give false without logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using VallaTro.Models.TeldaVo;

namespace VallaTro.AppNet.Api
{
    public class WA0340Request: WA0350Request
    {
        [JsonProperty(PropertyName = "vc_tokuten_group_cd_pack")]
        public string Vc_tokuten_group_cd_pack { get; set; }	//特典グループコード M
        [JsonProperty(PropertyName = "kiki_cd")]
        public int Kiki_cd { get; set; }	//機器コード M
        [JsonProperty(PropertyName = "brand_id")]
        public int? Brand_id { get; set; }	//ブランドＩＤ O
    }
        
    public class WA0340Response : WA0050Response
    {
        [JsonProperty(PropertyName = "values")]
        public List<FavProduct> Values { get; set; }

        public bool IsValid()
        {
            try {
                if (!base.IsValid()) { return false; }
                if (Values != null)
                {
                    for (int i = 0; i < Values.Count; i++)
                    {
                        if (!Values[i].IsValid()) { return false; }

                        // Sets ShowTokutenGroup on each entry whose Request_no also appears
                        // elsewhere in the list; the flag is only set, never cleared.
                        if (Values.Where(item => item.Request_no == Values[i].Request_no).Count() > 1)
                            Values[i].ShowTokutenGroup = true;
                    }
                }
                else { return false; }
                return true;
            }
            catch(Exception) 
            {
                return false;
            }
        }
    }
}
