/*
 * Loads a notice's text and link into a NoticeDetailViewModel and, when its button command fires,
 * sends the link either to an in-app screen or to the system browser. The view model owns a
 * NoticeDetailModel and forwards ShowNoticeDetail and FromDetailToCommand to it, passing itself so
 * the model writes results back through the view model's change-notifying properties. FromDetailTo
 * first tests the link against a list of screen codes. Matches go to shell tabs, transitions or
 * CustomScheme; other links are wrapped by Utils and handed to OpenWebBrowser, which may ask for
 * confirmation depending on the platform. The inherited IsBusy flag blocks re-entry while a route
 * runs.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using VallaTro.AppLog;
using VallaTro.Models;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Views.ToolbarModel;

namespace VallaTro.UI.Pages;

/// <summary>
/// Holds the notice-detail actions; its only instance state used here is the inherited IsBusy flag.
/// </summary>
public class NoticeDetailModel : BaseModel
{
    public NoticeDetailModel() { }

    public static NoticeDetailViewModel ViewModelNewInstance()
    {
        return new NoticeDetailViewModel();
    }

    /// <summary>
    /// Keys and event name for the analytics dictionary sent at the end of FromDetailTo; the scheme
    /// prefix is removed from links before they are wrapped into a browser URL.
    /// </summary>
    const string id = "id";
    const string linkUrl = "link_url";
    const string EV_news_detail = "EV_news_detail";
    const string appSchemePrefix = "teldavoapp://";

    /// <summary>
    /// Fills the view model from the first notice App.DataBase returns for id. Defaults are written
    /// before the result is checked, so a null or empty result leaves the placeholder text and a
    /// visible button. Being async void, callers cannot await it; a failure in the lookup surfaces
    /// only as the RCAPI_013 alert and the stored close error code.
    /// </summary>
    internal async void ShowNoticeDetail(NoticeDetailViewModel viewModel, string id)
    {
        try
        {
            var NewsFeeds = await App.DataBase.GetNoticeByID(id);
            viewModel.ButtonIsVisible = true;
            viewModel.NoticeDetailText = "Message Text";
            viewModel.IsImageShow = true;
            if (NewsFeeds != null)
            {
                if (NewsFeeds.Count > 0)
                {
                    viewModel.NoticeDetailText = NewsFeeds[0].body;
                    viewModel.LinkUrl = NewsFeeds[0].link_url;
                    // A link counts as absent when blank or equal to the literal text "null",
                    // which hides the button; the page constructor applies the same rule.
                    if (string.IsNullOrWhiteSpace(viewModel.LinkUrl) || viewModel.LinkUrl.Equals("null"))
                    {
                        viewModel.ButtonIsVisible = false;
                    }
                    else
                    {
                        viewModel.ButtonIsVisible = true;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            if (ex != null)
            {
                await Service.AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_013"], Translator.Instance["btn_close"]);
                Settings.SetCloseErrorCode("RCAPI_013");
            }
        }
    }

    /// <summary>
    /// Returns true at the first item found as an ordinal substring of inputStr, and false for an
    /// empty array or no match. Example: "xx/HOM01" against the list in FromDetailTo matches at
    /// "HOM01". A null inputStr throws once the loop runs, which FromDetailTo's catch logs.
    /// </summary>
    public static bool stringContainsItemFromList(string inputStr, string[] items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (inputStr.Contains(items[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Routes viewModel.LinkUrl when the detail button is pressed. If an earlier call is still
    /// running, IsBusy makes it return at once; the finally block clears IsBusy even after the
    /// early return that follows the RCAPI_028 alert.
    /// </summary>
    public async void FromDetailTo(NoticeDetailViewModel viewModel)
    {
        Log.Start("", "FromDetailTo");

        if (this.IsBusy)
        {
            Log.End("busy", "FromDetailTo");
            return;
        }

        try
        {
            Log.Event("to noticeDetail");
            this.IsBusy = true;
            // Links containing any of these codes are handled as in-app screens below; everything
            // else is treated as a web or path link. Each code tested in the else-branch chain
            // must also be in this list, or that branch is never reached.
            string[] myStringsToMatch = new string[] { "PRO01", "PRO02", "NEI01", "MEN02", "MEN03", "STA02", "HOM01", "FAV01", "CAT01","NOT01"};
            if (!stringContainsItemFromList(viewModel.LinkUrl, myStringsToMatch))
            {
                // A link containing "http" anywhere has the scheme prefix removed if it starts
                // with it, is turned into a full URL by Utils and is opened in the browser.
                if (viewModel.LinkUrl.Contains("http"))
                {
                    if (viewModel.LinkUrl.StartsWith(appSchemePrefix, StringComparison.Ordinal))
                    {
                        viewModel.LinkUrl = viewModel.LinkUrl.Remove(0, appSchemePrefix.Length);
                    }
                    var userId = App.Instance.userItem.User_id;
                    var url = new Uri(Utils.TeldaVoGetScreenTransitionUrlWrapper(viewModel.LinkUrl));
                    OpenWebBrowser(url);                    
                }
                else
                {

                    // A link without "http" is opened only when, after the prefix is removed, it
                    // contains a "/"; a link with neither is not opened and only the analytics
                    // event is sent.
                    if (viewModel.LinkUrl.StartsWith(appSchemePrefix, StringComparison.Ordinal))
                    {
                        viewModel.LinkUrl = viewModel.LinkUrl.Remove(0, appSchemePrefix.Length);
                    }
                    if (viewModel.LinkUrl.Contains("/"))
                    {
                        var userId = App.Instance.userItem.User_id;
                        // A null Br_url_w_sp stops the path link with the RCAPI_028 alert, and
                        // returning here skips the analytics event.
                        if (App.Instance.userItem.Br_url_w_sp == null) {
                            await Service.AlertDialog.DisplayAlert(string.Empty, Translator.Instance["RCAPI_028"], Translator.Instance["btn_close"]);
                            Settings.SetCloseErrorCode("RCAPI_028");
                            return;
                        }
                        var url = new Uri(Utils.TeldaVoGetScreenTransitionUrlWrapper(viewModel.LinkUrl));
                        OpenWebBrowser(url);
                    }
                }
            }
            else
            {
                // shell is used only by the tab branches; if MainPage is not an AppShell, those
                // branches throw and the catch logs it.
                var shell = Application.Current.MainPage as AppShell;
                // Branches are tested in this order and the first contained code wins, so a link
                // containing both NEI01 and HOM01 selects index 3. The prefix is not removed here
                // because only substring matching is used.
                if (viewModel.LinkUrl.Contains(VallaTro.UI.Pages.TransLationPage.PRO01.ToString()) || viewModel.LinkUrl.Contains(VallaTro.UI.Pages.TransLationPage.PRO02.ToString()))
                {
                    CustomScheme.TransLationToProDetail(viewModel.LinkUrl);
                }
                else if (viewModel.LinkUrl.Contains(VallaTro.UI.Pages.TransLationPage.NEI01.ToString()))
                {
                    // Tab branches call OnShellSectionChanged, then select the tab by index: 3
                    // here, then 0, 1 and 2 in the branches below.
                    shell.OnShellSectionChanged();
                    shell.SetCurrentItem(3);
                }
                else if (viewModel.LinkUrl.Contains(VallaTro.UI.Pages.TransLationPage.MEN02.ToString()))
                {
                    // The ?. skips navigation when no INoticeDetailTransition is registered.
                    App.GetTransition<INoticeDetailTransition>()?.ToFAQAsync();
                }
                else if (viewModel.LinkUrl.Contains(VallaTro.UI.Pages.TransLationPage.MEN03.ToString()))
                {
                    App.GetTransition<INoticeDetailTransition>()?.ToprivacyPolicyAsync();
                }
                else if (viewModel.LinkUrl.Contains(VallaTro.UI.Pages.TransLationPage.STA02.ToString()))
                {
                    App.GetTransition<INoticeDetailTransition>()?.ToAgreeToTermsAsync();
                }
                else if (viewModel.LinkUrl.Contains(VallaTro.UI.Pages.TransLationPage.HOM01.ToString()))
                {
                    shell.OnShellSectionChanged();
                    shell.SetCurrentItem(0);
                }
                else if (viewModel.LinkUrl.Contains(VallaTro.UI.Pages.TransLationPage.FAV01.ToString()))
                {
                    shell.OnShellSectionChanged();
                    shell.SetCurrentItem(1);
                }
                else if (viewModel.LinkUrl.Contains(VallaTro.UI.Pages.TransLationPage.CAT01.ToString()))
                {
                    shell.OnShellSectionChanged();
                    shell.SetCurrentItem(2);
                }
                else if(viewModel.LinkUrl.Contains(VallaTro.UI.Pages.TransLationPage.NOT01.ToString()))
                {
                    App.GetTransition<IToolbarTransition>()?.NoticeTransition();
                }
                
            }
            // Sent after any route that did not return early, with the notice id and the link as
            // it stands now, which for web and path links has the prefix removed.
            DebugLogSend.Log(EV_news_detail, new Dictionary<string, string>() { { id, viewModel.Id }, { linkUrl, viewModel.LinkUrl } }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
        }
        catch (Exception err)
        {
            Log.Error("", err);
        }
        finally
        {
            Log.End("");
            this.IsBusy = false;
        }



    }
    /// <summary>
    /// Asks before opening url in the system browser unless the platform's skip-dialog setting is
    /// set; Android and the other platforms read separate settings.
    /// </summary>
    async Task OpenWebBrowser(Uri url)
    {           
        if (Device.RuntimePlatform == "Android")
        {
            bool isshowdialog = Settings.GetIsShowDialog();
            Log.Debug("isshowdialog----->", isshowdialog.ToString() ?? "");
            if (!isshowdialog) {
                var data = await IDialogService.Display(string.Empty, Translator.Instance["RCAPI_019"], Translator.Instance["txt_bt_ok_dialog"] , Translator.Instance["txt_bt_cancel_dialog"], Translator.Instance["txt_nocheck_dialog"]);
                // On Android the link opens only when the returned label equals the translated OK
                // text; any other choice closes the dialog without opening.
                if (data.Equals(Translator.Instance["txt_bt_ok_dialog"]))
                {        
                    await Launcher.OpenAsync(url);
                }
                
            }
            else{
                await Launcher.OpenAsync(url);                
            }
        }
        else
        {
            var isshowdialog = Settings.GetIsIosShowDialog();
            if (!isshowdialog)
            {
                var data = await IDialogService.Display(string.Empty, Translator.Instance["RCAPI_019"], Translator.Instance["txt_bt_ok_dialog"], Translator.Instance["txt_bt_cancel_dialog"], Translator.Instance["txt_nocheck_dialog"]);
					// Here the result is compared with fixed literals, not translated labels. The
					// second case stores the iOS setting so later calls open directly, but it does
					// not open url in this call; any other result does nothing.
					switch (data)
					{
						case "OK":							
							await Launcher.OpenAsync(url);
							break;
						case "今後は確認しない":
							Settings.SetIsIOsShowDialog(true);
							break;
					}
            }
            else{
              await Launcher.OpenAsync(url);
            }
        }
    }
}

/// <summary>
/// Bindable state for the notice detail page; each setter below raises OnPropertyChanged with its
/// own property name, while NoticeID raises nothing.
/// </summary>
public class NoticeDetailViewModel : BaseViewModel
{
    private string _noticeDetailText;
    private string _linkUrl;
    private string _Id;
    private bool _buttonIsVisible;
    private bool _IsImageShow;
    /// <summary>
    /// Each view model creates its own model, so IsBusy guards only this view model's actions.
    /// </summary>
    public NoticeDetailModel Model = new NoticeDetailModel();


    public NoticeDetailViewModel() { }

    /// <summary>
    /// Goes through NoticeDetailModel's factory, which returns a new plain instance.
    /// </summary>
    public static NoticeDetailViewModel NewInstance()
    {
        return NoticeDetailModel.ViewModelNewInstance();
    }

    public string NoticeID { get; internal set; }

    /// <summary>
    /// Passes this view model so the model writes the loaded text and link back into it.
    /// </summary>
    internal void ShowNoticeDetail(string id)
    {
        this.Model.ShowNoticeDetail(this, id);
    }
    public string NoticeDetailText
    {
        get
        {
            return this._noticeDetailText;
        }
        set
        {
            this._noticeDetailText = value;
            OnPropertyChanged("NoticeDetailText");
        }
    }

    public string LinkUrl
    {
        get
        {
            return this._linkUrl;
        }
        set
        {
            this._linkUrl = value;
            OnPropertyChanged("LinkUrl");
        }
    }
    public string Id
    {
        get
        {
            return this._Id;
        }
        set
        {
            this._Id = value;
            OnPropertyChanged("Id");
        }
    }
    public bool ButtonIsVisible
    {
        get
        {
            return _buttonIsVisible;
        }
        set
        {
            _buttonIsVisible = value;
            OnPropertyChanged("ButtonIsVisible");
        }
    }
    public bool IsImageShow
    {
        get => _IsImageShow;
        set
        {
            _IsImageShow = value;
            OnPropertyChanged("IsImageShow");
        }
    }

    /// <summary>
    /// A new Command is built on each read; it ignores its parameter and routes the current
    /// LinkUrl.
    /// </summary>
    public Command FromDetailToCommand
    {
        get
        {
            return new Command(
                execute: (args) =>
                {
                    this.Model.FromDetailTo(this);
                }
            );
        }
    }

}
