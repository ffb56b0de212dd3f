/*
 * Drives the login routes and account actions, mostly through device sessions. These cover a typed
 * one-time password, login links from the club site, the customer-centre form, taking over an old
 * app's stored login, device authentication, member refresh, logout, and the guide shown after a
 * failed link. Link builds login links with the same URL encryption the app decrypts, stamping the
 * current time so a link can be made stale on purpose. Tests that need earlier state either copy
 * the device folder or read the device's SQLite file. One test runs in the hosted app to log in as
 * a member the server does not know.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.StandIn;
using SQLite;
using VallaTro.DB;
using VallaTro.UI.Pages;
using Xunit;

namespace VallaTro.Tests
{
    /// <summary>
    /// ログインと会員の操作を端末で行う
    /// </summary>
    [Collection("Server")]
    public class LoginJobsTests
    {
        /// <summary>クラブサイトが返すログイン用URL（value = 暗号化した yyyyMMddHHmmss + 内容）</summary>
        static string Link(string kind, string payload, int minutesAgo = 0) =>
            $"teldavoapp://{kind}?value=" + Uri.EscapeDataString(Utils.URLEncryptAES256(DateTime.Now.AddMinutes(-minutesAgo).ToString("yyyyMMddHHmmss") + payload));

        /// <summary>
        /// Each use is wrapped in using, so the connection is closed before the next device
        /// command.
        /// </summary>
        static SQLiteConnection DataBase(DeviceSession d) => new SQLiteConnection(Path.Combine(d.DataDirectory, "Documents", "DorreRexSQLite.db"));

        /// <summary>端末のデータフォルダの写し（同じ端末を別の設定で起動し直す）</summary>
        static string CopyData(string data)
        {
            // The copy sits beside the original with a six-character suffix, so several copies of
            // one device can exist at once.
            var copy = data + "-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            foreach (var file in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
            {
                // Cutting the original folder's length off each path leaves the relative path,
                // which is then joined to the copy folder.
                var to = copy + file.Substring(data.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            return copy;
        }

        [Fact]
        public void OneTimePasswordTypedOrByLink()
        {
            using var d = DeviceSession.AtLoginScreen();
            d.Tap("icon_key");
            // Tapping the key with an empty field asks for a password before any server check.
            Assert.Contains("[dialog]  | ワンタイムパスワードを入力してください。", d.Screen);
            d.Do("answer 閉じる");
            // A made-up password gets the wrong-or-expired message.
            d.Type("ワンタイムパスワードを入力", "000000");
            d.Tap("icon_key");
            Assert.Contains("[dialog]  | ワンタイムパスワードが正しくないか、有効期限が切れています。", d.Screen);
            d.Do("answer 閉じる");

            // Stamping the link 11 minutes back puts it past the ten-minute limit, so the app
            // rejects it and stays on the login page.
            d.Do("open " + Link("otlogin", DeviceSession.OneTimePassword(10000002), 11));
            Assert.Contains("ログインの有効期限（10分）が切れました。", d.Screen);
            d.Do("answer 閉じる");
            Assert.Contains("NewLoginPage", d.Screen);

            d.Do("open " + Link("otlogin", DeviceSession.OneTimePassword(10000002)));
            // changeUser in the transcript marks the member switch that the login performed.
            Assert.Contains("changeUser 10000002", d.Transcript);
            d.Tap("利用しない");
            Assert.Contains("[tab*] ホーム", d.Screen);
            // After login, all five tabs are present and the home tab is selected.
            foreach (var tab in new[] { "お気に入り", "検索", "近くの特典", "クラブオフ公式サイト" }) Assert.Contains("[tab] " + tab, d.Screen);
            d.Tap("icon_menu");
            Assert.Contains("セキュリティ", d.Screen);
        }

        [Fact]
        public void EasyLoginReturnsFromTheClubSite()
        {
            using var d = DeviceSession.AtLoginScreen();
            d.Tap("簡単ログイン");
            d.Do("answer OK");
            Assert.Contains("> browser: https://www.members-portal.example/share/AASC10511.cfm", d.Transcript);
            // The link arrives after the device has been put to sleep.
            d.Do("sleep");
            // The payload is a six-character prefix followed by the member number 10000001.
            d.Do("open " + Link("login", "001001" + "10000001"));
            Assert.Contains("changeUser 10000001", d.Transcript);
            // This link ends on AuthConfirmPage.
            Assert.Contains("AuthConfirmPage", d.Screen);
        }

        [Fact]
        public void CustomerCentreChecksAllThreeFields()
        {
            using var d = DeviceSession.AtLoginScreen();
            // Four taps on the welcome text open the customer-centre form.
            d.Tap("クラブオフアプリへようこそ", 4);
            d.Tap("ログインする");
            Assert.Contains("すべての情報を入力してください。", d.Screen);
            d.Do("answer OK");
            d.Type("アプリID", "2002");
            d.Type("ログインID", "jiro01");
            // The app ID and login ID match a member but this email does not, so all three fields
            // must agree.
            d.Type("メールアドレス", "taro@example.com");
            d.Tap("ログインする");
            Assert.Contains("入力された情報に該当する会員が見つかりません。", d.Screen);
            d.Do("answer 閉じる");
            d.Type("メールアドレス", "jiro@example.com");
            d.Tap("ログインする");
            Assert.Contains("changeUser 20000001", d.Transcript);
            d.Tap("利用しない");
            Assert.Contains("[tab*] ホーム", d.Screen);
        }

        [Fact]
        public void OldAppLoginIsTakenOverAtTheLoginScreen()
        {
            var data = Path.Combine(Path.GetTempPath(), "vallatro-device-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            // Seeds preferences holding a member id and a brand id, which is the form the takeover
            // reads.
            File.WriteAllText(Path.Combine(data, "preferences.json"), "{\"user_id\":\"10000002\",\"brand_id\":\"1001\"}");
            using var d = new DeviceSession(data).PastFirstRun();
            Assert.Contains("changeUser 10000002", d.Transcript);
            d.Tap("利用しない");
            Assert.Contains("[tab*] ホーム", d.Screen);
            // After the takeover, the user_id entry is removed from the preferences file.
            Assert.DoesNotContain("\"user_id\"", File.ReadAllText(Path.Combine(data, "preferences.json")));
        }

        [Fact]
        public void DeviceAuthenticationChosenAndAskedOnReturn()
        {
            string data;
            using (var d = DeviceSession.LoggedIn())
            {
                d.Tap("icon_menu");
                d.Tap("セキュリティ");
                d.Tap("[switch off]");
                d.Tap("端末認証を利用する");
                Assert.Contains("[switch on]", d.Screen);
                d.Do("sleep");
                // Sleeping and then resuming triggers the biometric check, which the default
                // device recognises.
                d.Do("resume");
                Assert.Contains("> biometrics: 端末認証 -> recognised", d.Transcript);
                data = d.DataDirectory;
            }
            // 認証に失敗すると、認証されるまで求め続ける
            using (var d = new DeviceSession(CopyData(data), "--biometrics-fail"))
            {
                Assert.Contains("[dialog] 認証してください。", d.Screen);
                d.Do("answer OK");
                // Splitting on the cancel line gives 3 parts, so the failure appears exactly
                // twice: once at start-up and again after OK is answered.
                Assert.Equal(3, d.Transcript.Split("> biometrics: 端末認証 -> canceled").Length);
            }
            // 端末認証が使えない端末: 案内のあと「利用しない」になり、設定画面を開く
            using (var d = new DeviceSession(CopyData(data), "--no-biometrics"))
            {
                Assert.Contains("画面ロック", d.Screen);
                d.Do("answer 閉じる");
                Assert.Contains("AuthSetting", d.Screen);
                Assert.Contains("[switch off]", d.Screen);
            }
        }

        [Fact]
        public void RefreshMemberInformationSavesTheCurrentMember()
        {
            using var d = DeviceSession.LoggedIn();
            // サイトで会員区分が変わった（端末には古い区分が残っている）
            using (var db = DataBase(d)) db.Execute("UPDATE TB_USER_ITEM SET Fre_kbn = '1'");
            d.Tap("icon_menu");
            d.Tap("セキュリティ");
            var refreshed = d.Tap("[button] 更新");
            // The refresh also sets a custom user attribute for the member, which appears in that
            // step's output.
            Assert.Contains("setCustomUserAttribute 10000001 fre_kbn=有料会員", refreshed);
            using (var db = DataBase(d)) Assert.Equal("2", db.ExecuteScalar<string>("SELECT Fre_kbn FROM TB_USER_ITEM"));
        }

        [Fact]
        public async Task UnknownMemberIsLoggedOut()
        {
            await PageLoadTests.StartAppAsync();
            // Every dialog is answered with its first button, so the flow runs without a device.
            Host.AutoAnswer = dialog => dialog.Buttons[0];
            try
            {
                await Host.InvokeAsync(() =>
                {
                    App.Instance.userItem = new TB_USER_ITEM { User_id = 99999999, Brand_id = 1001 };
                    // The handler is private, so reflection calls it on a fresh setting page with
                    // a null sender.
                    typeof(AuthSetting).GetMethod("Btn_updateOnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new AuthSetting(), new object[] { null, EventArgs.Empty });
                });
                Host.WaitIdle();
                Assert.Contains(Host.Events, e => e.Contains("会員情報が取得できませんでした。"));
                Assert.IsType<NewLoginPage>(await Host.InvokeAsync(() => ((NavigationPage)Application.Current.MainPage).CurrentPage));
                // For the unknown member, the message is shown, the app returns to the login page
                // and the user row is deleted.
                Assert.Null(await App.DataBase.GetUserItemAsync());
            }
            finally
            {
                // AutoAnswer belongs to the shared hosted app, so it is cleared for later tests.
                Host.AutoAnswer = null;
            }
        }

        [Fact]
        public void LogoutClearsAllButFavourites()
        {
            using var d = DeviceSession.LoggedIn();
            d.Tap("和食処 さくら");
            // One favourite is added before logout to show that favourites survive it.
            d.Tap("favorite_off");
            d.Tap("new_close");
            d.Tap("icon_menu");
            d.Tap("セキュリティ");
            d.Tap("[button] ログアウト");
            Assert.Contains("NewLoginPage", d.Screen);
            using (var db = DataBase(d))
            {
                Assert.Equal(0, db.ExecuteScalar<int>("SELECT COUNT(*) FROM TB_USER_ITEM"));
                Assert.Equal(0, db.ExecuteScalar<int>("SELECT COUNT(*) FROM TB_CATEGORY_ITEM"));
                // The user and category tables are emptied, but the one favourite remains.
                Assert.Equal(1, db.ExecuteScalar<int>("SELECT COUNT(*) FROM TB_PRODUCT_FAV_ITEM"));
            }
            var preferences = File.ReadAllText(Path.Combine(d.DataDirectory, "preferences.json"));
            Assert.DoesNotContain("AUTH_METHOD", preferences);
            // The authentication choice is dropped from preferences, while the terms agreement is
            // kept.
            Assert.Contains("IS_TERM_AGREED", preferences);
        }

        [Fact]
        public void GuideAfterABadLoginLink()
        {
            using var d = DeviceSession.AtLoginScreen();
            // An undecryptable value makes the login fail and leads to the guide page.
            d.Do("open teldavoapp://login?value=broken");
            Assert.Contains("ログインできませんでした。", d.Screen);
            d.Do("answer 閉じる");
            Assert.Contains("GuidePage", d.Screen);
            // Long-pressing the instance ID copies the ID and the device model to the clipboard.
            d.Press("インスタンスID:");
            Assert.Contains("> clipboard: ID：", d.Transcript);
            Assert.Contains("デバイスモデル:", d.Transcript);
            d.Tap("[button] お問い合わせ");
            Assert.Contains("MEN07_InquiryPage", d.Screen);
        }
    }
}
