/*
 * Enumerates the possible startup screens, valued 0 to 4 in declaration order.
 */
namespace VallaTro.UI.Pages
{
    /// <summary>
    /// 起動時に表示する画面
    /// </summary>
    public enum XamarinInitPage
    {
        Splash,
        Main,
        Login,
        WalkThrough,
        UserAgreementPage,
    }
}
