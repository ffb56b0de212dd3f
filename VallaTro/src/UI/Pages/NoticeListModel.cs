/*
 * Handles notice list actions: closing the list, opening a notice's detail through the registered
 * INoticeTransition and logging the tap, and warning about notices older than 30 days. Each action
 * is guarded by the inherited IsBusy flag, set on entry and cleared in finally, so an action
 * started while another runs returns at once.
 */
using Mopups.Services;
using VallaTro.AppLog;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Views;

namespace VallaTro.UI.Pages;

public class NoticeListModel : BaseModel
{
    public NoticeListModel() { }

    public static NoticeListViewModel NewViewModelInstance()
    {
        return new NoticeListViewModel();
    }
    const string EV_news_tap = "EV_news_tap";
    const string Id = "id";
    const string Link_url = "link_url";

    /// <summary>
    /// Closes the notice list through the transition, and does nothing when none is registered.
    /// </summary>
    internal void Close()
    {
        Log.Start("");

        if (this.IsBusy)
        {
            Log.End("busy");
            return;
        }

        try
        {
            Log.Event("to noticeDetail");
            this.IsBusy = true;

            App.GetTransition<INoticeTransition>()?.CloseNoticeList();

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

    public async void ToNoticeDetail(string id, string title, string description, string url, string imageUrl)
    {
        Log.Start("");

        if (this.IsBusy)
        {
            Log.End("busy");
            return;
        }

        try
        {
            Log.Event("to noticeDetail");
            this.IsBusy = true;

            // If no INoticeTransition is registered, the ?. yields null and awaiting it throws;
            // the catch logs that and no EV_news_tap event is sent. The event is logged only after
            // navigation completes.
            await App.GetTransition<INoticeTransition>()?.ToNoticeDetailAsync(id, title, description, url, imageUrl);

            DebugLogSend.Log(EV_news_tap, new Dictionary<string, string>() { { Id, id }, { Link_url, url } }, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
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
    /// Only shows an alert for old notices; it never navigates.
    /// </summary>
    public async void ToNoticeDetail(string id, string startDateTime)
    {
        Log.Start("");

        if (this.IsBusy)
        {
            Log.End("busy");
            return;
        }

        try
        {
            Log.Event("to noticeDetail");

            this.IsBusy = true;
            DateTime today = DateTime.Now.ToLocalTime();
            // DateTime.Parse uses the current culture; a value it cannot parse throws and is
            // logged by the catch.
            DateTime startDay = DateTime.Parse(startDateTime);
            TimeSpan diff = today - startDay;

            // Example: a start date 31 days ago gives TotalDays of about 31, so the RCAPI_013
            // alert shows and the error code is stored; a start date 10 days ago gives 10 and
            // nothing happens.
            if (diff.TotalDays > 30)
            {
                await AlertDialog.DisplayAlert(string.Empty, Translator.Instance["RCAPI_013"], Translator.Instance["btn_close"]);
                Settings.SetCloseErrorCode("RCAPI_013");

            }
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
}
