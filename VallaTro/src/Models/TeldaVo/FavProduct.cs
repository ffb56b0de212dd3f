/*
 * Maps one favourite-product record from JSON and turns its benefit fields into a coloured,
 * label-ready FormattedString, with a helper that shortens that text to fit a set number of lines.
 * FavProduct.tokutenString adds the descriptive spans first. It then reads either the VIP or the
 * standard price and discount fields, depending on the current user, and hands the result to
 * MemberCardDescriptionLabelHelper. The helper measures text through the ICalculateTextWidth
 * dependency service and trims trailing spans, then appends a placeholder. FavProduct.IsValid
 * separately checks field lengths and allowed codes. It also fills in an empty date text when none
 * was sent.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using VallaTro.AppLog;
using VallaTro.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Console = System.Console;

namespace VallaTro.Models.TeldaVo {
  /// <summary>
  /// Each JSON key is bound to a property through JsonProperty. The paired VIP and std field groups
  /// hold the same kinds of value, and tokutenString reads only one of the two groups on each call.
  /// </summary>
  public class FavProduct {
    #region  PROPERTY
    [JsonProperty(PropertyName = "request_no")] public string Request_no { get; set; }
    /// <summary>
    /// These private length limits and code lists are read only by IsValid. Request_no is checked
    /// against request_no_length, which is declared further down, and both limits are 7.
    /// </summary>
    private const int shisetsu_cd_length = 7;
    [JsonProperty(PropertyName = "shisetsu_cd")] public string Shisetsu_cd { get; set; }

    private const int request_no_length = 7;
    [JsonProperty(PropertyName = "vc_tokuten_group_cd")] public string Vc_tokuten_group_cd { get; set; }
    private const int vc_tokuten_group_cd_length = 3;
    [JsonProperty(PropertyName = "vc_tokuten_group_name")] public string Vc_tokuten_group_name { get; set; }
    private const int vc_tokuten_group_name_length = 100;
    [JsonProperty(PropertyName = "shohin_status")] public string Shohin_status { get; set; } //No length
    /// <summary>
    /// IsValid accepts a Shohin_status only when it equals one of these exact strings.
    /// </summary>
    private List<string> shohin_status_case = new List<string>() { "0", "1", "2", "3", "4" };
    [JsonProperty(PropertyName = "image_file_name")] public string Image_file_name { get; set; }
    /// <summary>
    /// Joins the user's base URL with the file name, with caching turned on. If building the Uri
    /// throws, for example when the joined text is not an absolute URI, an image source with no Uri
    /// is returned, so binding never sees an exception.
    /// </summary>
    public Microsoft.Maui.Controls.UriImageSource imageSource { get { try { return new Microsoft.Maui.Controls.UriImageSource() { CachingEnabled = true, Uri = new Uri(App.Instance.userItem.Br_url_w_sp + this.Image_file_name) }; } catch (Exception) { return new Microsoft.Maui.Controls.UriImageSource() { CachingEnabled = true }; } } }
    private const int image_file_name_length = 283;
    [JsonProperty(PropertyName = "shohin_name")] public string Shohin_name { get; set; }
    private const int shohin_name_length = 50;
    [JsonProperty(PropertyName = "comment")] public string Comment { get; set; }
    private const int comment_length = 22;
    [JsonProperty(PropertyName = "copon_flag")] public string Copon_flag { get; set; }
    private List<string> coupon_flg_case = new List<string>() { "0", "1" };
    [JsonProperty(PropertyName = "category")] public string Category { get; set; }
    [JsonProperty(PropertyName = "sub_category")] public string Subcategory { get; set; }
    /// <summary>
    /// IsValid limits this to comment_length and replaces null with an empty string.
    /// </summary>
    [JsonProperty(PropertyName = "datekiyo_from_to")] public string Da_tekiyo_from_to { get; set; }
    
    [JsonProperty(PropertyName = "vc_tokuten_cd")] public string Vc_tokuten_cd { get; set; }
    [JsonProperty(PropertyName = "vc_tokuten_course_name")] public string Vc_tokuten_course_name { get; set; }
    /// <summary>
    /// tokutenString switches on this value in both the VIP and the standard branch: "0" gives a
    /// percentage, "1" a yen amount, "2" a member price, and anything else the service text.
    /// </summary>
    [JsonProperty(PropertyName = "vc_tokuten_kbn_vip")] public string Vc_tokuten_kbn_vip { get; set; } //No length
    [JsonProperty(PropertyName = "vc_tokuten_kbn_vip_text")] public string Vc_tokuten_kbn_vip_text { get; set; } //No length
    [JsonProperty(PropertyName = "vc_tokuten_kikan")] public string Vc_tokuten_kikan { get; set; }
    [JsonProperty(PropertyName = "vc_tokuten_shouhin_kbn")] public string Vc_tokuten_shouhin_kbn { get; set; }
    [JsonProperty(PropertyName = "vc_tokuten_age_class")] public string Vc_tokuten_age_class { get; set; }

    //「VCT_CD : 101」か「VCT_CD : 100 & 通常料金差額から会員料金差額割合 : 一定割合未満」の場合使用
    [JsonProperty(PropertyName = "nm_ippan_ryoukin_from")] public int? Nm_ippan_ryoukin_from { get; set; }
    [JsonProperty(PropertyName = "nm_ippan_ryoukin_to")] public int? Nm_ippan_ryoukin_to { get; set; }

    //割引割合（％表示VIP用）
    [JsonProperty(PropertyName = "vc_waribikiritsu_flg_vip")] public string Vc_waribikiritsu_flg_vip { get; set; }
    [JsonProperty(PropertyName = "nm_waribikiritsu_from_vip")] public float? Nm_waribikiritsu_from_vip { get; set; } //「 VCT_CD : 001  」の場合ここで終了
    [JsonProperty(PropertyName = "nm_waribikiritsu_to_vip")] public float? Nm_waribikiritsu_to_vip { get; set; }

    //割引額（円表示VIP用）
    [JsonProperty(PropertyName = "vc_waribikigaku_flg_vip")] public string Vc_waribikigaku_flg_vip { get; set; }
    [JsonProperty(PropertyName = "nm_waribikigaku_from_vip")] public long? Nm_waribikigaku_from_vip { get; set; } //「 VCT_CD : 010  」の場合ここで終了
    [JsonProperty(PropertyName = "nm_waribikigaku_to_vip")] public long? Nm_waribikigaku_to_vip { get; set; }

    //料金割合（会員表示VIP用）
    [JsonProperty(PropertyName = "vc_kaiin_ryoukingaku_flg_vip")] public string Vc_kaiin_ryoukingaku_flg_vip { get; set; }
    [JsonProperty(PropertyName = "nm_kaiin_ryoukingaku_from_vip")] public long? Nm_kaiin_ryoukingaku_from_vip { get; set; } //「 VCT_CD : 100・含む・012  」の場合ここで終了、それ以外は処理続ける
    [JsonProperty(PropertyName = "nm_kaiin_ryoukingaku_to_vip")] public long? Nm_kaiin_ryoukingaku_to_vip { get; set; }

    //その他サービス（VIP用）
    [JsonProperty(PropertyName = "vc_tokuten_service_vip")] public string Vc_tokuten_service_vip { get; set; } //「 VCT_CD : 011  」の場合ここで終了

    //割引割合（％表示[VIP以外]用）
    [JsonProperty(PropertyName = "vc_waribikiritsu_flg_std")] public string Vc_waribikiritsu_flg_std { get; set; }
    [JsonProperty(PropertyName = "nm_waribikiritsu_from_std")] public float? Nm_waribikiritsu_from_std { get; set; } //「 VCT_CD : 001  」の場合ここで終了
    [JsonProperty(PropertyName = "nm_waribikiritsu_to_std")] public float? Nm_waribikiritsu_to_std { get; set; }

    //割引額（円表示[VIP以外]用）
    [JsonProperty(PropertyName = "vc_waribikigaku_flg_std")] public string Vc_waribikigaku_flg_std { get; set; }
    [JsonProperty(PropertyName = "nm_waribikigaku_from_std")] public long? Nm_waribikigaku_from_std { get; set; } //「 VCT_CD : 010  」の場合ここで終了
    [JsonProperty(PropertyName = "nm_waribikigaku_to_std")] public long? Nm_waribikigaku_to_std { get; set; }

    //料金割合（会員表示[VIP以外]用）
    [JsonProperty(PropertyName = "vc_kaiin_ryoukingaku_flg_std")] public string Vc_kaiin_ryoukingaku_flg_std { get; set; }
    [JsonProperty(PropertyName = "nm_kaiin_ryoukingaku_from_std")] public long? Nm_kaiin_ryoukingaku_from_std { get; set; } //「 VCT_CD : 100・含む・012  」の場合ここで終了、それ以外は処理続ける
    [JsonProperty(PropertyName = "nm_kaiin_ryoukingaku_to_std")] public long? Nm_kaiin_ryoukingaku_to_std { get; set; }

    //その他サービス（VIP以外用）
    [JsonProperty(PropertyName = "vc_tokuten_service_std")] public string Vc_tokuten_service_std { get; set; } //「 VCT_CD : 011  」の場合ここで終了

    public bool ShowTokutenGroup { get; set; }
    /// <summary>
    /// Only the setter is public. The value becomes the label width for the resize step in
    /// tokutenString. While it stays at its default of 0, ResizeFormattedText returns without
    /// trimming.
    /// </summary>
    public double MemberCardLabelWidth {
      private get => memberCardLabelWidth;
      set => memberCardLabelWidth = value;
    }
    /// <summary>
    /// Builds a new FormattedString on every read. Red spans mark the discount or price, and "～"
    /// separates range ends. A to-value of 999999999, or a percentage above 100, is treated as an
    /// open end and left out.
    /// </summary>
    public FormattedString tokutenString {
      get {
        // The implicit conversion from string gives a FormattedString that holds one span with
        // empty text. Because of that span, later Count checks never see an empty list.
        FormattedString output = "";
        if (this.Vc_tokuten_age_class != null)
          output.Spans.Add(new Span() { Text = this.Vc_tokuten_age_class });
        if (this.Vc_tokuten_shouhin_kbn != null)
          output.Spans.Add(new Span() { Text = this.Vc_tokuten_shouhin_kbn });
        if (this.Vc_tokuten_kikan != null)
          output.Spans.Add(new Span() { Text = this.Vc_tokuten_kikan });
        if (this.Vc_tokuten_course_name != null)
          output.Spans.Add(new Span() { Text = this.Vc_tokuten_course_name });

        // Any exception in the benefit part, such as a missing App.Instance.userItem, falls to the
        // outer catch. The spans built so far are returned as they are.
        try {
          if (App.Instance.userItem.isVIP()) {
            switch (Vc_tokuten_kbn_vip) {
              case "0":
                // Flag "0" means a single value. Any other flag shows a from～to range.
                if (this.Vc_waribikiritsu_flg_vip == "0") {
                  output.Spans.Add(new Span() { Text = this.Nm_waribikiritsu_from_vip.ToString() + "％OFF", TextColor = Color.FromHex("#af1a1a") });
                } else {
                  output.Spans.Add(new Span() { Text = $"{this.Nm_waribikiritsu_from_vip}％OFF", TextColor = Color.FromHex("#af1a1a") });
                  output.Spans.Add(new Span() { Text = "～" });
                  // A null to-value fails this lifted comparison, so only the from part and "～"
                  // are shown.
                  if (this.Nm_waribikiritsu_to_vip <= 100f) output.Spans.Add(new Span() { Text = this.Nm_waribikiritsu_to_vip.ToString() + "％OFF", TextColor = Color.FromHex("#af1a1a") });
                }
                break;
              case "1":
                if (this.Vc_waribikigaku_flg_vip == "0") {
                  // "#,0" adds thousands separators with no decimals: 12345 becomes "12,345円OFF".
                  output.Spans.Add(new Span() { Text = $"{this.Nm_waribikigaku_from_vip:#,0}" + "円OFF", TextColor = Color.FromHex("#af1a1a") });
                } else {
                  output.Spans.Add(new Span() { Text = $"{this.Nm_waribikigaku_from_vip:#,0}" + "円OFF", TextColor = Color.FromHex("#af1a1a") });
                  output.Spans.Add(new Span() { Text = "～" });
                  // 999999999 marks an open upper bound. For example, from 500 and to 999999999
                  // give "500円OFF～".
                  if (this.Nm_waribikigaku_to_vip != 999999999) output.Spans.Add(new Span() { Text = $"{this.Nm_waribikigaku_to_vip:#,0}" + "円OFF", TextColor = Color.FromHex("#af1a1a") });
                }
                break;
              case "2":
                if (this.Vc_kaiin_ryoukingaku_flg_vip == "0") {
                  // The regular price comes first with an arrow only when it is present; otherwise
                  // the member price stands alone.
                  if (Nm_ippan_ryoukin_from != null) {
                    output.Spans.Add(new Span() { Text = $"{Nm_ippan_ryoukin_from:#,0}" + "円" });
                    output.Spans.Add(new Span() { Text = " → " });
                  }
                  output.Spans.Add(new Span() { Text = $"{Nm_kaiin_ryoukingaku_from_vip:#,0}" + "円", TextColor = Color.FromHex("#af1a1a") });
                } else {
                  if (Nm_ippan_ryoukin_from != null) {
                    output.Spans.Add(new Span() { Text = $"{Nm_ippan_ryoukin_from:#,0}" + "円" });
                    output.Spans.Add(new Span() { Text = "～" });
                    // Nm_ippan_ryoukin_to.Value throws when the value is null. The catch logs the
                    // error and skips only that span, and the rest of the range is still added.
                    try {
                      // This is true when any digit is not '9'. So 12000 is shown, while 9999 or
                      // 999999999 count as an open end and are left out.
                      var checkingCharacter = Nm_ippan_ryoukin_to.Value.ToString().ToCharArray().ToList().Exists(a => !a.Equals("9".ToCharArray()[0]));
                      if (checkingCharacter) output.Spans.Add(new Span() { Text = $"{Nm_ippan_ryoukin_to:#,0}" + "円" });
                    } catch (Exception ex) {
                      Log.Debug($"{ex}");
                    }
                    output.Spans.Add(new Span() { Text = " → " });
                    output.Spans.Add(new Span() { Text = $"{Nm_kaiin_ryoukingaku_from_vip:#,0}" + "円", TextColor = Color.FromHex("#af1a1a") });
                    output.Spans.Add(new Span() { Text = "～" });
                    if (Nm_kaiin_ryoukingaku_to_vip != 999999999) output.Spans.Add(new Span() { Text = $"{Nm_kaiin_ryoukingaku_to_vip:#,0}" + "円", TextColor = Color.FromHex("#af1a1a") });
                  } else {
                    output.Spans.Add(new Span() { Text = $"{Nm_kaiin_ryoukingaku_from_vip:#,0}" + "円", TextColor = Color.FromHex("#af1a1a") });
                    output.Spans.Add(new Span() { Text = "～" });
                    if (this.Nm_kaiin_ryoukingaku_to_vip != 999999999) output.Spans.Add(new Span() { Text = $"{Nm_kaiin_ryoukingaku_to_vip:#,0}" + "円", TextColor = Color.FromHex("#af1a1a") });
                  }
                }
                break;
              case "3":
                output.Spans.Add(new Span() { Text = this.Vc_tokuten_service_vip, TextColor = Color.FromHex("#af1a1a") });
                break;
              // Unknown codes get the same service-text span as case "3".
              default:
                output.Spans.Add(new Span() { Text = this.Vc_tokuten_service_vip, TextColor = Color.FromHex("#af1a1a") });
                break;

            }
          }
          else {
            // The std field group is used, but the case is still chosen by Vc_tokuten_kbn_vip.
            switch (Vc_tokuten_kbn_vip) {
              case "0":
                if (this.Vc_waribikiritsu_flg_std == "0") {
                  output.Spans.Add(new Span() { Text = this.Nm_waribikiritsu_from_std.ToString() + "％OFF", TextColor = Color.FromHex("#af1a1a") });
                } else {
                  output.Spans.Add(new Span() { Text = $"{this.Nm_waribikiritsu_from_std}％OFF", TextColor = Color.FromHex("#af1a1a") });
                  output.Spans.Add(new Span() { Text = "～" });
                  if (this.Nm_waribikiritsu_to_std <= 100f) output.Spans.Add(new Span() { Text = this.Nm_waribikiritsu_to_std.ToString() + "％OFF", TextColor = Color.FromHex("#af1a1a") });
                }
                break;
              case "1":
                if (this.Vc_waribikigaku_flg_std == "0") {
                  output.Spans.Add(new Span() { Text = $"{this.Nm_waribikigaku_from_std:#,0}" + "円OFF", TextColor = Color.FromHex("#af1a1a") });
                } else {
                  output.Spans.Add(new Span() { Text = $"{this.Nm_waribikigaku_from_std:#,0}" + "円OFF", TextColor = Color.FromHex("#af1a1a") });
                  output.Spans.Add(new Span() { Text = "～" });
                  if (this.Nm_waribikigaku_to_std != 999999999) output.Spans.Add(new Span() { Text = $"{this.Nm_waribikigaku_to_std:#,0}" + "円OFF", TextColor = Color.FromHex("#af1a1a") });
                }
                break;
              case "2":
                if (this.Vc_kaiin_ryoukingaku_flg_std == "0") {
                  if (Nm_ippan_ryoukin_from != null) {
                    output.Spans.Add(new Span() { Text = $"{Nm_ippan_ryoukin_from:#,0}" + "円" });
                    output.Spans.Add(new Span() { Text = " → " });
                  }
                  output.Spans.Add(new Span() { Text = $"{Nm_kaiin_ryoukingaku_from_std:#,0}" + "円", TextColor = Color.FromHex("#af1a1a") });
                } else {
                  if (Nm_ippan_ryoukin_from != null) {
                    output.Spans.Add(new Span() { Text = $"{Nm_ippan_ryoukin_from:#,0}" + "円" });
                    output.Spans.Add(new Span() { Text = "～" });
                    try {
                      var checkingCharacter = Nm_ippan_ryoukin_to.Value.ToString().ToCharArray().ToList().Exists(a => !a.Equals("9".ToCharArray()[0]));
                      if (checkingCharacter) output.Spans.Add(new Span() { Text = $"{Nm_ippan_ryoukin_to:#,0}" + "円" });
                    } catch (Exception ex) {
                      Log.Debug($"{ex}");
                    }
                    output.Spans.Add(new Span() { Text = " → " });
                    output.Spans.Add(new Span() { Text = $"{Nm_kaiin_ryoukingaku_from_std:#,0}" + "円", TextColor = Color.FromHex("#af1a1a") });
                    output.Spans.Add(new Span() { Text = "～" });
                    if (Nm_kaiin_ryoukingaku_to_std != 999999999) output.Spans.Add(new Span() { Text = $"{Nm_kaiin_ryoukingaku_to_std:#,0}" + "円", TextColor = Color.FromHex("#af1a1a") });
                  } else {
                    output.Spans.Add(new Span() { Text = $"{Nm_kaiin_ryoukingaku_from_std:#,0}" + "円", TextColor = Color.FromHex("#af1a1a") });
                    output.Spans.Add(new Span() { Text = "～" });
                    if (this.Nm_kaiin_ryoukingaku_to_std != 999999999) output.Spans.Add(new Span() { Text = $"{Nm_kaiin_ryoukingaku_to_std:#,0}" + "円", TextColor = Color.FromHex("#af1a1a") });
                  }
                }
                break;
              case "3":
                output.Spans.Add(new Span() { Text = this.Vc_tokuten_service_std, TextColor = Color.FromHex("#af1a1a") });
                break;
              default:
                output.Spans.Add(new Span() { Text = this.Vc_tokuten_service_std, TextColor = Color.FromHex("#af1a1a") });
                break;
            }
          }

          // Resize the text if exceeding 2 lines

          try {
            // Limits the text to two lines at MemberCardLabelWidth. The helper is built inside
            // this try, so a failed measurement only skips trimming.
            var labelResize = new MemberCardDescriptionLabelHelper(MemberCardLabelWidth, 2);
            labelResize.ResizeFormattedText(output);
          } catch (Exception ex) {
            Console.WriteLine("[FormattedString][ResizeFormattedText][Exception]: " + ex.Message);
          }

          return output;
        } catch (Exception) {
          // Returns the partial text instead of throwing into the binding.
          return output;
        }
      }
    }

    #endregion

    /// <summary>
    /// Returns false on the first rule that fails. Shisetsu_cd must be non-null with a length of 0
    /// or 7. Request_no must be exactly 7 characters. Shohin_status and Copon_flag must be listed
    /// codes, and Shohin_name must be non-null. The other texts only have maximum lengths. Calling
    /// it also changes the object, since a null Da_tekiyo_from_to becomes "".
    /// </summary>
    public bool IsValid() {
      try {
        //Shop code
        if (Shisetsu_cd == null) return false;
        else if (Shisetsu_cd.Length != shisetsu_cd_length && Shisetsu_cd.Length != 0) return false;
        // Request no
        if (string.IsNullOrEmpty(Request_no)) return false;
        else if (Request_no.Length != request_no_length) return false;
        // Favorite code
        if (Vc_tokuten_group_cd != null && Vc_tokuten_group_cd.Length > vc_tokuten_group_cd_length) return false;
        // Favorite text
        if (Vc_tokuten_group_name != null && Vc_tokuten_group_name.Length > vc_tokuten_group_name_length) return false;
        // Flag blank 1
        if (string.IsNullOrEmpty(Shohin_status)) return false;
        else if (!shohin_status_case.Contains(Shohin_status)) return false;
        // Image url
        if (Image_file_name != null && Image_file_name.Length > image_file_name_length) return false;
        // Title
        if (Shohin_name == null) return false;
        else if (Shohin_name.Length > shohin_name_length) return false;
        // Comment
        if (Comment != null && Comment.Length > comment_length) return false;
        if (string.IsNullOrEmpty(Copon_flag)) return false;
        else if (!coupon_flg_case.Contains(Copon_flag)) return false;
        // Date
        if (Da_tekiyo_from_to != null) {
          // The date text shares comment_length, so it allows at most 22 characters.
          if (Da_tekiyo_from_to.Length > comment_length) return false;
        } else Da_tekiyo_from_to = "";
        return true;
      } catch (Exception ex) {
        // Any unexpected exception is logged with the type name and counts as invalid.
        AppLog.Log.Debug(this.GetType().Name + ex.ToString());
        return false;
      }
    }
    private double memberCardLabelWidth;

  }

  /// <summary>
  /// Works out how many characters of a FormattedString fit in maxLines at a given width, using
  /// platform text measurement. It then cuts spans from the end and appends a placeholder.
  /// </summary>
  internal class MemberCardDescriptionLabelHelper {
    int _maxLines;
    double _labelWidth;
    int _fontSize;
    double _characterSpacing;
    string _fontFamilye;
    string _placeHolder;
    double _placeHolderWidth;
    int _maxHieght;
    int _maxLengthPossible;
    double _fontThinWidth;
    double _fontFatWidth;

    /// <summary>
    /// Takes all its measurements once, here, so a helper fits only the width and font it was built
    /// with.
    /// </summary>
    public MemberCardDescriptionLabelHelper(double labelWidth, int labelMaxLines, int fontSize = 14, string fontFamily = null, string placeHolder = "...", double characterSpacing = 0.5) {
      _labelWidth = labelWidth;
      // A line count of zero or less falls back to 2.
      _maxLines = labelMaxLines > 0 ? labelMaxLines : 2;
      _fontSize = fontSize;
      _fontFamilye = fontFamily;
      // Zero or negative spacing falls back to 0.5, so zero spacing cannot be requested.
      _characterSpacing = characterSpacing > 0 ? characterSpacing : 0.5;
      _placeHolder = placeHolder;
      _fontFatWidth = measureTextWidth("は");
      // The width of "0" acts as the narrow-glyph width for the character upper bound below.
      _fontThinWidth = measureTextWidth("0");
      _placeHolderWidth = measureTextWidth(_placeHolder);
      // Height allows half a line of slack above maxLines. For example, a 20-unit line with 2
      // lines gives (int)(20 × 2.5) = 50.
      _maxHieght = (int)(measureTextHeight("は") * (_maxLines + 0.5));
      // The most characters that could fit if every glyph were as narrow as "0". For example,
      // width 300 and glyph width 8.5 give 35 per line, so 70 for two lines.
      _maxLengthPossible = (int)(_labelWidth / _fontThinWidth) * _maxLines;
      Console.WriteLine("[" + "MemberCardDescriptionLabelHelper" + "]" + "[" + "constuctor" + "] " + this.ToString());
    }


    /// <summary>
    /// Character spacing is added once to the whole string's width, not once per character.
    /// </summary>
    private double measureTextWidth(string text) {
      VallaTro.Service.ICalculateTextWidth iCalculateTextWidth = DependencyService.Get<VallaTro.Service.ICalculateTextWidth>();
      return iCalculateTextWidth.calculateWidth(text, _fontSize) + _characterSpacing;
    }

    /// <summary>
    /// Asks the service for the height of the text wrapped at _labelWidth with the font settings.
    /// </summary>
    private double measureTextHeight(string text) {
      VallaTro.Service.ICalculateTextWidth iCalculateTextWidth = DependencyService.Get<VallaTro.Service.ICalculateTextWidth>();
      return iCalculateTextWidth.MeasureTextSize(text, _labelWidth, _fontSize, _fontFamilye);
    }

    /// <summary>
    /// Returns -1 when the whole text fits. Otherwise it returns the length of the longest prefix
    /// it found that fits within _maxHieght.
    /// </summary>
    private int calculateMaxLength(string text) {
      var textHeight = measureTextHeight(text);
      if (textHeight <= _maxHieght) return -1;
      StringBuilder txtSb = new StringBuilder(text);
      // Cuts the text to the narrow-glyph upper bound first, so fewer costly measurements are
      // needed.
      if (txtSb.Length > _maxLengthPossible) txtSb.Remove(_maxLengthPossible, txtSb.Length - _maxLengthPossible);
      // Removes two characters per pass. The first pass compares the full text's height, so at
      // least two characters always go. The loop stops early when fewer than two characters are
      // left.
      while (textHeight > _maxHieght) {
        if (txtSb.Length - 2 < 0) break;
        txtSb.Remove(txtSb.Length - 2, 2);
        textHeight = measureTextHeight(txtSb.ToString());
      }
      // Tries to win back one character lost by the two-step trimming. For example, if 62 fits, a
      // 63-character prefix is measured, and 63 is returned if it fits.
      if (measureTextHeight(text.Substring(0, txtSb.Length + 1)) < _maxHieght) return txtSb.Length + 1;
      else
        return txtSb.Length;
    }


    /// <summary>
    /// Changes the given FormattedString in place. It relies on FormattedString.ToString joining
    /// the span texts, so lengths count characters across all spans.
    /// </summary>
    public void ResizeFormattedText(FormattedString formattedString) {
      Console.WriteLine("[" + "MemberCardDescriptionLabelHelper" + "]" + "[" + "ResizeFormattedText" + "]" + "[" + "in" + "]" + " [" + (formattedString != null ? formattedString.ToString() : "Null") + "]");
      // With no usable width, nothing is measured or trimmed.
      if (_labelWidth <= 0) return;
      if (formattedString == null) return;
      if(formattedString.Spans == null || formattedString.Spans.Count == 0) return;
      string text = formattedString.ToString();
      if (text == null) return;
      if (text.Length == 0) return;
      int maxLength = calculateMaxLength(text);
      // A -1 from calculateMaxLength means the text fits and is left unchanged.
      if (maxLength <= 0 || text.Length <= maxLength) {
        Console.WriteLine("[" + "MemberCardDescriptionLabelHelper" + "]" + "[" + "ResizeFormattedText" + "]" + "[" + "Size OK" + "]" + " [" + text + "]");
        return;
      }
      maxLength = maxLength - 2; // -2 just to decrease the string by two characters so that place holder has a space to attach at the end.
      if (maxLength <= 0) return;
      var initialLength = text.Length;
      // Removes whole trailing spans while the spans before them still reach maxLength. Otherwise
      // it shortens the last span by the excess. For example, with a total of 30, maxLength 24 and
      // a last span of 4, the span is dropped (26 ≥ 24). If the next last span has 10 characters,
      // it loses 2, and the loop ends at 24.
      do {
        int lastIndex = formattedString.Spans.Count - 1;
        Span lastSpan = formattedString.Spans[lastIndex];
        int lastSpanLength = lastSpan.Text.Length;
        // When the spans left would equal maxLength exactly, the last span is dropped whole
        // instead of cut.
        if (initialLength - lastSpanLength >= maxLength) {
          formattedString.Spans.RemoveAt(lastIndex);
        } else {
          // Only Text changes, so the span keeps its colour.
          int minusLength = initialLength - maxLength;
          lastSpan.Text = lastSpan.Text.Substring(0, lastSpanLength - minusLength);
        }
        initialLength = formattedString.ToString().Length;
      } while (initialLength > maxLength);
      // The placeholder goes in its own span with default styling, in the room freed by the
      // earlier subtraction of two.
      formattedString.Spans.Add(new Span() { Text = _placeHolder });
      Console.WriteLine($"[MemberCardDescriptionLabelHelper][ResizeFormattedText][Resied] [{formattedString}]");

    }

    /// <summary>
    /// Lists all measured fields on one line for the constructor's console trace.
    /// </summary>
    public override string ToString() {
      StringBuilder sb = new StringBuilder();
      sb.Append($"[{nameof(_maxLines)}={_maxLines}] [{nameof(_labelWidth)}={_labelWidth}] [{nameof(_fontSize)}={_fontSize}] [{nameof(_characterSpacing)}={_characterSpacing}]");
      sb.Append($"[{nameof(_fontFamilye)}={_fontFamilye}] [{nameof(_placeHolder)}={_placeHolder}] [{nameof(_placeHolderWidth)}={_placeHolderWidth}] [{nameof(_maxHieght)}={_maxHieght}]");
      sb.Append($"[{nameof(_maxLengthPossible)}={_maxLengthPossible}] [{nameof(_fontThinWidth)}={_fontThinWidth}] [{nameof(_fontFatWidth)}={_fontFatWidth}]");
      return sb.ToString();

    }



  }

}
