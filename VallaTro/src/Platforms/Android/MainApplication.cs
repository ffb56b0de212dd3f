/*
 * Android application class that builds the MAUI app through MauiProgram.CreateMauiApp.
 */
namespace VallaTro.Android
{
    public class MainApplication : MauiApplication
    {
        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
