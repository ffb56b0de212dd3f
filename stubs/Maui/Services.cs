// Stand-in for .NET MAUI (DependencyService, MessagingCenter, Device, dispatcher and timers, main thread, animations): headless, runs on the stand-in UI thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.StandIn;

namespace Microsoft.Maui.Dispatching
{
    public interface IDispatcher
    {
        bool IsDispatchRequired { get; }
        bool Dispatch(Action action);
        bool DispatchDelayed(TimeSpan delay, Action action);
        IDispatcherTimer CreateTimer();
    }

    public interface IDispatcherTimer
    {
        TimeSpan Interval { get; set; }
        bool IsRepeating { get; set; }
        bool IsRunning { get; }
        event EventHandler Tick;
        void Start();
        void Stop();
    }

    public sealed class Dispatcher : IDispatcher
    {
        static readonly Dispatcher _main = new Dispatcher();
        Dispatcher() { }
        /// <summary>
        /// Returns the one shared dispatcher on every thread, whereas MAUI returns the dispatcher
        /// bound to the calling thread, or null on a thread that has none.
        /// </summary>
        public static IDispatcher GetForCurrentThread() => _main;
        public bool IsDispatchRequired => !Host.IsUiThread;
        public bool Dispatch(Action action) { Host.Post(action); return true; }
        public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => Host.Post(action)); return true; }
        public IDispatcherTimer CreateTimer() => new DispatcherTimer();
    }

    // UI スレッドで Tick を発生させるタイマー
    sealed class DispatcherTimer : IDispatcherTimer
    {
        Timer _timer;
        int _generation;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning { get; private set; }
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            IsRunning = true;
            int gen = ++_generation;
            var ms = Math.Max(1, (long)Interval.TotalMilliseconds);
            _timer = new Timer(_ => Host.Post(() =>
            {
                if (!IsRunning || gen != _generation) return;
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, ms, IsRepeating ? ms : Timeout.Infinite);
        }

        public void Stop()
        {
            IsRunning = false;
            _generation++;
            _timer?.Dispose();
            _timer = null;
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class MainThread
    {
        public static bool IsMainThread => Host.IsUiThread;
        public static void BeginInvokeOnMainThread(Action action) { if (Host.IsUiThread) action(); else Host.Post(action); }
        public static Task InvokeOnMainThreadAsync(Action action) => Host.InvokeAsync(action);
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func) => Host.InvokeAsync(func);
        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => Host.InvokeAsync(funcTask);
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) => Host.InvokeAsync(funcTask).Unwrap();
        public static Task<SynchronizationContext> GetMainThreadSynchronizationContextAsync() => Task.FromResult(Host.Context);
    }
}

namespace Microsoft.Maui.Controls
{
    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
        public Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> _types = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();
        static readonly object _lock = new object();

        public static void Register<T>() where T : class => Register<T, T>();
        public static void Register<T, TImpl>() where T : class where TImpl : class, T { lock (_lock) { _types[typeof(T)] = typeof(TImpl); _instances.Remove(typeof(T)); } }
        public static void RegisterSingleton<T>(T instance) where T : class { lock (_lock) { _types[typeof(T)] = instance.GetType(); _instances[typeof(T)] = instance; } }

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (_lock)
            {
                if (fetchTarget == DependencyFetchTarget.GlobalInstance && _instances.TryGetValue(typeof(T), out var o)) return (T)o;
                if (!_types.TryGetValue(typeof(T), out var impl))
                {
                    impl = typeof(T).IsInterface || typeof(T).IsAbstract ? FindImplementation(typeof(T)) : typeof(T);
                    if (impl == null) return null;
                    _types[typeof(T)] = impl;
                }
                var created = (T)Activator.CreateInstance(impl);
                if (fetchTarget == DependencyFetchTarget.GlobalInstance) _instances[typeof(T)] = created;
                return created;
            }
        }

        // [assembly: Dependency(typeof(X))] で登録された実装を探す
        static Type FindImplementation(Type t) => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => a.GetCustomAttributes(typeof(DependencyAttribute), false).Cast<DependencyAttribute>())
            .Select(d => d.Implementor).FirstOrDefault(t.IsAssignableFrom);
    }

    public static class MessagingCenter
    {
        sealed record Sub(WeakReference Subscriber, string Message, Type Sender, Type Args, Action<object, object> Callback);
        static readonly List<Sub> _subs = new List<Sub>();

        static void Add(object subscriber, string message, Type sender, Type args, Action<object, object> cb)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            lock (_subs) _subs.Add(new Sub(new WeakReference(subscriber), message, sender, args, cb));
        }

        static void Raise(object sender, string message, Type senderType, Type argsType, object args)
        {
            List<Sub> hits;
            lock (_subs)
            {
                _subs.RemoveAll(s => !s.Subscriber.IsAlive);
                hits = _subs.Where(s => s.Message == message && s.Sender == senderType && s.Args == argsType).ToList();
            }
            foreach (var s in hits) if (s.Subscriber.IsAlive) s.Callback(sender, args);
        }

        static void Remove(object subscriber, string message, Type sender, Type args)
        {
            lock (_subs) _subs.RemoveAll(s => s.Message == message && s.Sender == sender && s.Args == args && (s.Subscriber.Target == subscriber || !s.Subscriber.IsAlive));
        }

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
            => Add(subscriber, message, typeof(TSender), null, (s, a) => { if (source == null || s == source) callback((TSender)s); });
        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
            => Add(subscriber, message, typeof(TSender), typeof(TArgs), (s, a) => { if (source == null || s == source) callback((TSender)s, (TArgs)a); });
        public static void Send<TSender>(TSender sender, string message) where TSender : class => Raise(sender, message, typeof(TSender), null, null);
        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class => Raise(sender, message, typeof(TSender), typeof(TArgs), args);
        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), null);
        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), typeof(TArgs));
    }

    public static class Device
    {
        public const string Android = "Android";
        public const string iOS = "iOS";
        public static string RuntimePlatform => Devices.DeviceInfo.Platform.ToString();
        public static Devices.DeviceIdiom Idiom => Devices.DeviceInfo.Idiom;
        public static void BeginInvokeOnMainThread(Action action) => Host.Post(action);
        public static Task InvokeOnMainThreadAsync(Action action) => Host.InvokeAsync(action);
        /// <summary>
        /// Gives a fixed size for each named size and ignores targetElementType, whereas MAUI asks
        /// the platform, so real sizes vary by platform and element type.
        /// </summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Title => 24, NamedSize.Header => 14, NamedSize.Caption => 12,
            _ => 14,
        };
        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var t = Dispatcher.GetForCurrentThread().CreateTimer();
            t.Interval = interval;
            t.Tick += (s, e) => { if (!callback()) t.Stop(); };
            t.Start();
        }
    }

    // アニメーション：画面がないので最終値をすぐ設定して完了させる
    public interface IAnimatable { void BatchBegin(); void BatchCommit(); }

    public class Animation
    {
        readonly Action<double> _callback;
        readonly double _start, _end;
        readonly Easing _easing;
        readonly Action _finished;
        readonly List<Animation> _children = new List<Animation>();
        public Animation() : this(null) { }
        public Animation(Action<double> callback, double start = 0, double end = 1, Easing easing = null, Action finished = null)
        { _callback = callback; _start = start; _end = end; _easing = easing; _finished = finished; }
        public void Add(double beginAt, double finishAt, Animation animation) => _children.Add(animation);
        public Animation WithConcurrent(Animation animation, double beginAt = 0, double finishAt = 1) { _children.Add(animation); return this; }

        void RunToEnd()
        {
            _callback?.Invoke(_end);
            foreach (var c in _children) c.RunToEnd();
            _finished?.Invoke();
        }

        /// <summary>
        /// Ignores rate, length, easing and repeat: each callback gets only its end value at once,
        /// then finished gets that value with false. MAUI instead steps the callback through eased
        /// values over the given length before it finishes.
        /// </summary>
        public void Commit(IAnimatable owner, string name, uint rate = 16, uint length = 250, Easing easing = null, Action<double, bool> finished = null, Func<bool> repeat = null)
        {
            RunToEnd();
            finished?.Invoke(_end, false);
        }
    }

    public static class AnimationExtensions
    {
        public static bool AnimationIsRunning(this IAnimatable self, string handle) => false;
        public static bool AbortAnimation(this IAnimatable self, string handle) => false;
    }

    public static class ViewExtensions
    {
        /// <summary>
        /// These set the final value at once and complete with true. In MAUI the result is false
        /// when the animation ran to its end and true only when it was cancelled.
        /// </summary>
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null) { view.Opacity = opacity; return Task.FromResult(true); }
        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null) { view.Scale = scale; return Task.FromResult(true); }
        public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null) { view.Rotation = rotation; return Task.FromResult(true); }
        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null) { view.TranslationX = x; view.TranslationY = y; return Task.FromResult(true); }
        public static void CancelAnimations(this VisualElement view) { }
    }
}
