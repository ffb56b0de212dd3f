/*
 * Builds the MAUI app. It registers custom handlers and compatibility renderers for the app's
 * views, maps remote image sources to MyImageLoaderSourceHandler, and binds each service interface
 * to its Android class before calling Build. MainApplication calls this at startup, so these
 * registrations exist before pages are created or DependencyService lookups run. The handler
 * mappings go into the builder. The Registrar and DependencyService entries go into static tables
 * outside it.
 */
using Microsoft.Maui.Controls.Internals;
using VallaTro.Droid.Renderers;
using VallaTro.Handlers;
using VallaTro.Platforms.Android.Renderers;
using VallaTro.Platforms.Android.Service;
using VallaTro.Service;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;
using Xaminals.Droid.Renderers;

namespace VallaTro
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder.UseMauiApp<App>();
            builder.ConfigureMauiHandlers(handlers =>
            {
                handlers.AddHandler<NoticeContentCardView, NoticeContentCardViewHandler>();
                handlers.AddHandler<LANBEVOMapView, LANBEVOMapViewHandler>();
                handlers.AddHandler<HomeBannerView, HomeBannerViewHandler>();
                // Because these register the stock SearchBar and Entry types, the handlers apply
                // to every SearchBar and Entry in the app that has no more specific mapping of its
                // own.
                handlers.AddHandler<SearchBar, CustomSearchBarHandler>();
                handlers.AddHandler<Entry, CustomEntryRender>();
                // 互換レンダラー
                handlers.AddHandler<FitImage, FitImageRenderer>();
                handlers.AddHandler<ImageView, ImageViewRenderer>();
                handlers.AddHandler<CustomListView, CustomListViewRenderer>();
                handlers.AddHandler<Shell, MyShellRenderer>();
            });
            // ネット上の画像（5日間キャッシュ、読めなければ placeholder）
            Registrar.Registered.Register(typeof(UriImageSource), typeof(MyImageLoaderSourceHandler));

            // DependencyService（Android 実装）
            DependencyService.Register<IAppVersionService, AppVersionService>();
            DependencyService.Register<IAnalyticsService, AnalyticsService>();
            DependencyService.Register<IAuthenticationService, AuthenticationService>();
            DependencyService.Register<ICalculateTextWidth, CalculateTextWidth>();
            DependencyService.Register<IContentCardUpdate, ContentCardUpdate>();
            DependencyService.Register<IDisplayAlertService, DisplayAlertService>();
            DependencyService.Register<IGetDeviceID, GetDeviceID>();
            DependencyService.Register<IKeyboardService, KeyboardService>();
            DependencyService.Register<ILocationPermissionCheck, LocationPermissionCheck>();
            DependencyService.Register<IMapService, MapService>();
            DependencyService.Register<IMessagePopup, MessagePopupService>();
            DependencyService.Register<IopenApp, OpenApp>();
            // Each Register call pairs one interface with one Android class. Code elsewhere
            // obtains the class through DependencyService.Get, which finds no implementation for
            // an interface that is not in this list.
            DependencyService.Register<ISettingsService, SettingsServiceAndroid>();
            DependencyService.Register<IToolbarDeleagte, ToolbarDeleagte>();

            return builder.Build();
        }
    }
}
