/*
 * Posts a WA0320 request built from the coupon detail and the signed-in user's brand and device
 * codes, then checks HTTP status, error code and IsValid in turn. Rejected bodies are still
 * returned, and null is returned if the call throws first.
 */
using System.Net;
using VallaTro.AppLog;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.DB;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Pages;

namespace VallaTro.UI.Views;

public class AreaTenpoModel : BaseModel
{
    public async Task<WA0320Response?> getWA0320Response(NativeCouponDetailViewModel viewModel)
    {
        WA0320Response? responseItem = null;
        try
        {
            NetworkResult<WA0320Response> response = await Network.WA0320PostAsync(new WA0320Request
            {
                Request_no = viewModel.coupounDetail.Request_no,
                Vc_tokuten_group_cd = viewModel.coupounDetail.Vc_tokuten_group_cd,
                Brand_id = App.Instance.userItem?.Brand_id,
                Kiki_cd = App.Instance.userItem?.Kiki_cd,
            });

            // Assigned before any check, so the final return hands back the parsed body even when
            // the status or error code rejects it.
            responseItem = response.DeserializedObject;

            if (response.HttpStatusCode.Equals(HttpStatusCode.OK))
            {
                if (responseItem?.Error_code == 0)
                {
                    if (responseItem.IsValid())
                    {
                        return responseItem;
                    }
                    else
                    {
                        // Error code 0 with an invalid body shows a fixed translated message, not
                        // server text.
                        await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_025"],
                            Translator.Instance["btn_close"]);

                        Settings.SetCloseErrorCode("RCAPI_025");
                    }
                }
                else
                {
                    // Nonzero codes show the server's message; error code 12 records "WA0340_12".
                    await AlertDialog.DisplayAlert(null, responseItem.Error_message,
                        Translator.Instance["btn_close"]);

                    Settings.SetCloseErrorCode("WA0340_" + responseItem.Error_code);
                }
            }
        }
        catch (Exception e)
        {
            // Exceptions are logged and swallowed, so callers see only the return value.
            Log.Error("", e);
        }
        finally
        {
            Log.End("");
        }

        return responseItem;
    }
}
