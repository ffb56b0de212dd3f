/*
 * Checks the login and member APIs. A one-time password logs in user 10000001 and is refused on
 * reuse. A simple login (WA0030) and a centre login (WA0040) each accept matching data and reject
 * a mismatch with its own error code. WA0060 member info returns decrypted personal fields.
 */
using System.Net;
using System.Threading.Tasks;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using Xunit;

namespace VallaTro.Tests
{
    [Collection("Server")]
    public class NetworkLoginTests
    {
        [Fact]
        public async Task LoginsAndMemberInfo()
        {
            var otp = await Network.WA0020PostAsync(new WA0020Request { Onetime_password = "234567" });
            Assert.Equal(HttpStatusCode.OK, otp.HttpStatusCode);
            Assert.True(otp.DeserializedObject.IsValid());
            Assert.Equal(10000001, otp.DeserializedObject.User_id);
            // The brand site URL given to the app points at the local loopback server.
            Assert.StartsWith("http://127.0.0.1:", otp.DeserializedObject.Br_url_w_sp);
            // ワンタイムパスワードは1回限り
            Assert.Equal(2001, (await Network.WA0020PostAsync(new WA0020Request { Onetime_password = "234567" })).DeserializedObject.Error_code);

            var easy = (await Network.WA0030PostAsync(new WA0030Request { Brand_id = 1001, User_id = 10000002 })).DeserializedObject;
            Assert.Equal("1", easy.Fre_kbn);
            // The same user under brand 2002 is refused with 2002.
            Assert.Equal(2002, (await Network.WA0030PostAsync(new WA0030Request { Brand_id = 2002, User_id = 10000002 })).DeserializedObject.Error_code);

            var center = (await Network.WA0040PostAsync(new WA0040Request { Brand_id = 2002, Kijg_no = "jiro01", Email_address = "jiro@example.com" })).DeserializedObject;
            Assert.Equal("テルダヴォ倶楽部", center.Brand_name);
            // The same member number with a different email address is refused with 2003.
            Assert.Equal(2003, (await Network.WA0040PostAsync(new WA0040Request { Brand_id = 2002, Kijg_no = "jiro01", Email_address = "x@example.com" })).DeserializedObject.Error_code);

            // 個人情報はアプリの Utils で復号できる
            var info = (await Network.WA0060PostAsync(new WA0060Request { User_id = 10000001, Brand_id = 1001 })).DeserializedObject;
            Assert.True(info.IsValid());
            Assert.Equal("山田", info.L_name);
            Assert.Equal(19800115, info.Kose_dt);
            Assert.Equal(13, info.Ken_cd);
        }
    }
}
