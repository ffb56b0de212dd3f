/*
 * Carries the state of a keyword search: conditions, raw responses, paging and a display list.
 * setSearchResultItems builds that list by reflection. It copies each JSON-mapped, writable
 * ProductResult property from the FavProduct property with the same name and type.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.Models.TeldaVo;

namespace VallaTro.UI.Pages
{
    /// <summary>
    /// キーワード検索共通API（FCAPI01 → WA0350）の結果
    /// </summary>
    public class SearchCommonResult
    {
        public KeywordSearchConditions keywordsSearchConditions { get; set; }
        public NetworkResult<FCAPI01Response> searchResultPost { get; set; }
        public WA0350Response WA0350Result { get; set; }
        public int currentPage { get; set; }
        public int totalPage { get; set; }
        // 0:正常 1:該当なし
        public int resultCode { get; set; }
        public List<ProductResult> searchResultItems { get; set; }

        /// <summary>
        /// 商品情報（FavProduct）を検索結果（ProductResult）へ詰め替える
        /// </summary>
        public void setSearchResultItems(List<FavProduct> list)
        {
            // The property filter is built once and reused for every item. Only writable
            // ProductResult properties marked with JsonProperty qualify.
            var props = typeof(ProductResult).GetProperties().Where(p => p.CanWrite && p.IsDefined(typeof(JsonPropertyAttribute), false));
            // A null list throws, and an empty list yields an empty searchResultItems.
            searchResultItems = list.Select(fav =>
            {
                // ShowTokutenGroup is set before the loop; if it also passes the filter, the loop
                // copies the same source value again.
                var item = new ProductResult() { ShowTokutenGroup = fav.ShowTokutenGroup };
                foreach (var p in props)
                {
                    var src = typeof(FavProduct).GetProperty(p.Name);
                    // Properties that are missing on FavProduct or differ in type, for example int
                    // versus int?, stay at their defaults instead of being converted.
                    if (src != null && src.PropertyType == p.PropertyType) { p.SetValue(item, src.GetValue(fav)); }
                }
                return item;
            }).ToList();
        }
    }
}
