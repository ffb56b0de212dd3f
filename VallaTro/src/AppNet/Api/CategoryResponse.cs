/*
 * Holds the category lists returned per region as eleven List<CategoryItem> properties that
 * Newtonsoft fills. Required.Always makes deserialization fail if any of them is missing or null.
 * IsVaild walks every region in a fixed order and keeps only the items whose own IsVaild returns
 * true. Whenever anything was dropped, it swaps the filtered list in. The method therefore both
 * reports and repairs: after a call each list holds only items that passed, and false means at
 * least one item was removed somewhere.
 */
using Newtonsoft.Json;
using VallaTro.AppConvert;
using VallaTro.AppLog;
using VallaTro.Models;
using System.Collections.Generic;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// カテゴリ情報取得のレスポンスクラス
    /// </summary>
    public class CategoryResponse
    {
        /// <summary>
        /// 全国一覧群
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<CategoryItem> zenkoku { get; set; }
        /// <summary>
        /// 北海道一覧群
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<CategoryItem> hokkaido { get; set; }
        /// <summary>
        /// 東北一覧群
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<CategoryItem> tohoku { get; set; }
        /// <summary>
        /// 関東一覧群
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<CategoryItem> kanto { get; set; }
        /// <summary>
        /// 甲信越一覧群
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<CategoryItem> koushinetsu { get; set; }
        /// <summary>
        /// 北陸&東海一覧群
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<CategoryItem> hokurikuTokai { get; set; }
        /// <summary>
        /// 近畿一覧群
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<CategoryItem> kinki { get; set; }
        /// <summary>
        /// 中国一覧群
        /// </summary>
        [JsonProperty(Required = Required.Always, PropertyName = "chugoku")]
        public List<CategoryItem> cyuugoku { get; set; }
        /// <summary>
        /// 四国一覧群
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<CategoryItem> shikoku { get; set; }
        /// <summary>
        /// 九州一覧群
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<CategoryItem> kyushu { get; set; }
        /// <summary>
        /// 沖縄一覧群
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<CategoryItem> okinawa { get; set; }

        /// <summary>
        /// 内容確認
        /// </summary>
        /// <returns></returns>
        public bool IsVaild()

        {
            // ret starts true and is only ever set to false, so every region is still filtered
            // after the first one that loses items; no region returns early.
            bool ret = true;
            // 全国
            var tmpZenkoku = zenkoku.FindAll(x => x.IsVaild());
            // FindAll builds a new list and leaves the original untouched, so comparing the counts
            // shows whether any item failed. Example: 5 zenkoku items with 2 failing give a 3-item
            // list, which replaces zenkoku and clears ret. An empty list compares 0 with 0 and
            // stays as it is.
            if (tmpZenkoku.Count != zenkoku.Count)
            {
                // The list is swapped only when something was dropped, so a fully valid region
                // keeps its original list instance.
                zenkoku = tmpZenkoku;
                ret = false;
            }
            // 北海道
            var tmpHokkaido = hokkaido.FindAll(x => x.IsVaild());
            if (tmpHokkaido.Count != hokkaido.Count)
            {
                hokkaido = tmpHokkaido;
                ret = false;
            }
            // 東北
            var tmpTohoku = tohoku.FindAll(x => x.IsVaild());
            if (tmpTohoku.Count != tohoku.Count)
            {
                tohoku = tmpTohoku;
                ret = false;
            }
            // 関東
            var tmpKanto = kanto.FindAll(x => x.IsVaild());
            if (tmpKanto.Count != kanto.Count)
            {
                kanto = tmpKanto;
                ret = false;
            }
            // 甲信越
            var tmpKoushinetsu = koushinetsu.FindAll(x => x.IsVaild());
            if (tmpKoushinetsu.Count != koushinetsu.Count)
            {
                koushinetsu = tmpKoushinetsu;
                ret = false;
            }
            // 北陸&東海
            var tmpHokurikuTokai = hokurikuTokai.FindAll(x => x.IsVaild());
            if (tmpHokurikuTokai.Count != hokurikuTokai.Count)
            {
                hokurikuTokai = tmpHokurikuTokai;
                ret = false;
            }
            // 近畿
            var tmpKinki = kinki.FindAll(x => x.IsVaild());
            if (tmpKinki.Count != kinki.Count)
            {
                kinki = tmpKinki;
                ret = false;
            }
            // 中国
            var tmpCyuugoku = cyuugoku.FindAll(x => x.IsVaild());
            // cyuugoku is the property bound to the JSON name chugoku; it is filtered the same way
            // as the other regions.
            if (tmpCyuugoku.Count != cyuugoku.Count)
            {
                cyuugoku = tmpCyuugoku;
                ret = false;
            }
            // 四国
            var tmpShikoku = shikoku.FindAll(x => x.IsVaild());
            if (tmpShikoku.Count != shikoku.Count)
            {
                shikoku = tmpShikoku;
                ret = false;
            }
            // 九州
            var tmpKyushu = kyushu.FindAll(x => x.IsVaild());
            if (tmpKyushu.Count != kyushu.Count)
            {
                kyushu = tmpKyushu;
                ret = false;
            }
            // 沖縄
            var tmpOkinawa = okinawa.FindAll(x => x.IsVaild());
            if (tmpOkinawa.Count != okinawa.Count)
            {
                okinawa = tmpOkinawa;
                ret = false;
            }
            // True only when no region lost an item; either way, every list now contains just the
            // items that passed.
            return ret;
        }
    }
}
