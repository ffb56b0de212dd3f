/*
 * Round-trips strings through the app's AES helpers. It also checks that the login-URL helper and
 * the member-info helper use different keys, and that an unrelated key does not recover the text.
 */
using System.Security.Cryptography;
using System.Text;
using VallaTro.AppConvert;
using Xunit;

namespace VallaTro.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void MemberInfoAes256RoundTrips()
        {
            var encrypted = Utils.EncryptAES256("山田 太郎");

            Assert.NotEqual("山田 太郎", encrypted);
            Assert.Equal("山田 太郎", Utils.DecryptAES256(encrypted));
        }

        [Fact]
        public void AesEcbRoundTrips()
        {
            Assert.Equal("0012345678", Utils.DecryptAES(Utils.EncryptAES("0012345678")));
        }

        [Fact]
        public void LoginUrlValueUsesItsOwnKey()
        {
            var value = Utils.URLEncryptAES256("20261211013000000101123456");

            Assert.Equal("20261211013000000101123456", Utils.URLDecryptAES256(value));
            // Decrypting the URL value with the member-info helper must not give back the plain
            // text, which shows the two helpers do not share a key.
            Assert.NotEqual("20261211013000000101123456", Utils.DecryptAES256(value));
        }

        [Fact]
        public void WrongKeyDoesNotDecrypt()
        {
            var encrypted = Utils.EncryptAES256("会員番号 0012345678");
            var wrongKey = SHA256.HashData(Encoding.UTF8.GetBytes("wrong key"));

            // The test expects a returned value for the wrong key, not an exception.
            var result = Decrypter.DecryptAES256(encrypted, wrongKey, new byte[16]);

            Assert.NotEqual("会員番号 0012345678", result);
        }
    }
}
