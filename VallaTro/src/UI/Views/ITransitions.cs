/*
 * Declares two navigation contracts. The first is a side menu whose nine entries each return an
 * awaitable Task. The second is a header close action whose isPopUp flag defaults to false.
 */
namespace VallaTro.UI.Views
{
    // 画面遷移インターフェース（実装：ApplicationCoordinator）

    public interface ISideMenuTransition
    {
        Task TeldavoSitePageTransition();
        Task AuthSettingTransition();
        Task SecuritySettingTransition();
        Task UseAgreementPageTransition();
        Task Transition_MEN08();
        Task ReportPageTransition();
        Task QaPageTransition();
        Task PrivacyPolicyPageTransition();
        Task TreatmentPageTransition();
    }

    public interface ISimpleHeaderTransition
    {
        void CloseButtonClick(bool isPopUp = false);
    }
}
