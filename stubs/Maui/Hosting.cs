// Stand-in for .NET MAUI (hosting: MauiApp builder and the Android-side MauiApplication / MauiAppCompatActivity): headless, builds the service provider and starts the app.
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui.Hosting
{
    public interface IFontCollection { IFontCollection AddFont(string filename, string alias = null); }
    public interface IMauiHandlersCollection
    {
        IMauiHandlersCollection AddHandler(Type viewType, Type handlerType);
        IMauiHandlersCollection AddHandler<TType, THandler>();
    }

    // フォントは受け付けるだけ（描画しない）。ハンドラーは登録してビューの初回表示で作る（Handlers.cs）
    sealed class Registrations : IFontCollection, IMauiHandlersCollection
    {
        public IFontCollection AddFont(string filename, string alias = null) => this;
        public IMauiHandlersCollection AddHandler(Type viewType, Type handlerType) { Handlers.ViewHandler.Registered[viewType] = handlerType; return this; }
        public IMauiHandlersCollection AddHandler<TType, THandler>() => AddHandler(typeof(TType), typeof(THandler));
    }

    public sealed class MauiAppBuilder
    {
        internal MauiAppBuilder() { }
        public IServiceCollection Services { get; } = new ServiceCollection();
        public MauiAppBuilder ConfigureFonts(Action<IFontCollection> configureDelegate) { configureDelegate?.Invoke(new Registrations()); return this; }
        public MauiAppBuilder ConfigureMauiHandlers(Action<IMauiHandlersCollection> configureDelegate) { configureDelegate?.Invoke(new Registrations()); return this; }
        public MauiApp Build() => new MauiApp(Services.BuildServiceProvider());
    }

    public sealed class MauiApp : IDisposable
    {
        internal MauiApp(IServiceProvider services) { Services = services; }
        public IServiceProvider Services { get; }
        /// <summary>
        /// useDefaults is ignored and the builder starts empty. In MAUI, the default builder
        /// already registers the standard handlers and services.
        /// </summary>
        public static MauiAppBuilder CreateBuilder(bool useDefaults = true) => new MauiAppBuilder();
        public void Dispose() => (Services as IDisposable)?.Dispose();
    }
}

namespace Microsoft.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder) where TApp : Application
        {
            builder.Services.AddSingleton<TApp>();
            builder.Services.AddSingleton<Application>(sp => sp.GetRequiredService<TApp>());
            return builder;
        }
    }
}

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application
    {
        protected MauiApplication() { }
        public static MauiApplication Current { get; private set; }
        public IServiceProvider Services { get; private set; }
        public Application Application { get; private set; }
        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            Current = this;
            Services = CreateMauiApp().Services;
            base.OnCreate();
        }

        internal Application EnsureApplication()
        {
            if (Application != null) return Application;
            Application = Services.GetRequiredService<Application>();
            Controls.Application.Current = Application;
            return Application;
        }
    }

    public class MauiAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        bool _started, _paused;

        internal static MauiAppCompatActivity Current { get; private set; }
        internal bool IsPaused => _paused;

        // シェルのフラグメント（下のタブ）: アクティビティの再開の後に再開し、一時停止の前に一時停止する
        static Controls.Handlers.Compatibility.ShellRenderer ShellRenderer => (Controls.Application.Current?.MainPage as Controls.Shell)?.Handler as Controls.Handlers.Compatibility.ShellRenderer;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            Current = this;
            base.OnCreate(savedInstanceState);
            var app = MauiApplication.Current?.EnsureApplication() ?? throw new InvalidOperationException("MauiApplication.OnCreate has not run");
            _started = true;
            app.SendStart();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_paused && _started) { _paused = false; Controls.Application.Current?.SendResume(); }
            StandIn.Host.Post(() => ShellRenderer?.Resume());
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (!_started || _paused) return;
            ShellRenderer?.Pause();
            _paused = true;
            Controls.Application.Current?.SendSleep();
        }

        protected override void OnNewIntent(Android.Content.Intent intent) => base.OnNewIntent(intent);
    }
}
