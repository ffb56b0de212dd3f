/*
 * Records one favourited product for the current user, stamped with the logged-in user's id from
 * App.Instance and a numeric local-time value at creation.
 */
using System;
using VallaTro;
using VallaTro.AppLog;

namespace VallaTro.DB
{
    public class TB_PRODUCT_FAV_ITEM
    {
        public string request_no { get; set; }
        public string vc_tokuten_group_cd { get; set; }
        public long user_id { get; set; }
        public long ins_date { get; set; }

        /// <summary>
        /// Both constructors read User_id.Value; if it is null, the exception is caught and logged.
        /// Because user_id is assigned first, ins_date then also stays 0.
        /// </summary>
        public TB_PRODUCT_FAV_ITEM()
        {
            try
            {
                user_id = App.Instance.userItem.User_id.Value;
                // The local time is formatted as a digit-only string and parsed into a long.
                ins_date = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmsss"));
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }

        /// <summary>
        /// request_no and vc_tokuten_group_cd are copied first, so they are kept even if the user
        /// lookup afterwards throws.
        /// </summary>
        public TB_PRODUCT_FAV_ITEM(Models.TeldaVo.FavProduct favProduct)
        {
            try
            {
                request_no = favProduct.Request_no;
                vc_tokuten_group_cd = favProduct.Vc_tokuten_group_cd;
                user_id = App.Instance.userItem.User_id.Value;
                ins_date = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmsss"));
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }
    }
}
