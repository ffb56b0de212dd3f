/*
 * Checks keyword search paging and location search by distance against the test server.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using Xunit;

namespace VallaTro.Tests
{
    [Collection("Server")]
    public class NetworkSearchTests
    {
        [Fact]
        public async Task KeywordSearchPagesOverProductNames()
        {
            var page = await Network.FCAPI01GetAsync(new FCAPI01Request { SysKbn = "1", Brandid = "1001", ServiceType = "4", ChargeType = "2", KeyWord = "焼肉", Rpp = 20, PageNo = 2 });
            Assert.Equal(HttpStatusCode.OK, page.HttpStatusCode);
            Assert.True(page.DeserializedObject.IsValid());
            // 120 hits at Rpp 20 give 120 / 20 = 6 pages, and page 2 starts with product 1000050.
            Assert.Equal(120, page.DeserializedObject.TotalCount);
            Assert.Equal(6, page.DeserializedObject.TotalPage);
            Assert.Equal("1000050", page.DeserializedObject.Values.First().RequestNo);
            // A keyword with no match still returns an empty result, even without the other class
            // fields set.
            Assert.Equal(0, (await Network.FCAPI01GetAsync(new FCAPI01Request { Brandid = "1001", KeyWord = "存在しない", Rpp = 20, PageNo = 1 })).DeserializedObject.TotalCount);
        }

        [Fact]
        public async Task LocationSearchIsByDistance()
        {
            var near = (await Network.AuthLocationSearchRequestAsync("35.6910", "139.7000", "0")).DeserializedObject;
            Assert.Equal("0000", near.Return_code);
            // The first product near this Shinjuku point carries 1000001 in its COL_11 item;
            // 1000400 is too far away to appear.
            Assert.Equal("1000001", near.ProductItem.First().ContentItem.Find(c => c.col == "COL_11").text);
            Assert.DoesNotContain(near.ProductItem, p => p.ContentItem.Any(c => c.text == "1000400"));
            var osaka = (await Network.AuthLocationSearchRequestAsync("34.70", "135.50", "401")).DeserializedObject;
            // Hit_count is returned as a string.
            Assert.Equal("1", osaka.Hit_count);
        }
    }
}
