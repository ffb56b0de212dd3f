// Stand-in for the Android device: creates MainApplication and MainActivity as Android does, runs the UI thread
// (Microsoft.Maui.StandIn.Host), prints the screen as numbered lines and reads commands from standard input.
//   options:  --data DIR  --location granted|denied  --lat N --lon N  --no-biometrics  --biometrics-fail  --open URL (start from a link / push)
//   commands: tap N [TIMES] | type N TEXT | enter N | press N (long press) | back | answer BUTTON | open URL | sleep | resume | wait MS | show | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Content;
using AndroidX.Biometric;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.StandIn;

static class Program
{
    static IReadOnlyList<ScreenLine> screen = new List<ScreenLine>();
    static int shownEvents, shownErrors;

    static int Main(string[] args)
    {
        string data = null, launch = null;
        double lat = Host.Location.Latitude, lon = Host.Location.Longitude;
        for (int i = 0; i < args.Length; i++)
        {
            string Next() => ++i < args.Length ? args[i] : throw new ArgumentException($"{args[i - 1]} needs a value");
            switch (args[i])
            {
                case "--data": data = Next(); break;
                case "--location": Host.LocationPermission = Next() == "denied" ? PermissionStatus.Denied : PermissionStatus.Granted; break;
                case "--lat": lat = double.Parse(Next(), CultureInfo.InvariantCulture); break;
                case "--lon": lon = double.Parse(Next(), CultureInfo.InvariantCulture); break;
                case "--no-biometrics": Host.BiometricsAvailable = false; break;
                case "--biometrics-fail": Host.BiometricsSucceed = false; break;
                case "--open": launch = Next(); break;
                default: Console.Error.WriteLine($"unknown option {args[i]}"); return 2;
            }
        }

        // データフォルダ: Preferences, SecureStorage, Braze のカード, SQLite（SpecialFolder.MyDocuments = $HOME/Documents）
        data = Path.GetFullPath(data ?? Host.DataDirectory);
        Directory.CreateDirectory(Path.Combine(data, "Documents"));
        Environment.SetEnvironmentVariable("HOME", data);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(data, ".config"));
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(data, ".local", "share"));
        Directory.CreateDirectory(Path.Combine(data, ".local", "share")); // SpecialFolder.LocalApplicationData（無いと "" になる）
        Host.DataDirectory = data;
        Com.Braze.Braze.DataDirectory = data;
        Host.Location = new Location(lat, lon);

        // Android 側の端末設定と外部への作用
        BiometricManager.Enrolled = () => Host.BiometricsAvailable;
        BiometricPrompt.User = title =>
        {
            Host.Record($"biometrics: {title} -> {(Host.BiometricsSucceed ? "recognised" : "canceled")}");
            return Host.BiometricsSucceed;
        };
        Context.Started = intent => Host.Record($"settings: {intent}");
        Android.Widget.Toast.Shown = text => Host.Record($"toast: {text}");
        Android.App.AlertDialog.Shown = Host.ShowDialog;
        Com.Braze.Braze.Logged += line => Host.Record($"analytics: {line}");
        OfflineNetwork.Install();
        // アプリのレイアウト（res/layout）: お知らせ一覧は Braze のコンテンツカード表示だけ
        Android.Views.LayoutInflater.Layouts[VallaTro.Resource.Layout.BrazeContentCard] = ctx => new Com.Braze.UI.Contentcards.ContentCardsView(ctx);
        // 地図のピンの見出し: その位置の近くの特典の名前
        Com.Lanbevo.Android.Zms.Maps.MapView.LabelCaption = p => (Microsoft.Maui.Controls.Shell.Current?.CurrentPage?.BindingContext as VallaTro.UI.Pages.MemberCardViewModel)?.ProductList
            .FirstOrDefault(x => x.latitude == p.Latitude && x.longitude == p.Longitude)?.Shohin_name;

        Console.WriteLine($"data: {data}");
        Host.Start();
        VallaTro.Android.MainActivity activity = null;
        bool paused = false;
        Do(() =>
        {
            new VallaTro.Android.MainApplication().OnCreate();
            activity = new VallaTro.Android.MainActivity { Intent = launch == null ? new Intent(Intent.ActionMain) : new Intent(Intent.ActionView, Android.Net.Uri.Parse(launch)) };
            // Android calls onStart between create and resume; this stub activity has no onStart,
            // so the app starts with create followed directly by resume.
            activity.PerformCreate(null);
            activity.PerformResume();
        });
        Show();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            var parts = line.Split(' ', 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            bool ok = true;
            switch (parts[0])
            {
                case "tap": // tap N [回数]: 続けて何回もタップする（ログイン画面のタイトル4回など）
                    var tp = rest.Split(' ');
                    ok = Target(tp[0], out var t) && Enumerable.Range(0, tp.Length > 1 && int.TryParse(tp[1], out var n) ? n : 1).All(_ => Host.Tap(t)); break;
                case "type":
                    var p = rest.Split(' ', 2);
                    ok = Target(p[0], out var e) && Host.Type(e, p.Length > 1 ? p[1] : ""); break;
                case "enter": ok = Target(rest, out var en) && Host.Enter(en); break;
                case "press": ok = Target(rest, out var lp) && Host.LongPress(lp); break;
                case "back": Host.Back(); break;
                case "answer": ok = Host.Answer(rest); break;
                case "open":
                    Do(() =>
                    {
                        // Android pauses a running activity before onNewIntent and resumes it
                        // afterwards. Here a running activity gets the intent with no pause or
                        // resume, and a sleeping one is only resumed.
                        activity.PerformNewIntent(new Intent(Intent.ActionView, Android.Net.Uri.Parse(rest)));
                        if (paused) activity.PerformResume();
                    });
                    paused = false; break;
                // Only onPause runs; Android would also stop an activity whose screen turns off.
                case "sleep": Do(activity.PerformPause); paused = true; break;
                case "resume": Do(activity.PerformResume); paused = false; break;
                case "wait": Thread.Sleep(int.TryParse(rest, out var ms) ? ms : 1000); break;
                case "show": break;
                case "quit": Environment.Exit(0); break;
                default: ok = false; break;
            }
            if (!ok) Console.WriteLine($"? {line}");
            Show();
        }
        Environment.Exit(0);
        return 0;
    }

    static void Do(Action a)
    {
        // Exceptions from the app are printed and the command loop goes on, whereas an unhandled
        // exception on Android's main thread ends the process.
        try { Host.InvokeAsync(a).GetAwaiter().GetResult(); }
        catch (Exception ex) { Console.WriteLine($"error: {ex}"); }
    }

    static bool Target(string n, out object target)
    {
        target = int.TryParse(n, out var i) && i >= 0 && i < screen.Count ? screen[i].Target : null;
        return target != null;
    }

    static void Show()
    {
        Host.WaitIdle(1100);
        lock (Host.Events)
            for (; shownEvents < Host.Events.Count; shownEvents++)
                Console.WriteLine($"> {Host.Events[shownEvents]}");
        lock (Host.Errors)
            for (; shownErrors < Host.Errors.Count; shownErrors++)
                Console.WriteLine($"error: {Host.Errors[shownErrors]}");
        screen = Host.Screen();
        Console.WriteLine("----");
        for (int i = 0; i < screen.Count; i++)
            Console.WriteLine($"{i}: {screen[i].Text?.Replace("\r", "").Replace("\n", " ")}");
        lock (Host.Dialogs)
            foreach (var d in Host.Dialogs)
                Console.WriteLine($"[dialog] {d.Title} | {d.Message} | answer: {string.Join(" / ", d.Buttons)}");
        Console.WriteLine("----");
    }
}
