/*
 * Defines the JSON request and response shapes for several API calls, mapped to snake_case keys
 * through Newtonsoft attributes, and checks the responses after deserialization. Each response's
 * IsValid first requires the base WA0050Response check to pass, then walks its lists and calls
 * IsValid on every element. For the filter-condition response this descends three levels: area,
 * then ken, then district. An exception during validation, such as a null list element, is caught
 * by the nearest enclosing try and turned into false. Validating the coupon list also flags
 * coupons that share a request number, so validate before displaying.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using static VallaTro.AppNet.Api.Shiborikomis_local;
using VallaTro.Models.TeldaVo;
using System;
using VallaTro.AppLog;

namespace VallaTro.AppNet.Api
{
    //店頭配布クーポン条件取得実行
    public class WA0370Request
    {
        /// <summary>
        /// Serialized request keys are the snake_case names given in each attribute; the C#
        /// property names never reach the wire.
        /// </summary>
        [JsonProperty(PropertyName = "user_id")]
        public long User_id { get; set; }
        [JsonProperty(PropertyName = "brand_id")]
        public int Brand_id { get; set; }
        [JsonProperty(PropertyName = "kiki_cd")]
        public int Kiki_cd { get; set; }
        [JsonProperty(PropertyName = "category")]
        public int Category { get; set; }

    }

    /// <summary>
    /// Its IsValid hides the base one with new rather than overriding it, so code holding this
    /// object as a WA0050Response runs only the base check.
    /// </summary>
    public class WA0370Response :WA0050Response
    {
        /// <summary>
        /// IsValid below does not examine this list, so a null or malformed sub-category list does
        /// not fail validation.
        /// </summary>
        [JsonProperty(PropertyName = "sub_categories")]
        public List<SubCategories> Sub_Categories { get; set; }

        //絞込条件キー情報（大分類）
        [JsonProperty(PropertyName = "nm_shiborikomis")]
        public List<Shiborikomis> Nm_shiborikomis {  get; set; }
        //絞込条件キー情報（地区）
        [JsonProperty(PropertyName = "local_cds")]
        public List<Shiborikomis_local> Local_cds { get; set; }

        public new bool IsValid()
        {
            try
            {
                // A failed base check returns before any list is read.
                if(!base.IsValid())
                {
                    return false;
                }

                // Both lists are mandatory: null fails, while an empty list passes because its
                // loop never runs.
                if (Nm_shiborikomis != null)
                {
                    for (int i = 0; i < Nm_shiborikomis.Count; i++)
                    {
                        if (!Nm_shiborikomis[i].IsValid())
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
                if (Local_cds != null)
                {
                    for (int i = 0; i < Local_cds.Count; i++)
                    {
                        if (!Local_cds[i].IsValid())
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                // Logs the type name followed by the exception text, for example when a list holds
                // a null element and calling IsValid on it throws.
                Log.Debug(GetType().Name + e.ToString());
                return false;
            }
        }
    }

    public class SubCategories
    {
        private const int Sub_ctgr_id_minimum = 0;
        private const int Sub_ctgr_id_maximum = 9999;
        private const int Sub_cat_nm_length = 255;

        [JsonProperty(PropertyName = "sub_ctgr_id")]
        public int? Sub_ctgr_id { get; set; }
        [JsonProperty(PropertyName = "sub_cat_nm")]
        public string Sub_cat_nm { get; set; }


        /// <summary>
        /// Requires a non-null id of at least 0 and a non-null name of at most 255 characters. For
        /// example, id -1 or a 256-character name gives false, while id 0 with an empty name
        /// passes.
        /// </summary>
        public bool IsValid()
        {
            int min = Sub_ctgr_id_minimum;

            if (Sub_ctgr_id != null)
            {
                if (Sub_ctgr_id < min)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            if (Sub_cat_nm == null)
                return false;

            if (Sub_cat_nm.Length > Sub_cat_nm_length)
                return false;

            return true;
        }
    }

    public class Shiborikomis
    {
        private const int Shiborikomi_g_cd_minimum = 1;
        private const int Shiborikomi_g_cd_maximum = 999999;
        private const int Ch_shiborikomi_cd_length = 6;
        private const int Shiborikomi_name_length = 255;

        [JsonProperty(PropertyName = "shiborikomi_g_cd")]
        public int? Shiborikomi_g_cd { get; set; }
        [JsonProperty(PropertyName = "ch_shiborikomi_cd")]
        public string Ch_shiborikomi_cd { get; set; }
        [JsonProperty(PropertyName = "shiborikomi_name")]
        public string Shiborikomi_name { get; set; }

        /// <summary>
        /// Requires a group code of at least 1, a non-null child code of at most 6 characters and a
        /// non-null name of at most 255 characters. A group code of 0 fails, and an empty child
        /// code still passes the length check.
        /// </summary>
        public bool IsValid()
        {
            int min = Shiborikomi_g_cd_minimum;

            if (Shiborikomi_g_cd != null)
            {
                if (Shiborikomi_g_cd < min)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            if (Ch_shiborikomi_cd != null)
            {
                if (Ch_shiborikomi_cd.Length > Ch_shiborikomi_cd_length)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            if (Shiborikomi_name == null)
                return false;

            if (Shiborikomi_name.Length > Shiborikomi_name_length)
                return false;

            return true;
        }

    }

    public class Shiborikomis_local
    {
        private const int local_cd_length = 4;

        [JsonProperty(PropertyName = "local_cd")]
        public string Local_cd { get; set; }

        [JsonProperty(PropertyName = "ken_cds")]
        public List<Shiborikomis_ken> Ken_cds { get; set; }

        /// <summary>
        /// Local_cd is optional: null passes, while a value longer than 4 characters fails. Ken_cds
        /// must be non-null and every ken in it valid.
        /// </summary>
        public bool IsValid()
        {
            try
            {
                if (Local_cd != null && Local_cd.Length > local_cd_length)
                {
                    return false;
                }

                if (Ken_cds != null)
                {
                    for (int i = 0; i < Ken_cds.Count; i++)
                    {
                        if (!Ken_cds[i].IsValid())
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Debug(GetType().Name + e.ToString());
                return false;
            }
        }

        public class Shiborikomis_ken
        {
            private const int ken_cs_maximum = 99;
            private const int ken_cs_minimum = 0;

            [JsonProperty(PropertyName = "ken_cd")]
            public int? Ken_cd { get; set; }

            [JsonProperty(PropertyName = "district_cds")]
            public List<Shiborikomis_district> District_cds { get; set; }

            /// <summary>
            /// Ken_cd is optional, and when present must not be negative. District_cds is
            /// mandatory, and each district in it must pass its own check.
            /// </summary>
            public bool IsValid()
            {
                try
                {
                    int min = ken_cs_minimum;

                    if (Ken_cd != null)
                    {
                        if (Ken_cd < min)
                        {
                            return false;
                        }
                    }

                    if (District_cds != null)
                    {
                        for (int i = 0; i < District_cds.Count; i++)
                        {
                            if (!District_cds[i].IsValid())
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }

                    return true;
                }
                catch (Exception e)
                {
                    Log.Debug(GetType().Name + e.ToString());
                    return false;
                }
            }

            public class Shiborikomis_district
            {
                private const int district_cd_length = 4;

                [JsonProperty(PropertyName = "district_cd")]
                public string District_cd { get; set; }

                public bool IsValid()
                {
                    try
                    {
                        if (District_cd != null)
                        {
                            // Unlike the area code, a district code that is present must be
                            // exactly 4 characters: "123" and "12345" fail, "1234" passes.
                            if (District_cd.Length != district_cd_length)
                            {
                                return false;
                            }

                        }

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
    }

    //店頭配布クーポン取得
    public class WA0380Request
    {
        /// <summary>
        /// Kiki_cd always carries a number, 0 when unset. The nullable Brand_id is written as null
        /// when unset unless the serializer is set to ignore nulls.
        /// </summary>
        [JsonProperty(PropertyName = "kiki_cd")]
        public int Kiki_cd { get; set; }
        [JsonProperty(PropertyName = "brand_id")]
        public int? Brand_id { get; set; }
    }
    public class WA0380Response : WA0050Response
    {
        [JsonProperty(PropertyName = "values")]
        public List<InstantCoupon> Values { get; set; }
        /// <summary>
        /// Hides the base IsValid in the same way as WA0370Response. A null Values list fails, an
        /// empty one passes, and the loop stops at the first invalid coupon.
        /// </summary>
        public new bool IsValid()
        {
            try
            {
                if (!base.IsValid())
                {
                    return false;
                }
                if (Values != null)
                {
                    for (int i = 0; i < Values.Count; i++)
                    {
                        if (Values[i].IsValid() == false)
                        {
                            return false;
                        }
                        // Validation has a side effect here: a coupon whose Request_no appears
                        // more than once is flagged to show its group. For Request_no values 5, 5,
                        // 7 the first two are flagged. The flag is only ever set to true, and
                        // coupons after an invalid one are never reached. Each pass rescans the
                        // whole list, so the cost grows with the square of its length.
                        if (Values.Where(item => item.Request_no == Values[i].Request_no).Count() > 1)
                        {
                            Values[i].ShowTokutenGroup = true;
                        }
                    }
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {

            }
            // Reached only when the try block throws; the exception is dropped without logging.
            return false;
        }
    }
    public class WA4010Request
    {
        /// <summary>
        /// The device_id, kubun and body strings get no checks here.
        /// </summary>
        [JsonProperty(PropertyName = "device_id")]
        public string Deviceid {get;set;}
        [JsonProperty(PropertyName = "kubun")]
        public string Kubun { get; set; }
        [JsonProperty(PropertyName = "body")]
        public string Body {  get; set; }
    }
    /// <summary>
    /// Adds no members, so its validity is exactly the base WA0050Response check.
    /// </summary>
    public class WA4010Response : WA0050Response
    {

    }
}
