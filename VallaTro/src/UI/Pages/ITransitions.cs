/*
 * Groups the navigation contracts that pages call to move between screens, with one small
 * interface per page so that each page depends only on its own transitions. Most methods are
 * awaitable Tasks. Close actions and a few others are synchronous.
 */
using VallaTro.AppLog;

namespace VallaTro.UI.Pages
{
    // 画面遷移インターフェース（実装：ApplicationCoordinator）

    public interface IBugReportTransition
    {
    }

    public interface ICouponBaseTransition
    {
        void CouponBaseAreaNative(string shgrid, string groupCd, PageID pageId);
    }

    public interface IGuideTransition
    {
        Task Transition_MEN07();
    }

    public interface INativeCouponDetailPageTransition
    {
        void CouponDetailToRecipe(string riyo_url);
        void NativeCouponDetailPageClose();
    }

    public interface INewLoginTransition
    {
        Task ToCustomCenterAsync();
        Task ToGuideAsync();
        Task ToHelpAsync();
    }

    public interface INoticeDetailTransition
    {
        /// <summary>
        /// Only the first two arguments are required; the product, category ID and callback default
        /// to null.
        /// </summary>
        Task ToProductDetailAsync(string shgrid, string Vc_tokuten_group_cd, object product = null, string categoryID = null, Action callback = null);
        Task ToProductDetailExternalAsync(string shgrid, string groupcd, object product = null);
        Task ToFAQAsync();
        Task ToprivacyPolicyAsync();
        Task ToAgreeToTermsAsync();
    }

    public interface INoticeTransition
    {
        void CloseNoticeList();
        /// <summary>
        /// Takes the notice fields as separate strings rather than as one object.
        /// </summary>
        Task ToNoticeDetailAsync(string id, string title, string description, string url, string imageUrl);
    }

    public interface IWalkThroughTransition
    {
        void WalkThroughCommit();
        void WalkCloseCommit();
    }

    public interface IWebviewCommonPageTransition
    {
        void WebviewCommonPageClose();
    }

    public interface IWebviewCouponDetailPageTransition
    {
        void WebviewCouponDetailPageClose();
        /// <summary>
        /// This matches the CouponDetailToRecipe signature in INativeCouponDetailPageTransition, so
        /// one class can satisfy both interfaces with a single method.
        /// </summary>
        void CouponDetailToRecipe(string riyo_url);
    }
}
