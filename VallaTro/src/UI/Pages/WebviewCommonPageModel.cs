/*
 * Closes the common web view page through the registered IWebviewCommonPageTransition, guarded by
 * IsBusy, with failures sent to the shared exception check. Also provides the view model factory.
 */
using System;
using VallaTro.Resx;
using VallaTro.AppLog;
using VallaTro.UI.Views;
using VallaTro.Service;

namespace VallaTro.UI.Pages;
public class WebviewCommonPageModel : BaseModel
{
    /// <summary>
    /// 閉じるボタンコマンド
    /// </summary>
    public void WebviewCommonPageCloseCommand(WebviewCommonPageViewModel webviewCommonPageViewModel)
    {
        Log.Start();
        // Returns at once while a close is running. finally clears IsBusy even after an exception,
        // and ?. skips the call when no transition is returned.
        if (IsBusy)
        {
            Log.End("busy");
            return;
        }
        try
        {
            Log.Event("閉じるボタン押下イベント");
            IsBusy = true;
            App.GetTransition<IWebviewCommonPageTransition>()?.WebviewCommonPageClose();
        }
        catch (Exception ex)
        {
            ExceptionCheck.DBExceptionCheck(ex, PageID.Other);
        }
        finally
        {
            Log.End();
            IsBusy = false;
        }
    }

    public static WebviewCommonPageViewModel NewViewModelInstance()
    {
        Log.Trace();
        return new WebviewCommonPageViewModel();
    }
}
