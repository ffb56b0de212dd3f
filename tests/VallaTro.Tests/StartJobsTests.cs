/*
 * Drives app start-up through DeviceSession: terms, the walkthrough, the version and maintenance
 * check, and retrying after a failed fetch. Some tests start their own server from a copy of
 * data.json with the Android version block changed and point the session at its URL. Other tests
 * use the shared server from the "Server" collection.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using VallaTro.Server;
using Xunit;

namespace VallaTro.Tests
{
    /// <summary>
    /// 起動直後: 規約同意、ウォークスルー、バージョンチェック・緊急メンテナンス（端末から）
    /// </summary>
    [Collection("Server")]
    public class StartJobsTests
    {
        [Fact]
        public void TermsShowTheUrlInfoPage_DisagreeWarns_AgreeAsksLocationAndMovesOn()
        {
            // The session answers the location permission request with denied.
            using var d = new DeviceSession(null, "--location", "denied");
            Assert.Contains($"[web] {TestEnvironment.ServerUrl}coa/apps/html/terms.html", d.Screen);
            Assert.DoesNotContain("[dialog]", d.Screen);

            d.Tap("同意しない");
            Assert.Contains("[dialog]  | 利用規約に同意いただけない場合", d.Screen);
            d.Do("answer 閉じる");
            Assert.Contains("UserAgreementPage", d.Screen);

            // Tap returns the output of that step, in which the permission request appears once
            // the user agrees.
            var step = d.Tap("同意する");
            Assert.Contains("> permission: LocationWhenInUse -> Denied", step);
            Assert.Contains("WalkThroughPage", d.Screen);
            // The agreement is stored in preferences.json as the string "True".
            Assert.Contains("\"IS_TERM_AGREED\": \"True\"", File.ReadAllText(Path.Combine(d.DataDirectory, "preferences.json")));
        }

        [Fact]
        public void FourSlidesLeadToLogin_SecondStartGoesStraightToLogin()
        {
            string data;
            using (var d = new DeviceSession())
            {
                data = d.DataDirectory;
                d.Tap("同意する");
                Assert.Contains("[row*] プッシュ通知", d.Screen);
                d.Tap("right_arrow");
                d.Tap("right_arrow");
                d.Tap("left_arrow");
                Assert.Contains("[row*] 位置情報", d.Screen);
                d.Tap("right_arrow");
                d.Tap("right_arrow");
                Assert.Contains("[row*] さっそくログイン", d.Screen);
                // The last slide shows no right arrow.
                Assert.DoesNotContain("right_arrow", d.Screen);
                d.Tap("[button] ログイン");
                Assert.Contains("NewLoginPage", d.Screen);
                // 画像はサーバー設定のホストから
                Assert.Contains($"[image] {TestEnvironment.ServerUrl}coa/apps/img/welcome_img.jpg", d.Screen);
                Assert.True(File.Exists(Path.Combine(data, ".local", "share", "walkthrough - 04.gif")));
            }
            // A second session on the same data directory finds the stored agreement and goes
            // straight to login.
            using var again = new DeviceSession(data);
            Assert.Contains("NewLoginPage", again.Screen);
        }

        [Fact]
        public void EmergencyMaintenanceShowsMaintenanceAndStops()
        {
            var (server, url) = StartServer(v => v["emergency"] = 1);
            using var d = new DeviceSession(url, null, new string[0]);
            // Waits two seconds so the start-up check has finished before the screen is read.
            d.Do("wait 2000");
            Assert.Contains("0: Maintenance", d.Screen);
            // Checked against the whole Transcript, so the agreement page never appeared at any
            // point.
            Assert.DoesNotContain("UserAgreementPage", d.Transcript);
            server.StopAsync().Wait();
        }

        [Fact]
        public void NewerVersionShowsUpdateDialogAndOpensStore()
        {
            // A version_name higher than the app's own version triggers the update dialog.
            var (server, url) = StartServer(v => v["version_name"] = "99.0.0");
            using var d = new DeviceSession(url, null, new string[0]);
            Assert.Contains("[dialog]  | 新しいバージョンのアプリがあります。", d.Screen);
            var step = d.Do("answer アップデート");
            Assert.Contains("> browser: https://play.google.com/store/apps/details?id=com.vallatro.app", step);
            Assert.Contains("SplashPage", d.Screen);
            server.StopAsync().Wait();
        }

        [Fact]
        public void FailedFetchOnFirstLaunchShowsRetry_RetryGoesOn()
        {
            // Binds port 0 to get a free port and releases it, so the first launch connects to a
            // port where nothing listens.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using var d = new DeviceSession($"http://127.0.0.1:{port}/", null, new string[0]);
            Assert.Contains("| ネットワーク接続に失敗しました。", d.Screen);
            Assert.Contains("SplashPage", d.Screen);

            // A server started on that same port lets the retry succeed.
            var server = ServerHost.StartAsync(port).GetAwaiter().GetResult().App;
            d.Do("answer 再試行");
            Assert.Contains("UserAgreementPage", d.Screen);
            server.StopAsync().Wait();
        }

        /// <summary>data.json の Android 版バージョン情報を変えたサーバーを起動する</summary>
        static (Microsoft.AspNetCore.Builder.WebApplication, string) StartServer(Action<JsonNode> changeAndroidVersion)
        {
            // Copies data.json, lets the caller change version.android, writes the result to a
            // uniquely named temp file and starts a server on any free port with it.
            var json = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            changeAndroidVersion(json["version"]["android"]);
            var path = Path.Combine(Path.GetTempPath(), "vallatro-data-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, json.ToJsonString());
            return ServerHost.StartAsync(0, path).GetAwaiter().GetResult();
        }
    }
}
