/*
 * Drives the login screen: it guards taps with the shared IsBusy flag and starts either the easy
 * login API (WA0030) or the one-time password API (WA0020). Both login flows share one success
 * path, which saves the returned user, refreshes App.Instance.userItem, sends analytics identity
 * and profile data and then pushes the authentication confirmation popup. Each flow retries once
 * on an Unauthorized status. Callers pass a callback that each exit path of a login flow reaches,
 * and that is how the page clears IsBusy once the fire-and-forget call ends. CheckIsLogin runs on
 * page start and skips login when a user row is already stored.
 */
using VallaTro.Service;
using System;
using System.Threading.Tasks;
using Mopups.Services;
using VallaTro.AppLog;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.DB;
using VallaTro.Resx;
using System.Collections.Generic;
using VallaTro.AppConvert;
using System.Net;
using System.Runtime;

namespace VallaTro.UI.Pages;

public class NewLoginModel : BaseModel
{
    /// <summary>
    /// Names of the analytics events sent by EasyLoginEvent and OneTimePassWordEvent at the end of
    /// this class.
    /// </summary>
    private const string event_easy_login_tap = "EV_easy_login";
    private const string event_onetime_login_tap = "EV_otp";
    /// <summary>
    /// Used both as the page name passed to AuthConfirmPage and as the screen name in crash logs
    /// written by the login flows and CheckFormat.
    /// </summary>
    private const string show_lonin = "LOG01_端末認証";
    /// <summary>
    /// Event name sent together with key_user_id when a login succeeds, so analytics switches to
    /// the logged-in user.
    /// </summary>
    private const string event_changerUser_show = "Braze紐づけ";
    private const string key_user_id = "user_id";

    public NewLoginModel()
    {

    }

    /// <summary>
    /// Returns a fresh view model on every call; no instance is cached here.
    /// </summary>
    internal static NewLoginViewModel ViewModelInstance()
    {
        return new NewLoginViewModel();
    }

    /// <summary>
    /// Starts the hidden navigation transition; when no INewLoginTransition is registered the
    /// null-conditional call does nothing.
    /// </summary>
    public void HideCommandAsync()
    {
        Log.Start();
        if (IsBusy)
        {
            Log.End("busy");
            return;
        }
        try
        {
            Log.Event("隠しコマンドクリック");
            IsBusy = true;

            // The transition is not awaited, so the finally block clears IsBusy as soon as the
            // call returns, not when navigation finishes.
            App.GetTransition<INewLoginTransition>()?.ToCustomCenterAsync();

        }
        catch (Exception ex)
        {
            VallaTro.Service.ExceptionCheck.DBExceptionCheck(ex, PageID.Other);
        }
        finally
        {

            Log.End();
            IsBusy = false;
        }
    }


    /// <summary>
    /// Whitespace-only input counts as empty: the user sees the alert and the method returns false.
    /// </summary>
    bool CheckIsInputAsync(NewLoginViewModel viewModel)
    {
        if (string.IsNullOrWhiteSpace(viewModel.OneTimePassword))
        {
            DisplayAlert(string.Empty, Translator.Instance["RCAPI_005"], Translator.Instance["btn_close"]);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Lets the page clear the busy flag directly, outside the guarded command methods.
    /// </summary>
    public void ResetBusy()
    {
        IsBusy = false;
    }

    /// <summary>
    /// When the field is empty, only the tap event is sent and no API call is made; otherwise the
    /// event is sent from the login callback.
    /// </summary>
    public async void keyClicked(NewLoginViewModel viewModel)
    {
        Log.Start();
        Log.Event("ワンタイムパスワードキークリック");
        if (CheckIsInputAsync(viewModel))
        {
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }
            try
            {
                IsBusy = true;


                // OneTimePassWordAsync returns before the request completes, so IsBusy stays true
                // until the callback clears it. The catch below only sees exceptions thrown before
                // the request starts, and so it resets IsBusy itself.
                OneTimePassWordAsync(new WA0020Request
                {
                    Onetime_password = viewModel.OneTimePassword
                },
                () =>
                {
                    IsBusy = false;
                    OneTimePassWordEvent();
                });
                // The finally block still runs on this return, so Log.End is logged once for the
                // successful start.
                return;
            }
            catch (Exception ex)
            {
                VallaTro.Service.ExceptionCheck.DBExceptionCheck(ex, PageID.Other);
                IsBusy = false;
            }
            finally
            {
                Log.End();
            }
            return;
        }

        OneTimePassWordEvent();

    }
    public void HelpClicked()
    {
        Log.Start();
        if (IsBusy)
        {
            Log.End("busy");
            return;
        }
        try
        {
            IsBusy = true;
            Log.Event("よくある質問画面に遷移する");

            App.GetTransition<INewLoginTransition>()?.ToHelpAsync();
        }
        catch (Exception ex)
        {
            VallaTro.Service.ExceptionCheck.DBExceptionCheck(ex, PageID.Other);
        }
        finally
        {
            Log.End();
            IsBusy = false;
        }

    }

    /// <summary>
    /// When a user row exists, only the data refresh runs. Otherwise, if IDs kept from the old app
    /// exist, an automatic easy login starts without a callback.
    /// </summary>
    public async void CheckIsLogin()
    {
        try
        {
            Log.Event("ログイン済み認証を実施");
            var useritem = await App.DataBase.GetUserItemAsync();
            if (useritem != null)
            {
                Network.getFirstAllData(false);
                return;
            }

            string oldUserId = Settings.GetOldUserId();
            string oldBrandId = Settings.GetOldBrandId();
            Log.Event("旧アプリの内部情報: " + oldBrandId + "," + oldUserId);
            // Both IDs must be present. A value that is not numeric makes int.Parse or long.Parse
            // throw, and the catch below handles it.
            if (!string.IsNullOrWhiteSpace(oldBrandId) && !string.IsNullOrWhiteSpace(oldUserId))
            {
                EasyLogInAsync(new WA0030Request
                {
                    Brand_id = int.Parse(oldBrandId),
                    User_id = long.Parse(oldUserId),
                }, null);
            }
        }
        catch (Exception ex)
        {
            VallaTro.Service.ExceptionCheck.DBExceptionCheck(ex, PageID.Other);
        }
        finally
        {
            Log.End();
            IsBusy = false;
        }
    }

    /// <summary>
    /// The busy flag only covers showing the dialog; EasyLoginEvent is handed over as the callback
    /// the dialog invokes.
    /// </summary>
    public async void LoginClickedCommandAsync()
    {
        Log.Start();
        if (IsBusy)
        {
            Log.End("busy");
            return;
        }
        try
        {
            Log.Event("簡単ログインクリック");
            IsBusy = true;

            AlertDialog.ShowLoginBrowserDialog(EasyLoginEvent); 
        }
        catch (Exception ex)
        {
            VallaTro.Service.ExceptionCheck.DBExceptionCheck(ex, PageID.Other);
        }
        finally
        {
            Log.End();
            IsBusy = false;
        }
    }

    /// <summary>
    /// Public entry point: it always starts with retried set to false, so a call gets at most one
    /// retry.
    /// </summary>
    public static void EasyLogInAsync(WA0030Request wA0030Request, Action callBack = null)
    {
        EasyLogInAsync(wA0030Request, callBack, false);
    }

    /// <summary>
    /// Calls WA0030 and handles four outcomes: an API error code, an invalid body, success, or an
    /// HTTP failure. The method is async void and is not awaited, so its caller learns it has
    /// finished only through callBack.
    /// </summary>
    private static async void EasyLogInAsync(WA0030Request wA0030Request, Action callBack, bool retried)
    {
        try
        {
            Log.Trace("簡単ログインApi呼び出す");
            // Only an empty token triggers AccountCheck before the request; a stale but non-empty
            // token reaches the Unauthorized branch instead.
            if (App.Instance.accessToken == "")
            {
                await Network.AccountCheck(true);
            }
            NetworkResult<WA0030Response> result = await Network.WA0030PostAsync(wA0030Request);

            if (result != null)
            {
                if (result.HttpStatusCode == HttpStatusCode.OK)
                {
                    WA0030Response response = result.DeserializedObject;

                    // A non-zero Error_code is a business error: the server message is shown and
                    // stored with the API prefix, e.g. code 3 is stored as "WA0030_3".
                    if (response.Error_code != 0)
                    {
                        callBack?.Invoke();
                        await AlertDialog.DisplayAlert(null, response.Error_message, Translator.Instance["btn_close"]);
                        Settings.SetCloseErrorCode($"WA0030_{response.Error_code}");
                        return;
                    }

                    if (!response.IsValid())
                    {
                        callBack?.Invoke();
                        await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_025"], Translator.Instance["btn_close"]);
                        Settings.SetCloseErrorCode("RCAPI_25");
                        return;
                    }
                    // Success path order: save the user, update the send flag, reload
                    // App.Instance.userItem before building the profile from it, then call the
                    // callback and push the confirmation popup last.
                    await App.DataBase.saveUserItem(response);

                    Log.Trace("ユーザプロフィール送信TBLに更新する");
                    await App.DataBase.UpdateTbUserSendFlgAsync();
                    // Not awaited; the brand check runs alongside the rest of this method.
                    Network.AppCheckBrandAsync("loginPage");
                    App.Instance.userItem = await App.DataBase.GetUserItemAsync();
                    // A null User_id is reported as "0" here and in the changeUser event below.
                    Microsoft.Maui.Controls.DependencyService.Get<IAnalyticsService>().SetUserId((response.User_id ?? 0).ToString());
                    TB_USER_ITEM userItem = await App.DataBase.GetUserItemAsync();

                    var user_id2 = await App.DataBase.GetUserId2Asny(userItem.User_id.ToString());
                    DebugLogSend.Log(event_changerUser_show,
                        new Dictionary<string, string>() { { key_user_id, (response.User_id ?? 0).ToString() } },
                        MethodBraze.changeUser,
                        MethodFirebase.empty);
                    // Null Brand_name or Fre_kbn become empty strings so that every attribute
                    // value is non-null.
                    Dictionary<string, string> profile = new Dictionary<string, string>
                    {
                        {"brnd_nm",(App.Instance.userItem.Brand_name ?? "")},
                        {"brand_ID",$"{App.Instance.userItem.Brand_id}"},
                        {"kiki_cd",$"{App.Instance.userItem.Kiki_cd}"},
                        {"fre_kbn",(App.Instance.userItem.Fre_kbn ?? "")},
                        {"tuserid2",user_id2 ?? ""},
                        {"appfavorite", new ErrorLogSend.GetEventlogBody("","", await App.DataBase.GetProductFav()).IsLikedRegisted ?? "" }
                    };
                    DebugLogSend.Log(null,
                        profile,
                        MethodBraze.setCustomUserAttribute,
                        MethodFirebase.userprofile);

                    callBack?.Invoke();
                    await App.DataBase.SetFirstTime();
                    await MopupService.Instance.PushAsync(new AuthConfirmPage(null, show_lonin));
                }
                else if (result.HttpStatusCode == HttpStatusCode.Unauthorized && !retried)
                {
                    EasyLogInAsync(wA0030Request, callBack, true);
                    return;
                }
                else
                {
                    callBack?.Invoke();
                    Network.checkErrorHttpStatus(result.HttpStatusCode);
                }
            }
            else
            {
                callBack?.Invoke();
            }
        }
        catch (Exception ex)
        {
            // Also reached when a step after the success-path callback throws, in which case the
            // callback runs a second time.
            callBack?.Invoke();
            ErrorLogSend.Log(App.Instance.deviceID, "1",
           ErrorLogSend.GetCrashlogBody(show_lonin, $"{ex}"));
        }
    }

    /// <summary>
    /// Public entry point for the one-time password login; it starts with retried set to false.
    /// </summary>
    public static void OneTimePassWordAsync(WA0020Request wA0020Request, Action callback = null)
    {
        OneTimePassWordAsync(wA0020Request, callback, false);
    }

    /// <summary>
    /// Mirrors the easy login flow against WA0020 with the same outcomes and single 401 retry; on
    /// success it does not call Network.AppCheckBrandAsync.
    /// </summary>
    private static async void OneTimePassWordAsync(WA0020Request wA0020Request, Action callback, bool retried)
    {
        try
        {
            Log.Trace("ワンタイムパスワードApi呼び出す");
            if (App.Instance.accessToken == "")
            {
                await Network.AccountCheck(true);
            }
            NetworkResult<WA0020Response> result = await Network.WA0020PostAsync(wA0020Request);

            if (result != null)
            {
                if (result.HttpStatusCode == HttpStatusCode.OK)
                {
                    WA0020Response response = result.DeserializedObject;
                    if (response.Error_code != 0)
                    {
                        callback?.Invoke();
                        await AlertDialog.DisplayAlert(null, response.Error_message, Translator.Instance["btn_close"]);
                        // Error codes are stored with the WA0020 prefix, e.g. code 5 is stored as
                        // "WA0020_5".
                        Settings.SetCloseErrorCode($"WA0020_{response.Error_code}");
                        return;
                    }
                    if (!response.IsValid())
                    {
                        callback?.Invoke();
                        await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_025"], Translator.Instance["btn_close"]);
                        Settings.SetCloseErrorCode("RCAPI_025");
                        return;
                    }
                    await App.DataBase.saveUserItem(response);

                    Log.Trace("ユーザプロフィール送信TBLに更新する");
                    await App.DataBase.UpdateTbUserSendFlgAsync();
                    App.Instance.userItem = await App.DataBase.GetUserItemAsync();
                    Microsoft.Maui.Controls.DependencyService.Get<IAnalyticsService>().SetUserId((response.User_id ?? 0).ToString());
                    TB_USER_ITEM userItem = await App.DataBase.GetUserItemAsync();

                    var user_id2 = await App.DataBase.GetUserId2Asny(userItem.User_id.ToString());
                    DebugLogSend.Log(event_changerUser_show,
                        new Dictionary<string, string>() { { key_user_id, (response.User_id ?? 0).ToString() } },
                        MethodBraze.changeUser,
                        MethodFirebase.empty);
                    Dictionary<string, string> profile = new Dictionary<string, string>
                    {
                        {"brnd_nm",(App.Instance.userItem.Brand_name ?? "")},
                        {"brand_ID",$"{App.Instance.userItem.Brand_id}"},
                        {"kiki_cd",$"{App.Instance.userItem.Kiki_cd}"},
                        {"fre_kbn",(App.Instance.userItem.Fre_kbn ?? "")},
                        {"tuserid2",user_id2 ?? ""},
                        {"appfavorite", new ErrorLogSend.GetEventlogBody("","", await App.DataBase.GetProductFav()).IsLikedRegisted ?? "" }
                    };
                    DebugLogSend.Log(null,
                        profile,
                        MethodBraze.setCustomUserAttribute,
                        MethodFirebase.userprofile);

                    callback?.Invoke();
                    await App.DataBase.SetFirstTime();
                    await MopupService.Instance.PushAsync(new AuthConfirmPage(null, show_lonin));
                }
                else if (result.HttpStatusCode == HttpStatusCode.Unauthorized && !retried)
                {
                    // Retries once with retried set to true; a second Unauthorized goes to the
                    // HTTP error handler below.
                    OneTimePassWordAsync(wA0020Request, callback, true);
                    return;
                }
                else
                {
                    callback?.Invoke();
                    Network.checkErrorHttpStatus(result.HttpStatusCode);
                }
            }
            else
            {
                callback?.Invoke();
            }
        }
        catch (Exception ex)
        {
            callback?.Invoke();
            ErrorLogSend.Log(App.Instance.deviceID, "1",
           ErrorLogSend.GetCrashlogBody(show_lonin, $"{ex}"));
        }
    }

    /// <summary>
    /// Keeps only the entries that pass both the number check and the half-width character check,
    /// in input order. For each rejected entry a crash log with an empty body is sent. Example:
    /// ["12", "ab"] returns ["12"] and sends one log.
    /// </summary>
    public static async Task<List<string>> CheckFormat(List<string> list)
    {
        List<string> SendLogList = new List<string>();
        try
        {
            foreach (string i in list)
            {
                if (JsonValueCheck.isValidNumber(i) && JsonValueCheck.isHankaku(i))
                {
                    SendLogList.Add(i);
                }
                else
                {
                    ErrorLogSend.Log(App.Instance.deviceID, "1",
                   ErrorLogSend.GetCrashlogBody(show_lonin, ""));
                }
            }
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}");
        }
        return SendLogList;
    }

    /// <summary>
    /// Sends the easy login tap event; no property data is sent with it.
    /// </summary>
    public static void EasyLoginEvent()
    {
        DebugLogSend.Log(event_easy_login_tap, null, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
    }
    public static void OneTimePassWordEvent()
    {
        DebugLogSend.Log(event_onetime_login_tap, null, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
    }
}
