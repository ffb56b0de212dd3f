/*
 * Checks that app log uploads are stored and counted by reading the server's api/logs counters
 * before and after. Comparing against the earlier counts keeps the test independent of logs sent
 * elsewhere, and xUnit runs the tests of one collection one after another.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.Models;
using Xunit;

namespace VallaTro.Tests
{
    [Collection("Server")]
    public class NetworkLogTests
    {
        readonly ServerFixture server;
        public NetworkLogTests(ServerFixture server) { this.server = server; }

        /// <summary>
        /// The api/logs response is parsed as a JSON object; the test reads its "error" and "debug"
        /// counts.
        /// </summary>
        async Task<JObject> Counts() => JObject.Parse(await new HttpClient().GetStringAsync(server.BaseUrl + "api/logs"));

        [Fact]
        public async Task LogsAreStoredAndCounted()
        {
            // The two baselines come from two separate fetches before anything is sent.
            int errors = (int)(await Counts())["error"], debug = (int)(await Counts())["debug"];
            // The body is Base64 of a JSON object holding an error, and it is expected to raise
            // the error count by exactly 1.
            var sent = await Network.WA4010PostAsync(new WA4010Request { Deviceid = "test", Kubun = "1", Body = Utils.Base64Encode("{\"error\":\"x\"}") });
            Assert.Equal(HttpStatusCode.OK, sent.HttpStatusCode);
            // "%%%" is not valid Base64, so it is rejected with 4001 and must not add to the error
            // count.
            Assert.Equal(4001, (await Network.WA4010PostAsync(new WA4010Request { Deviceid = "test", Kubun = "1", Body = "%%%" })).DeserializedObject.Error_code);
            // Two debug entries are sent in one request, hence debug + 2 below.
            var dbg = await Network.ApiDebugLogListPostAsync(new DebugLogJson(new List<DebugLog> { new DebugLog { log_status = "E0001" }, new DebugLog { log_status = "C0001" } }));
            Assert.Equal("10000", dbg.DeserializedObject.code);
            // The coupon log is only checked for its result code; it is not part of the counts
            // compared below.
            Assert.Equal("10000", (await Network.ApiCouponListPostAsync(new CouponLogJson(new List<CouponLog> { new CouponLog { shgrid = "5009661" } }))).DeserializedObject.code);

            var counts = await Counts();
            Assert.Equal(errors + 1, (int)counts["error"]);
            Assert.Equal(debug + 2, (int)counts["debug"]);
        }
    }
}
