/*
 * Validates a response whose local_cds list holds Local entries. The inherited checks come first,
 * then each entry in order. A null list fails and an empty one passes. Exceptions are logged at
 * debug level and yield false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using VallaTro.AppLog;
using VallaTro.Models.TeldaVo;

namespace VallaTro.AppNet.Api
{

    public class WA0110Response : WA0050Response
    {
        [JsonProperty(PropertyName = "local_cds")]
        public List<Local> Local_cds { get; set; }	//地方区分
        public bool IsValid()
        {
            try {
                if (!base.IsValid()) { return false; }

                if (Local_cds != null)
                {
                    for (int i = 0; i < Local_cds.Count; i++)
                    {
                        if (!Local_cds[i].IsValid()) { return false; }
                    }
                }
                else { return false; }
                return true;
            }
            catch(Exception e)
            {
                Log.Debug($"{this.GetType().Name}{e.ToString()}");
                return false;
            }
            
        }
    }
}
