/*
 * Maps an area entry from JSON onto string properties by Newtonsoft.Json names, holding the area,
 * its code and sub-area text per language.
 */
using Newtonsoft.Json;

/// <summary>
/// 商品券検索項目情報モデルクラス
/// </summary>
namespace VallaTro.Models;

/// <summary>
/// Extends CategoryItem, so an area can be passed where that base type is expected.
/// </summary>
public class AreaFilter : CategoryItem
{
    /// <summary>エリア</summary>
    [JsonProperty("AREA")]
    public string area { get; set; }

    /// <summary>エリアサブ(日)</summary>
    [JsonProperty("AREA_SUB")]
    public string area_sub { get; set; }

    /// <summary>エリアサブ(中国語)</summary>
    [JsonProperty("AREA_SUB_CH")]
    public string area_sub_ch { get; set; }

    /// <summary>エリアサブ(英)</summary>
    [JsonProperty("AREA_SUB_EN")]
    public string area_sub_en { get; set; }

    /// <summary>エリアコード</summary>
    [JsonProperty("AREA_CODE")]
    public string area_code { get; set; }
}
