/*
 * Calls the benefit-related Network APIs against the test server and checks each response's
 * validity flag and key values. Covered are paged category listings (WA0360) with their filter
 * conditions (WA0370), then detail, shops, favourites, goods and recommended products (WA0320 to
 * WA0380). Category builds a WA0360 request for category 165 that asks for 100 rows starting at
 * seqFrom, with Fre_kbn defaulting to "2".
 */
using System.Linq;
using System.Threading.Tasks;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using Xunit;

namespace VallaTro.Tests
{
    [Collection("Server")]
    public class NetworkBenefitTests
    {
        WA0360Request Category(int seqFrom, string freKbn = "2") => new WA0360Request
        { User_id = 10000001, Brand_id = 1001, Kiki_cd = 5000001, Category = 165, Fre_kbn = freKbn, Seq_no_from = seqFrom, Count = 100 };

        [Fact]
        public async Task CategoryResultsArePagedBy100()
        {
            var first = (await Network.WA0360PostAsync(Category(1))).DeserializedObject;
            var second = (await Network.WA0360PostAsync(Category(101))).DeserializedObject;
            Assert.True(first.IsValid() && second.IsValid());
            Assert.Equal(100, first.Values.Count);
            Assert.Equal(101, second.Values.First().Seq_no);
            // The start is one past the last row of the second page. If the second page held 40
            // rows, the request would start at 141, and past the end the server answers with error
            // code 1000.
            Assert.Equal(1000, (await Network.WA0360PostAsync(Category(1 + 100 + second.Values.Count))).DeserializedObject.Error_code);

            // 絞り込み条件
            var filter = (await Network.WA0370PostAsync(new WA0370Request { User_id = 10000001, Brand_id = 1001, Kiki_cd = 5000001, Category = 165 })).DeserializedObject;
            Assert.True(filter.IsValid());
            var narrowed = Category(1);
            // The first filter code together with Ken_cd 14 narrows the category to the single
            // product 1000020.
            narrowed.Shiborikomi_cd_pack = filter.Nm_shiborikomis.First().Ch_shiborikomi_cd;
            narrowed.Ken_cd = 14;
            Assert.Equal(new[] { "1000020" }, (await Network.WA0360PostAsync(narrowed)).DeserializedObject.Values.Select(v => v.Request_no));
        }

        [Fact]
        public async Task DetailShopsFavouritesAndRecommended()
        {
            var detail = (await Network.WA0320PostAsync(new WA0320Request { Request_no = "1000001", Vc_tokuten_group_cd = "002" })).DeserializedObject;
            Assert.True(detail.IsValid());
            Assert.Equal(2, detail.Values.Count);
            Assert.Equal(6800, detail.Values[0].Nm_kaiin_ryoukingaku_from_vip);

            // The shop lookup uses the facility code from the detail response, limited to Ken_cd
            // 13.
            var shops = (await Network.WA0330PostAsync(new WA0330Request { Shisetsu_cd = detail.Shisetsu_cd, Ken_cd = 13 })).DeserializedObject;
            Assert.True(shops.IsValid());
            Assert.Equal(2, shops.Values.Count);

            // Two request numbers are sent, but only one favourite comes back, the dinner benefit
            // group.
            var favs = (await Network.WA0340PostAsync(new WA0340Request { Request_no_pack = "1000001,9999999", Vc_tokuten_group_cd_pack = "002,001", Kiki_cd = 5000001 })).DeserializedObject;
            Assert.True(favs.IsValid());
            Assert.Equal("ディナー優待", favs.Values.Single().Vc_tokuten_group_name);

            var goods = (await Network.WA0350PostAsync(new WA0350Request { Request_no_pack = "1000010,1000020", Kiki_cd = 5000001 })).DeserializedObject;
            Assert.Equal(new[] { "1000010", "1000020" }, goods.Values.Select(v => v.Request_no));

            // Recommended products are requested for brand 2002, not the 1001 used elsewhere.
            var recommended = (await Network.WA0380PostAsync(new WA0380Request { Brand_id = 2002, Kiki_cd = 5000002 })).DeserializedObject;
            Assert.True(recommended.IsValid());
            Assert.Equal(new[] { "1000020", "1000300" }, recommended.Values.Select(v => v.Request_no));
        }
    }
}
