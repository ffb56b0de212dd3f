/*
 * Runs the device program in a child dotnet process and drives it over standard input and output
 * the way a user would. Each command is one line, and the reply is read up to the screen frame
 * that follows it. The constructor reads the first screen before returning, so Screen is set
 * before any command goes out. Screen holds the last frame, and Transcript holds every line sent
 * and received, including outside effects. Tap, Type and Press find a numbered line by its text
 * and turn it into a command. The factory methods chain these calls into first-run and login
 * flows.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace VallaTro.Tests
{
    /// <summary>
    /// stubs/Device（利用者が起動するのと同じ端末）を別プロセスで起動し、コマンドを送って画面を読む
    /// </summary>
    public sealed class DeviceSession : IDisposable
    {
        readonly Process process;
        readonly StringBuilder transcript = new StringBuilder();

        public string DataDirectory { get; }
        /// <summary>最後に表示された画面（番号付きの行、ダイアログ）</summary>
        public string Screen { get; private set; }
        /// <summary>起動からの全出力（"> browser: ..." などの外部への作用を含む）</summary>
        public string Transcript => transcript.ToString();

        /// <summary>
        /// Passes the folder and options on with the test server URL. A null folder means a fresh
        /// temporary one.
        /// </summary>
        public DeviceSession(string dataDirectory = null, params string[] options) : this(TestEnvironment.ServerUrl, dataDirectory, options) { }

        /// <summary>別のサーバー（serverUrl）につないだ端末</summary>
        public DeviceSession(string serverUrl, string dataDirectory, string[] options)
        {
            // A fresh GUID folder gives an empty device. Passing an existing folder restarts that
            // same device.
            DataDirectory = dataDirectory ?? Path.Combine(Path.GetTempPath(), "vallatro-device-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
                UseShellExecute = false,
            };
            // テストの出力フォルダの依存関係（ASP.NET の共有フレームワークを含む）で端末を動かす
            start.ArgumentList.Add("exec");
            start.ArgumentList.Add("--runtimeconfig");
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "VallaTro.Tests.runtimeconfig.json"));
            start.ArgumentList.Add("--depsfile");
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "VallaTro.Tests.deps.json"));
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "VallaTro.Device.dll"));
            start.ArgumentList.Add("--data");
            start.ArgumentList.Add(DataDirectory);
            foreach (var option in options) start.ArgumentList.Add(option);
            // The server address reaches the device only through this environment variable.
            start.Environment["VALLATRO_SERVER"] = serverUrl;
            process = Process.Start(start);
            // Reads the start-up output so that the first command is not answered with the launch
            // screen.
            ReadScreen();
        }

        /// <summary>新しい端末で規約に同意し、ウォークスルーを進めてログイン画面まで来たセッション</summary>
        public static DeviceSession AtLoginScreen(params string[] options) => new DeviceSession(null, options).PastFirstRun();

        /// <summary>規約に同意し、ウォークスルーを最後まで進めてログインを押す</summary>
        public DeviceSession PastFirstRun()
        {
            Tap("同意する");
            while (Screen.Contains("right_arrow")) Tap("right_arrow");
            Tap("[button] ログイン");
            return this;
        }

        /// <summary>
        /// ログイン画面まで進み、クラブサイトが発行したワンタイムパスワードを入力してログインし、端末認証は「利用しない」を選んだセッション
        /// （メイン画面のホームタブ）。ワンタイムパスワードは1回限りなので毎回サーバーに発行させる
        /// </summary>
        public static DeviceSession LoggedIn(params string[] options) => LoggedIn(10000001, options);

        public static DeviceSession LoggedIn(long userId, params string[] options)
        {
            var d = AtLoginScreen(options);
            d.Type("ワンタイムパスワードを入力", OneTimePassword(userId));
            d.Tap("icon_key");
            d.Tap("利用しない");
            // A selected tab is marked with an asterisk. If the home tab is not selected, the
            // login failed, and the whole transcript goes into the exception.
            if (!d.Screen.Contains("[tab*] ホーム")) throw new InvalidOperationException("not logged in:\n" + d.Transcript);
            return d;
        }

        /// <summary>クラブサイトのアプリバナーが会員に発行するワンタイムパスワード（サーバー stand-in の /share/onetime、10分・1回限り）</summary>
        public static string OneTimePassword(long userId)
        {
            using var http = new System.Net.Http.HttpClient();
            // Blocks on the request and returns the response body as the password. A new password
            // is fetched on every call because each one can be used only once.
            return http.GetStringAsync($"{TestEnvironment.ServerUrl}share/onetime?user_id={userId}").GetAwaiter().GetResult();
        }

        /// <summary>コマンドを1行送り、次の画面までの出力を返す</summary>
        public string Do(string command)
        {
            transcript.AppendLine("$ " + command);
            // Flushing is needed so the line reaches the child process before ReadScreen blocks
            // waiting for the reply.
            process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
            return ReadScreen();
        }

        /// <summary>text を含む行の番号（無ければ例外）</summary>
        public int Line(string text)
        {
            // Only lines of the form "3: [row] ..." count. The text may appear anywhere after the
            // number, and when several lines contain it, the first one wins.
            var match = Screen.Split('\n').Select(l => Regex.Match(l, @"^(\d+): (.*)$")).FirstOrDefault(m => m.Success && m.Groups[2].Value.Contains(text));
            if (match == null) throw new InvalidOperationException($"no line with \"{text}\" on the screen:\n{Screen}");
            return int.Parse(match.Groups[1].Value);
        }

        /// <summary>
        /// times repeats the tap: Tap(text, 4) sends "tap N 4", where N is the line holding text.
        /// </summary>
        public string Tap(string text, int times = 1) => Do($"tap {Line(text)} {times}");
        public string Type(string text, string value) => Do($"type {Line(text)} {value}");
        public string Press(string text) => Do($"press {Line(text)}");

        string ReadScreen()
        {
            var step = new StringBuilder();
            int marks = 0;
            var deadline = DateTime.UtcNow.AddSeconds(90);
            // A step's output ends at the second "----" line, which closes the screen frame.
            // Reaching the end of output or passing the 90-second deadline also stops the read.
            while (marks < 2)
            {
                var line = process.StandardOutput.ReadLine();
                if (line == null || DateTime.UtcNow > deadline) break;
                step.AppendLine(line);
                if (line == "----") marks++;
            }
            transcript.Append(step);
            var text = step.ToString();
            int first = text.IndexOf("----", StringComparison.Ordinal);
            // Screen starts at the first marker, which drops any event lines printed before the
            // frame. With no marker, Screen is empty, so a later Line call throws.
            Screen = first < 0 ? "" : text.Substring(first);
            return text;
        }

        public void Dispose()
        {
            try
            {
                process.StandardInput.WriteLine("quit");
                // Gives the device 10 seconds to quit, then kills it together with its child
                // processes.
                if (!process.WaitForExit(10000)) process.Kill(true);
            }
            catch (InvalidOperationException) { }
            process.Dispose();
        }
    }
}
