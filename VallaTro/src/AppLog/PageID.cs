/*
 * Values are explicit and skip numbers, so casting an unlisted int such as 5 yields an unnamed
 * PageID.
 */
namespace VallaTro.AppLog
{
    /// <summary>
    /// 画面ID（値は DebugLogSend.PageIDGetName の画面ID文字列の位置）
    /// </summary>
    public enum PageID
    {
        Splash = 0,
        WalkThrough = 1,
        Main = 2,
        NavigationPage = 3,
        AuthSettingConfirm = 4,
        AreaCouponNativeDetail = 8,
        NewsList = 16,
        Other = 32,
    }
}
