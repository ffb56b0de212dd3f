/*
 * Checks that an access token the server does not know is fetched again and the request retried,
 * and that failures come back as error codes in the response envelope.
 */
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using Xunit;

namespace VallaTro.Tests
{
    [Collection("Server")]
    public class NetworkTokenTests
    {
        [Fact]
        public async Task ExpiredTokenIsFetchedAgainAndRetriedOnce()
        {
            Assert.False(await Network.AccountCheck(true));
            // サーバーが知らないトークンにすり替える → 401 → 取り直して再送
            if (App.Instance != null) { App.Instance.accessToken = "EXPIRED"; }
            else { typeof(Network).GetField("token", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "EXPIRED"); }
            var result = await Network.WA0380PostAsync(new WA0380Request { Brand_id = 1001, Kiki_cd = 5000001 });
            // An OK status with a valid body shows that the retry with the new token succeeded.
            Assert.Equal(HttpStatusCode.OK, result.HttpStatusCode);
            Assert.True(result.DeserializedObject.IsValid());
        }

        [Fact]
        public async Task ErrorCodesComeBackInTheEnvelope()
        {
            var otp = (await Network.WA0020PostAsync(new WA0020Request { Onetime_password = "000000" })).DeserializedObject;
            Assert.Equal(2001, otp.Error_code);
            Assert.False(string.IsNullOrEmpty(otp.Error_message));
            // An unknown request number returns 3001 inside a normal response.
            Assert.Equal(3001, (await Network.WA0320PostAsync(new WA0320Request { Request_no = "9999999" })).DeserializedObject.Error_code);
            var search = await Network.FCAPI01GetAsync(new FCAPI01Request { Brandid = "1001", Rpp = 20, PageNo = 1 });
            // The keyword search without a keyword answers HTTP 400 and reports its code in
            // Error_Info, a different envelope from the WA APIs.
            Assert.Equal(HttpStatusCode.BadRequest, search.HttpStatusCode);
            Assert.Equal("E0001", search.DeserializedObject.Error_Info.Code);
        }
    }
}
