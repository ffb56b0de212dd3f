/*
 * Caches the user profile from a WA0020Response, including its error code and message, and answers
 * whether the user is VIP.
 */
using System;
using VallaTro.AppLog;

namespace VallaTro.DB
{
    public class TB_USER_ITEM
    {
        public int? Error_code { get; set; }
        public string Error_message { get; set; }
        public long? User_id { get; set; }
        public string Brand_name { get; set; }
        public int? Brand_id { get; set; }
        public int? Kiki_cd { get; set; }
        public string Br_url_w_sp { get; set; }
        public string Fre_kbn { get; set; }

        /// <summary>
        /// VIP depends only on Fre_kbn being exactly the string "2". Null or any other value, such
        /// as "02", yields false.
        /// </summary>
        public bool isVIP()
        {
            return Fre_kbn == "2";
        }

        public TB_USER_ITEM() { }
        /// <summary>
        /// A null userInfo throws on the first read. The exception is logged and every property
        /// keeps its default, so User_id stays null and isVIP returns false.
        /// </summary>
        public TB_USER_ITEM(AppNet.Api.WA0020Response userInfo)
        {
            try
            {
                Error_code = userInfo.Error_code;
                Error_message = userInfo.Error_message;
                User_id = userInfo.User_id;
                Brand_name = userInfo.Brand_name;
                Brand_id = userInfo.Brand_id;
                Kiki_cd = userInfo.Kiki_cd;
                Br_url_w_sp = userInfo.Br_url_w_sp;
                Fre_kbn = userInfo.Fre_kbn;
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }
    }
}
