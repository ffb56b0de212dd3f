/*
 * Holds one home-screen banner row. It is copied field by field from a HomeBanner model, plus a
 * sort position supplied by the caller.
 */
using System;
using VallaTro.AppLog;

namespace VallaTro.DB
{
    public class TB_HOME_ITEM
    {
        public int? Nm_content_meisai_id { get; set; }
        public string Banner_type { get; set; }
        public string Img_url { get; set; }
        public string Banner_link_url { get; set; }
        public string Memo { get; set; }
        public int sort_no { get; set; }

        public TB_HOME_ITEM()
        {
        }

        /// <summary>
        /// If copying throws, for example because homeBanner is null, the exception is logged at
        /// debug level and swallowed. Fields copied before the failure keep their values, the rest
        /// keep their defaults, and sort_no stays 0.
        /// </summary>
        public TB_HOME_ITEM(Models.TeldaVo.HomeBanner homeBanner, int sort_no = 0)
        {
            try
            {
                Nm_content_meisai_id = homeBanner.Nm_content_meisai_id;
                Banner_type = homeBanner.Banner_type;
                Img_url = homeBanner.Img_url;
                Banner_link_url = homeBanner.Banner_link_url;
                Memo = homeBanner.Memo;
                this.sort_no = sort_no;
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }
    }
}
