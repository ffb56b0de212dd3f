/*
 * Checks the master data APIs. Categories include グルメ with three sub-categories. Area prefecture
 * codes, flattened across regions, come out as 0, 13, 14 and 27. Banners differ by brand and
 * member class.
 */
using System.Linq;
using System.Threading.Tasks;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using Xunit;

namespace VallaTro.Tests
{
    [Collection("Server")]
    public class NetworkMasterTests
    {
        [Fact]
        public async Task CategoriesAreasAndBanners()
        {
            var master = new WA0100Request { Brand_id = 1001, Kiki_cd = 5000001 };
            var category = (await Network.WA0100PostAsync(master)).DeserializedObject;
            Assert.True(category.IsValid());
            Assert.Contains(category.Values, c => c.Cat_nm == "グルメ" && c.Sub_categories.Count == 3);

            var area = (await Network.WA0110PostAsync(master)).DeserializedObject;
            Assert.True(area.IsValid());
            // The codes are flattened region by region, so this also checks their order.
            Assert.Equal(new[] { 0, 13, 14, 27 }, area.Local_cds.SelectMany(l => l.Ken_cds).Select(k => k.Ken_cd.Value));

            // バナーはブランドと会員区分で絞られる
            var paid = (await Network.WA0200PostAsync(new WA0200Request { Brand_id = 1001, Fre_kbn = "2", Count = 10 })).DeserializedObject;
            var free = (await Network.WA0200PostAsync(new WA0200Request { Brand_id = 1001, Fre_kbn = "1", Count = 10 })).DeserializedObject;
            Assert.True(paid.IsValid());
            // Fre_kbn "2" gets only banners 1 and 3, while Fre_kbn "1" gets three banners.
            Assert.Equal(new int?[] { 1, 3 }, paid.Values.Select(b => b.Nm_content_meisai_id));
            Assert.Equal(3, free.Values.Count);
        }
    }
}
