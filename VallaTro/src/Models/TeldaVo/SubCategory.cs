/*
 * Holds one sub-category entry read from JSON through Newtonsoft.Json attributes, and checks it
 * with IsValid, which logs and returns false on any exception instead of throwing.
 */
using System;
using Newtonsoft.Json;
namespace VallaTro.Models.TeldaVo
{
    public class SubCategory
    {
        const int ctgr_id_Maximum = 9999;
        const int name_length = 255;
        const int dt_length = 8;

        [JsonProperty(PropertyName = "sub_ctgr_id")]
        public int? Ctgr_id { get; set; }

        [JsonProperty(PropertyName = "sub_cat_nm")]
        public string Cat_nm { get; set; }

        [JsonProperty(PropertyName = "sub_url")]
        public string Url { get; set; }

        [JsonProperty(PropertyName = "sub_st_dt")]
        public int? St_dt { get; set; }

        [JsonProperty(PropertyName = "sub_ed_dt")]
        public int? Ed_dt { get; set; }

        /// <summary>
        /// Ctgr_id must be present and within 0 to 9999 inclusive; Cat_nm must not be null and must
        /// be at most 255 characters, and "" is allowed.
        /// </summary>
        public bool IsValid()
        {
            try
            {
                if (!Ctgr_id.HasValue || Ctgr_id < 0 || ctgr_id_Maximum < Ctgr_id)
                {
                    return (false);
                }

                if (this.Cat_nm == null || this.Cat_nm.Length > name_length)
                {
                    return (false);
                }

                // Only the length of the printed number is checked: 12345678 passes, while 1234567
                // and 123456789 fail. St_dt and Ed_dt are never compared with each other.
                if (!this.St_dt.HasValue || (this.St_dt.ToString().Length != dt_length))
                {
                    return (false);
                }

                if (!this.Ed_dt.HasValue || (this.Ed_dt.ToString().Length != dt_length))
                {
                    return (false);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Logs the class name followed by the exception, and reports the entry as invalid.
                AppLog.Log.Debug(this.GetType().Name + ex.ToString());
                return (false);
            }

        }
    }
}
