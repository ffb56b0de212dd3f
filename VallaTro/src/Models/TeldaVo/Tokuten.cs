/*
 * Holds one benefit record that Newtonsoft.Json fills through the JsonProperty keys kept as
 * private constants at the bottom of the class, and turns it into text for a MAUI label. Most
 * price and discount settings exist twice, once with a _vip suffix and once with _std.
 * tokutenString picks one set by asking whether the current app user is VIP. It then uses the code
 * in Vc_tokuten_kbn_vip and the matching one-character flag to show a discount rate, a discount
 * amount, a member price or a service text. IsValid checks the same fields against the length and
 * range constants, and long_maximum is used by both: it is the highest amount IsValid accepts, and
 * as an upper bound it tells tokutenString to leave a range open. leftWidth and fontsize give
 * layout values that depend only on the age class and the device.
 */
using System;
using System.Linq;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;

namespace VallaTro.Models.TeldaVo
{
    /// <summary>
    /// 特典テーブル(IPアドレス無し)
    /// </summary>
    public class Tokuten
    {
        /// <summary>
        /// 特典ｺｰﾄﾞ(３桁) ※NotNull
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_tokuten_cd)]
        public string Vc_tokuten_cd { get; set; }
        /// <summary>
        /// コース名(全角２５０文字) ※NotNull
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_tokuten_course_name)]
        public string Vc_tokuten_course_name { get; set; }
        /// <summary>
        /// 特典会員区分VIPコード ※NotNull
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_tokuten_kbn_vip)]
        public string Vc_tokuten_kbn_vip { get; set; }
        /// <summary>
        /// 特典会員区分VIP文字列 ※NotNull
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_tokuten_kbn_vip_text)]
        public string Vc_tokuten_kbn_vip_text { get; set; }

        /// <summary>
        /// 期間
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_tokuten_kikan)]
        public string Vc_tokuten_kikan { get; set; }

        /// <summary>
        /// 対象商品区分
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_tokuten_shouhin_kbn)]
        public string Vc_tokuten_shouhin_kbn { get; set; }

        /// <summary>
        /// 年齢クラス
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_tokuten_age_class)]
        public string Vc_tokuten_age_class { get; set; }

        /// <summary>
        /// 一般利用料金 割引額 ※NotNull
        /// </summary>
        [JsonProperty(PropertyName = cs_keynm_ippan_ryoukin_from)]
        public int? Nm_ippan_ryoukin_from { get; set; }
        /// <summary>
        /// 一般利用料金 割引額               
        /// </summary>
        [JsonProperty(PropertyName = cs_keynm_ippan_ryoukin_to)]
        public int? Nm_ippan_ryoukin_to { get; set; }

        /// <summary>
        /// 割引率フラグ（VIP時） ※NotNull
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_waribikiritsu_flg_vip)]
        public string Vc_waribikiritsu_flg_vip { get; set; }
        /// <summary>
        /// 割引率（VIP時）
        /// </summary>
        [JsonProperty(PropertyName = cs_keynm_waribikiritsu_from_vip)]
        public float? Nm_waribikiritsu_from_vip { get; set; }
        /// <summary>
        /// 割引率（VIP時）
        /// </summary>
        [JsonProperty(PropertyName = cs_keynm_waribikiritsu_to_vip)]
        public float? Nm_waribikiritsu_to_vip { get; set; }

        /// <summary>
        /// 割引額フラグ（VIP時） ※NotNull
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_waribikigaku_flg_vip)]
        public string Vc_waribikigaku_flg_vip { get; set; }
        /// <summary>
        /// 割引額（VIP時）
        /// </summary>
        [JsonProperty(PropertyName = cs_keynm_waribikigaku_from_vip)]
        public long? Nm_waribikigaku_from_vip { get; set; }
        /// <summary>
        /// 割引額（VIP時）
        /// </summary>
        [JsonProperty(PropertyName = cs_keynm_waribikigaku_to_vip)]
        public long? Nm_waribikigaku_to_vip { get; set; }

        /// <summary>
        /// 会員利用料金フラグ（VIP時） ※NotNull
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_kaiin_ryoukingaku_flg_vip)]
        public string Vc_kaiin_ryoukingaku_flg_vip { get; set; }
        /// <summary>
        /// 会員料（VIP時）
        /// </summary>
        [JsonProperty(PropertyName = cs_keynm_kaiin_ryoukingaku_from_vip)]
        public long? Nm_kaiin_ryoukingaku_from_vip { get; set; }
        /// <summary>
        /// 会員料（VIP時）
        /// </summary>
        [JsonProperty(PropertyName = cs_keynm_kaiin_ryoukingaku_to_vip)]
        public long? Nm_kaiin_ryoukingaku_to_vip { get; set; }

        /// <summary>
        /// 特典サービス文言（VIP時）
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_tokuten_service_vip)]
        public string Vc_tokuten_service_vip { get; set; }

        /// <summary>
        /// 割引率フラグ（無料会員時） ※NotNull
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_waribikiritsu_flg_std)]
        public string Vc_waribikiritsu_flg_std { get; set; }
        /// <summary>
        /// 割引率（無料会員時）
        /// </summary>
        [JsonProperty(PropertyName = cs_keynm_waribikiritsu_from_std)]
        public float? Nm_waribikiritsu_from_std { get; set; }
        /// <summary>
        /// 割引率（無料会員時）
        /// </summary>
        [JsonProperty(PropertyName = cs_keynm_waribikiritsu_to_std)]
        public float? Nm_waribikiritsu_to_std { get; set; }

        /// <summary>
        /// 割引額フラグ（無料会員時） ※NotNull
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_waribikigaku_flg_std)]
        public string Vc_waribikigaku_flg_std { get; set; }
        /// <summary>
        /// 割引額（無料会員時）
        /// </summary>
        [JsonProperty(PropertyName = cs_keynm_waribikigaku_from_std)]
        public long? Nm_waribikigaku_from_std { get; set; }
        /// <summary>
        /// 割引額（無料会員時）
        /// </summary>
        [JsonProperty(PropertyName = cs_keynm_waribikigaku_to_std)]
        public long? Nm_waribikigaku_to_std { get; set; }

        /// <summary>
        /// 会員利用料金（無料会員時） ※NotNull
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_kaiin_ryoukingaku_flg_std)]
        public string Vc_kaiin_ryoukingaku_flg_std { get; set; }
        /// <summary>
        /// 会員料（無料会員時）
        /// </summary>
        [JsonProperty(PropertyName = cs_keynm_kaiin_ryoukingaku_from_std)]
        public long? Nm_kaiin_ryoukingaku_from_std { get; set; }
        /// <summary>
        /// 会員料（無料会員時）
        /// </summary>
        [JsonProperty(PropertyName = cs_keynm_kaiin_ryoukingaku_to_std)]
        public long? Nm_kaiin_ryoukingaku_to_std { get; set; }

        /// <summary>
        /// 特典サービス文言（無料会員時）                
        /// </summary>
        [JsonProperty(PropertyName = cs_keyvc_tokuten_service_std)]
        public string Vc_tokuten_service_std { get; set; }

        /// <summary>
        /// Width for a left-hand column. It is 0 when Vc_tokuten_age_class is null or the empty
        /// string, and 150 otherwise.
        /// </summary>
        public int leftWidth
        {
            get
            {
                // Both tests must be true to return 0, so a whitespace-only age class such as " "
                // fails IsNullOrEmpty and still gets 150.
                if (string.IsNullOrEmpty(this.Vc_tokuten_age_class) && string.IsNullOrWhiteSpace(this.Vc_tokuten_age_class))
                {
                    return 0;
                }
                return 150;

            }
        }
        /// <summary>
        /// Font size for the benefit text, worked out again on every read with nothing cached.
        /// </summary>
        public double fontsize
        {
            get
            {
                // Only iOS can get the fixed small size; every other platform goes straight to the
                // named default.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    var width = Application.Current.MainPage.Width;
                    // The main display's reported width and height are compared with the two
                    // limits below.
                    var devicedis = DeviceDisplay.MainDisplayInfo;
                    // Both limits must hold. A display 750 by 1334 or smaller gets 11, but one 750
                    // wide and 1400 high falls through to the default size.
                    if (devicedis.Width <= 750 && devicedis.Height <= 1334)
                    {
                        return 11;
                    }
                    
                }

                // The default named size for a Label on the current platform, used for larger iOS
                // displays and for every other platform.
                return Device.GetNamedSize(NamedSize.Default, typeof(Label));
                

            }
        }
        /// <summary>
        /// Builds the benefit line as separate spans so that discount figures and member prices can
        /// carry the color #af1a1a, while general prices and separators keep the label's own color.
        /// Each read asks again whether the user is VIP, so the result follows the current user and
        /// not the moment the record was deserialized.
        /// </summary>
        public FormattedString tokutenString
        {
            get {
                // Assigning a string uses FormattedString's implicit conversion, which wraps the
                // empty string in a first span. This gives a non-null object that both return
                // paths can hand back, and every later span is appended after it.
                FormattedString text = "";
                try
                {
                    // A true isVIP() means every rate, amount, price and service field below is
                    // read from its _vip variant. Otherwise the _std variants are used. An
                    // exception from this call goes to the outer catch.
                    if (App.Instance.userItem.isVIP())
                    {
                        // The code is compared as an exact string: "0" shows a rate, "1" an
                        // amount, "2" a member price, and "3", null or any other value the service
                        // text. IsValid allows two characters, so a value such as "01" also ends
                        // up in the default case.
                        switch (this.Vc_tokuten_kbn_vip)
                        {
                            case "0":
                                // Flag "0" shows only the lower rate. Any other one-character
                                // value shows a range. A nullable float prints nothing when it is
                                // null, so a missing rate gives just "％OFF".
                                if (this.Vc_waribikiritsu_flg_vip == "0")
                                {
                                    text.Spans.Add(new Span { Text = this.Nm_waribikiritsu_from_vip.ToString() + "％OFF",TextColor =Color.FromHex("#af1a1a")});
                                }
                                else
                                {
                                    // Range form. For example, from 10 and to 30 give
                                    // "10％OFF～30％OFF".
                                    text.Spans.Add(new Span { Text = this.Nm_waribikiritsu_from_vip.ToString() + "％OFF",TextColor =Color.FromHex("#af1a1a")});
                                    text.Spans.Add(new Span { Text = "～" });
                                    // A comparison on a float? is false when the value is null. So
                                    // a null upper rate, or one above 100 (IsValid accepts up to
                                    // 9999.99), leaves the range open as "10％OFF～".
                                    if (this.Nm_waribikiritsu_to_vip <= 100)
                                    {
                                        //割引率を表記
                                        text.Spans.Add(new Span { Text = this.Nm_waribikiritsu_to_vip.ToString() + "％OFF",TextColor =Color.FromHex("#af1a1a")});
                                    }
                                }
                                break;
                            case "1":
                                // Flag "0" shows one amount. The format "{0:#,0}" groups thousands
                                // and drops decimals, so 1500 becomes "1,500円OFF" in a culture
                                // that uses a comma separator.
                                if (this.Vc_waribikigaku_flg_vip == "0")
                                {
                                    //割引額を表記
                                    text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_waribikigaku_from_vip) + "円OFF",TextColor =Color.FromHex("#af1a1a")});
                                }
                                else
                                {
                                    // Range form, lower amount first and then "～".
                                    text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_waribikigaku_from_vip) + "円OFF",TextColor =Color.FromHex("#af1a1a")});
                                    text.Spans.Add(new Span { Text = "～" });

                                    // An upper amount equal to long_maximum (999999999) means no
                                    // upper figure, so 500 with that bound reads "500円OFF～". Any
                                    // other upper value gets its own span, e.g. 500 and 3000 give
                                    // "500円OFF～3,000円OFF".
                                    if (this.Nm_waribikigaku_to_vip != long_maximum)
                                    {
                                        text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_waribikigaku_to_vip) + "円OFF",TextColor =Color.FromHex("#af1a1a")});
                                    }
                                }
                                break;
                            case "2":
                                //会員利用料金のみを表記
                                if (this.Vc_kaiin_ryoukingaku_flg_vip == "0")
                                {
                                    // In the single-price form, a non-null Nm_ippan_ryoukin_from
                                    // puts the general price before an arrow. For example, 1000
                                    // and a member price of 800 give "1,000円 → 800円", with only
                                    // the member price colored. Without a general price, only the
                                    // member price appears.
                                    if (this.Nm_ippan_ryoukin_from != null)
                                    {
                                        //一般の表記有
                                        text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_ippan_ryoukin_from) + "円" });
                                        text.Spans.Add(new Span { Text = " → " });
                                        // The member price comes from the _vip field even though
                                        // the general price is shared by both branches.
                                        text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_kaiin_ryoukingaku_from_vip) + "円" ,TextColor =Color.FromHex("#af1a1a")});
                                    }
                                    else
                                    {
                                        //一般非表記
                                        text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_kaiin_ryoukingaku_from_vip) + "円",TextColor =Color.FromHex("#af1a1a") });
                                    }
                                }
                                else
                                {
                                    //会員利用料金を表記
                                    if (this.Nm_ippan_ryoukin_from != null)
                                    {
                                        //一般の表記有
                                        text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_ippan_ryoukin_from)+ "円" });
                                        // Range form with a general price. The general lower price
                                        // is followed at once by "～", and the general upper price
                                        // is added only if the test inside the try allows it.
                                        text.Spans.Add(new Span { Text = "～" });
                                        // Nm_ippan_ryoukin_to.Value throws when the upper price is
                                        // null. The catch logs it and carries on, so the text
                                        // keeps "1,000円～" before the arrow. The test adds the
                                        // upper price only when its decimal digits include
                                        // something other than '9': 2000 is printed, while 9999 or
                                        // 999999999 are skipped and the general range stays open.
                                        try
                                        {
                                            //会員料金から日割り等になった場合一番上の会員料金が表示されなくなる不具合があった為、
                                            //if文を作り、バーコード取得においてまだ空の場合も表示されるようにする。
                                            if (this.Nm_ippan_ryoukin_to.Value.ToString().ToCharArray().ToList().Exists(a => !a.Equals("9".ToCharArray()[0])))
                                            {
                                                text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_ippan_ryoukin_to) + "円" });
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Logging here lets the rest of the line still be
                                            // built. Without this inner catch, the outer catch
                                            // would return text cut off after the "～".
                                            VallaTro.AppLog.Log.Debug($"{ex}");
                                        }
                                        // The member side follows the arrow as a range. For
                                        // example, general prices 1000 to 2000 and member prices
                                        // 800 to 1600 give "1,000円～2,000円 → 800円～1,600円".
                                        text.Spans.Add(new Span { Text = " → " });
                                        text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_kaiin_ryoukingaku_from_vip) + "円",TextColor =Color.FromHex("#af1a1a")});
                                        text.Spans.Add(new Span { Text = "～" });
                                        // As with amounts, an upper member price equal to
                                        // long_maximum drops the figure and leaves "800円～".
                                        if (this.Nm_kaiin_ryoukingaku_to_vip != long_maximum)
                                        {
                                            text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_kaiin_ryoukingaku_to_vip) + "円",TextColor =Color.FromHex("#af1a1a")});
                                        }

                                    }
                                    else
                                    {
                                        //一般非表記
                                        text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_kaiin_ryoukingaku_from_vip) + "円" ,TextColor =Color.FromHex("#af1a1a")});
                                        // Without a general price the member range stands alone,
                                        // e.g. "800円～1,600円". It is still open-ended when the
                                        // upper value equals long_maximum.
                                        text.Spans.Add(new Span { Text = "～" });
                                        if (this.Nm_kaiin_ryoukingaku_to_vip != long_maximum)
                                        {
                                            text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_kaiin_ryoukingaku_to_vip) + "円",TextColor =Color.FromHex("#af1a1a")});
                                        }
                                    }
                                }
                                break;
                            // "3" shares the default path, so the free service text is shown for
                            // it and for any code not handled above.
                            case "3":
                            default:
                                //特典情報を表記
                                text.Spans.Add(new Span { Text = this.Vc_tokuten_service_vip,TextColor =Color.FromHex("#af1a1a") });
                                break;

                        }

                    }
                    else
                    {
                        // The standard-member branch follows the VIP branch case for case, but
                        // reads the _std rate, amount, member price and service fields. The case
                        // is still chosen by Vc_tokuten_kbn_vip, and the general prices are the
                        // same fields the VIP branch uses.
                        switch (this.Vc_tokuten_kbn_vip)
                        {
                            case "0":
                                // Flag "0" shows one standard rate; any other one-character value
                                // shows a range.
                                if (this.Vc_waribikiritsu_flg_std == "0")
                                {
                                    text.Spans.Add(new Span { Text = this.Nm_waribikiritsu_from_std.ToString() + "％OFF" ,TextColor =Color.FromHex("#af1a1a")});
                                }
                                else
                                {
                                    text.Spans.Add(new Span { Text = this.Nm_waribikiritsu_from_std.ToString() + "％OFF",TextColor =Color.FromHex("#af1a1a")});
                                    text.Spans.Add(new Span { Text = "～" });
                                    // A null upper rate, or one above 100, leaves the range open,
                                    // as in the VIP branch.
                                    if (this.Nm_waribikiritsu_to_std <= 100)
                                    {
                                        //割引率を表記
                                        text.Spans.Add(new Span { Text = this.Nm_waribikiritsu_to_std.ToString() + "％OFF" ,TextColor =Color.FromHex("#af1a1a")});
                                    }
                                }
                                break;
                            case "1":
                                // Flag "0" shows one standard discount amount, formatted with
                                // thousands grouping.
                                if (this.Vc_waribikigaku_flg_std == "0")
                                {
                                    //割引額を表記
                                    text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_waribikigaku_from_std) + "円OFF",TextColor =Color.FromHex("#af1a1a")});
                                }
                                else
                                {
                                    text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_waribikigaku_from_std) + "円OFF",TextColor =Color.FromHex("#af1a1a")});
                                    text.Spans.Add(new Span { Text = "～" });
                                    // An upper amount equal to long_maximum leaves "～" with no
                                    // upper figure.
                                    if (this.Nm_waribikigaku_to_std != long_maximum)
                                    {
                                        text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_waribikigaku_to_std) + "円OFF",TextColor =Color.FromHex("#af1a1a")});
                                    }
                                }
                                break;
                            case "2":
                                //会員利用料金のみを表記
                                if (this.Vc_kaiin_ryoukingaku_flg_std == "0")
                                {
                                    // The general price, when present, comes before the arrow and
                                    // the standard member price after it, e.g. "1,000円 → 900円".
                                    if (this.Nm_ippan_ryoukin_from != null)
                                    {
                                        //一般の表記有
                                        text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_ippan_ryoukin_from)+ "円" });
                                        text.Spans.Add(new Span { Text = " → " });
                                        text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_kaiin_ryoukingaku_from_std) + "円" ,TextColor =Color.FromHex("#af1a1a")});
                                    }
                                    else
                                    {
                                        //一般非表記
                                        text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_kaiin_ryoukingaku_from_std) + "円",TextColor =Color.FromHex("#af1a1a") });
                                    }
                                }
                                else
                                {
                                    //会員利用料金を表記
                                    if (this.Nm_ippan_ryoukin_from != null)
                                    {
                                        //一般の表記有
                                        text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_ippan_ryoukin_from)+ "円" });
                                        text.Spans.Add(new Span { Text = "～" });
                                        // Same rule as the VIP branch: a null upper general price
                                        // is logged and skipped, and an upper price made only of
                                        // the digit 9 is left out, keeping the general range open.
                                        try
                                        {
                                            //会員料金から日割り等になった場合一番上の会員料金が表示されなくなる不具合があった為、
                                            //if文を作り、バーコード取得においてまだ空の場合も表示されるようにする。
                                            if (this.Nm_ippan_ryoukin_to.Value.ToString().ToCharArray().ToList().Exists(a => !a.Equals("9".ToCharArray()[0])))
                                            {
                                                text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_ippan_ryoukin_to) + "円" });
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            VallaTro.AppLog.Log.Debug($"{ex}");
                                        }
                                        // The standard member range follows the arrow. Only its
                                        // figures are colored.
                                        text.Spans.Add(new Span { Text = " → " });
                                        text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_kaiin_ryoukingaku_from_std) + "円",TextColor =Color.FromHex("#af1a1a")});
                                        text.Spans.Add(new Span { Text = "～" });
                                        // Equality with long_maximum drops the upper member
                                        // figure.
                                        if (this.Nm_kaiin_ryoukingaku_to_std != long_maximum)
                                        {
                                            text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_kaiin_ryoukingaku_to_std) + "円",TextColor =Color.FromHex("#af1a1a")});
                                        }

                                    }
                                    else
                                    {
                                        //一般非表記
                                        text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_kaiin_ryoukingaku_from_std) + "円" ,TextColor =Color.FromHex("#af1a1a")});
                                        text.Spans.Add(new Span { Text = "～" });
                                        // Without a general price, the standard member range is
                                        // shown alone, with the same open-range rule.
                                        if (this.Nm_kaiin_ryoukingaku_to_std != long_maximum)
                                        {
                                            text.Spans.Add(new Span { Text = string.Format("{0:#,0}", this.Nm_kaiin_ryoukingaku_to_std) + "円",TextColor =Color.FromHex("#af1a1a")});
                                        }
                                    }
                                }
                                break;
                            case "3":
                            // Any code other than "0", "1" or "2" shows the standard service text
                            // as a single colored span.
                            default:
                                //特典情報を表記
                                text.Spans.Add(new Span { Text = this.Vc_tokuten_service_std ,TextColor =Color.FromHex("#af1a1a")});
                                break;

                        }
                    }

                    // Returns the spans built on this call. Each read of the property makes a new
                    // FormattedString.
                    return text;
                }
                catch (Exception)
                {
                    // Any exception, for example from the VIP lookup, returns the spans added
                    // before it was thrown. That may be only the initial empty one, so the label
                    // always receives an object.
                    return text;
                }

            }

        }

        /// <summary>
        /// 特典テーブル(IPアドレス無し)有効チェック
        /// </summary>
        /// <returns>有効/無効</returns>
        public bool IsValid()
        {
            // ret is set to true only after every check has passed, or to false in the catch. Each
            // failing check returns false at once, so the checks run in a fixed order and stop at
            // the first failure.
            bool ret;
            try
            {
                // 特典ｺｰﾄﾞ
                if (string.IsNullOrEmpty(this.Vc_tokuten_cd))
                {
                    // Vc_tokuten_cd must be non-empty and at most vc_tokuten_cd_length, which is 3
                    // characters. For example, "12" and "123" pass, and "1234" fails.
                    return false;
                }
                if (this.Vc_tokuten_cd.Length > vc_tokuten_cd_length)
                {
                    return false;
                }
                // コース名
                if (this.Vc_tokuten_course_name != null && this.Vc_tokuten_course_name.Length > vc_tokuten_course_name_length)
                {
                    // The course name may be null. When present, the limit enforced is
                    // vc_tokuten_course_name_length, which is 100 characters counted as .NET
                    // chars.
                    return false;
                }
                // 特典会員区分VIPコード
                if (string.IsNullOrEmpty(this.Vc_tokuten_kbn_vip))
                {
                    // The code that drives tokutenString's case choice must be non-empty and at
                    // most 2 characters.
                    return false;
                }
                if (this.Vc_tokuten_kbn_vip.Length > vc_tokuten_kbn_vip_length)
                {
                    return false;
                }
                // 特典会員区分VIP文字列
                if (this.Vc_tokuten_kbn_vip_text == null)
                {
                    // Only null is rejected here, so an empty text passes.
                    return false;
                }

                // 期間
                if (this.Vc_tokuten_kikan != null && this.Vc_tokuten_kikan.Length > vc_tokuten_kikan_length)
                {
                    // The period, product class and age class may each be null, and share the same
                    // 100-character limit.
                    return false;
                }

                //対象商品区分
                if (this.Vc_tokuten_shouhin_kbn != null && this.Vc_tokuten_shouhin_kbn.Length > vc_tokuten_shouhin_kbn_length)
                {
                    return false;
                }

                //年齢クラス
                if (this.Vc_tokuten_age_class != null && this.Vc_tokuten_age_class.Length > vc_tokuten_age_class_length)
                {
                    return false;
                }

                // 割引率フラグ（VIP時）
                if (string.IsNullOrEmpty(this.Vc_waribikiritsu_flg_vip))
                {
                    // Each of the six display flags must be exactly flg_length, which is 1
                    // character. In tokutenString, "0" picks the single-value form and any other
                    // character picks the range form.
                    return false;
                }
                if (this.Vc_waribikiritsu_flg_vip.Length != flg_length)
                {
                    return false;
                }
                // 割引率（VIP時）
                if (this.Nm_waribikiritsu_from_vip != null && (this.Nm_waribikiritsu_from_vip < minimum || this.Nm_waribikiritsu_from_vip > short_maximum))
                {
                    // Rates are optional. When set, they must lie between 0 and 9999.99 inclusive,
                    // so -1 or 10000 fail while 100.5 passes.
                    return false;
                }
                // The lower and upper values are checked separately, and nothing requires the
                // lower to be at most the upper.
                if (this.Nm_waribikiritsu_to_vip != null && (this.Nm_waribikiritsu_to_vip < minimum || this.Nm_waribikiritsu_to_vip > short_maximum))
                {
                    return false;
                }

                // 割引額フラグ（VIP時）
                if (string.IsNullOrEmpty(this.Vc_waribikigaku_flg_vip))
                {
                    return false;
                }
                if (this.Vc_waribikigaku_flg_vip.Length != flg_length)
                {
                    return false;
                }
                // 割引額（VIP時）
                if (this.Nm_waribikigaku_from_vip != null && (this.Nm_waribikigaku_from_vip < minimum || this.Nm_waribikigaku_from_vip > long_maximum))
                {
                    // Amounts must lie between 0 and 999999999 inclusive. So long_maximum itself
                    // passes, and tokutenString then treats it as an open upper bound.
                    return false;
                }
                if (this.Nm_waribikigaku_to_vip != null && (this.Nm_waribikigaku_to_vip < minimum || this.Nm_waribikigaku_to_vip > long_maximum))
                {
                    return false;
                }

                // 会員利用料金（VIP時）
                if (string.IsNullOrEmpty(this.Vc_kaiin_ryoukingaku_flg_vip))
                {
                    // Same one-character rule as the other flags.
                    return false;
                }
                if (this.Vc_kaiin_ryoukingaku_flg_vip.Length != flg_length)
                {
                    return false;
                }
                // 会員料（VIP時）
                if (this.Nm_kaiin_ryoukingaku_from_vip != null && (this.Nm_kaiin_ryoukingaku_from_vip < minimum || this.Nm_kaiin_ryoukingaku_from_vip > long_maximum))
                {
                    // Member prices use the same range as discount amounts, and each bound may be
                    // null.
                    return false;
                }
                if (this.Nm_kaiin_ryoukingaku_to_vip != null && (this.Nm_kaiin_ryoukingaku_to_vip < minimum || this.Nm_kaiin_ryoukingaku_to_vip > long_maximum))
                {
                    return false;
                }

                // 特典サービス文言（VIP時）
                if (this.Vc_tokuten_service_vip != null && this.Vc_tokuten_service_vip.Length > service_length)
                {
                    // The service text may be null or empty, but may be no longer than
                    // service_length, which is 50 characters.
                    return false;
                }

                // 割引率フラグ（無料会員時）
                if (string.IsNullOrEmpty(this.Vc_waribikiritsu_flg_std))
                {
                    // The standard-member fields follow the same rules as the VIP ones, in the
                    // same order.
                    return false;
                }
                if (this.Vc_waribikiritsu_flg_std.Length != flg_length)
                {
                    return false;
                }
                // 割引率
                if (this.Nm_waribikiritsu_from_std != null && (this.Nm_waribikiritsu_from_std < minimum || this.Nm_waribikiritsu_from_std > short_maximum))
                {
                    // Standard rates must lie between 0 and 9999.99 inclusive when set.
                    return false;
                }
                if (this.Nm_waribikiritsu_to_std != null && (this.Nm_waribikiritsu_to_std < minimum || this.Nm_waribikiritsu_to_std > short_maximum))
                {
                    return false;
                }

                // 割引額フラグ（無料会員時）
                if (string.IsNullOrEmpty(this.Vc_waribikigaku_flg_std))
                {
                    return false;
                }
                // The standard amount flag must be exactly one character.
                if (this.Vc_waribikigaku_flg_std.Length != flg_length)
                {
                    return false;
                }
                // 割引額
                if (this.Nm_waribikigaku_from_std != null && (this.Nm_waribikigaku_from_std < minimum || this.Nm_waribikigaku_from_std > long_maximum))
                {
                    // Standard discount amounts must lie between 0 and 999999999 inclusive when
                    // set.
                    return false;
                }
                if (this.Nm_waribikigaku_to_std != null && (this.Nm_waribikigaku_to_std < minimum || this.Nm_waribikigaku_to_std > long_maximum))
                {
                    return false;
                }

                // 会員利用料金（無料会員時）
                if (string.IsNullOrEmpty(this.Vc_kaiin_ryoukingaku_flg_std))
                {
                    return false;
                }
                // The standard member price flag must be exactly one character.
                if (this.Vc_kaiin_ryoukingaku_flg_std.Length != flg_length)
                {
                    return false;
                }
                // 会員料（無料会員時）
                if (this.Nm_kaiin_ryoukingaku_from_std != null && (this.Nm_kaiin_ryoukingaku_from_std < minimum || this.Nm_kaiin_ryoukingaku_from_std > long_maximum))
                {
                    // Standard member prices use the same range as the amounts, and each bound may
                    // be null.
                    return false;
                }
                if (this.Nm_kaiin_ryoukingaku_to_std != null && (this.Nm_kaiin_ryoukingaku_to_std < minimum || this.Nm_kaiin_ryoukingaku_to_std > long_maximum))
                {
                    return false;
                }

                // 特典サービス文言（無料会員時）
                if (this.Vc_tokuten_service_std != null && this.Vc_tokuten_service_std.Length > service_length)
                {
                    // The standard service text has the same 50-character limit as the VIP one.
                    return false;
                }

                // Reaching here means every checked field passed. The general prices
                // Nm_ippan_ryoukin_from and Nm_ippan_ryoukin_to are not among the fields checked
                // above.
                ret = true;
            }
            catch (Exception ex)
            {
                // Any exception during the checks is logged with its full text, and the record
                // counts as invalid instead of the error reaching the caller.
                VallaTro.AppLog.Log.Debug($"{ex}");
                ret = false;
            }

            // Single exit point for the success and exception paths. The early failures return
            // directly.
            return ret;
        }

        #region 定義

        /// <summary> 特典テーブル - 特典ｺｰﾄﾞ(３桁) ※NotNullKEY </summary>
        private const string cs_keyvc_tokuten_cd = "vc_tokuten_cd";
        /// <summary> 特典テーブル - コース名(全角２５０文字)  ※NotNullKEY </summary>
        private const string cs_keyvc_tokuten_course_name = "vc_tokuten_course_name";
        /// <summary> 特典テーブル - 特典会員区分VIPコード ※NotNullKEY  </summary>
        private const string cs_keyvc_tokuten_kbn_vip = "vc_tokuten_kbn_vip";
        /// <summary> 特典テーブル - 特典会員区分VIP文字列  ※NotNullKEY </summary>
        private const string cs_keyvc_tokuten_kbn_vip_text = "vc_tokuten_kbn_vip_text";
        /// <summary> 特典テーブル - 期間 </summary>
        private const string cs_keyvc_tokuten_kikan = "vc_tokuten_kikan";
        /// <summary> 特典テーブル - 対象商品区分 </summary>
        private const string cs_keyvc_tokuten_shouhin_kbn = "vc_tokuten_shouhin_kbn";
        /// <summary> 特典テーブル - 年齢クラス </summary>
        private const string cs_keyvc_tokuten_age_class = "vc_tokuten_age_class";

        /// <summary> 特典テーブル - 一般利用料金 from ※NotNullKEY  </summary>
        private const string cs_keynm_ippan_ryoukin_from = "nm_ippan_ryoukin_from";
        /// <summary> 特典テーブル - 一般利用料金 to </summary>
        private const string cs_keynm_ippan_ryoukin_to = "nm_ippan_ryoukin_to";

        /// <summary> 特典テーブル - 割引率フラグ（VIP時） ※NotNullKEY </summary>
        private const string cs_keyvc_waribikiritsu_flg_vip = "vc_waribikiritsu_flg_vip";
        /// <summary> 特典テーブル - 割引率（VIP時） ※NotNullKEY </summary>
        private const string cs_keynm_waribikiritsu_from_vip = "nm_waribikiritsu_from_vip";
        /// <summary> 特典テーブル - 割引率 to（VIP時） </summary>
        private const string cs_keynm_waribikiritsu_to_vip = "nm_waribikiritsu_to_vip";

        /// <summary> 特典テーブル - 割引額フラグ（VIP時） ※NotNullKEY </summary>
        private const string cs_keyvc_waribikigaku_flg_vip = "vc_waribikigaku_flg_vip";
        /// <summary> 特典テーブル - 割引額 from（VIP時） ※NotNullKEY </summary>
        private const string cs_keynm_waribikigaku_from_vip = "nm_waribikigaku_from_vip";
        /// <summary> 特典テーブル - 割引額 to（VIP時） </summary>
        private const string cs_keynm_waribikigaku_to_vip = "nm_waribikigaku_to_vip";

        /// <summary> 特典テーブル - 会員利用料金フラグ（VIP時） ※NotNullKEY </summary>
        private const string cs_keyvc_kaiin_ryoukingaku_flg_vip = "vc_kaiin_ryoukingaku_flg_vip";
        /// <summary> 特典テーブル - 会員利用料金（VIP時） ※NotNullKEY </summary>
        private const string cs_keynm_kaiin_ryoukingaku_from_vip = "nm_kaiin_ryoukingaku_from_vip";
        /// <summary> 特典テーブル - 会員利用料金（VIP時） </summary>
        private const string cs_keynm_kaiin_ryoukingaku_to_vip = "nm_kaiin_ryoukingaku_to_vip";

        /// <summary> 特典テーブル - 特典サービス文言（VIP時）                 </summary>
        private const string cs_keyvc_tokuten_service_vip = "vc_tokuten_service_vip";

        /// <summary> 特典テーブル - 割引率フラグ（無料会員時） ※NotNullKEY </summary>
        private const string cs_keyvc_waribikiritsu_flg_std = "vc_waribikiritsu_flg_std";
        /// <summary> 特典テーブル - 割引率（無料会員時） ※NotNullKEY </summary>
        private const string cs_keynm_waribikiritsu_from_std = "nm_waribikiritsu_from_std";
        /// <summary> 特典テーブル - 割引率 to（無料会員時） ※NotNullKEY </summary>
        private const string cs_keynm_waribikiritsu_to_std = "nm_waribikiritsu_to_std";

        /// <summary> 特典テーブル - 割引額フラグ（無料会員時） ※NotNullKEY </summary>
        private const string cs_keyvc_waribikigaku_flg_std = "vc_waribikigaku_flg_std";
        /// <summary> 特典テーブル - 割引額 from（無料会員時） ※NotNullKEY </summary>
        private const string cs_keynm_waribikigaku_from_std = "nm_waribikigaku_from_std";
        /// <summary> 特典テーブル - 割引額 to（無料会員時） </summary>
        private const string cs_keynm_waribikigaku_to_std = "nm_waribikigaku_to_std";

        /// <summary> 特典テーブル - 会員利用料金フラグ（無料会員時） ※NotNullKEY </summary>
        private const string cs_keyvc_kaiin_ryoukingaku_flg_std = "vc_kaiin_ryoukingaku_flg_std";
        /// <summary> 特典テーブル - 会員利用料金（無料会員時） ※NotNullKEY </summary>
        private const string cs_keynm_kaiin_ryoukingaku_from_std = "nm_kaiin_ryoukingaku_from_std";
        /// <summary> 特典テーブル - 会員利用料金（無料会員時） </summary>
        private const string cs_keynm_kaiin_ryoukingaku_to_std = "nm_kaiin_ryoukingaku_to_std";

        /// <summary> 特典テーブル - 特典サービス文言（無料会員時）                  </summary>
        private const string cs_keyvc_tokuten_service_std = "vc_tokuten_service_std";

        /// <summary> 特典ｺｰﾄﾞ(３桁) 長さ </summary>
        private const int vc_tokuten_cd_length = 3;
        /// <summary> 特典会員区分VIPコード 長さ </summary>
        private const int vc_tokuten_kbn_vip_length = 2;
        /// <summary> コース名(全角２５０文字) 長さ </summary>
        private const int vc_tokuten_course_name_length = 100;
        /// <summary> 期限 コース名 長さ </summary>
        private const int vc_tokuten_kikan_length = 100;
        /// <summary> 対象商品区分 コース名 長さ </summary>
        private const int vc_tokuten_shouhin_kbn_length = 100;
        /// <summary> 年齢クラス コース名 長さ </summary>
        private const int vc_tokuten_age_class_length = 100;

        /// <summary> フラグ 長さ </summary>
        private const int flg_length = 1;
        /// <summary> 最大値long  </summary>
        private const long long_maximum = 999999999;
        /// <summary> 最大値short  </summary>
        private const Single short_maximum = 9999.99F;
        /// <summary> 最小値  </summary>
        private const float minimum = 0f;
        /// <summary> 特典サービス文言 長さ </summary>
        private const int service_length = 50;

        #endregion

    }

}
