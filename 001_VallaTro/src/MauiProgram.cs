using VallaTro.Droid.Renderers;
using VallaTro.Handlers;
using VallaTro.Platforms.Android.Service;
using VallaTro.Service;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;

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
            });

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
            DependencyService.Register<ISettingsService, SettingsServiceAndroid>();
            DependencyService.Register<IToolbarDeleagte, ToolbarDeleagte>();

            return builder.Build();
        }
    }
}
