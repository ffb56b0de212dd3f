/*
 * Runs CustomScheme's pending-link steps in a fixed order. The buffer check runs first; the
 * tap-push check and PageNavigationFinished follow only when SCHEME_NATIGATION_FLG is set.
 */
using VallaTro.Service;
using VallaTro.UI.Views;

namespace VallaTro.Platforms.Android.Service
{
    /// <summary>
    /// 保留中のディープリンク（teldavoapp://...）の遷移
    /// </summary>
    public class OpenApp : IopenApp
    {
        public void RunCustomScheme()
        {
            CustomScheme.ResumeBufferCheck();
            if (!CustomScheme.SCHEME_NATIGATION_FLG)
                return;
            CustomScheme.TapPushTransitionCheck();
            CustomScheme.PageNavigationFinished();
        }
    }
}
