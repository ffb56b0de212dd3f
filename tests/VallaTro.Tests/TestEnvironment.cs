/*
 * Creates shared test resources lazily, once per process, under one lock: a new temp data
 * directory that also becomes HOME, and a started server whose URL is put in VALLATRO_SERVER
 * before the app reads it. Until polls a condition on the UI thread and fails the test if the
 * condition never holds.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Maui.StandIn;

namespace VallaTro.Tests
{
    /// <summary>
    /// テスト共通: データ置き場（Preferences / SQLite）とアプリサーバーの stand-in
    /// </summary>
    internal static class TestEnvironment
    {
        static readonly object gate = new object();
        static string dataDirectory;
        static string serverUrl;

        /// <summary>テスト実行ごとの空のデータ置き場</summary>
        public static string DataDirectory
        {
            get
            {
                // Both properties use the same gate, so parallel test classes create each resource
                // once.
                lock (gate)
                {
                    if (dataDirectory == null)
                    {
                        dataDirectory = Path.Combine(Path.GetTempPath(), "vallatro-tests-" + Guid.NewGuid().ToString("N"));
                        Directory.CreateDirectory(dataDirectory);
                        Microsoft.Maui.StandIn.Host.DataDirectory = dataDirectory;
                        // App.DataBase の SQLite（SpecialFolder.MyDocuments = $HOME/Documents）も端末と同じくここへ
                        Directory.CreateDirectory(Path.Combine(dataDirectory, "Documents"));
                        Environment.SetEnvironmentVariable("HOME", dataDirectory);
                    }
                    return dataDirectory;
                }
            }
        }

        /// <summary>サーバー stand-in を 127.0.0.1 の空きポートで起動し、アプリの接続先にする</summary>
        public static string ServerUrl
        {
            get
            {
                lock (gate)
                {
                    if (serverUrl == null)
                    {
                        serverUrl = VallaTro.Server.ServerHost.StartAsync().GetAwaiter().GetResult().BaseUrl;
                        Environment.SetEnvironmentVariable("VALLATRO_SERVER", serverUrl);
                    }
                    return serverUrl;
                }
            }
        }

        /// <summary>UI スレッドで条件が成り立つまで 0.1 秒ごとに待つ（tries 回まで、成り立たなければ失敗）</summary>
        public static async Task Until(Func<bool> done, int tries = 100)
        {
            // With tries set to 150, the condition is checked up to 150 times with a 100 ms delay
            // between checks, about 15 seconds, and then once more by the assertion.
            for (var i = 0; i < tries && !await Host.InvokeAsync(done); i++) await Task.Delay(100);
            Xunit.Assert.True(await Host.InvokeAsync(done));
        }
    }
}
