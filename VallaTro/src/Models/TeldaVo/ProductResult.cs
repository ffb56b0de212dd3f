/*
 * Holds one product record read from JSON through Newtonsoft.Json attributes, checks its fields
 * with IsValid, and supplies two values a MAUI view can bind to. imageSource joins a base URL
 * taken from App.Instance.userItem with Image_file_name into a cached UriImageSource.
 * tokutenString joins the heading text fields with one highlighted price or discount block, taking
 * its figures from the _vip fields when App.Instance.userItem.isVIP() is true and from the _std
 * fields otherwise. IsValid also changes the object: when every earlier check passes, a null
 * Da_tekiyo_from_to becomes an empty string.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Linq;
using Microsoft.Maui.Storage;
using Color = Microsoft.Maui.Graphics.Color;

namespace VallaTro.Models.TeldaVo
{
    /// <summary>
    /// Numeric fields are nullable, so a missing or null JSON key leaves them null rather than
    /// zero, and each check or formatting step below has to handle that null.
    /// </summary>
    public class ProductResult
    {
        //constant
        const int seq_no_minimum = 1;
        /// <summary>
        /// Limits used by IsValid: shisetsu_cd_length and request_no_length are exact lengths, the
        /// others are maxima, and comment_length also caps Da_tekiyo_from_to.
        /// </summary>
        const int shisetsu_cd_length = 7;
        const int request_no_length = 7;
        const int vc_tokuten_group_cd_length = 3;
        const int vc_tokuten_group_name_length = 100;
        const int image_file_name_length = 283;
        const int shohin_name_length = 50;
        const int comment_length = 22;

        /// <summary>
        /// IsValid rejects null and any value below seq_no_minimum (1).
        /// </summary>
        [JsonProperty(PropertyName = "seq_no")]
        public int? Seq_no { get; set; }

        /// <summary>
        /// IsValid requires exactly request_no_length (7) characters; null fails.
        /// </summary>
        [JsonProperty(PropertyName = "request_no")]
        public string Request_no { get; set; }

        /// <summary>
        /// IsValid accepts either "" or exactly 7 characters; null fails.
        /// </summary>
        [JsonProperty(PropertyName = "shisetsu_cd")]
        public string Shisetsu_cd { get; set; }

        [JsonProperty(PropertyName = "vc_tokuten_group_cd")]
        public string Vc_tokuten_group_cd { get; set; }

        [JsonProperty(PropertyName = "vc_tokuten_group_name")]
        public string Vc_tokuten_group_name { get; set; }

        /// <summary>
        /// Must exactly equal one of the strings in shohin_status_case.
        /// </summary>
        [JsonProperty(PropertyName = "shohin_status")]
        public string Shohin_status { get; set; }

        /// <summary>
        /// Appended unchanged to the base URL in imageSource.
        /// </summary>
        [JsonProperty(PropertyName = "image_file_name")]
        public string Image_file_name { get; set; }

        [JsonProperty(PropertyName = "shohin_name")]
        public string Shohin_name { get; set; }

        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }

        /// <summary>
        /// Must exactly equal one of the strings in coupon_flg_case.
        /// </summary>
        [JsonProperty(PropertyName = "copon_flag")]
        public string Copon_flag { get; set; }

        [JsonProperty(PropertyName = "sub_category")]
        public string Subcategory { get; set; }

        /// <summary>
        /// The JSON key is spelled differently from the property name; IsValid turns null into ""
        /// and caps the length at comment_length.
        /// </summary>
        [JsonProperty(PropertyName = "datekiyo_from_to")]
        public string Da_tekiyo_from_to { get; set; }

        [JsonProperty(PropertyName = "vc_tokuten_cd")]
        public string Vc_tokuten_cd { get; set; }

        [JsonProperty(PropertyName = "vc_tokuten_course_name")]
        public string Vc_tokuten_course_name { get; set; }

        /// <summary>
        /// Selects the tokutenString case for VIP and non-VIP users alike: "0" gives percent-off
        /// text, "1" yen-off text, "2" price text, and any other value, including null, the
        /// Vc_tokuten_service text.
        /// </summary>
        [JsonProperty(PropertyName = "vc_tokuten_kbn_vip")]
        public string Vc_tokuten_kbn_vip { get; set; }

        [JsonProperty(PropertyName = "vc_tokuten_kbn_vip_text")]
        public string Vc_tokuten_kbn_vip_text { get; set; }

        [JsonProperty(PropertyName = "vc_tokuten_kikan")]
        public string Vc_tokuten_kikan { get; set; }

        [JsonProperty(PropertyName = "vc_tokuten_shouhin_kbn")]
        public string Vc_tokuten_shouhin_kbn { get; set; }

        /// <summary>
        /// Vc_tokuten_age_class, Vc_tokuten_shouhin_kbn, Vc_tokuten_kikan and
        /// Vc_tokuten_course_name open tokutenString in that order, with no separators, and each is
        /// skipped when null.
        /// </summary>
        [JsonProperty(PropertyName = "vc_tokuten_age_class")]
        public string Vc_tokuten_age_class { get; set; }

        /// <summary>
        /// When present, case "2" shows this figure in front of an arrow that leads to the member
        /// price; an upper value made only of 9s is not shown.
        /// </summary>
        [JsonProperty(PropertyName = "nm_ippan_ryoukin_from")]
        public int? Nm_ippan_ryoukin_from { get; set; }

        [JsonProperty(PropertyName = "nm_ippan_ryoukin_to")]
        public int? Nm_ippan_ryoukin_to { get; set; }

        /// <summary>
        /// In every _flg field, "0" shows one value; any other value, null included, shows a
        /// from～to range.
        /// </summary>
        [JsonProperty(PropertyName = "vc_waribikiritsu_flg_vip")]
        public string Vc_waribikiritsu_flg_vip { get; set; }

        /// <summary>
        /// Rendered with the default float ToString, so 12.5 becomes "12.5％OFF"; a null value
        /// renders as an empty string.
        /// </summary>
        [JsonProperty(PropertyName = "nm_waribikiritsu_from_vip")]
        public float? Nm_waribikiritsu_from_vip { get; set; }

        [JsonProperty(PropertyName = "nm_waribikiritsu_to_vip")]
        public float? Nm_waribikiritsu_to_vip { get; set; }

        [JsonProperty(PropertyName = "vc_waribikigaku_flg_vip")]
        public string Vc_waribikigaku_flg_vip { get; set; }

        /// <summary>
        /// Formatted with "#,0", so 1500 becomes "1,500"; an upper value of 999999999 is left out,
        /// and the range ends at "～".
        /// </summary>
        [JsonProperty(PropertyName = "nm_waribikigaku_from_vip")]
        public long? Nm_waribikigaku_from_vip { get; set; }

        [JsonProperty(PropertyName = "nm_waribikigaku_to_vip")]
        public long? Nm_waribikigaku_to_vip { get; set; }

        [JsonProperty(PropertyName = "vc_kaiin_ryoukingaku_flg_vip")]
        public string Vc_kaiin_ryoukingaku_flg_vip { get; set; }

        [JsonProperty(PropertyName = "nm_kaiin_ryoukingaku_from_vip")]
        public long? Nm_kaiin_ryoukingaku_from_vip { get; set; }

        [JsonProperty(PropertyName = "nm_kaiin_ryoukingaku_to_vip")]
        public long? Nm_kaiin_ryoukingaku_to_vip { get; set; }

        [JsonProperty(PropertyName = "vc_tokuten_service_vip")]
        public string Vc_tokuten_service_vip { get; set; }

        [JsonProperty(PropertyName = "vc_waribikiritsu_flg_std")]
        public string Vc_waribikiritsu_flg_std { get; set; }

        [JsonProperty(PropertyName = "nm_waribikiritsu_from_std")]
        public float? Nm_waribikiritsu_from_std { get; set; }

        [JsonProperty(PropertyName = "nm_waribikiritsu_to_std")]
        public float? Nm_waribikiritsu_to_std { get; set; }

        [JsonProperty(PropertyName = "vc_waribikigaku_flg_std")]
        public string Vc_waribikigaku_flg_std { get; set; }

        [JsonProperty(PropertyName = "nm_waribikigaku_from_std")]
        public long? Nm_waribikigaku_from_std { get; set; }

        [JsonProperty(PropertyName = "nm_waribikigaku_to_std")]
        public long? Nm_waribikigaku_to_std { get; set; }

        [JsonProperty(PropertyName = "vc_kaiin_ryoukingaku_flg_std")]
        public string Vc_kaiin_ryoukingaku_flg_std { get; set; }

        [JsonProperty(PropertyName = "nm_kaiin_ryoukingaku_from_std")]
        public long? Nm_kaiin_ryoukingaku_from_std { get; set; }

        [JsonProperty(PropertyName = "nm_kaiin_ryoukingaku_to_std")]
        public long? Nm_kaiin_ryoukingaku_to_std { get; set; }

        /// <summary>
        /// Shown unchanged for case "3" and the default case; the _vip field above is used the same
        /// way.
        /// </summary>
        [JsonProperty(PropertyName = "vc_tokuten_service_std")]
        public string Vc_tokuten_service_std { get; set; }

        /*
         * URLImageSource
         *
         */
        public UriImageSource imageSource
        {
            // Builds a new UriImageSource on every read; CachingEnabled lets repeated reads of the
            // same URL reuse the downloaded image.
            get
            {
                try
                {
                    // The URL is a plain concatenation with no separator added, so any slash must
                    // already be in Br_url_w_sp or in Image_file_name.
                    var source = new UriImageSource
                    {
                        CachingEnabled = true,
                        Uri = new Uri(App.Instance.userItem.Br_url_w_sp + this.Image_file_name),
                    };
                    return source;
                }
                catch (System.Exception ex)
                {
                    // Any failure falls back to a source with no Uri so the binding does not
                    // throw; examples are a null userItem, or a result that is not an absolute
                    // URI, such as both parts null giving "".
                    var source = new UriImageSource
                    {
                        CachingEnabled = true,
                        Uri = null,
                    };
                    return source;
                }
            }
        }

        /// <summary>
        /// Contains uses exact, case-sensitive string equality, so " 1" or "01" fails.
        /// </summary>
        private List<string> shohin_status_case = new List<string> { "0", "1", "2", "3", "4" };
        private List<string> coupon_flg_case = new List<string> { "0", "1" };
        public bool ShowTokutenGroup { get; set; }

        /// <summary>
        /// Checks fields in order and returns false at the first rule broken; null is allowed for
        /// the group code and name, image and comment, but it fails for Seq_no, Shisetsu_cd,
        /// Request_no, Shohin_status, Shohin_name and Copon_flag.
        /// </summary>
        public bool IsValid()
        {
            try
            {
                // A lifted comparison with null is false, so the explicit null test is needed;
                // after it, 0 or any negative value fails.
                if (this.Seq_no == null || this.Seq_no < seq_no_minimum)
                {
                    return (false);
                }

                // "1234567" passes, "" passes, and "123" fails.
                if (this.Shisetsu_cd == null || (this.Shisetsu_cd.Length != shisetsu_cd_length && this.Shisetsu_cd.Length != 0))
                {
                    return (false);
                }

                if (this.Request_no == null || this.Request_no.Length != request_no_length)
                {
                    return (false);
                }

                if (this.Vc_tokuten_group_cd != null && this.Vc_tokuten_group_cd.Length > vc_tokuten_group_cd_length)
                {
                    return (false);
                }

                if (this.Vc_tokuten_group_name != null && this.Vc_tokuten_group_name.Length > vc_tokuten_group_name_length)
                {
                    return (false);
                }

                // Null and "" both fail before the membership test.
                if (string.IsNullOrEmpty(this.Shohin_status))
                {
                    return (false);
                }
                else
                {
                    if (!shohin_status_case.Contains(this.Shohin_status))
                    {
                        return (false);
                    }
                }

                if (this.Image_file_name != null && this.Image_file_name.Length > image_file_name_length)
                {
                    return (false);
                }

                // "" passes here, because only null or more than 50 characters fails.
                if (this.Shohin_name == null || this.Shohin_name.Length > shohin_name_length)
                {
                    return (false);
                }

                if (this.Comment != null && this.Comment.Length > comment_length)
                {
                    return (false);
                }


                if (string.IsNullOrEmpty(this.Copon_flag))
                {
                    return (false);
                }
                else
                {
                    if (!coupon_flg_case.Contains(this.Copon_flag))
                    {
                        return (false);
                    }
                }

                // The cap is the same 22-character comment_length used for Comment.
                if (this.Da_tekiyo_from_to != null)
                {
                    if (this.Da_tekiyo_from_to.Length > comment_length)
                    {
                        return (false);
                    }
                }
                else
                {
                    // Reached only when every check above passed, so an invalid record keeps a
                    // null here.
                    this.Da_tekiyo_from_to = "";
                }

                return true;
            }
            catch (Exception ex)
            {
                // Logs the class name followed by the exception, and reports the record as invalid
                // instead of throwing.
                AppLog.Log.Debug(this.GetType().Name+ ex.ToString());
                return (false);
            }
        }

        /// <summary>
        /// Builds a new FormattedString on every read: first the heading texts, then one block
        /// chosen by Vc_tokuten_kbn_vip. All highlighted figures share one text color, and plain
        /// spans keep the default color.
        /// </summary>
        public FormattedString tokutenString
        {
            get
            {
                // Starts from the implicit conversion of an empty string, so the getter never
                // returns null.
                var formattedString = (FormattedString)"";

                //特典コース名
                if (Vc_tokuten_age_class != null)
                {
                    formattedString.Spans.Add(new Span { Text = Vc_tokuten_age_class });
                }
                if (Vc_tokuten_shouhin_kbn != null)
                {
                    formattedString.Spans.Add(new Span { Text = Vc_tokuten_shouhin_kbn });
                }
                if (Vc_tokuten_kikan != null)
                {
                    formattedString.Spans.Add(new Span { Text = Vc_tokuten_kikan });
                }
                if (Vc_tokuten_course_name != null)
                {
                    formattedString.Spans.Add(new Span { Text = Vc_tokuten_course_name });
                }

                // If anything below throws, for example when App.Instance.userItem is null, the
                // catch returns the spans added so far, which keeps the heading texts.
                try
                {
                    // The VIP branch reads only _vip flags and figures; the else branch reads only
                    // _std ones.
                    if (App.Instance.userItem.isVIP() == true)
                    {
                        switch (Vc_tokuten_kbn_vip)
                        {
                            // With flag "0" only the from-rate is shown; otherwise a range
                            // follows.
                            case "0":

                                //割引率
                                if (Vc_waribikiritsu_flg_vip == "0")
                                {
                                    formattedString.Spans.Add(new Span { Text = Nm_waribikiritsu_from_vip.ToString() + "％OFF", TextColor = Color.FromHex("#af1a1a") });
                                    break;
                                }

                                // For from 10 and to 30 the result is "10％OFF～30％OFF"; with to 120
                                // it is "10％OFF～".
                                formattedString.Spans.Add(new Span { Text = Nm_waribikiritsu_from_vip.ToString() + "％OFF", TextColor = Color.FromHex("#af1a1a") });
                                formattedString.Spans.Add(new Span { Text = "～" });
                                // A null to-value makes this comparison false, so null hides the
                                // upper end just as a value above 100 does.
                                if (Nm_waribikiritsu_to_vip <= 100f)
                                {
                                    formattedString.Spans.Add(new Span { Text = Nm_waribikiritsu_to_vip.ToString() + "％OFF", TextColor = Color.FromHex("#af1a1a") });
                                }
                                break;
                            case "1":
                                //割引額
                                if (Vc_waribikigaku_flg_vip == "0")
                                {
                                    // "#,0" adds group separators and drops decimals, and
                                    // string.Format renders a null argument as empty, so a null
                                    // amount gives "円OFF".
                                    formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_waribikigaku_from_vip) + "円OFF", TextColor = Color.FromHex("#af1a1a") });
                                    break;
                                }
                                else
                                {
                                    formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_waribikigaku_from_vip) + "円OFF", TextColor = Color.FromHex("#af1a1a") });
                                    formattedString.Spans.Add(new Span { Text = "～" });
                                    // Only 999999999 hides the upper figure; null does not equal
                                    // it, so a null upper amount still adds a "円OFF" span.
                                    if (Nm_waribikigaku_to_vip != 999999999)
                                    {
                                        formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_waribikigaku_to_vip) + "円OFF", TextColor = Color.FromHex("#af1a1a") });
                                    }
                                }
                                break;
                            case "2":
                                //料金額
                                if (Vc_kaiin_ryoukingaku_flg_vip == "0")
                                {
                                    // With a general price, 3000 and a member price of 2500 give
                                    // "3,000円 → 2,500円"; without one, only the member price is
                                    // shown.
                                    if (Nm_ippan_ryoukin_from.HasValue)
                                    {
                                        formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_ippan_ryoukin_from) + "円" });
                                        formattedString.Spans.Add(new Span { Text = " → " });
                                        formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_kaiin_ryoukingaku_from_vip) + "円", TextColor = Color.FromHex("#af1a1a") });
                                    }
                                    else
                                    {
                                        formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_kaiin_ryoukingaku_from_vip) + "円", TextColor = Color.FromHex("#af1a1a") });
                                    }
                                    break;
                                }
                                else
                                {
                                    // The range form shows the general range, an arrow, then the
                                    // member range.
                                    if (Nm_ippan_ryoukin_from.HasValue)
                                    {
                                        formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_ippan_ryoukin_from) + "円" });
                                        formattedString.Spans.Add(new Span { Text = "～" });
                                        try
                                        {
                                            // True when any character of the upper general price
                                            // is not '9': 5000 shows "～5,000円", while 9999 hides
                                            // it and leaves "～". A null Nm_ippan_ryoukin_to makes
                                            // .Value throw; the catch logs it, and rendering goes
                                            // on without the upper figure.
                                            bool flag = Nm_ippan_ryoukin_to.Value.ToString().ToCharArray().ToList().Exists(a => !a.Equals("9".ToCharArray()[0]));
                                            if (flag)
                                            {
                                                formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_ippan_ryoukin_to) + "円" });
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            AppLog.Log.Debug($"{ex}");
                                        }
                                        // For example, general prices 3000 to 5000 with member
                                        // prices 2500 to 4000 give "3,000円～5,000円 →
                                        // 2,500円～4,000円".
                                        formattedString.Spans.Add(new Span { Text = " → " });
                                        formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_kaiin_ryoukingaku_from_vip) + "円", TextColor = Color.FromHex("#af1a1a") });
                                        formattedString.Spans.Add(new Span { Text = "～" });
                                        if (Nm_kaiin_ryoukingaku_to_vip != 999999999)
                                        {
                                            formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_kaiin_ryoukingaku_to_vip) + "円", TextColor = Color.FromHex("#af1a1a") });
                                        }
                                    }
                                    else
                                    {
                                        // Without a general price, only the member range is shown,
                                        // with the same 999999999 rule for its upper end.
                                        formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_kaiin_ryoukingaku_from_vip) + "円", TextColor = Color.FromHex("#af1a1a") });
                                        formattedString.Spans.Add(new Span { Text = "～" });
                                        if (Nm_kaiin_ryoukingaku_to_vip != 999999999)
                                        {
                                            formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_kaiin_ryoukingaku_to_vip) + "円", TextColor = Color.FromHex("#af1a1a") });
                                        }
                                    }
                                    break;
                                }
                            case "3":
                                formattedString.Spans.Add(new Span { Text = Vc_tokuten_service_vip, TextColor = Color.FromHex("#af1a1a") });
                                break;
                            default:
                                // Any unknown or null Vc_tokuten_kbn_vip shows the same service
                                // text as "3"; a null service text adds an empty span.
                                formattedString.Spans.Add(new Span { Text = Vc_tokuten_service_vip, TextColor = Color.FromHex("#af1a1a") });
                                break;
                        }
                    }
                    else
                    {
                        // Mirrors the VIP switch case by case, still keyed on Vc_tokuten_kbn_vip,
                        // but reads the _std flags and figures.
                        switch (Vc_tokuten_kbn_vip)
                        {
                            case "0":

                                //割引率
                                if (Vc_waribikiritsu_flg_std == "0")
                                {
                                    formattedString.Spans.Add(new Span { Text = Nm_waribikiritsu_from_std.ToString() + "％OFF", TextColor = Color.FromHex("#af1a1a") });
                                    break;
                                }

                                formattedString.Spans.Add(new Span { Text = Nm_waribikiritsu_from_std.ToString() + "％OFF", TextColor = Color.FromHex("#af1a1a") });
                                formattedString.Spans.Add(new Span { Text = "～" });
                                // As in the VIP path, a to-rate above 100, or null, hides the
                                // upper end.
                                if (Nm_waribikiritsu_to_std <= 100f)
                                {
                                    formattedString.Spans.Add(new Span { Text = Nm_waribikiritsu_to_std.ToString() + "％OFF", TextColor = Color.FromHex("#af1a1a") });
                                }
                                break;
                            case "1":
                                //割引額
                                if (Vc_waribikigaku_flg_std == "0")
                                {
                                    formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_waribikigaku_from_std) + "円OFF", TextColor = Color.FromHex("#af1a1a") });
                                    break;
                                }
                                else
                                {
                                    formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_waribikigaku_from_std) + "円OFF", TextColor = Color.FromHex("#af1a1a") });
                                    formattedString.Spans.Add(new Span { Text = "～" });
                                    if (Nm_waribikigaku_to_std != 999999999)
                                    {
                                        formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_waribikigaku_to_std) + "円OFF", TextColor = Color.FromHex("#af1a1a") });
                                    }
                                }
                                break;
                            case "2":
                                //料金額
                                if (Vc_kaiin_ryoukingaku_flg_std == "0")
                                {
                                    if (Nm_ippan_ryoukin_from.HasValue)
                                    {
                                        formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_ippan_ryoukin_from) + "円" });
                                        formattedString.Spans.Add(new Span { Text = " → " });
                                        formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_kaiin_ryoukingaku_from_std) + "円", TextColor = Color.FromHex("#af1a1a") });
                                    }
                                    else
                                    {
                                        formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_kaiin_ryoukingaku_from_std) + "円", TextColor = Color.FromHex("#af1a1a") });
                                    }
                                    break;
                                }
                                else
                                {
                                    if (Nm_ippan_ryoukin_from.HasValue)
                                    {
                                        formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_ippan_ryoukin_from) + "円" });
                                        formattedString.Spans.Add(new Span { Text = "～" });
                                        try
                                        {
                                            // Same all-9s test as in the VIP path; an exception
                                            // from a null upper price is logged and only drops the
                                            // upper figure.
                                            bool flag = Nm_ippan_ryoukin_to.Value.ToString().ToCharArray().ToList().Exists(a => !a.Equals("9".ToCharArray()[0]));
                                            if (flag)
                                            {
                                                formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_ippan_ryoukin_to) + "円" });
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            AppLog.Log.Debug($"{ex}");
                                        }
                                        formattedString.Spans.Add(new Span { Text = " → " });
                                        formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_kaiin_ryoukingaku_from_std) + "円", TextColor = Color.FromHex("#af1a1a") });
                                        formattedString.Spans.Add(new Span { Text = "～" });
                                        if (Nm_kaiin_ryoukingaku_to_std != 999999999)
                                        {
                                            // The member upper figure is hidden only when it
                                            // equals 999999999.
                                            formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_kaiin_ryoukingaku_to_std) + "円", TextColor = Color.FromHex("#af1a1a") });
                                        }
                                    }
                                    else
                                    {
                                        formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_kaiin_ryoukingaku_from_std) + "円", TextColor = Color.FromHex("#af1a1a") });
                                        formattedString.Spans.Add(new Span { Text = "～" });
                                        if (Nm_kaiin_ryoukingaku_to_std != 999999999)
                                        {
                                            formattedString.Spans.Add(new Span { Text = string.Format("{0:#,0}", Nm_kaiin_ryoukingaku_to_std) + "円", TextColor = Color.FromHex("#af1a1a") });
                                        }
                                    }
                                    break;
                                }
                            case "3":
                                formattedString.Spans.Add(new Span { Text = Vc_tokuten_service_std, TextColor = Color.FromHex("#af1a1a") });
                                break;
                            default:
                                formattedString.Spans.Add(new Span { Text = Vc_tokuten_service_std, TextColor = Color.FromHex("#af1a1a") });
                                break;
                        }
                    }
                    return formattedString;
                }
                catch (Exception ex)
                {
                    // Reached when the VIP check or a format step throws; the spans built so far
                    // are returned as a partial result.
                    return formattedString;
                }
            }
        } //end of tokutenString
    }
}
