/*
 * Central navigation for the app: it sets the root page for each startup stage, and it pushes,
 * pops or replaces pages for the views that call it through the transition interfaces it
 * implements. Almost every method goes through GetNavigationPage, which returns the INavigation of
 * whatever root is current, either a NavigationPage or the Shell. When that lookup fails, the push
 * methods return null instead of a Task. Several transitions first search the navigation stack for
 * a page of the same kind and remove it, or skip the push, so the stack holds at most one such
 * page. Browser transitions decide per platform whether to ask before launching the external
 * browser, based on a stored preference.
 */
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Mopups.Services;
using VallaTro.AppLog;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace VallaTro.UI.Coordinator;

/// <summary>
/// One object serves as the navigation target for many pages, so pages ask it for navigation
/// instead of touching Application.Current.MainPage themselves.
/// </summary>
public class ApplicationCoordinator :
    VallaTro.UI.Views.ToolbarModel.IToolbarTransition,
    IWebviewCommonPageTransition,
    IWebviewCouponDetailPageTransition,
    INativeCouponDetailPageTransition,
    IWalkThroughTransition,
    VallaTro.UI.Views.ISideMenuTransition,
    VallaTro.UI.Pages.AuthSetting.IAuthSettingTransition,
    INoticeTransition,
    ISimpleHeaderTransition,
    INoticeDetailTransition,
    IBugReportTransition,
    INewLoginTransition,
    VallaTro.UI.Pages.CAT01_Category.ICategoryTransition,
    VallaTro.UI.Pages.LOG02_CustomerCenter.ICustomerCenter,
    IGuideTransition,
    VallaTro.Service.CustomScheme.ICustomScheme,
    VallaTro.UI.Pages.SearchResult.INewSearchResultTransition
{

    /// <summary>
    /// TabbedPageを保持
    /// </summary>
    public TabMultiPage tabMultiPage;


    /// <summary>
    /// Welcome -> Login -> Main.
    /// </summary>
    public void Start()
    {

        // Startup always enters at Splash, and later stages are reached by calling SetupPage again
        // with another value.
        SetupPage(XamarinInitPage.Splash);
    }

    /// <summary>
    /// Replaces Application.Current.MainPage with the root for the given stage. The args parameter
    /// is not read in any branch. A value with no case, or Splash on a platform other than Android,
    /// leaves the current root unchanged.
    /// </summary>
    public void SetupPage(XamarinInitPage page, object[] args = null)
    {
        Log.Event($"SetupPage : {page}");
        // Any exception from page construction or root assignment is only logged, so the caller is
        // not told that the root may not have changed.
        try
        {
            switch (page)
            {
                case XamarinInitPage.Main:

                    // Stored legacy credentials are cleared before the Shell becomes the root, so
                    // this happens on every entry to the main stage.
                    Settings.ClearOldUserIdPassword();
                    var tab = new AppShell();
                    Application.Current.MainPage = tab;
                    break;
                case XamarinInitPage.Login:
                    {
                        // The flag is set before NewLoginPage is constructed, so the page's
                        // constructor already sees it as true.
                        App.Instance.checkLogin = true;
                        var login = new NewLoginPage();
                        // Wrapping the page in CustomNavigationPage makes GetNavigationPage return
                        // its Navigation, which later pushes from the login flow use.
                        CustomNavigationPage navigationPage = new CustomNavigationPage(login);
                        Application.Current.MainPage = navigationPage;
                        break;
                    }
                case XamarinInitPage.WalkThrough:
                    {

                        // This stage constructs the page with true, while TreatmentPageTransition
                        // pushes the same page type with false.
                        var WalkThroughPage = new WalkThroughPage(true);

                        var _navigationPage = new CustomNavigationPage(WalkThroughPage);

                        Application.Current.MainPage = _navigationPage;
                        break;
                    }
                case XamarinInitPage.UserAgreementPage:
                    {
                        // On iOS the root briefly becomes a blank page inside a plain
                        // NavigationPage, and the agreement page's navigation page then replaces
                        // it within the same call.
                        if (DeviceInfo.Platform == DevicePlatform.iOS)
                        {
                            var splash = new Microsoft.Maui.Controls.Page();
                            Application.Current.MainPage = new NavigationPage(splash);
                        }

                        var UserAgreementPage = new UserAgreementPage(true);

                        var _navigationPage = new CustomNavigationPage(UserAgreementPage);

                        Application.Current.MainPage = _navigationPage;

                        break;
                    }
                case XamarinInitPage.Splash:

                    // Only Android gets a root here, a blank page inside a NavigationPage. Other
                    // platforms keep whatever root they already have.
                    if (DeviceInfo.Platform == DevicePlatform.Android)
                    {
                        // NavigationPageに警告が出るため修正
                        var splashAndroid = new Microsoft.Maui.Controls.Page();
                        var splashNavigationPage = new NavigationPage(splashAndroid);
                        Application.Current.MainPage = splashNavigationPage;
                    }

                    break;
            }
        }
        catch (Exception e)
        {
            Log.Debug($"{e}");
        }
    }

    /// <summary>
    /// Get root NavigationPage
    /// </summary>
    /// <returns></returns>
    public INavigation GetNavigationPage()
    {
        // Resolves the current root's navigation. A NavigationPage or a Shell yields its
        // Navigation property, and any other root, including none, logs an error and yields null.
        // Because callers use ?. on the result, a null here turns their pushes into null Tasks.
        try
        {
            if (Application.Current.MainPage is NavigationPage)
            {
                var navigation = Application.Current.MainPage as NavigationPage;
                return navigation.Navigation;
            }
            else if (Application.Current.MainPage is Microsoft.Maui.Controls.Shell)
            {
                var navigation = Application.Current.MainPage as Microsoft.Maui.Controls.Shell;
                return navigation.Navigation;
            }
            else
            {
                Log.Error("TestMainValidation is not NavigationPage.");
            }
            return null;
        }
        catch (Exception e)
        {
            Log.Error("TestMainValidation is not NavigationPage.");
            Log.Debug($"{e}");
            return null;
        }
    }



    /// <summary>
    /// Show the notice list page.
    /// </summary>
    /// <returns></returns>
    public Task NoticeTransition()
    {
        try
        {
            // The page is found by matching its ToString text against "NoticeListPage", and the
            // first match is removed so the new list page is the only one on the stack.
            Page page = (Application.Current as App).applicationCoordinator.GetNavigationPage()?.NavigationStack.ToList().Find(a => a!= null && a.ToString().Contains("NoticeListPage"));
            if (page != null)
            {
                (Application.Current as App).applicationCoordinator.GetNavigationPage()?.RemovePage(page);
            }

            page = new NoticeListPage();
            return GetNavigationPage()?.PushAsync(page);
        }
        catch (System.Exception)
        {
            // On failure the search and removal are skipped and a fresh list page is pushed
            // directly.
            var page = new NoticeListPage();
            return GetNavigationPage()?.PushAsync(page);
        }
    }

    /// <summary>
    /// Remove Current page.
    /// </summary>
    private void PopPageAsyncWithAnimation(bool isPopup = false)
    {
        // When isPopup is true the page is popped from the Mopups popup stack, otherwise from the
        // current navigation stack. The pop is started but not awaited, so this returns before the
        // animation ends.
        try
        {
            if (isPopup)
            {
                MopupService.Instance.PopAsync(true);
            }
            else
            {
                GetNavigationPage()?.PopAsync(true);
            }
        }
        catch (Exception e)
        {
            Log.Debug($"{e}");
        }

    }

    /// <summary>
    /// WebviewCommonPageClose
    /// </summary>
    /// <returns></returns>
    public void WebviewCommonPageClose()
    {
        PopPageAsyncWithAnimation();

    }

    public void AuthSettingClose()
    {
        try
        {
            // Uses the default PopAsync overload, and any exception it throws synchronously is
            // discarded without logging.
            GetNavigationPage()?.PopAsync();
        }
        catch (Exception)
        {
            return;
        }

    }

    /// <summary>
    /// WebviewCouponDetailPageClose
    /// </summary>
    /// <returns></returns>
    public void WebviewCouponDetailPageClose()
    {
        PopPageAsyncWithAnimation();
    }

    public void WalkThroughCommit()
    {
        // Finishing the walkthrough replaces the whole root with the login stage instead of
        // pushing onto the current stack.
        SetupPage(XamarinInitPage.Login);

    }

    public void WalkCloseCommit()
    {
        this.PopPageAsyncWithAnimation();
    }

    public void NativeCouponDetailPageClose()
    {
        PopPageAsyncWithAnimation();
    }

    public Task AuthSettingTransition()
    {
        // AuthSetting is also pushed by SecuritySettingTransition, so both entry points lead to
        // the same page type.
        var authSettingPage = new AuthSetting();
        return GetNavigationPage()?.PushAsync(authSettingPage);
    }

    public Task Transition_MEN07()
    {
        var page = new MEN07_InquiryPage();
        return GetNavigationPage()?.PushAsync(page);
    }

    public Task Transition_MEN08()
    {
        var page = new MEN08_LicensePage();
        return GetNavigationPage()?.PushAsync(page);
    }

    public Task Transition_HOM02(string url)
    {

        // The URL is passed to the page's constructor unchanged.
        var page = new HOM02_QuestionnairePage(url);
        return GetNavigationPage()?.PushAsync(page);
    }


    /// <summary>
    /// Browser open
    /// </summary>
    /// <param name="riyo_url"></param>
    public async void CouponDetailToRecipe(string riyo_url)
    {
        // The target is the user's base site URL with riyo_url appended as plain text. For
        // example, base "B" and riyo_url "r" give "Br", which is then passed through
        // Utils.TeldaVoGetScreenTransitionUrlWrapper and parsed as a Uri. A null userItem or an
        // invalid URI ends in the catch, which only logs.
        try
        {
            string url = (Application.Current as App).userItem.Br_url_w_sp + riyo_url;
            Uri uri = DeviceInfo.Platform == DevicePlatform.Android ? new Uri(Utils.TeldaVoGetScreenTransitionUrlWrapper(url))
                                                                    : new Uri(Utils.TeldaVoGetScreenTransitionUrlWrapper(url));
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // A stored true means the confirmation dialog is skipped and the browser opens at
                // once.
                var isShowDialog = Settings.GetIsShowDialog();
                if (!isShowDialog)
                {
                    // ダイアログを出す            
                    var response = await IDialogService.Display(string.Empty, Translator.Instance["browser_dialog_message"], Translator.Instance["txt_bt_ok_dialog"],
                        Translator.Instance["txt_bt_cancel_dialog"], Translator.Instance["txt_nocheck_dialog"]);

                    // On Android only an answer equal to "OK" opens the browser. Any other answer
                    // does nothing and leaves the stored preference unchanged.
                    if (response.Equals("OK"))
                    {
                        await Launcher.OpenAsync(uri);
                    }
                }
                else
                {
                    //　ダイアログを出さずに
                    await Launcher.OpenAsync(uri);
                }
            }
            else
            {
                var isShowDialog = Settings.GetIsIosShowDialog();
                if (!isShowDialog)
                {
                    // ダイアログを出す
                    var response = await IDialogService.Display(string.Empty, Translator.Instance["browser_dialog_message"], Translator.Instance["txt_bt_ok_dialog"],
                        Translator.Instance["txt_bt_cancel_dialog"], Translator.Instance["txt_nocheck_dialog"]);
                    // The iOS dialog result is compared with literal button texts. Only the third
                    // case also stores true, so later calls skip the dialog.
                    switch (response)
                    {
                        case "OK":
                            await Launcher.OpenAsync(uri);
                            break;
                        case "キャンセル":
                            break;
                        case "今後は確認しない":
                            await Launcher.OpenAsync(uri);
                            Settings.SetIsIOsShowDialog(true);
                            break;
                    }
                }
                else
                {
                    //　ダイアログを出さずに
                    await Launcher.OpenAsync(uri);

                }
            }

        }
        catch (Exception e)
        {
            Log.Debug($"{e}");
        }

    }

    public Task ToNoticeDetailAsync(string id, string title, string description, string url, string imageUrl)
    {
        // All five values go straight to the detail page's constructor, and the push returns null
        // if no navigation root is available.
        var noticeDetailPage = new NoticeDetailPage(id, title, description, url, imageUrl);

        return GetNavigationPage()?.PushAsync(noticeDetailPage);
    }

    public void CloseButtonClick(bool isPopUp = false)
    {
        // Callers pass true when the page being closed was shown on the popup stack, as
        // ToProductDetailAsync does when no navigation root exists.
        PopPageAsyncWithAnimation(isPopUp);
    }

    /// <summary>
    /// ToProductDetailAsync
    /// </summary>
    /// <param name="shgrid"></param>
    /// <param name="Vc_tokuten_group_cd"></param>
    /// <returns></returns>
    public Task ToProductDetailAsync(string shgrid, string Vc_tokuten_group_cd, object product = null, string categoryID = null, Action callback = null)
    {
        // Opens the product detail page in one of three ways. With no navigation root, a blank
        // NavigationPage becomes the root and the detail page is pushed as an animated Mopups
        // popup, marked with SetIsPopup. With a root that already holds a detail page, nothing is
        // pushed and null is returned. Otherwise a new detail page is pushed.
        try
        {
            if (GetNavigationPage() == null)
            {
                // Setting a NavigationPage root means GetNavigationPage will succeed for later
                // navigation, even though this page goes onto the popup stack.
                Application.Current.MainPage = new NavigationPage(new Microsoft.Maui.Controls.Page());
                var page = new NativeCouponDetailPage(shgrid, Vc_tokuten_group_cd, product, categoryID, callback);
                page.SetIsPopup();
                return MopupService.Instance.PushAsync(page, true);
            }
            else
            {

                // The existing detail page is found by its ToString text containing
                // "NativeCouponDetailPage".
                var page = (Application.Current as App).applicationCoordinator.GetNavigationPage()?.NavigationStack.ToList().Find(a => a != null && a.ToString().Contains("NativeCouponDetailPage"));
                if (page != null)
                {
                    return null;
                }
                else
                {
                    page = new NativeCouponDetailPage(shgrid, Vc_tokuten_group_cd, product, categoryID, callback);
                    return GetNavigationPage()?.PushAsync(page);
                }
            }
        }
        catch (Exception)
        {
            // If the lookup throws, the duplicate check is bypassed and a detail page is pushed
            // anyway.
            var page = new NativeCouponDetailPage(shgrid, Vc_tokuten_group_cd, product, categoryID, callback);
            return GetNavigationPage()?.PushAsync(page);
        }
    }

    /// <summary>
    /// Behaves like ToProductDetailAsync, except that an existing detail page is removed and
    /// replaced instead of blocking the push, and no category or callback is given to the new page.
    /// </summary>
    public Task ToProductDetailExternalAsync(string shgrid, string groupcd, object product = null)
    {
        try
        {
            if (GetNavigationPage() == null)
            {
                Application.Current.MainPage = new NavigationPage(new Microsoft.Maui.Controls.Page());
                var page = new NativeCouponDetailPage(shgrid, groupcd, product, null, null);
                page.SetIsPopup();
                return MopupService.Instance.PushAsync(page, true);
            }
            else
            {

                var page = (Application.Current as App).applicationCoordinator.GetNavigationPage()?.NavigationStack.ToList().Find(a => a != null && a.ToString().Contains("NativeCouponDetailPage"));
                if (page != null)
                {
                    App.Instance.applicationCoordinator.GetNavigationPage()?.RemovePage(page);
                }

                page = new NativeCouponDetailPage(shgrid, groupcd, product, null, null);
                return GetNavigationPage()?.PushAsync(page);
            }
        }
        catch (Exception)
        {
            var page = new NativeCouponDetailPage(shgrid, groupcd, product, null, null);
            return GetNavigationPage()?.PushAsync(page);
        }
    }

    /// <summary>
    /// ToFAQAsync
    /// </summary>
    /// <returns></returns>
    public Task ToFAQAsync()
    {
        // FaqPage is also pushed by ToHelpAsync and QaPageTransition, so all three open the same
        // page type.
        var page = new FaqPage();
        return GetNavigationPage()?.PushAsync(page);
    }

    /// <summary>
    /// ToprivacyPolicyAsync
    /// </summary>
    /// <returns></returns>
    public Task ToprivacyPolicyAsync()
    {
        var page = new PrivacyPolicyPage();
        return GetNavigationPage()?.PushAsync(page);
    }

    /// <summary>
    /// ToAgreeToTermsAsync
    /// </summary>
    /// <returns></returns>
    public Task ToAgreeToTermsAsync()
    {
        // Constructs the agreement page with the same argument as the UserAgreementPage startup
        // stage, but pushes it onto the current stack instead of making it the root.
        var page = new UserAgreementPage(true);
        return GetNavigationPage()?.PushAsync(page);
    }

    /// <summary>
    /// ToContactPageAsync
    /// </summary>
    /// <returns></returns>
    public Task ToContactPageAsync()
    {
        var page = new MEN07_InquiryPage();
        return GetNavigationPage()?.PushAsync(page);
    }



    // ------------------------------ USE 20220723 Start ---------------------
    public Task ToCustomCenterAsync()
    {
        // Pushes a fresh customer center page each time, with no duplicate check.
        var page = new LOG02_CustomerCenter();
        return GetNavigationPage()?.PushAsync(page);

    }

    public void CustomCenterCloseAsync()
    {
        // On Android, if the stack has no page whose ToString text contains "NewLoginPage", the
        // root is replaced with a new login navigation page before the pop. If the navigation
        // lookup returns null, Find is called on null and the resulting exception is logged.
        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            try
            {
                var data = (Application.Current as App).applicationCoordinator.GetNavigationPage()?.NavigationStack.ToList();
                var newLoginPage = data.Find(a => a != null && a.ToString().Contains("NewLoginPage"));
                if (newLoginPage == null)
                {
                    var page = new NewLoginPage();
                    CustomNavigationPage navigationPage = new CustomNavigationPage(page);
                    Application.Current.MainPage = navigationPage;
                }
            }
            catch (Exception e)
            {

                Log.Debug($"{e}");
            }
        }
        // The pop runs on every platform, after any root replacement above, so on Android it acts
        // on whichever stack is current by then.
        PopPageAsyncWithAnimation();

    }

    public Task ToGuideAsync()
    {
        var page = new GuidePage();
        return GetNavigationPage()?.PushAsync(page);
    }

    public Task ToHelpAsync()
    {
        var page = new FaqPage();
        return GetNavigationPage()?.PushAsync(page);
    }
    // ------------------------------ USE 20220723 End ---------------------




    public async Task TeldavoSitePageTransition()
    {
        try
        {
            // Same confirmation flow as CouponDetailToRecipe, but it opens the base site URL with
            // nothing appended and returns a Task, so callers can await the whole
            // dialog-and-launch sequence.
            string url = (Application.Current as App).userItem.Br_url_w_sp;
            Uri siteUri = new Uri(Utils.TeldaVoGetScreenTransitionUrlWrapper(url));
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                var isShowDialog = Settings.GetIsShowDialog();
                // Logs the stored preference before it decides whether the dialog is shown.
                Log.Debug("isshowdialog----->", isShowDialog.ToString());
                if (!isShowDialog)
                {
                    // ダイアログを出す            
                    var response = await IDialogService.Display(string.Empty, Translator.Instance["browser_dialog_message"], Translator.Instance["txt_bt_ok_dialog"],
                        Translator.Instance["txt_bt_cancel_dialog"], Translator.Instance["txt_nocheck_dialog"]);
                    if (response.Equals("OK"))
                    {
                        await Launcher.OpenAsync(siteUri);
                    }
                }
                else
                {
                    //　ダイアログを出さずに
                    await Launcher.OpenAsync(siteUri);
                }
            }
            else
            {
                var isShowDialog = Settings.GetIsIosShowDialog();
                if (!isShowDialog)
                {
                    // ダイアログを出す
                    var response = await IDialogService.Display(string.Empty, Translator.Instance["browser_dialog_message"], Translator.Instance["txt_bt_ok_dialog"],
                        Translator.Instance["txt_bt_cancel_dialog"], Translator.Instance["txt_nocheck_dialog"]);
                    // The third button text both opens the site and stores true, so the iOS dialog
                    // is skipped on later calls from either browser method.
                    switch (response)
                    {
                        case "OK":
                            await Launcher.OpenAsync(siteUri);
                            break;
                        case "キャンセル":
                            break;
                        case "今後は確認しない":
                            await Launcher.OpenAsync(siteUri);
                            Settings.SetIsIOsShowDialog(true);
                            break;
                    }
                }
                else
                {
                    //　ダイアログを出さずに
                    await Launcher.OpenAsync(siteUri);

                }
            }
        }
        catch (Exception e)
        {
            Log.Debug($"{e}");
        }

    }

    public Task QaPageTransition()
    {
        var page = new FaqPage();
        return GetNavigationPage()?.PushAsync(page);
    }

    public Task PrivacyPolicyPageTransition()
    {
        var page = new PrivacyPolicyPage();
        return GetNavigationPage()?.PushAsync(page);

    }


    /// <summary>
    /// SecuritySettingTransition
    /// </summary>
    /// <returns></returns>
    public Task SecuritySettingTransition()
    {
        var page = new AuthSetting();
        return GetNavigationPage()?.PushAsync(page);
    }

    public Task TreatmentPageTransition()
    {
        // The walkthrough is pushed here with false, unlike the root version built with true in
        // SetupPage.
        var page = new WalkThroughPage(false);
        return GetNavigationPage()?.PushAsync(page);
    }



    /// <summary>
    /// ReportPageTransition
    /// </summary>
    /// <returns></returns>
    public Task ReportPageTransition()
    {
        // Pushes a new report page on each call, with no check for an existing one.
        var page = new BugReprotPage();
        return GetNavigationPage()?.PushAsync(page);
    }

    /// <summary>
    /// UseAgreementPageTransition
    /// </summary>
    /// <returns></returns>
    public Task UseAgreementPageTransition()
    {
        // Opens TermsServicePage, which is a different page type from the UserAgreementPage that
        // ToAgreeToTermsAsync pushes.
        var page = new TermsServicePage(false);
        return GetNavigationPage()?.PushAsync(page);
    }

    /// <summary>
    /// SearchResultPageTransition
    /// </summary>
    /// <returns></returns>
    public Task SearchResultPageTransition(CAT01_CategoryViewModel.CategoryItem item)
    {
        try
        {
            {
                // Any CAT02_SearchResultPage already on the stack is removed first, so only one
                // category result page exists and it shows the new item.
                var page = (Application.Current as App).applicationCoordinator.GetNavigationPage()?.NavigationStack.ToList().Find(a => a != null && a.ToString().Contains("CAT02_SearchResultPage"));
                if (page != null)
                {
                    App.Instance.applicationCoordinator.GetNavigationPage()?.RemovePage(page);
                }

                page = new CAT02_SearchResultPage(item);
                return GetNavigationPage()?.PushAsync(page);
            }

        }
        catch (Exception)
        {
            // If the lookup or removal throws, a result page is pushed without removing the old
            // one.
            var page = new CAT02_SearchResultPage(item);
            return GetNavigationPage()?.PushAsync(page);
        }

    }


    /// <summary>
    /// SearchResultPageClose
    /// </summary>
    /// <returns></returns>
    public void SearchResultPageClose() => PopPageAsyncWithAnimation();

    /// <summary>
    /// Closing the notice list is a plain animated pop from the navigation stack.
    /// </summary>
    public void CloseNoticeList() => PopPageAsyncWithAnimation();

    public Task NewSearchResultTransition(string inputText)
    {
        try
        {
            {
                // The match is any page whose ToString text contains "SearchResult". A
                // CAT02_SearchResultPage also matches, so whichever comes first on the stack, of
                // either kind, is removed.
                var page = (Application.Current as App).applicationCoordinator.GetNavigationPage()?.NavigationStack.ToList().Find(a => a != null && a.ToString().Contains("SearchResult"));
                if (page != null)
                {
                    App.Instance.applicationCoordinator.GetNavigationPage()?.RemovePage(page);
                }
                // A null query becomes an empty string before it reaches the SearchResult
                // constructor.
                if (inputText == null)
                {
                    inputText = "";
                }
                page = new VallaTro.UI.Pages.SearchResult(inputText);
                return GetNavigationPage()?.PushAsync(page);
            }

        }
        catch (Exception)
        {
            var page = new VallaTro.UI.Pages.SearchResult(inputText);
            return GetNavigationPage()?.PushAsync(page);
        }

    }

    /// <summary>
    /// Closes the search result page the same way as the other close methods, with an animated
    /// navigation pop.
    /// </summary>
    public void NewSearchResultClose() => PopPageAsyncWithAnimation();
}
