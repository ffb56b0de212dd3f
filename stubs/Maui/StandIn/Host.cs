// Stand-in for .NET MAUI (the device side a real phone would provide: UI thread, dialogs, outside effects, screen reading, input): headless.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;

namespace Microsoft.Maui.StandIn
{
    public sealed class PendingDialog
    {
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public IReadOnlyList<string> Buttons { get; internal set; }
        public string Text { get; internal set; }
        internal TaskCompletionSource<string> Answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    public sealed record ScreenLine(string Text, object Target);

    // 一覧の行（ListView / CollectionView / CarouselView）とタブ
    public sealed record RowTarget(BindableObject List, int Index);

    public static class Host
    {
        // ---- データの置き場所
        static string _dataDir;
        public static string DataDirectory
        {
            get => _dataDir ??= Environment.GetEnvironmentVariable("VALLATRO_DATA") is string s && s.Length > 0 ? s : System.IO.Path.Combine(System.IO.Path.GetTempPath(), "vallatro-data");
            set => _dataDir = value;
        }

        // ---- 端末設定
        public static PermissionStatus LocationPermission { get; set; } = PermissionStatus.Granted;
        /// <summary>
        /// In this stub, the location defaults to a fixed coordinate pair and stays there until a
        /// caller sets it, unlike a real device, whose position comes from its sensors.
        /// </summary>
        public static Location Location { get; set; } = new Location(35.681236, 139.767125);
        /// <summary>
        /// Biometric checks are available and succeed by default in this stub, unlike a real
        /// device, where the outcome depends on the hardware and on the user.
        /// </summary>
        public static bool BiometricsAvailable { get; set; } = true;
        public static bool BiometricsSucceed { get; set; } = true;

        // ---- UI スレッド
        sealed class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsUiThread) d(state); else InvokeAsync(() => d(state)).GetAwaiter().GetResult();
            }
            public override SynchronizationContext CreateCopy() => this;
        }

        static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        static Thread _thread;
        static int _running;
        static long _lastActivity = Environment.TickCount64;
        static readonly object _gate = new object();
        public static SynchronizationContext Context { get; } = new UiContext();
        public static bool IsUiThread => Thread.CurrentThread == _thread;
        public static List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>
        /// In this stub, the UI thread is a single background thread named main, started on first
        /// use, which runs queued actions one at a time in order; MAUI instead runs on the main
        /// thread that the platform supplies.
        /// </summary>
        public static void Start()
        {
            lock (_gate)
            {
                if (_thread != null) return;
                _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                _thread.Start();
            }
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            foreach (var work in _queue.GetConsumingEnumerable())
            {
                Interlocked.Exchange(ref _running, 1);
                try { work(); }
                catch (Exception e)
                {
                    // An exception thrown by queued work is only stored in Errors and written to
                    // standard error, and the loop goes on to the next action.
                    lock (Errors) Errors.Add(e);
                    Console.Error.WriteLine("[main thread] " + e);
                }
                finally { Interlocked.Exchange(ref _lastActivity, Environment.TickCount64); Interlocked.Exchange(ref _running, 0); }
            }
        }

        internal static void Enqueue(Action work) { Start(); _queue.Add(work); }
        public static void Post(Action action) => Enqueue(action);

        public static Task InvokeAsync(Action a) => InvokeAsync(() => { a(); return true; });

        public static Task<T> InvokeAsync<T>(Func<T> f)
        {
            if (IsUiThread) { try { return Task.FromResult(f()); } catch (Exception e) { return Task.FromException<T>(e); } }
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Enqueue(() => { try { tcs.SetResult(f()); } catch (Exception e) { tcs.SetException(e); } });
            return tcs.Task;
        }

        public static Task InvokeAsync(Func<Task> f) => InvokeAsync<Task>(f).Unwrap();

        static T Run<T>(Func<T> f) => InvokeAsync(f).GetAwaiter().GetResult();

        public static bool WaitIdle(int quietMs = 400, int timeoutMs = 15000)
        {
            if (IsUiThread) throw new InvalidOperationException("WaitIdle must not be called on the UI thread");
            var end = Environment.TickCount64 + timeoutMs;
            while (Environment.TickCount64 < end)
            {
                if (_queue.Count == 0 && Volatile.Read(ref _running) == 0 && Environment.TickCount64 - Interlocked.Read(ref _lastActivity) >= quietMs) return true;
                Thread.Sleep(20);
            }
            return false;
        }

        // ---- ダイアログ
        public static List<PendingDialog> Dialogs { get; } = new List<PendingDialog>();
        public static Func<PendingDialog, string> AutoAnswer { get; set; }

        public static Task<string> ShowDialog(string title, string message, params string[] buttons)
            => Show(new PendingDialog { Title = title, Message = message, Buttons = buttons.Where(b => b != null).ToList() });

        internal static Task<string> ShowPrompt(string title, string message, string accept, string cancel, string initialValue)
            => Show(new PendingDialog { Title = title, Message = message, Buttons = new[] { accept, cancel }, Text = initialValue });

        static Task<string> Show(PendingDialog d)
        {
            Record($"alert: {d.Title} | {d.Message} | {string.Join(", ", d.Buttons)}");
            var auto = AutoAnswer;
            if (auto != null) { d.Answer.SetResult(auto(d)); return d.Answer.Task; }
            lock (Dialogs) Dialogs.Add(d);
            return d.Answer.Task;
        }

        public static bool Answer(string button, string text = null)
        {
            PendingDialog d;
            lock (Dialogs)
            {
                d = Dialogs.LastOrDefault(x => x.Buttons.Contains(button)) ?? Dialogs.LastOrDefault(x => x.Buttons.Any(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase)));
                if (d == null) return false;
                Dialogs.Remove(d);
            }
            button = d.Buttons.First(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
            d.Answer.SetResult(d.Text != null && button == d.Buttons[0] ? text ?? d.Text : d.Text != null ? null : button);
            return true;
        }

        // ---- 外部への作用の記録
        public static event Action<string> Event;
        public static List<string> Events { get; } = new List<string>();
        public static void Record(string line)
        {
            lock (Events) Events.Add(line);
            Event?.Invoke(line);
        }

        // ---- Mopups との接続（Mopups の stand-in が設定する）
        public static Func<Page> TopPopup { get; set; }
        public static Func<bool> PopupBack { get; set; }
        public static Func<object, bool> TapHook { get; set; }

        // ---- ネイティブ表示（地図など）: ハンドラーの表示が IScreenLines なら画面の行を出す（行の Target が Action ならタップで呼ぶ）
        public interface IScreenLines { IEnumerable<ScreenLine> ScreenLines(); }

        // ---- 画面の読み取り
        public static IReadOnlyList<ScreenLine> Screen() => Run(BuildScreen);

        internal static Page ShownPage()
        {
            var popup = TopPopup?.Invoke();
            if (popup != null) return popup;
            var page = Application.Current?.ShownPage;
            while (true)
            {
                switch (page)
                {
                    case Shell sh when sh.FlyoutIsPresented: return sh;
                    case Shell sh: if (sh.CurrentPage == null) return sh; page = sh.CurrentPage; continue;
                    case NavigationPage np when np.CurrentPage != null: page = np.CurrentPage; continue;
                    case FlyoutPage fp: var next = fp.IsPresented ? fp.Flyout : fp.Detail; if (next == null) return fp; page = next; continue;
                    case MultiPage<Page> mp when mp.CurrentPage != null: page = mp.CurrentPage; continue;
                }
                return page;
            }
        }

        static List<ScreenLine> BuildScreen()
        {
            var lines = new List<ScreenLine>();
            var page = ShownPage();
            if (page == null) return lines;
            lines.Add(new ScreenLine($"{page.GetType().Name} \"{page.Title}\"", page));
            if (page is Shell sh && sh.FlyoutIsPresented) foreach (var v in sh.FlyoutViews) Walk(v, lines);
            else Walk(page, lines, true);
            var shell = page.Parent is ShellContent || page.Parent is ShellSection ? Shell.Current : null;
            if (shell != null && Shell.GetTabBarIsVisible(page) && shell.CurrentItem != null && shell.CurrentItem.Items.Count > 1)
                foreach (var s in shell.CurrentItem.Items)
                    lines.Add(new ScreenLine($"[tab{(s == shell.CurrentItem.CurrentItem ? "*" : "")}] {s.Title}", s));
            return lines;
        }

        static bool HasTap(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        static bool Interactive(Element e) => e is Button || e is ImageButton || e is InputView || e is Switch || e is WebView || e is ListView || e is ItemsView;

        static string Texts(Element e) => string.Join(" ", new[] { e }.Concat(e.Descendants()).Where(Visible).Select(TextOf).Where(t => !string.IsNullOrWhiteSpace(t)));
        // 表示する行の中の要素にもハンドラー・レンダラーを作る（Android は表示するセルの要素ごとに作る）
        static string Row(Element row) { foreach (var v in new[] { row }.Concat(row.Descendants()).OfType<VisualElement>()) _ = v.Handler; return Texts(row); }
        static bool Visible(Element e) { for (var x = e; x != null; x = x.Parent) if (x is VisualElement ve && !ve.IsVisible) return false; return true; }
        static string TextOf(Element e) => e switch
        {
            Label l => l.FormattedText?.ToString() ?? l.Text,
            Button b => b.Text,
            InputView i => i.Text,
            _ => null,
        };

        static void Walk(Element e, List<ScreenLine> lines, bool isPage = false)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            if (e is VisualElement nv && nv.Handler is IScreenLines native && native.ScreenLines().ToList() is { Count: > 0 } nativeLines) { lines.AddRange(nativeLines); return; }
            string tap = HasTap(e) ? " [tap]" : "";
            switch (e)
            {
                case Label l:
                    var text = l.FormattedText?.ToString() ?? l.Text;
                    if (!string.IsNullOrEmpty(text) || tap != "") lines.Add(new ScreenLine(text + tap, l));
                    return;
                case Button b: lines.Add(new ScreenLine($"[button] {b.Text}{(b.IsEnabled ? "" : " (disabled)")}", b)); return;
                case ImageButton ib: lines.Add(new ScreenLine($"[imagebutton] {ib.Source}", ib)); return;
                case SearchBar sb: lines.Add(new ScreenLine($"[search] {sb.Placeholder}: {sb.Text}", sb)); return;
                case InputView iv: lines.Add(new ScreenLine($"[entry] {iv.Placeholder}: {iv.Text}", iv)); return;
                case Switch sw: lines.Add(new ScreenLine($"[switch {(sw.IsToggled ? "on" : "off")}]{tap}", sw)); return;
                case Image im: if (im.Source != null || tap != "") lines.Add(new ScreenLine($"[image] {im.Source}{tap}", im)); return;
                case WebView wv: lines.Add(new ScreenLine($"[web] {wv.CurrentUrl ?? (wv.Source as UrlWebViewSource)?.Url}", wv)); return;
                case ListView lv:
                    if (lv.Header is Element h) Walk(h, lines);
                    for (int i = 0; i < lv.Rows.Count; i++)
                    {
                        lines.Add(new ScreenLine("[row] " + Row(lv.Rows[i].Visual), new RowTarget(lv, i)));
                        // 行の中のボタン（お気に入りのハートなど）は行の下に別の行として出す
                        foreach (var ib in lv.Rows[i].Visual.Descendants().OfType<ImageButton>().Where(Visible))
                            lines.Add(new ScreenLine($"  [imagebutton] {ib.Source}", ib));
                    }
                    if (lv.Footer is Element f) Walk(f, lines);
                    return;
                case ItemsView iv2:
                    int cur = iv2 is CarouselView cv ? cv.Position : -1;
                    for (int i = 0; i < iv2.Rows.Count; i++) lines.Add(new ScreenLine($"[row{(i == cur ? "*" : "")}] " + Row(iv2.Rows[i].Visual), new RowTarget(iv2, i)));
                    return;
            }
            if (tap != "" && !isPage && !e.Descendants().Any(Interactive))
            {
                lines.Add(new ScreenLine("[tap] " + Texts(e), e));
                return;
            }
            foreach (var c in e.LogicalChildren) if (c is not GestureRecognizer && c is not ToolbarItem) Walk(c, lines);
        }

        // ---- 操作
        public static bool Tap(object target) => Run(() => TapCore(target));

        static bool TapCore(object target)
        {
            if (TapHook?.Invoke(target) == true) return true;
            if (target is Action native) { native(); return true; }
            switch (target)
            {
                case VisualElement ve when !ve.IsEnabled || !Visible(ve): return false;
                case RowTarget r when r.List is ListView lv && r.Index < lv.Rows.Count: lv.NotifyRowTapped(r.Index); return true;
                case RowTarget r when r.List is CarouselView cv && r.Index < cv.Rows.Count:
                    // 表示中のカードはカードのタップ（TapGestureRecognizer）、ほかのカードはそこまでスワイプ
                    var card = r.Index == cv.Position ? new Element[] { cv.Rows[r.Index].Visual }.Concat(cv.Rows[r.Index].Visual.Descendants()).FirstOrDefault(HasTap) : null;
                    if (card == null) { cv.Position = r.Index; return true; }
                    target = card; break;
                case RowTarget r when r.List is CollectionView col && r.Index < col.Rows.Count: col.SelectedItem = col.Rows[r.Index].Item; return true;
                case ShellSection s when s.Parent is ShellItem { Parent: Shell { Handler: Controls.Handlers.Compatibility.ShellRenderer r } } && r.Tap(s): return true;
                case ShellSection s when s.Parent is ShellItem si: si.CurrentItem = s; if (si.Parent is Shell sh) sh.CurrentItem = si; return true;
                case MenuItem m: m.SendClicked(); return true;
            }
            switch (target)
            {
                case Button b: b.SendClicked(); return true;
                case ImageButton ib: ib.SendClicked(); return true;
                case Switch sw: sw.IsToggled = !sw.IsToggled; return true;
                case InputView iv: iv.Focus(); return true;
            }
            for (var e = target as Element; e != null; e = e.Parent)
                if (e is View v && HasTap(v))
                {
                    foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(v);
                    return true;
                }
            return false;
        }

        public static bool Type(object target, string text) => Run(() =>
        {
            if (target is not InputView iv || !iv.IsEnabled) return false;
            iv.Focus();
            iv.Text = text;
            return true;
        });

        public static bool Enter(object target) => Run(() =>
        {
            switch (target)
            {
                case Entry en: en.SendCompleted(); en.Unfocus(); return true;
                case Editor ed: ed.SendCompleted(); ed.Unfocus(); return true;
                case SearchBar sb: sb.OnSearchButtonPressed(); sb.Unfocus(); return true;
            }
            return false;
        });

        /// <summary>長押し: 要素（または親）のエフェクトの添付プロパティ Command を実行する（Android の長押しエフェクトの代わり）</summary>
        public static bool LongPress(object target) => Run(() =>
        {
            for (var e = target as Element; e != null; e = e.Parent)
                foreach (var fx in (e as View)?.Effects ?? new List<Effect>())
                    if (fx.GetType().GetField("CommandProperty")?.GetValue(null) is BindableProperty cp && e.GetValue(cp) is System.Windows.Input.ICommand c)
                    {
                        c.Execute(fx.GetType().GetField("CommandParameterProperty")?.GetValue(null) is BindableProperty pp ? e.GetValue(pp) : null);
                        return true;
                    }
            return false;
        });

        public static void Back() => Run(() =>
        {
            if (PopupBack?.Invoke() == true) return true;
            var app = Application.Current;
            var page = app?.ShownPage;
            if (page == null) return false;
            if (page.SendBackButtonPressed()) return true;
            if (app.ModalPages.Count > 0) { _ = app.PopModal(); return true; }
            // When nothing handles Back, this stub only records that the app closed and keeps
            // running, where on an Android device the activity would finish.
            Record("back: app closed");
            return false;
        });
    }
}
