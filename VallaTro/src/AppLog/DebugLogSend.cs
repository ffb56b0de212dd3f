/*
 * Gathers the dispatch of analytics events and debug logs. The public Log overloads replace null
 * values in the key/value pairs, then route each event to Braze and Firebase through the
 * IAnalyticsService obtained from DependencyService. The overload that handles only Firebase also
 * mirrors the event to the server through LogOutputApiSend and ErrorLogSend. A debug error log is
 * sent together with the entries already queued in the local database; the queue is cleared only
 * when the server answers code 10000, and otherwise the new entry joins the queue. CrashLog writes
 * crash details to a JSON file in MyDocuments, and the next CrashLogCheck moves them into the
 * database error-log table.
 */
using System.Text;
using System;
using VallaTro.Models;
using VallaTro.UI.Pages;
using VallaTro.DB;
using VallaTro.Service;
using System.Collections.Generic;
using VallaTro.AppNet;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using System.Linq;

namespace VallaTro.AppLog
{
    /**
        デバッグログ送信
    */
    public static class DebugLogSend
    {
        /// <summary>
        /// Keys looked up in the caller's pairs when filtering Braze custom user attributes; the
        /// same strings are used as the names of the attributes sent.
        /// </summary>
        const String brandName = "brnd_nm";
        const String brandId = "brand_ID";
        const String kikicd = "kiki_cd";
        const String frekbn = "fre_kbn";
        const String tuserId2 = "tuserid2";
        const string favorite = "appfavorite";
        /// <summary>
        /// Millisecond timestamp pattern for occur_time; it is applied with the current culture
        /// because none is passed.
        /// </summary>
        static String FORMAT = "yyyy/MM/dd HH:mm:ss.fff";

        /// <summary>
        ///ログタイプ文字列取得
        /// </summary>
        /// <returns>The type get name.</returns>
        /// <param name="logType">Log type.</param>
        static String LogTypeGetName(LogType logType)
        {
            // The enum value is used directly as the array index, so LogType must be declared in
            // exactly this order; any value outside 0 to 6 throws IndexOutOfRangeException.
            String[] dataArray = {
                "E0001"
                , "E0002"
                , "E0003"
                , "E0004"
                , "C0001"
                , "C0002"
                , "ApiErrorLog"
            };
            return dataArray[(int)logType];
        }

        /// <summary>
        /// 画面ID文字列取得
        /// </summary>
        /// <returns>The I d get name.</returns>
        /// <param name="pageID">Page I.</param>
        static String PageIDGetName(PageID pageID)
        {
            // Same positional lookup as LogTypeGetName, over 33 codes with indexes 0 to 32. The
            // order is not grouped by prefix (PSH05 follows BTC01), so the code for a new PageID
            // member must go at its matching position, not next to its siblings.
            String[] dataArray = {
                "COM01"
                , "COM02"
                , "COM03"
                , "COM04"
                , "COM05"
                , "COM06"
                , "COM07"
                , "COM08"
                , "CPN01"
                , "CPN02"
                , "CPN03"
                , "CPN04"
                , "CPN05"
                , "CPN06"
                , "CPN07"
                , "MEM01"
                , "PSH01"
                , "PSH02"
                , "PSH03"
                , "PSH04"
                , "BTC01"
                , "PSH05"
                , "CPN11"
                , "CPN12"
                , "CPN13"
                , "COM09"
                , "COM10"
                , "COM11"
                , "COM12"
                , "COM13"
                , "COM14"
                , "COM15"
               , "UNKNOWN"
            };
            return dataArray[(int)pageID];
        }


        /**
         * クラッシュログ送信
         */
        public async static void CrashLogCheck()
        {
            try
            {
                var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                // This is the same path CrashLog writes to, so a crash recorded in one run is
                // picked up here on a later call.
                var filename = System.IO.Path.Combine(folderPath, "carsh_error.json");
                // ファイルが存在するか調べる
                if (System.IO.File.Exists(filename))
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(filename))
                    {
                        var text = sr.ReadToEnd();
                        var errorItem = Newtonsoft.Json.JsonConvert.DeserializeObject<TB_DEBUG_SEND_ERROR_ITEM>(text);
                        // The body is Base64-encoded before insertion because
                        // ErrorLogSend.SendOldErrorData posts stored bodies as they are and
                        // expects them to be encoded already.
                        errorItem.body = Utils.Base64Encode(errorItem.body);
                        await App.DataBase.InsertErrorLogAsync(errorItem);
                    }

                    // The file is deleted only after the insert succeeds; if reading, parsing or
                    // inserting throws, the empty catch leaves the file in place for the next
                    // call.
                    System.IO.File.Delete(filename);
                };
            }
            catch (Exception)
            {
            }
        }

        /**
         * クラッシュログ送信
         */
        public static void CrashLog(String deviceId, String kubun, String body)
        {
            var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var filename = System.IO.Path.Combine(folderPath, "carsh_error.json");
            //ファイルを新規作成する
            System.IO.File.Delete(filename);
            // File.Delete above does nothing when the file is absent, and because it removes any
            // earlier crash, the append-mode writer below starts a fresh file. Only the most
            // recent crash is kept, and its body is stored unencoded.
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(new TB_DEBUG_SEND_ERROR_ITEM
            {
                body = body,
                deviceid = deviceId,
                kubun = kubun
            });
            //ファイルを追加する
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(filename, true))
            {
                sw.WriteLine(json);
            }
        }

        /**
         * デバッグエラーログ送信
         */
        async static private void DebugErrorLog(string memberID, PageID pageID, LogType logType, string errorDetail)
        {
            // Cuts the detail to at most 2000 ASCII bytes before it is stored or sent.
            errorDetail = LogDetailByteCut(errorDetail);

            // Model作成
            DebugLog debugLog = new DebugLog()
            {
                member_id = memberID,
                client_name = DeviceInfo.Platform.ToString(),
                os_version = DeviceInfo.VersionString,
                terminal_name = DeviceInfo.Model,
                log_status = LogTypeGetName(logType),
                screen_id = PageIDGetName(pageID),
                occur_time = System.DateTime.Now.ToString(FORMAT),
                error_detail = errorDetail
            };

            // DBからエラー情報を取得
            List<DebugLog> debugLogList = await App.DataBase.getAllDebugErrorLogAsync();
            // The new entry travels with every previously queued entry in a single POST.
            debugLogList.Add(debugLog);

            // エラー情報送信
            var responsePost = "";
            try
            {
                var json = new DebugLogJson(debugLogList);
                var apiResponse = await Network.ApiDebugLogListPostAsync(json);
                // Any failure before this assignment, including a thrown network call or a null
                // response, leaves responsePost empty, which the finally block treats as a failed
                // send.
                responsePost = apiResponse.DeserializedObject.code.ToString();
            }
            catch (System.Exception exception)
            {
                VallaTro.AppLog.Log.Error("", exception);
            }
            finally
            {
                // Code 10000 means the server accepted the batch, so the whole queue is cleared;
                // on any other outcome only the new entry is added, because the older entries are
                // still queued.
                if (responsePost == "10000")
                {
                    await App.DataBase.clearDebugErrorLogAsync();
                }
                else
                {
                    //送信失敗していた場合、今回の情報をDBに保存する
                    await App.DataBase.InsertDebugErrorLogAsync(debugLog);
                }
            }
        }

        /**
         * デバッグエラーログ送信
         */
        async static void ErrorLogDBSend()
        {
            // DBからエラー情報を取得
            List<DebugLog> debugLogList = await App.DataBase.getAllDebugErrorLogAsync();
            // Nothing is sent for an empty queue, and a failed send re-saves nothing because the
            // entries were never removed.
            if (debugLogList.Count > 0)
            {
                // エラー情報送信
                var responsePost = "";
                try
                {
                    var json = new DebugLogJson(debugLogList);
                    var apiResponse = await Network.ApiDebugLogListPostAsync(json);
                    responsePost = apiResponse.DeserializedObject.code.ToString();
                }
                catch (System.Exception exception)
                {
                    VallaTro.AppLog.Log.Error("", exception);
                }
                finally
                {
                    if (responsePost == "10000")
                    {
                        await App.DataBase.clearDebugErrorLogAsync();
                    }
                }
            }
        }

        /**
         * firebase アナリティクスログ送信
         */
        private static void FirebaseAnalyticsLog(string memberId, string keiyakucd, PageID pageId, string resourceId, LogType logType)
        {
            // 使用しないため未実装
        }

        /**
         * ログ詳細バイト数オーバー時の分割チェック
         */
        private static String LogDetailByteCut(String logDetail)
        {
            // For plain ASCII text Encoding.ASCII gives one byte per character. For example, a
            // 2500-character detail is cut to its first 2000 characters, while a 1500-character
            // one comes back unchanged; a null detail throws here.
            var logDetailBytes = System.Text.Encoding.ASCII.GetBytes(logDetail);
            if (logDetailBytes.Length <= 2000)
            {
                return logDetail;
            }
            var intterceptString = logDetail.Substring(0, System.Text.Encoding.ASCII.GetString(logDetailBytes, 0, 2000).Length);

            // The loop guarantees the result's ASCII byte count is at most 2000, even if the first
            // cut came out longer.
            while (System.Text.Encoding.ASCII.GetByteCount(intterceptString) > 2000)
            {
                intterceptString = intterceptString.Substring(0, intterceptString.Length - 1);
            }
            return intterceptString;
        }

        /// <summary>
        /// Fire-and-forget: the pairs are serialized to a JSON string that becomes propertyName of
        /// GetEventlogBody, then the whole body is serialized again and passed to ErrorLogSend.Log
        /// with kubun "2".
        /// </summary>
        static async void LogOutputApiSend(string EventName, Dictionary<string, string> keyValuePairs)
        {
            var productFavlist = await App.DataBase.GetProductFav();
            var obj = new ErrorLogSend.GetEventlogBody(EventName, Newtonsoft.Json.JsonConvert.SerializeObject(keyValuePairs), productFavlist);
            var objJson = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
            ErrorLogSend.Log(App.Instance.deviceID, "2", objJson);
        }

        /// <summary>
        /// Replaces null values with empty strings in place, so the caller's own dictionary
        /// changes. The keys are copied to a list first, so the loop walks a separate collection
        /// while the values are rewritten; a null dictionary is returned as null.
        /// </summary>
        static Dictionary<string, string> ValueCheck(Dictionary<string, string> keyValuePairs)
        {
            if (keyValuePairs == null)
            {
                return null;
            }
            var keyList = keyValuePairs.Keys.ToList();
            foreach (var item in keyList)
            {
                if (keyValuePairs[item] == null)
                {
                    keyValuePairs[item] = "";
                }
            }
            return keyValuePairs;
        }

        /// <summary>
        /// This overload is chosen when a MethodRepro argument is given. It handles Firebase only
        /// and also mirrors the event to the server; a MethodFirebase value other than the two
        /// checked sends nothing.
        /// </summary>
        public static void Log(string eventString, Dictionary<string, string> keyValuePairs, MethodRepro methodRepro, MethodFirebase methodFirebase)
        {
            // Value null check		
		    keyValuePairs = ValueCheck(keyValuePairs);
		    if (methodFirebase == MethodFirebase.logEvent) {
			    TeldaVoFirebaseAnalyticsLog(eventString, keyValuePairs);
		    } else if (methodFirebase == MethodFirebase.setUserproperty) {
			    TeldaVoFirebaseSetUserproperty(eventString, keyValuePairs);
		    }
        }

        /// <summary>
        /// With every argument left at its default, this overload sends both a Braze custom event
        /// and a Firebase log event; unlike the other overload, it does not post to the server.
        /// </summary>
        public static void Log(string eventString = null, Dictionary<string, string> keyValuePairs = null, MethodBraze methodBraze = MethodBraze.logCustomEvent, MethodFirebase methodFirebase = MethodFirebase.logEvent)
        {
            // Value null check		
		    keyValuePairs = ValueCheck(keyValuePairs);
		    //Braze Log
		    if (methodBraze == MethodBraze.logCustomEvent) {
			    TeldaVoBrazeAnalyticsLogCustomEvent(eventString, keyValuePairs);
		    } else if (methodBraze == MethodBraze.changeUser) {
			    TeldaVoBrazeAnalyticsChangeUser(eventString, keyValuePairs);
		    } else if (methodBraze == MethodBraze.setCustomUserAttribute) {
			    TeldaVoBrazeAnalyticsSetCustomUserAttribute(eventString, keyValuePairs);
		    }
		
		    //Firebase Log
		    if (methodFirebase == MethodFirebase.logEvent) {
			    TeldaVoFirebaseAnalyticsLogEvent(eventString, keyValuePairs);
		    } else if (methodFirebase == MethodFirebase.setUserproperty) {
			    TeldaVoFirebaseAnalyticsUserProfile(eventString, keyValuePairs);
		    }
        }

        /**
         * firebase analytics set userproperty
         * @param eventString
         * @param keyValuePairs
         */
        private static void TeldaVoFirebaseSetUserproperty(String eventString, 
                                                   Dictionary<string, string> keyValuePairs)
        {
            // API送信用メソッド
            LogOutputApiSend(eventString, keyValuePairs);

            var Service = DependencyService.Get<VallaTro.Service.IAnalyticsService>();
            Service.setFirebaseAnalyticsUserproperty(eventString, keyValuePairs);

        }

        /**
         * firebase analytics log event
         * @param eventString
         * @param keyValuePairs
         */
        private static void TeldaVoFirebaseAnalyticsLog(String eventString, Dictionary<string,string> keyValuePairs)
        {
            // API送信用メソッド
            LogOutputApiSend(eventString, keyValuePairs);

            var Service = DependencyService.Get<VallaTro.Service.IAnalyticsService>();
            Service.LogEvent(eventString, keyValuePairs);

        }

        /**
         * braze analytics log custom event
         * @param eventString
         * @param keyValuePairs
         */
        private static void TeldaVoBrazeAnalyticsLogCustomEvent(String eventString, Dictionary<string, string> keyValuePairs)
        {
            var Service = DependencyService.Get<VallaTro.Service.IAnalyticsService>();
            Service.setBrazeAnalyticsLogCustomEvent(eventString, keyValuePairs);

        }

        /**
         * braze analytics chage user
         * @param eventString
         * @param keyValuePairs
         */
        private static void TeldaVoBrazeAnalyticsChangeUser(String eventString, Dictionary<string, string> keyValuePairs)
        {
            var Service = DependencyService.Get<VallaTro.Service.IAnalyticsService>();
            Service.setBrazeAnalyticsChangeUser(eventString, keyValuePairs);

        }

        /**
         * braze analytics set custom user attribute
         * @param eventString
         * @param keyValuePairs
         */
        private static async void TeldaVoBrazeAnalyticsSetCustomUserAttribute(
            String eventString,
            Dictionary<string, string> keyValuePairs)
        {

            var Service = DependencyService.Get<VallaTro.Service.IAnalyticsService>();

            // An attribute is copied here only if its send flag in the database is 1 and its key
            // is in the input. For example, with the brand_name flag at 1, the brand_id flag at 0,
            // and both brnd_nm and brand_ID in the input, only brnd_nm is sent.
            var newKeyValuePairs = new Dictionary<string, string>();

            //送信フラグ取得
            TB_USER_SEND_FLG userSendFlgItem = await App.DataBase.GetUserSendFlgAsync();

            //送信フラグ==1の場合、送信要求有り。送信後０更新する
            if (userSendFlgItem.brand_name == 1)
            {
                // Once a value is copied, its flag is reset to 0 before the Braze call at the end,
                // so each flag raise sends the attribute once; if the key is absent, the flag
                // stays 1 for a later call.
                if (keyValuePairs.ContainsKey(brandName))
                {
                    string value = "";
                    keyValuePairs.TryGetValue(brandName, out value);
                    newKeyValuePairs.Add(brandName, value ?? "");
                    //更新
                    await App.DataBase.UpdateTbUserSendFlgToZero("brand_name", "0");
                }
            }
            if (userSendFlgItem.brand_id == 1)
            {
                if (keyValuePairs.ContainsKey(brandId))
                {
                    string value = "";
                    keyValuePairs.TryGetValue(brandId, out value);
                    newKeyValuePairs.Add(brandId, value ?? "");
                    //更新
                    await App.DataBase.UpdateTbUserSendFlgToZero("brand_id", "0");
                }
            }
            if (userSendFlgItem.kikicd == 1)
            {
                if (keyValuePairs.ContainsKey(kikicd))
                {
                    string value = "";
                    keyValuePairs.TryGetValue(kikicd, out value);
                    newKeyValuePairs.Add(kikicd, value ?? "");
                    //更新
                    await App.DataBase.UpdateTbUserSendFlgToZero("kikicd", "0");
                }
            }
            if (userSendFlgItem.frekbn == 1)
            {
                if (keyValuePairs.ContainsKey(frekbn))
                {
                    string value = "";
                    keyValuePairs.TryGetValue(frekbn, out value);
                    // Codes 1 and 2 are replaced with the free-member and paid-member labels; any
                    // other value is sent unchanged.
                    switch (value)
                    {
                        case "1":
                            value = "無料会員";
                            break;
                        case "2":
                            value = "有料会員";
                            break;
                    }
                    newKeyValuePairs.Add(frekbn, value ?? "");
                    //更新
                    await App.DataBase.UpdateTbUserSendFlgToZero("frekbn", "0");
                }
            }
            if (userSendFlgItem.tuser_id2 == 1)
            {
                if (keyValuePairs.ContainsKey(tuserId2))
                {
                    string value = "";
                    keyValuePairs.TryGetValue(tuserId2, out value);
                    newKeyValuePairs.Add(tuserId2, value ?? "");
                    //更新
                    await App.DataBase.UpdateTbUserSendFlgToZero("tuser_id2", "0");
                }
            }
            if (userSendFlgItem.favnum == 1)
            {
                // The favorite count comes from the database, not from the input; the favorite key
                // in the input only triggers sending the count, as a decimal string.
                int value = await App.DataBase.GetLikeCount();
                if (keyValuePairs.ContainsKey(favorite))
                {
                    newKeyValuePairs.Add(favorite, "" + value);
                    //更新
                    await App.DataBase.UpdateTbUserSendFlgToZero("favnum", "0");
                }
            }

            // This call is made even when no flag matched, in which case an empty dictionary is
            // passed.
            Service.setBrazeAnalyticsSetCustomUserAttribute(eventString, newKeyValuePairs);
        }

        /**
         * firebase アナリティクス ログイベントAPI送出
         * @param eventString
         * @param keyValuePairs
         */
        private static void TeldaVoFirebaseAnalyticsLogEvent(string eventString, Dictionary<string, string> keyValuePairs)
        {
            var Service = DependencyService.Get<VallaTro.Service.IAnalyticsService>();
            Service.setFirebaseAnalyticsLogEvent(eventString, keyValuePairs);
        }

        /**
         * firebase アナリティクス ユーザープロパティAPI送出
         * @param eventString
         * @param keyValuePairs
         */
        private static void TeldaVoFirebaseAnalyticsUserProfile(string eventString, Dictionary<string, string> keyValuePairs)
        {
            var Service = DependencyService.Get<VallaTro.Service.IAnalyticsService>();
            Service.setFirebaseAnalyticsUserProfile(eventString, keyValuePairs);
        }
    }
}
