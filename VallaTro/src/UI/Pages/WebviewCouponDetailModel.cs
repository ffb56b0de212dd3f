/*
 * Handles the coupon detail web view: the close command asks the registered
 * IWebviewCouponDetailPageTransition to close the page, with an IsBusy guard against re-entry and
 * failures routed to the exception check. Another method copies the coupon id and link onto the
 * view model.
 */
using System;
using VallaTro.Resx;
using VallaTro.AppLog;
using VallaTro.UI.Views;
using VallaTro.Service;

namespace VallaTro.UI.Pages;
public class WebviewCouponDetailModel : BaseModel
{
    /// <summary>
    /// 閉じるボタンコマンド
    /// </summary>
    public void WebviewCouponDetailPageCloseCommand(WebviewCouponDetailViewModel webviewCouponDetailViewModel)
    {
        Log.Start();
        if (IsBusy)
        {
            Log.End("busy");
            return;
        }
        try
        {
            Log.Event("閉じるボタン押下イベント");
            IsBusy = true;
            App.GetTransition<IWebviewCouponDetailPageTransition>()?.WebviewCouponDetailPageClose();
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
    /// <summary>
    /// Runs synchronously: it assigns id to shgrid and linkpath to webviewCouponSourse on the given
    /// view model.
    /// </summary>
    internal void LoadWebviewCouponAsync(WebviewCouponDetailViewModel viewModel, string id, string linkpath)
    {
        viewModel.shgrid = id;
        viewModel.webviewCouponSourse = linkpath;
    }
    public static WebviewCouponDetailViewModel NewViewModelInstance()
    {
        Log.Trace();
        return new WebviewCouponDetailViewModel();
    }
}
