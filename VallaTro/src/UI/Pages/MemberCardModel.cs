/*
 * Model for the member card page. One method asks about location permission and either opens the
 * device settings or logs a refusal event to Braze and Firebase. The other sends the WA0320
 * request built from the stored user item and turns server error codes and invalid data into
 * dialogs and saved close-error codes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using VallaTro.Service;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.AppLog;
using VallaTro.DB;
using VallaTro.UI;
using VallaTro.Resx;
namespace VallaTro.UI.Pages
{
    public class MemberCardModel : BaseModel
    {
        //Brazeイベント名：位置情報許可
        private const string event_EV_location_auth = "EV_location_auth";
        //Brazeパラメータ名：位置情報許可
        private const string key_position_auth = "position_auth";
        //Brazeパラメータ値：位置情報許可
        private const string able_location_auth = "許可する";   //ダイアログ「設定を開く」
        private const string unable_location_auth = "許可しない";   //ダイアログ「キャンセル」

        public MemberCardModel()
        {

        }

        /// <summary>
        /// パーミッション確認ダイアログ
        /// </summary>
        public async void ShowPermissionDialogAsync()
        {

            // Because the method is async void, callers cannot await it or observe its failures,
            // so every exception is caught and logged here.
            try
            {
                
                var result = await DisplayAlert(null, Translator.Instance["RCAPI_038"], Translator.Instance["txt_bt_ok_dialog"], Translator.Instance["txt_bt_cancel_dialog"]);
                if (result)
                {
                    // The App flag is set before the settings screen opens. DependencyService.Get
                    // returns null when no ISettingsService is registered, so the call would throw
                    // and only be logged.
                    App.backgroundSetLocationPermissions = true;
                    var openSettings = DependencyService.Get<ISettingsService>();
                    openSettings.openSettings();
                }
                else
                {
                    // Only the cancel choice is reported, with position_auth set to the refused
                    // value.
                    var logParams = new Dictionary<string, string>()
                        {
                            { key_position_auth,unable_location_auth}
                        };
                    // Brazeイベントのログ送信＋Firebaseイベントのログ送信
                    DebugLogSend.Log(event_EV_location_auth, logParams, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                }
            }
            catch (Exception e)
            {
                // デバッグログ送信
                Log.Debug($"{e}");
            }
        }

        // payID番号認証要求
        public async Task<WA0320Response> getWA0320Response(String Request_no, String Vc_tokuten_group_cd)
        {
            // Stays null if the call throws before a result is deserialized.
            WA0320Response response = null;
            try
            {
                    WA0320Request api_request = new WA0320Request()
                    {
                        Request_no = Request_no,
                        Vc_tokuten_group_cd = Vc_tokuten_group_cd,
                        Brand_id = App.Instance.userItem?.Brand_id.GetValueOrDefault(),
                        Kiki_cd = App.Instance.userItem?.Kiki_cd.GetValueOrDefault()
                    };
                    NetworkResult<WA0320Response> api_result = await Network.WA0320PostAsync(api_request);
                    response = api_result.DeserializedObject;

                    // Only status OK with Error_code 0 and a valid body returns early. A server
                    // error code shows its message and saves it with a WA0340_ prefix, so code 5
                    // is saved as "WA0340_5".
                    if (api_result.HttpStatusCode.Equals(HttpStatusCode.OK))
                    {
                        if (response.Error_code != 0)
                        {
                            await AlertDialog.DisplayAlert(null, response.Error_message, Translator.Instance["btn_close"]);
                            Settings.SetCloseErrorCode($"WA0340_{response.Error_code}");
                        }
                        else
                        {
                            if (!response.IsValid())
                            {
                                await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_025"], Translator.Instance["btn_close"]);
                                Settings.SetCloseErrorCode("RCAPI_025");
                            }
                            else
                            {
                                return response;
                            }
                        }
                    }
                    else if (api_result.HttpStatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                    }
            }
            catch (Exception err)
            {
                // Network or deserialization failures are only logged; the finally block records
                // the end of the method in every case.
                Log.Error("", err);
            }
            finally
            {
                Log.End();
            }
            // Error, unauthorized and other status paths still return the deserialized response
            // (possibly null), so callers must check it themselves.
            return response;
        }
    }
}
