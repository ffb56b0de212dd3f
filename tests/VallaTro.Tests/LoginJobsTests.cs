using System;
using System.IO;
using Xunit;

namespace VallaTro.Tests
{
    /// <summary>
    /// ログインと会員の操作（J3-J10）を端末で行う
    /// </summary>
    [Collection("Server")]
    public class LoginJobsTests
    {
        /// <summary>クラブサイトが返すログイン用URL（value = 暗号化した yyyyMMddHHmmss + 内容）</summary>
        static string Link(string kind, string payload, int minutesAgo = 0) =>
            $"teldavoapp://{kind}?value=" + Uri.EscapeDataString(Utils.URLEncryptAES256(DateTime.Now.AddMinutes(-minutesAgo).ToString("yyyyMMddHHmmss") + payload));

        [Fact]
        public void J4_OneTimePasswordTypedOrByLink()
        {
            using var d = DeviceSession.AtLoginScreen();
            d.Tap("icon_key");
            Assert.Contains("[dialog]  | ワンタイムパスワードを入力してください。", d.Screen);
            d.Do("answer 閉じる");
            d.Type("ワンタイムパスワードを入力", "000000");
            d.Tap("icon_key");
            Assert.Contains("[dialog]  | ワンタイムパスワードが正しくないか、有効期限が切れています。", d.Screen);
            d.Do("answer 閉じる");

            d.Do("open " + Link("otlogin", DeviceSession.OneTimePassword(10000002), 11));
            Assert.Contains("ログインの有効期限（10分）が切れました。", d.Screen);
            d.Do("answer 閉じる");
            Assert.Contains("NewLoginPage", d.Screen);

            d.Do("open " + Link("otlogin", DeviceSession.OneTimePassword(10000002)));
            Assert.Contains("changeUser 10000002", d.Transcript);
            d.Tap("利用しない");
            Assert.Contains("[tab*] ホーム", d.Screen);
            foreach (var tab in new[] { "お気に入り", "検索", "近くの特典", "クラブオフ公式サイト" }) Assert.Contains("[tab] " + tab, d.Screen);
            d.Tap("icon_menu");
            Assert.Contains("セキュリティ", d.Screen);
        }
    }
}
