/*
 * Tests the notice list, the questionnaire link, the side-menu pages and deep links through a
 * DeviceSession, which is driven by Tap, Press and Do commands and read back through its Screen
 * text and step transcripts. The last two tests skip the device and call the app's link routing
 * classes directly through RouteAsync. The loggedIn value logs in once. Start then copies that
 * data directory into a fresh temporary folder for every test, so a test that marks cards read or
 * logs out leaves the shared copy untouched.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.Maui.StandIn;
using VallaTro.Service;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;
using Xunit;

namespace VallaTro.Tests
{
    /// <summary>
    /// お知らせ・アンケート・メニューの画面とディープリンク（端末から）と、リンクの振り分け（CustomScheme / FromDetailTo）
    /// </summary>
    [Collection("Server")]
    public class MenuJobsTests
    {
        // ログイン済みの端末のデータ（1回だけログインし、テストごとに複製して起動する）
        static readonly Lazy<string> loggedIn = new Lazy<string>(() =>
        {
            // The session is disposed when the lambda returns; only its DataDirectory path is
            // kept, and Start copies files from it.
            using var d = DeviceSession.LoggedIn();
            return d.DataDirectory;
        });

        /// <summary>
        /// A null brazeCards keeps whatever card file the logged-in copy already has. The options
        /// are handed to DeviceSession unchanged, for example "--open" followed by a link.
        /// </summary>
        static DeviceSession Start(string brazeCards = null, params string[] options)
        {
            // The "N" format gives 32 hex digits with no hyphens, so each call gets its own folder
            // and no two tests share device data.
            var data = Path.Combine(Path.GetTempPath(), "vallatro-device-" + Guid.NewGuid().ToString("N"));
            foreach (var file in Directory.GetFiles(loggedIn.Value, "*", SearchOption.AllDirectories))
            {
                // Mapping through the relative path keeps the subfolder layout of the logged-in
                // directory inside the new one.
                var to = Path.Combine(data, Path.GetRelativePath(loggedIn.Value, file));
                // File.Copy does not create folders, so the target folder is made first; this does
                // nothing if it already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            // This is written after the copy loop, so it replaces any card file that was copied
            // over.
            if (brazeCards != null) File.WriteAllText(Path.Combine(data, "braze_cards.json"), brazeCards);
            return new DeviceSession(data, options);
        }

        /// <summary>
        /// Expected URLs below are built by appending paths straight onto this value.
        /// </summary>
        static string Server => TestEnvironment.ServerUrl;

        [Fact]
        public void BellMarksUnreadInfoCards_ListOpensDetail_DetailLinkOpensTheCoupon()
        {
            // There are two INFO cards, n1 unread and n2 already clicked, and one HOME card.
            // Because n1 is unread, the bell starts in its "on" state; the HOME card does not
            // appear in the notice list.
            using var d = Start(@"[
  { ""id"": ""n1"", ""type"": ""captioned_image"", ""title"": ""春の優待キャンペーン"", ""description"": ""対象の施設で割引が増えます"", ""url"": ""teldavoapp://PRO01?SHGRID=1000001"", ""clicked"": false, ""extras"": { ""postlocation"": ""INFO"" } },
  { ""id"": ""n2"", ""type"": ""text_announcement"", ""title"": ""メンテナンスのお知らせ"", ""url"": ""https://status.example/m"", ""clicked"": true, ""extras"": { ""postlocation"": ""INFO"" } },
  { ""id"": ""h1"", ""type"": ""image_only"", ""image_url"": ""https://cdn.example/h1.jpg"", ""url"": ""teldavoapp://CAT01"", ""clicked"": false, ""extras"": { ""postlocation"": ""HOME"" } }
]");
            Assert.Contains("icon_notice_on", d.Screen);
            d.Tap("icon_notice_on");
            Assert.Contains("NoticeListPage", d.Screen);
            // The ● marks the unread card. n2 has no description, so only its title follows the
            // marker.
            Assert.Contains("[card ●] 春の優待キャンペーン 対象の施設で割引が増えます", d.Screen);
            Assert.Contains("[card] メンテナンスのお知らせ", d.Screen);

            d.Tap("春の優待キャンペーン");
            Assert.Contains("NoticeDetailPage", d.Screen);
            Assert.Contains("対象の施設で割引が増えます", d.Screen);
            // n1's link carries the PRO01 code with SHGRID=1000001, so the coupon detail that
            // opens shows application number 1000001.
            d.Tap("詳細を確認する");
            Assert.Contains("NativeCouponDetailPage", d.Screen);
            Assert.Contains("申込No.1000001", d.Screen);

            // 読んだカードは既読になり、タブを選ぶとお知らせボタンの未読表示が消える
            Assert.True((bool)JsonNode.Parse(File.ReadAllText(Path.Combine(d.DataDirectory, "braze_cards.json")))[0]["clicked"]);
            // Closing the coupon, going back and selecting the home tab makes the shell redraw the
            // bell from the updated card file.
            d.Tap("new_close");
            d.Do("back");
            d.Tap("[tab*] ホーム");
            Assert.Contains("HOM01_HomePage", d.Screen);
            Assert.Contains("icon_notice_off", d.Screen);
        }

        [Fact]
        public void QuestionnaireDeepLinkOpensThePageWithTheMembersFormUrl()
        {
            using var d = Start();
            // The link is the app's scheme followed by a complete https URL, and the app treats it
            // as a questionnaire form. The returned step is the transcript of this one command.
            var step = d.Do("open teldavoapp://https://ef1.eform.ne.jp/form/markone?id=7");
            Assert.Contains("HOM02_QuestionnairePage", d.Screen);
            Assert.Contains("new_close", d.Screen);
            // フォームは外部サイト: 端末はこのマシンの外へ出ないので、確認の要求は届かずエラー表示になる
            Assert.Contains("> network: HEAD https://ef1.eform.ne.jp/form/markone?id=7&param1=10000001&param2=1001 -> offline", step);
            Assert.Contains("[dialog]  | ページを表示できませんでした", d.Screen);
            // Answering the dialog's close button returns to home, so the second half starts from
            // the home tab.
            d.Do("answer 閉じる");
            Assert.Contains("HOM01_HomePage", d.Screen);

            // 特典の詳細を開いている間（シェルの画面が2枚以上）のリンクでも開く
            d.Tap("和食処 さくら 新宿店");
            Assert.Contains("NativeCouponDetailPage", d.Screen);
            d.Do("open teldavoapp://https://ef1.eform.ne.jp/form/markone?id=7");
            Assert.Contains("HOM02_QuestionnairePage", d.Screen);
        }

        [Fact]
        public void SideMenuPagesShowTheUrlInfoPages()
        {
            using var d = Start();
            // Each tuple holds the menu label, the expected page type and the HTML file name.
            // Every iteration closes back to home, so the next one starts from the same screen.
            foreach (var (entry, page, name) in new[] { ("よくある質問", "FaqPage", "faq"), ("ライセンス情報", "MEN08_LicensePage", "license"),
                ("利用規約", "TermsServicePage", "terms"), ("プライバシーポリシー", "PrivacyPolicyPage", "privacy") })
            {
                d.Tap("icon_menu");
                d.Tap(entry);
                Assert.Contains(page, d.Screen);
                Assert.Contains($"[web] {Server}coa/apps/html/{name}.html?lang=ja", d.Screen);
                d.Tap("new_close");
                Assert.Contains("HOM01_HomePage", d.Screen);
            }
        }

        [Fact]
        public void BugReportCopiesTheReport_InquiryFormCarriesTheMember()
        {
            using var d = Start();
            d.Tap("icon_menu");
            d.Tap("ご意見・ご要望");
            Assert.Contains("BugReprotPage", d.Screen);
            Assert.Contains("ブランドID:1001", d.Screen);
            // The step output carries both the clipboard line holding the member ID and the
            // device-authentication state from the copied report.
            var step = d.Press("ID:10000001");
            Assert.Contains("> clipboard: ID:10000001", step);
            Assert.Contains("端末認証:OFF", step);

            d.Tap("[button] お問い合わせ");
            Assert.Contains("MEN07_InquiryPage", d.Screen);
            // The inquiry form gets the same member ID and brand ID parameters as the
            // questionnaire link.
            Assert.Contains($"[web] {Server}coa/apps/html/inquiry.html?lang=ja&param1=10000001&param2=1001", d.Screen);
        }

        [Fact]
        public void ClubSiteTabOpensTheBrandSiteAndStaysOnTheTab()
        {
            using var d = Start();
            d.Tap("[tab] クラブオフ公式サイト");
            Assert.Contains("[dialog] ブラウザでクラブオフサイトを開きます", d.Screen);
            var step = d.Do("answer OK");
            // The site opens in the external browser at the server's "sample/" path, while the
            // selected tab stays on home.
            Assert.Contains($"> browser: {Server}sample/", step);
            Assert.Contains("[tab*] ホーム", d.Screen);
        }

        [Fact]
        public void LinkStartsTheAppOnItsPage_LinkWhileRunningSwitchesTab_UnknownIsIgnored()
        {
            // プッシュ通知・リンクからの起動: スプラッシュとメイン画面の後にリンク先へ
            using var d = Start(null, "--open", "teldavoapp://MEN03");
            Assert.Contains("PrivacyPolicyPage", d.Screen);
            d.Tap("new_close");
            Assert.Contains("[tab*] ホーム", d.Screen);
            // A known code received while the app is running switches to its page, here the member
            // card (nearby) page.
            d.Do("open teldavoapp://NEI01");
            Assert.Contains("MemberCardPage", d.Screen);
            // The whole screen text is captured so the unknown link can be shown to change nothing
            // at all, with no browser launched either.
            var before = d.Screen;
            var step = d.Do("open teldavoapp://UNKNOWN");
            Assert.Equal(before, d.Screen);
            Assert.DoesNotContain("> browser", step);
        }

        [Fact]
        public void SideMenu_WalkthroughAgain_AuthSettings_Logout()
        {
            using var d = Start();
            d.Tap("icon_menu");
            d.Tap("取扱説明");
            Assert.Contains("WalkThroughPage", d.Screen);
            Assert.Contains("使い方", d.Screen);
            d.Tap("new_close");
            d.Tap("icon_menu");
            d.Tap("セキュリティ");
            Assert.Contains("AuthSetting", d.Screen);
            // Logging out only affects this test's copied data directory, not the shared logged-in
            // one.
            d.Tap("[button] ログアウト");
            Assert.Contains("NewLoginPage", d.Screen);
        }

        // ---- リンクの振り分け（アプリのクラスを直接）

        /// <summary>UI スレッドで route を実行し、押された画面の型名かブラウザで開いた URL（どちらも無ければ null）を返す</summary>
        static async Task<string> RouteAsync(Action route)
        {
            // This runs inside the shared in-process app, not in a DeviceSession, so state left
            // behind here is seen by later tests in the same process.
            var app = await PageLoadTests.StartAppAsync();
            Host.WaitIdle();
            var nav = await Host.InvokeAsync(() => app.applicationCoordinator.GetNavigationPage());
            // The stack depth and event count are snapshotted so that only what the route adds is
            // looked at afterwards.
            int pages = nav.NavigationStack.Count, events = Host.Events.Count;
            // Any dialog raised while routing is answered with its "OK" button; a dialog without
            // one gets null.
            Host.AutoAnswer = dialog => dialog.Buttons.FirstOrDefault(b => b == "OK");
            try
            {
                await Host.InvokeAsync(route);
                Host.WaitIdle();
            }
            finally
            {
                // Clearing this in finally means a route that throws still does not leave later
                // tests auto-answered.
                Host.AutoAnswer = null;
            }
            string shown = null;
            // When the stack grew, the top page's type name is the result and that page is popped
            // again, so the next case starts from the same depth. Only the top page is popped.
            if (nav.NavigationStack.Count > pages)
            {
                shown = nav.NavigationStack.Last().GetType().Name;
                await Host.InvokeAsync(() => (Task)nav.PopAsync());
                Host.WaitIdle();
            }
            // A pushed page takes precedence over browser events. Otherwise the first "browser: "
            // event after the snapshot is returned with its prefix, or null when there is none, as
            // for UNKNOWN.
            return shown ?? Host.Events.Skip(events).FirstOrDefault(e => e.StartsWith("browser: "));
        }

        /// <summary>
        /// A full https URL after the scheme opens in the browser unchanged. A relative path such
        /// as campaign/spring.html is resolved against the server, giving the server URL followed
        /// by campaign/spring.html. Page codes push their page.
        /// </summary>
        [Theory]
        [InlineData("teldavoapp://MEN02", "FaqPage")]
        [InlineData("teldavoapp://MEN03", "PrivacyPolicyPage")]
        [InlineData("teldavoapp://STA02", "UserAgreementPage")]
        [InlineData("teldavoapp://NOT01", "NoticeListPage")]
        [InlineData("teldavoapp://https://www.example.com/a", "browser: https://www.example.com/a")]
        [InlineData("teldavoapp://campaign/spring.html", "browser: {server}campaign/spring.html")]
        [InlineData("teldavoapp://UNKNOWN", null)]
        public async Task CustomSchemeRoutesTheLink(string url, string expected)
        {
            var shown = await RouteAsync(() =>
            {
                // Both calls run in one UI-thread invocation: the link is buffered first, then the
                // shell runs the scheme handling.
                CustomScheme.SetActivity_Buffer(url);
                MyShell.RunCustomScheme();
            });
            // expected is null for the UNKNOWN case, hence the null-conditional Replace.
            Assert.Equal(expected?.Replace("{server}", Server), shown);
        }

        [Theory]
        [InlineData("https://status.example/m", "browser: https://status.example/m")]
        [InlineData("teldavoapp://news/202512.html", "browser: {server}news/202512.html")]
        [InlineData("teldavoapp://MEN03", "PrivacyPolicyPage")]
        public async Task NoticeDetailLinkIsRoutedByFromDetailTo(string link, string expected)
        {
            // The command runs with a null parameter on a view model holding only an Id and the
            // link. The inline data covers three cases: a plain https link goes to the browser as
            // it is, a relative path after the scheme is resolved against the server, and a page
            // code opens its page.
            var shown = await RouteAsync(() => new NoticeDetailViewModel { Id = "n1", LinkUrl = link }.FromDetailToCommand.Execute(null));
            Assert.Equal(expected.Replace("{server}", Server), shown);
        }
    }
}
