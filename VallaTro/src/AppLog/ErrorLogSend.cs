/*
 * Sends error and event log bodies to the server through Network.WA4010PostAsync, and queues any
 * that cannot be delivered in the database error-log table. Each new send first retries the queued
 * entries, deleting each one the server answers with HTTP 200. It then posts the new body,
 * Base64-encoding it first so that queued and fresh bodies have the same form. The class also
 * builds the JSON bodies for crash and analytics-event logs and the dictionary holding the
 * Authorization header.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using VallaTro.AppNet;
using System;
using System.Net;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using System.Threading.Tasks;
using VallaTro.DB;
using VallaTro.Service;

namespace VallaTro.AppLog
{
	public class ErrorLogSend
	{
		public static void Log(string deviceId,string kubun,string body)
		{
			// Fire-and-forget: APIErrorLogSend is async void, so the caller neither waits for the
			// send nor sees its exceptions.
			APIErrorLogSend (deviceId,kubun,body);
		}

		// API送信処理
		private async static void APIErrorLogSend(string deviceId,string kubun, string body){
            // 送信
            try
			{
                body = Utils.Base64Encode (body);
				await SendOldErrorData ();  // Error Send old data mtd. 
				// API送信
				var aPIResponse = await Network.WA4010PostAsync (new AppNet.Api.WA4010Request () {

					Deviceid = DependencyService.Get<VallaTro.Service.IGetDeviceID> ().GetDeviceIDMethod (),
					Kubun = kubun,
					Body = body

				}).ConfigureAwait (false);

				// A non-200 status, or any exception, queues the already-encoded body. The
				// deviceId argument is only stored in the queue; the POST itself uses the ID from
				// IGetDeviceID.
				if (aPIResponse.HttpStatusCode != HttpStatusCode.OK) {
					ErrorLogSavetoDB (deviceId,kubun,body);
				}
			}
			catch (Exception exception)
			{	
				ErrorLogSavetoDB (deviceId,kubun,body);
			}
		}

        private async static  Task SendOldErrorData()
        {
            try
            {
                // Entries are posted one at a time; a thrown error stops the loop and is
                // swallowed, leaving that entry and the rest queued for the next send.
                List<TB_DEBUG_SEND_ERROR_ITEM> listItem = await App.DataBase.getAllErrorLogAsync();
                VallaTro.AppLog.Log.Debug($"SendOldErrorData Total count : {listItem.Count}");
                foreach (var item in listItem)
                {
                    //Send to Server
                    var aPIResponse = await Network.WA4010PostAsync(new AppNet.Api.WA4010Request()
                    {

                        Deviceid = DependencyService.Get<VallaTro.Service.IGetDeviceID>().GetDeviceIDMethod(),
                        Body = item.body,
                        Kubun = item.kubun
                        

                    }).ConfigureAwait(false);
                    //check if API OK -> remove from DB 
                    if (aPIResponse.HttpStatusCode == HttpStatusCode.OK)
                    {
                        int result = await App.DataBase.deleteErrorLogItemAsync(item);
                        VallaTro.AppLog.Log.Debug($"SendOldErrorData delete count : {result}");
                    }
                }
            }
            catch (Exception exception)
            {

            }

        }

        public async static void ErrorLogSavetoDB(string deviceId,string kubun,string body){
			try{
                // A body identical to one already queued is not inserted again, so repeated
                // identical errors take up a single row.
                bool isBodyDuplicated = (await App.DataBase.getAllErrorLogAsync()).Exists(a => a.body == body);
                if (!isBodyDuplicated)
                {

                    TB_DEBUG_SEND_ERROR_ITEM item = new TB_DEBUG_SEND_ERROR_ITEM();
                    item.body = body;
                    item.deviceid = deviceId;
                    item.kubun = kubun;
                    await App.DataBase.InsertErrorLogAsync(item);
                }              
			}
			catch(Exception exception){
				VallaTro.Service.ExceptionCheck.DBExceptionCheck (exception, PageID.Other);
			}
		}

		public static string GetCrashlogBody(string pageId, string errormessage){
			// pageId and the message are joined with no separator and stored in the stackTrace
			// field.
			CrashlogBody crashlogBody = new CrashlogBody (pageId + errormessage);
			return Newtonsoft.Json.JsonConvert.SerializeObject (crashlogBody);
		}

        /// <summary>
        /// firebase等から送られたログのAPI送信用ボディ
        /// </summary>
        public class GetEventlogBody
        {
			
			/// <summary>
			/// Field initializers capture the time, culture, device and permission values when the
			/// object is constructed; the user-dependent fields keep these defaults when no user is
			/// signed in.
			/// </summary>
			public String systemTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:sss");
			public String locale = $"{System.Globalization.CultureInfo.CurrentCulture}";
			public String timeZone = $"{TimeZoneInfo.Local}";
			public String OS = DeviceInfo.Platform.ToString();
			public String OSversion = DeviceInfo.VersionString;
			public String appversion = DependencyService.Get<VallaTro.UI.Pages.IAppVersionService>().GetLocalAppVersion();
			public String groupId = "0";
			public String BrandId = "0";
			public String IsLogIn = "無";	
			public String VIPSTD = "";
			public String userId = App.Instance.userItem != null ? $"{App.Instance.userItem.User_id}" : "0" ;
			public String IsLikedRegisted = "";
			public int LikedCount;
			public String IsPushPermit = Settings.GetPushPermissionString();
			public String IsLocationPermit = Settings.GetLocationPermissionString();
			public String IsUsedCoupon = "無";
			public String LastUsedCouponCategory = Settings.GetLastUsedCouponCategory();
			public String eventName = "";
			public string propertyName = "";

			public GetEventlogBody(string EventName, string PropertyName, List<TB_PRODUCT_FAV_ITEM> productFavlist)
			{
				// The group, brand, login flag and member class are overwritten only when a user
				// is signed in.
				if (App.Instance.userItem != null) {
					this.groupId = App.Instance.userItem.Kiki_cd.ToString ();
					this.BrandId = App.Instance.userItem.Brand_id.ToString ();
					this.IsLogIn = "有";
					this.VIPSTD = App.Instance.userItem.Fre_kbn;
				}
				this.IsLikedRegisted = productFavlist.Count == 0 ? "無" : "有";
				this.LikedCount = productFavlist.Count;
				this.IsUsedCoupon = LastUsedCouponCategory.Equals (string.Empty) ? "無" : "有";
				this.eventName = EventName;
				this.propertyName = PropertyName;
			}

		}

		private class CrashlogBody
		{
			public String systemTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:sss");
			public String appversion = App.Instance.appversion;
			public String locale = $"{System.Globalization.CultureInfo.CurrentCulture}";
			public String timeZone = $"{TimeZoneInfo.Local}";
			public String OSversion = App.Instance.OSversion;
			public String deviceName = App.Instance.deviceName;
			public String userId = App.Instance.userItem != null ? $"{App.Instance.userItem.User_id}" : "0";
			public String stackTrace = "";

			public CrashlogBody(string stackTrace)
			{
				this.stackTrace = stackTrace;
			}
		}

		public static Dictionary<string, string> getAccessToken()
		{
			var headers = new Dictionary<string, string> ();
			try {
				// If reading the token throws, the header is still added with an empty value, so
				// the result always holds one Authorization entry.
				headers.Add ("Authorization", App.Instance.accessToken);
			} catch (Exception exception) {
				headers.Add ("Authorization", "");
			}
			return headers;
		}
	}
}
