/*
 * Routes the app's server calls: each typed wrapper fixes a path and response type and funnels
 * into SendAsync, which joins BaseUrl and the path, attaches the shared access token, sends the
 * body as JSON and wraps the reply in a NetworkResult. The token is fetched lazily by
 * GetTokenAsync, refreshed once after a 401, and kept in App.accessToken or, when that is
 * unavailable, in a private field. Connectivity failures ask the user whether to retry and
 * otherwise yield null, which every higher-level method here checks. LoadMasterDataAsync fetches
 * categories, areas and banners before saving any of them and records a brand signature in
 * Preferences, which AppCheckBrandAsync compares to decide whether to reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VallaTro.AppLog;
using VallaTro.AppNet.Api;
using VallaTro.DB;
using VallaTro.Models;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;

namespace VallaTro.AppNet
{
    /// <summary>
    /// 通信クラス（アプリサーバーへの全APIはここを通す）
    /// </summary>
    public static class Network
    {
        /// <summary>
        /// エラーコード
        /// </summary>
        public enum ErrorCode
        {
            None,
            NetworkError,
            Unauthorized,
            HttpError,
        }

        /// <summary>
        /// サーバーのベースURL（環境変数 VALLATRO_SERVER で上書き）
        /// アプリがサーバーのホスト上に組み立てるURLはすべてここを読む
        /// </summary>
        public static readonly string BaseUrl = NormalizeUrl(Environment.GetEnvironmentVariable("VALLATRO_SERVER") ?? "https://api.members-portal.example/");

        // 固定URL（バージョンチェック&緊急メンテナンス情報ファイル、URL管理ファイル）
        private const string path_version = "coa/apps/json/version.json";
        /// <summary>
        /// Both fixed paths are relative, so they are fetched from BaseUrl with the same token
        /// header as the APIs.
        /// </summary>
        private const string path_url_info = "coa/apps/json/url_info.json";
        // アクセストークン取得用アプリキー
        private const string app_key = "VALLATRO-APP-0001";
        /// <summary>
        /// Preferences key holding the Brand_id_Kiki_cd_Fre_kbn signature of the last completed
        /// master load; for Brand_id 3, Kiki_cd 5 and Fre_kbn "2" it holds "3_5_2".
        /// </summary>
        private const string key_brand_check = "BRAND_CHECK";

        /// <summary>
        /// One client is shared by every request; a request running past 30 seconds is cancelled
        /// and surfaces as TaskCanceledException, which SendAsync treats as a connectivity failure.
        /// </summary>
        private static readonly HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };
        /// <summary>
        /// Fallback store, read only while App.Instance is null or its accessToken is null.
        /// </summary>
        private static string token = "";

        /// <summary>
        /// Appends a trailing slash when it is absent, so that BaseUrl + path never joins the host
        /// and the first path segment without a separator.
        /// </summary>
        private static string NormalizeUrl(string url) => url.EndsWith("/") ? url : url + "/";

        /// <summary>
        /// アクセストークン（App.accessToken と同じ値）
        /// </summary>
        private static string AccessToken
        {
            // App's value wins whenever it is non-null, so a token written into App.accessToken
            // elsewhere is also used here.
            get { return App.Instance?.accessToken ?? token; }
            // Writes both stores, so either source returns the new token.
            set { token = value; if (App.Instance != null) { App.Instance.accessToken = value; } }
        }

        #region API
        /// <summary>
        /// Each wrapper below only fixes the path and the response type; all of them POST a JSON
        /// body through SendAsync.
        /// </summary>
        public static Task<NetworkResult<WA0020Response>> WA0020PostAsync(WA0020Request request) => PostAsync<WA0020Response>("api/WA0020", request);
        public static Task<NetworkResult<WA0030Response>> WA0030PostAsync(WA0030Request request) => PostAsync<WA0030Response>("api/WA0030", request);
        public static Task<NetworkResult<WA0040Response>> WA0040PostAsync(WA0040Request request) => PostAsync<WA0040Response>("api/WA0040", request);
        public static Task<NetworkResult<WA0060Response>> WA0060PostAsync(WA0060Request request) => PostAsync<WA0060Response>("api/WA0060", request);
        public static Task<NetworkResult<WA0100Response>> WA0100PostAsync(WA0100Request request) => PostAsync<WA0100Response>("api/WA0100", request);
        /// <summary>
        /// Takes a WA0100Request, which lets LoadMasterDataAsync send one request object to both
        /// WA0100 and WA0110.
        /// </summary>
        public static Task<NetworkResult<WA0110Response>> WA0110PostAsync(WA0100Request request) => PostAsync<WA0110Response>("api/WA0110", request);
        public static Task<NetworkResult<WA0200Response>> WA0200PostAsync(WA0200Request request) => PostAsync<WA0200Response>("api/WA0200", request);
        public static Task<NetworkResult<WA0320Response>> WA0320PostAsync(WA0320Request request) => PostAsync<WA0320Response>("api/WA0320", request);
        public static Task<NetworkResult<WA0330Response>> WA0330PostAsync(WA0330Request request) => PostAsync<WA0330Response>("api/WA0330", request);
        public static Task<NetworkResult<WA0340Response>> WA0340PostAsync(WA0340Request request) => PostAsync<WA0340Response>("api/WA0340", request);
        public static Task<NetworkResult<WA0350Response>> WA0350PostAsync(WA0350Request request) => PostAsync<WA0350Response>("api/WA0350", request);
        public static Task<NetworkResult<WA0360Response>> WA0360PostAsync(WA0360Request request) => PostAsync<WA0360Response>("api/WA0360", request);
        public static Task<NetworkResult<WA0370Response>> WA0370PostAsync(WA0370Request request) => PostAsync<WA0370Response>("api/WA0370", request);
        public static Task<NetworkResult<WA0380Response>> WA0380PostAsync(WA0380Request request) => PostAsync<WA0380Response>("api/WA0380", request);
        public static Task<NetworkResult<WA4010Response>> WA4010PostAsync(WA4010Request request) => PostAsync<WA4010Response>("api/WA4010", request);
        public static Task<NetworkResult<CouponLogGetResponse>> ApiCouponListPostAsync(CouponLogJson request) => PostAsync<CouponLogGetResponse>("api/couponlog", request);
        public static Task<NetworkResult<DebugLogGetResponse>> ApiDebugLogListPostAsync(DebugLogJson request) => PostAsync<DebugLogGetResponse>("api/debuglog", request);

        /// <summary>
        /// 基幹キーワード検索（GET、条件はクエリ文字列）
        /// </summary>
        public static Task<NetworkResult<FCAPI01Response>> FCAPI01GetAsync(FCAPI01Request request)
        {
            // Serializes the request with Json.NET so JsonProperty names become the keys, drops
            // null properties, and escapes names and values; for keyword "a b" and page 1 the
            // query is keyword=a%20b&page=1.
            var query = string.Join("&", JObject.FromObject(request).Properties()
                .Where(p => p.Value.Type != JTokenType.Null)
                .Select(p => $"{Uri.EscapeDataString(p.Name)}={Uri.EscapeDataString(p.Value.ToString())}"));
            // A GET with no body, so no Content-Type is set, but the token header is still
            // attached.
            return SendAsync<FCAPI01Response>(HttpMethod.Get, "api/FCAPI01?" + query, null);
        }

        /// <summary>
        /// 現在地取得基幹I/F（現在地周辺の特典一覧）
        /// </summary>
        public static Task<NetworkResult<LocationProductResponse>> AuthLocationSearchRequestAsync(string latitude, string longitude, string categoryId)
        {
            // Coordinates stay strings and are sent exactly as given, under the keys lat, lon and
            // category.
            return PostAsync<LocationProductResponse>("api/location_search", new Dictionary<string, string> { { "lat", latitude }, { "lon", longitude }, { "category", categoryId } });
        }

        /// <summary>
        /// 固定URLからバージョンチェック&緊急メンテナンス情報ファイルを取得
        /// </summary>
        public static Task<NetworkResult<VersionDataResponse>> VersionDataGetAsync() => SendAsync<VersionDataResponse>(HttpMethod.Get, path_version, null);

        /// <summary>
        /// URL管理ファイルを取得
        /// </summary>
        public static Task<NetworkResult<URLInfoResponse>> URLPostAsync() => SendAsync<URLInfoResponse>(HttpMethod.Get, path_url_info, null);
        #endregion

        #region 共通処理
        /// <summary>
        /// POST shorthand; retry defaults to true, so a 401 gets one token refresh.
        /// </summary>
        private static Task<NetworkResult<T>> PostAsync<T>(string path, object body) => SendAsync<T>(HttpMethod.Post, path, body);

        /// <summary>
        /// 送信（トークンが無ければ取得、401の場合はトークンを取り直して1回だけ再送）
        /// </summary>
        private static async Task<NetworkResult<T>> SendAsync<T>(HttpMethod method, string path, object body, bool retry = true)
        {
            try
            {
                // A token is fetched lazily on first use; if that fetch fails the request is still
                // sent, and a 401 reply triggers one more token attempt below.
                if (string.IsNullOrEmpty(AccessToken))
                {
                    await GetTokenAsync();
                }
                var request = new HttpRequestMessage(method, BaseUrl + path);
                // The raw token is the whole header value, with no scheme such as Bearer;
                // TryAddWithoutValidation skips checking the header format.
                request.Headers.TryAddWithoutValidation("Authorization", AccessToken);
                if (body != null)
                {
                    // Null properties are omitted from the body rather than sent as null.
                    request.Content = new StringContent(JsonConvert.SerializeObject(body, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json");
                }
                Log.Trace($"API送信 {method} {path}");
                using (var response = await client.SendAsync(request))
                {
                    // The body is read before the status check, so the raw text is available both
                    // for deserializing and for the returned result.
                    string content = await response.Content.ReadAsStringAsync();
                    // Only the first attempt retries: the recursive call passes false, so a second
                    // 401 falls through and is returned like any other status.
                    if (response.StatusCode == HttpStatusCode.Unauthorized && retry)
                    {
                        Log.Trace("401: トークンを再取得して再送する");
                        await GetTokenAsync();
                        return await SendAsync<T>(method, path, body, false);
                    }
                    // Non-2xx replies are deserialized too; if the body is not valid JSON for T,
                    // the result carries default(T) along with the status code and raw content.
                    T obj = default(T);
                    try
                    {
                        obj = JsonConvert.DeserializeObject<T>(content);
                    }
                    catch (Exception e)
                    {
                        Log.Debug($"{path} {e.Message}");
                    }
                    return new NetworkResult<T>(obj, response.StatusCode, content, response.Headers);
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                // Only transport failures and timeouts reach here; other exceptions, such as
                // invalid JSON in a token reply, propagate to the caller.
                Log.Debug($"{path} {e}");
                // 通信不可：再試行を確認する
                try
                {
                    // A true result from the dialog repeats the whole call with the current retry
                    // flag, and this repeats for as long as the dialog keeps returning true.
                    if (await AlertDialog.DisplayAlertNoInternet(string.Empty, Translator.Instance["RCAPI_016"], Translator.Instance["retry"], Translator.Instance["btn_close"]))
                    {
                        return await SendAsync<T>(method, path, body, retry);
                    }
                }
                catch (Exception ex)
                {
                    Log.Debug($"{ex}");
                }
                // Null means the call was abandoned after a connectivity failure.
                return null;
            }
        }

        /// <summary>
        /// アクセストークンを取得する
        /// </summary>
        private static async Task<bool> GetTokenAsync()
        {
            // Builds the body {"app_key": ...} from the constant's name and value.
            var content = new StringContent(JsonConvert.SerializeObject(new { app_key }), Encoding.UTF8, "application/json");
            // Posts directly with the shared client, bypassing SendAsync, so no Authorization
            // header, retry or dialog applies and exceptions propagate.
            using (var response = await client.PostAsync(BaseUrl + "api/token", content))
            {
                // Any status other than exactly 200 clears the stored token, so the next SendAsync
                // tries again.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    AccessToken = "";
                    return false;
                }
                // A missing access_token key casts to null and becomes "", which makes the method
                // return false.
                AccessToken = (string)JObject.Parse(await response.Content.ReadAsStringAsync())["access_token"] ?? "";
                return AccessToken != "";
            }
        }
        #endregion

        #region アカウント・マスタ
        /// <summary>
        /// アクセストークンの確認（force:取り直す）。取得できなかった場合 true（以降の処理を止める）
        /// </summary>
        public static async Task<bool> AccountCheck(bool force)
        {
            try
            {
                // Without force, an existing token counts as success and no request is made.
                if (!force && !string.IsNullOrEmpty(AccessToken))
                {
                    return false;
                }
                // Negated because true here means failure; an exception, including a network
                // error, also returns true.
                return !await GetTokenAsync();
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
                return true;
            }
        }

        /// <summary>
        /// 会員情報を取り直してユーザー情報TBLを更新する（会員が無効になった場合はアプリ初期化）
        /// </summary>
        public static async Task AccountInfoUpdate()
        {
            try
            {
                var user = await App.DataBase.GetUserItemAsync();
                // There is nothing to refresh until a member has been saved.
                if (user == null) { return; }
                // User_id and Brand_id are read with .Value, so a stored user missing either
                // throws, and the catch below logs it.
                var result = await WA0060PostAsync(new WA0060Request { User_id = user.User_id.Value, Brand_id = user.Brand_id.Value });
                // A transport failure, a non-200 status or an unreadable body leaves the stored
                // user unchanged, with no message shown.
                if (result == null || result.HttpStatusCode != HttpStatusCode.OK || result.DeserializedObject == null) { return; }
                var response = result.DeserializedObject;
                // Every non-zero code is recorded as WA0060_<code>, for example "WA0060_1000";
                // 1000 stops here and keeps the stored user, while any other code resets the app
                // through InitApp.
                if (response.Error_code != 0)
                {
                    Settings.SetCloseErrorCode($"WA0060_{response.Error_code}");
                    if (response.Error_code != 1000)
                    {
                        Log.Trace("会員情報が無効：アプリ初期化");
                        await App.DataBase.InitApp();
                    }
                    return;
                }
                // A zero code whose fields fail IsValid is ignored, and the previous user is kept.
                if (response.IsValid())
                {
                    await App.DataBase.saveUserItem(response);
                    // Reloads the saved row, so App.userItem reflects the table rather than the
                    // raw response.
                    if (App.Instance != null) { App.Instance.userItem = await App.DataBase.GetUserItemAsync(); }
                }
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }

        /// <summary>
        /// お気に入りの同期（掲載終了した特典をお気に入りTBLから削除）0:正常
        /// </summary>
        public static async Task<int> UpdateFavDate()
        {
            try
            {
                // Prefers the in-memory user and falls back to the table.
                var user = App.Instance?.userItem ?? await App.DataBase.GetUserItemAsync();
                List<TB_PRODUCT_FAV_ITEM> favs = await App.DataBase.GetProductFav();
                // No request is sent when there is no user or no favourite, and both cases count
                // as success.
                if (user == null || favs.Count == 0) { return 0; }
                // Both packs are comma-joined in the same order, so the n-th request number pairs
                // with the n-th group code.
                var result = await WA0340PostAsync(new WA0340Request
                {
                    Request_no_pack = string.Join(",", favs.Select(a => a.request_no)),
                    Vc_tokuten_group_cd_pack = string.Join(",", favs.Select(a => a.vc_tokuten_group_cd)),
                    Brand_id = user.Brand_id,
                    Kiki_cd = user.Kiki_cd ?? 0,
                });
                // -1 stands for a transport or HTTP failure, kept apart from server error codes,
                // which are returned as they are.
                if (result == null || result.HttpStatusCode != HttpStatusCode.OK || result.DeserializedObject == null) { return -1; }
                var response = result.DeserializedObject;
                // 1000 is handled like 0 and goes on to the pruning below.
                if (response.Error_code != 0 && response.Error_code != 1000) { return response.Error_code; }
                // With no Values, for example on code 1000, the list is empty and every favourite
                // is deleted.
                var values = response.Values ?? new List<Models.TeldaVo.FavProduct>();
                // A favourite survives only if some returned item matches both its request number
                // and its group code; with favourites (1, x) and (2, y) and only (1, x) returned,
                // (2, y) is deleted.
                foreach (var fav in favs.Where(f => !values.Any(v => v.Request_no == f.request_no && v.Vc_tokuten_group_cd == f.vc_tokuten_group_cd)))
                {
                    await App.DataBase.DeleteProductFavSplashAsync(fav, $"{fav.user_id}");
                }
                return 0;
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
                // Exceptions, including ones from the database, map to the same -1 as a failed
                // request.
                return -1;
            }
        }

        /// <summary>
        /// マスタ情報（カテゴリ WA0100・エリア WA0110・バナー WA0200）を取得してTBLに保存する 0:正常
        /// </summary>
        private static async Task<int> LoadMasterDataAsync(TB_USER_ITEM user)
        {
            // The same request object goes to both WA0100 and WA0110; missing IDs fall back to 0.
            var master = new WA0100Request { Brand_id = user.Brand_id ?? 0, Kiki_cd = user.Kiki_cd ?? 0 };

            // A null result, null body, non-zero code or failed IsValid returns 100 before the
            // area call is made, and nothing has been saved yet.
            var category = (await WA0100PostAsync(master))?.DeserializedObject;
            if (category == null || category.Error_code != 0 || !category.IsValid()) { return 100; }
            var categories = new List<TB_CATEGORY_ITEM>();
            var subCategories = new List<TB_SUB_CATEGORY_ITEM>();
            // Categories keep their server order as index i; each subcategory gets its parent's
            // Ctgr_id, or 0 if that is null, and its index j within that parent, which restarts at
            // 0 for every category.
            for (int i = 0; i < category.Values.Count; i++)
            {
                categories.Add(new TB_CATEGORY_ITEM(category.Values[i], i));
                var subs = category.Values[i].Sub_categories ?? new List<Models.TeldaVo.SubCategory>();
                for (int j = 0; j < subs.Count; j++)
                {
                    subCategories.Add(new TB_SUB_CATEGORY_ITEM(subs[j], category.Values[i].Ctgr_id ?? 0, j));
                }
            }

            var area = (await WA0110PostAsync(master))?.DeserializedObject;
            // Returns 110 on the same conditions as the category check, and the category lists
            // built above are discarded.
            if (area == null || area.Error_code != 0 || !area.IsValid()) { return 110; }
            var locals = new List<TB_LOCAL_ITEM>();
            var kens = new List<TB_KEN_ITEM>();
            var districts = new List<TB_DISTRICT_ITEM>();
            foreach (var local in area.Local_cds)
            {
                // Indexes here are running counts across the whole tree, not positions within a
                // parent: the first ken of the second local gets the number of kens added before
                // it.
                locals.Add(new TB_LOCAL_ITEM(local, locals.Count));
                foreach (var ken in local.Ken_cds ?? new List<Models.TeldaVo.Ken>())
                {
                    kens.Add(new TB_KEN_ITEM(ken, local.Local_cd, kens.Count));
                    foreach (var district in ken.District_cds ?? new List<Models.TeldaVo.District>())
                    {
                        districts.Add(new TB_DISTRICT_ITEM(district, ken.Ken_cd ?? 0, districts.Count));
                    }
                }
            }

            var banner = (await WA0200PostAsync(new WA0200Request { Brand_id = user.Brand_id ?? 0, Fre_kbn = user.Fre_kbn, Count = 10 }))?.DeserializedObject;
            // Unlike the other two calls, code 1000 is accepted here as long as IsValid passes,
            // and missing Values then give an empty banner list.
            if (banner == null || (banner.Error_code != 0 && banner.Error_code != 1000) || !banner.IsValid()) { return 200; }
            // The index overload of Select numbers the banners 0, 1, 2 and so on in server order.
            var banners = (banner.Values ?? new List<Models.TeldaVo.HomeBanner>()).Select((b, i) => new TB_HOME_ITEM(b, i)).ToList();

            // The saves start only after all three calls have succeeded, so a failed call leaves
            // every table as it was.
            await App.DataBase.SaveTbCategoryItemAsync(categories);
            await App.DataBase.SaveTbSubCategoryItemAsync(subCategories);
            await App.DataBase.SaveTbLocalItemAsync(locals);
            await App.DataBase.SaveTbKenItemAsync(kens);
            await App.DataBase.SaveTbDistritItemAsync(districts);
            await App.DataBase.SaveTbHomeItemAsync(banners);
            // Written last, after the tables are saved, so AppCheckBrandAsync skips a reload only
            // when a load has completed for this combination.
            Preferences.Set(key_brand_check, $"{user.Brand_id}_{user.Kiki_cd}_{user.Fre_kbn}");
            // 0 means success; 100, 110 and 200 name the failing step, and callers prefix them
            // with WA0 to get the API name.
            return 0;
        }

        /// <summary>
        /// 全データ取得（マスタ情報）→ メイン画面表示（端末認証方式Aの場合はロック解除を行う）
        /// </summary>
        public static async Task getFirstAllData(bool isAuth)
        {
            try
            {
                // Without a stored user, master loading is skipped but the main page is still set
                // up.
                var user = await App.DataBase.GetUserItemAsync();
                if (user != null)
                {
                    int code = await LoadMasterDataAsync(user);
                    if (code != 0)
                    {
                        // For code 110 this records "WA0110", the name of the API that failed.
                        Settings.SetCloseErrorCode($"WA0{code}");
                        ErrorLogSend.Log(App.Instance.deviceID, "1", ErrorLogSend.GetCrashlogBody("getFirstAllData", $"WA0{code}"));
                    }
                }
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
            // Sits outside the try, so a failed or throwing master load does not stop the main
            // page from being set up.
            App.Instance.applicationCoordinator.SetupPage(XamarinInitPage.Main);
            if (isAuth)
            {
                // IsAuthed is reset before ForeGroundCommand, which runs only when
                // MyShell.Instance exists.
                App.Instance.IsAuthed = false;
                MyShell.Instance?.ForeGroundCommand();
            }
        }

        /// <summary>
        /// ブランドチェック（ログイン・会員情報更新後、ブランド・会員区分が変わっていればマスタ情報を取り直す）
        /// </summary>
        public static async void AppCheckBrandAsync(string pageName, bool isAlert = true)
        {
            // Declared async void, so callers cannot await it and every error has to be caught
            // inside, as the catch below does.
            try
            {
                var user = await App.DataBase.GetUserItemAsync();
                if (user == null) { return; }
                // Compares against the signature written by LoadMasterDataAsync: if brand, Kiki_cd
                // and Fre_kbn are unchanged, no API call is made, while a Fre_kbn change from "1"
                // to "2" gives a different string and triggers a reload.
                if (Preferences.Get(key_brand_check, "") == $"{user.Brand_id}_{user.Kiki_cd}_{user.Fre_kbn}") { return; }
                int code = await LoadMasterDataAsync(user);
                if (code == 0) { return; }
                Settings.SetCloseErrorCode($"WA0{code}");
                ErrorLogSend.Log(App.Instance.deviceID, "1", ErrorLogSend.GetCrashlogBody(pageName, $"WA0{code}"));
                // With isAlert false, the failure is recorded and logged without showing a dialog.
                if (isAlert)
                {
                    await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_025"], Translator.Instance["btn_close"]);
                }
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }

        /// <summary>
        /// キーワード検索結果の申込書番号から商品情報を取得する（WA0350）
        /// </summary>
        public static async Task<WA0350Response> searchGoods(List<KeyWordResultItem> items, string pageId)
        {
            // With no user at all, Kiki_cd falls back to 0 and Brand_id is null, which the body
            // serializer omits.
            var user = App.Instance?.userItem ?? await App.DataBase.GetUserItemAsync();
            var result = await WA0350PostAsync(new WA0350Request
            {
                Request_no_pack = string.Join(",", items.Select(a => a.Request_no).Distinct()),
                Kiki_cd = user?.Kiki_cd ?? 0,
                Brand_id = user?.Brand_id,
            });
            // Null here means SendAsync gave up after a connectivity failure.
            if (result == null) { return null; }
            if (result.HttpStatusCode != HttpStatusCode.OK)
            {
                // The alert is started but not awaited, so null is returned while it may still be
                // on screen.
                checkErrorHttpStatus(result.HttpStatusCode);
                return null;
            }
            var response = result.DeserializedObject;
            // Only a zero code is checked with IsValid; a non-zero code is returned for the caller
            // to handle, and a missing body is logged and returns null.
            if (response == null || (response.Error_code == 0 && !response.IsValid()))
            {
                ErrorLogSend.Log(App.Instance?.deviceID, "1", ErrorLogSend.GetCrashlogBody(pageId, Translator.Instance["RCAPI_025"]));
                return null;
            }
            return response;
        }

        /// <summary>
        /// HTTPステータスエラーの表示
        /// </summary>
        public static async void checkErrorHttpStatus(HttpStatusCode code)
        {
            // Callers continue without waiting; for status 503 this records "HTTP_503" and appends
            // "（HTTP 503）" to the message.
            try
            {
                Settings.SetCloseErrorCode($"HTTP_{(int)code}");
                await AlertDialog.DisplayAlert(null, $"{Translator.Instance["RCAPI_025"]}（HTTP {(int)code}）", Translator.Instance["btn_close"]);
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }
        #endregion
    }
}
