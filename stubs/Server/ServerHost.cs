// Stand-in for the VallaTro app server (member login WA0020-0060, master data WA0100/0110/0200, benefits
// WA0320-0380, logs WA4010, keyword search FCAPI01, location search, version and URL-info files).
// Every answer is computed from the request and data.json.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace VallaTro.Server;

public static class ServerHost
{
    /// <summary>Starts the server on 127.0.0.1:port (0 = any free port); returns the app and its base URL ("http://127.0.0.1:N/").</summary>
    public static async Task<(WebApplication App, string BaseUrl)> StartAsync(int port = 0, string dataPath = null)
    {
        var store = new Store(JsonNode.Parse(File.ReadAllText(dataPath ?? Path.Combine(AppContext.BaseDirectory, "data.json"))).AsObject());
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        var app = builder.Build();
        store.Map(app);
        await app.StartAsync();
        store.BaseUrl = app.Urls.First().TrimEnd('/') + "/";
        return (app, store.BaseUrl);
    }
}

/// <summary>The server's data (data.json plus generated products) and its endpoints.</summary>
public class Store
{
    readonly JsonObject data;
    readonly List<JsonObject> products = new();
    readonly ConcurrentDictionary<string, DateTime> tokens = new();
    readonly HashSet<string> usedPasswords = new();
    public readonly ConcurrentBag<(string Kind, string DeviceId, string Body)> Logs = new();
    /// <summary>このサーバーのURL（data.json の相対URLはここを基準にする）</summary>
    public string BaseUrl { get; set; }
    string Url(string path) => new Uri(new Uri(BaseUrl), path).ToString();

    public Store(JsonObject data)
    {
        this.data = data;
        // 商品: "repeat": N の雛形は N 件に展開する（申込書番号を連番にする）
        foreach (var p in data["products"].AsArray().Select(n => n.AsObject()))
        {
            int repeat = (int?)p["repeat"] ?? 1;
            for (int i = 0; i < repeat; i++)
            {
                var copy = p.DeepClone().AsObject();
                copy["request_no"] = $"{int.Parse((string)p["request_no"]) + i:D7}";
                if (repeat > 1) copy["shohin_name"] = $"{p["shohin_name"]} {i + 1}";
                products.Add(copy);
            }
        }
    }

    static string S(JsonNode n) => n == null ? null : n.ToString();
    static int? I(JsonNode n) => int.TryParse(S(n), out var v) ? v : null;
    static List<string> Pack(JsonNode n) => string.IsNullOrEmpty(S(n)) ? new() : S(n).Split(',').Select(s => s.Trim()).ToList();
    static JsonObject Ok(JsonObject o = null) { o ??= new(); o["error_code"] = 0; o["error_message"] = ""; return o; }
    static JsonObject Err(int code, string message, JsonObject o = null) { o ??= new(); o["error_code"] = code; o["error_message"] = message; return o; }
    static JsonObject NoData(string list = "values") => Err(1000, "該当するデータがありません。", new JsonObject { [list] = new JsonArray() });
    JsonArray Arr(string name) => data[name].AsArray();

    public void Map(WebApplication app)
    {
        // トークン必須（/api/token と固定ファイル以外）
        app.Use(async (ctx, next) =>
        {
            var path = ctx.Request.Path.Value ?? "";
            if (path.StartsWith("/api/") && path != "/api/token" && path != "/api/logs"
                && !(tokens.TryGetValue(ctx.Request.Headers.Authorization.ToString(), out var exp) && exp > DateTime.UtcNow))
            {
                ctx.Response.StatusCode = 401;
                await ctx.Response.WriteAsJsonAsync(new { error_code = 401, error_message = "Unauthorized" });
                return;
            }
            await next();
        });
        app.MapPost("/api/token", async (HttpRequest req) =>
        {
            var body = await Body(req);
            if (S(body["app_key"]) != S(data["app_key"])) return Results.Json(Err(403, "app_key が正しくありません。"), statusCode: 403);
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            tokens[token] = DateTime.UtcNow.AddMinutes((int?)data["token_minutes"] ?? 30);
            return Results.Json(new JsonObject { ["access_token"] = token, ["expires_in"] = ((int?)data["token_minutes"] ?? 30) * 60 });
        });
        Post(app, "WA0020", WA0020);
        Post(app, "WA0030", b => Login(Members().FirstOrDefault(m => I(m["brand_id"]) == I(b["brand_id"]) && S(m["user_id"]) == S(b["user_id"])), 2002, "簡単ログインに失敗しました。もう一度ログインしてください。"));
        Post(app, "WA0040", b => Login(Members().FirstOrDefault(m => I(m["brand_id"]) == I(b["brand_id"]) && S(m["login_id"]) == S(b["kijg_no"])
            && string.Equals(S(m["email"]), S(b["email_address"]), StringComparison.OrdinalIgnoreCase)), 2003, "入力された情報に該当する会員が見つかりません。"));
        Post(app, "WA0060", WA0060);
        Post(app, "WA0100", b => Brand(b) == null ? Err(2010, "ブランドが存在しません。") : Ok(new JsonObject { ["values"] = Categories() }));
        Post(app, "WA0110", b => Ok(new JsonObject { ["local_cds"] = Areas() }));
        Post(app, "WA0200", WA0200);
        Post(app, "WA0320", WA0320);
        Post(app, "WA0330", WA0330);
        Post(app, "WA0340", b => FavRows(Pack(b["request_no_pack"]).Zip(Pack(b["vc_tokuten_group_cd_pack"]))));
        Post(app, "WA0350", b => FavRows(Pack(b["request_no_pack"]).Distinct().SelectMany(r => Find(r) is JsonObject p ? Groups(p).Select(g => (r, S(g["vc_tokuten_group_cd"]))) : new[] { (r, (string)null) })));
        Post(app, "WA0360", WA0360);
        Post(app, "WA0370", WA0370);
        Post(app, "WA0380", WA0380);
        Post(app, "WA4010", b =>
        {
            try { Encoding.UTF8.GetString(Convert.FromBase64String(S(b["body"]) ?? "")); }
            catch (FormatException) { return Err(4001, "body が Base64 ではありません。"); }
            Logs.Add((S(b["kubun"]) == "2" ? "event" : "error", S(b["device_id"]), S(b["body"])));
            return Ok();
        });
        app.MapPost("/api/debuglog", async (HttpRequest req) => Results.Json(AddLogs("debug", await Body(req))));
        app.MapPost("/api/couponlog", async (HttpRequest req) => Results.Json(AddLogs("coupon", await Body(req))));
        app.MapGet("/api/logs", () => Results.Json(new JsonObject(new[] { "error", "event", "debug", "coupon" }
            .Select(k => KeyValuePair.Create(k, (JsonNode)Logs.Count(l => l.Kind == k))))));
        app.MapGet("/api/FCAPI01", FCAPI01);
        Post(app, "location_search", LocationSearch);
        // クラブサイトのアプリバナー: 会員にワンタイムパスワードを発行する（10分有効・1回限り）
        app.MapGet("/share/onetime", (long user_id) =>
        {
            if (!Members().Any(m => (long)m["user_id"] == user_id)) return Results.NotFound();
            lock (usedPasswords)
            {
                string pw;
                do pw = RandomNumberGenerator.GetInt32(1000000).ToString("D6"); while (Arr("onetime_passwords").Any(o => S(o["password"]) == pw));
                Arr("onetime_passwords").Add(new JsonObject { ["password"] = pw, ["user_id"] = user_id, ["valid_until"] = DateTime.Now.AddMinutes(10).ToString("s") });
                return Results.Text(pw);
            }
        });
        // クラブサイトの簡単ログイン（ログイン済の会員）: アプリに戻るリンク teldavoapp://login?value=暗号化(日時 + ブランド6桁 + 会員ID)
        app.MapGet("/share/AASC10511.cfm", (long brand_id, long user_id) =>
            !Members().Any(m => (long)m["user_id"] == user_id && (long)m["brand_id"] == brand_id) ? Results.NotFound()
            : Results.Text("teldavoapp://login?value=" + Uri.EscapeDataString(Encrypt($"{DateTime.Now:yyyyMMddHHmmss}{brand_id:D6}{user_id}", "login_link_aes"))));
        app.MapGet("/coa/apps/json/version.json", () => Results.Json(data["version"]));
        app.MapMethods("/coa/apps/json/url_info.json", new[] { "GET", "POST" }, () =>
            Results.Json(new JsonObject(data["url_info"].AsObject().Select(kv => KeyValuePair.Create(kv.Key, (JsonNode)Url($"coa/apps/html/{kv.Key}.html?lang=ja"))))));
        app.MapMethods("/coa/apps/html/{name}.html", new[] { "GET", "HEAD" }, (string name) => data["url_info"][name] is JsonNode title
            ? Results.Content($"<html><body><h1>{title}</h1></body></html>", "text/html; charset=utf-8") : Results.NotFound());
        // アプリが固定パスで読む画像（ウォークスルー、ログイン、ご案内）とクラブサイトの特典画像（site_url + image_file_name）: 絵は無いので空白のプレースホルダー（1x1 GIF）
        foreach (var img in new[] { "/apps/img/{name}", "/coa/apps/img/{name}" }.Concat(Arr("brands").Select(b => $"/{S(b["site_url"])}img/{{**name}}")))
            app.MapMethods(img, new[] { "GET", "HEAD" }, (string name) => new[] { ".gif", ".jpg", ".png" }.Contains(Path.GetExtension(name))
                ? Results.File(Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw=="), "image/gif") : Results.NotFound());
    }

    static async Task<JsonObject> Body(HttpRequest req)
    {
        try { return (await JsonNode.ParseAsync(req.Body)) as JsonObject ?? new(); }
        catch (System.Text.Json.JsonException) { return new(); }
    }

    static void Post(WebApplication app, string api, Func<JsonObject, JsonObject> handler) =>
        app.MapPost("/api/" + api, async (HttpRequest req) => Results.Json(handler(await Body(req))));

    JsonObject AddLogs(string kind, JsonObject body)
    {
        // 配列（またはオブジェクト内の配列）の各要素を1件として保存
        var items = body.Select(kv => kv.Value).OfType<JsonArray>().SelectMany(a => a).ToList();
        foreach (var item in items.Count > 0 ? items : new List<JsonNode> { body }) Logs.Add((kind, null, item?.ToJsonString()));
        return new JsonObject { ["code"] = "10000" };
    }

    #region 会員
    IEnumerable<JsonObject> Members() => Arr("members").Select(n => n.AsObject());
    JsonObject Brand(JsonObject b) => Arr("brands").Select(n => n.AsObject()).FirstOrDefault(x => I(x["brand_id"]) == I(b["brand_id"]));
    JsonObject Member(JsonObject b) => Members().FirstOrDefault(m => S(m["user_id"]) == S(b["user_id"]) && I(m["brand_id"]) == I(b["brand_id"]));

    JsonObject WA0020(JsonObject b)
    {
        string pw = S(b["onetime_password"]);
        JsonNode otp;
        lock (usedPasswords)
        {
            otp = Arr("onetime_passwords").FirstOrDefault(o => S(o["password"]) == pw);
            if (otp == null || usedPasswords.Contains(pw) || DateTime.Parse(S(otp["valid_until"])) < DateTime.Now)
                return Err(2001, "ワンタイムパスワードが正しくないか、有効期限が切れています。");
            usedPasswords.Add(pw);
        }
        return Login(Members().FirstOrDefault(m => S(m["user_id"]) == S(otp["user_id"])), 2001, "ワンタイムパスワードが正しくありません。");
    }

    JsonObject Login(JsonObject m, int errorCode, string message)
    {
        if (m == null) return Err(errorCode, message);
        var brand = Brand(m);
        return Ok(new JsonObject
        {
            ["user_id"] = (long)m["user_id"], ["brand_name"] = S(brand["brand_name"]), ["brand_id"] = (int)brand["brand_id"],
            ["kiki_cd"] = (int)brand["kiki_cd"], ["br_url_w_sp"] = Url(S(brand["site_url"])), ["fre_kbn"] = S(m["fre_kbn"]), ["t_user_id2"] = S(m["t_user_id2"]),
        });
    }

    JsonObject WA0060(JsonObject b)
    {
        var m = Member(b);
        if (m == null) return Err(2004, "会員情報が取得できませんでした。再度ログインしてください。");
        var res = Login(m, 2004, "");
        // 個人情報はアプリの Utils.DecryptAES256 と同じ AES-256-CBC/PKCS7（Base64）で暗号化する
        foreach (var kv in m["personal"].AsObject()) res[kv.Key] = Encrypt(S(kv.Value));
        return res;
    }

    string Encrypt(string value, string keys = "aes")
    {
        using var aes = Aes.Create();
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.Key = Encoding.UTF8.GetBytes(S(data[keys]["key"]));
        aes.IV = Encoding.UTF8.GetBytes(S(data[keys]["iv"]));
        var bytes = Encoding.UTF8.GetBytes(value);
        return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
    }
    #endregion

    #region マスタ
    JsonArray Categories() => new(Arr("categories").Select(c => (JsonNode)new JsonObject
    {
        ["ctgr_id"] = (int)c["ctgr_id"], ["cat_nm"] = S(c["cat_nm"]), ["url"] = S(c["url"]) ?? "", ["url_flag"] = S(c["url"]) == null ? 0 : 1,
        ["st_dt"] = 20200101, ["ed_dt"] = 20991231,
        ["sub_categories"] = new JsonArray(c["subs"].AsArray().Select(s => (JsonNode)new JsonObject
        {
            ["sub_ctgr_id"] = (int)s["id"], ["sub_cat_nm"] = S(s["name"]), ["sub_url"] = "", ["sub_st_dt"] = 20200101, ["sub_ed_dt"] = 20991231,
        }).ToArray()),
    }).ToArray());

    JsonArray Areas() => new(Arr("areas").Select(l => (JsonNode)new JsonObject
    {
        ["local_cd"] = S(l["local_cd"]), ["local_nm"] = S(l["local_nm"]),
        ["ken_cds"] = new JsonArray(l["kens"].AsArray().Select(k => (JsonNode)new JsonObject
        {
            ["ken_cd"] = (int)k["ken_cd"], ["ken_name"] = S(k["ken_name"]),
            ["district_cds"] = new JsonArray(k["districts"].AsArray().Select(d => (JsonNode)new JsonObject
            {
                ["district_cd"] = S(d["district_cd"]), ["district_name"] = S(d["district_name"]),
            }).ToArray()),
        }).ToArray()),
    }).ToArray());

    JsonObject WA0200(JsonObject b)
    {
        if (Brand(b) == null) return Err(2010, "ブランドが存在しません。");
        var list = Arr("banners").Where(x => (x["brands"] == null || x["brands"].AsArray().Any(n => I(n) == I(b["brand_id"])))
                && (x["fre_kbn"] == null || S(x["fre_kbn"]) == S(b["fre_kbn"])))
            .Take(I(b["count"]) ?? 10).Select(x => (JsonNode)new JsonObject
            {
                ["nm_content_meisai_id"] = (int)x["id"], ["banner_type"] = S(x["banner_type"]), ["img_url"] = S(x["img_url"]),
                ["banner_link_url"] = S(x["link_url"]), ["memo"] = S(x["memo"]),
            }).ToArray();
        return list.Length == 0 ? NoData() : Ok(new JsonObject { ["values"] = new JsonArray(list) });
    }
    #endregion

    #region 特典
    JsonObject Find(string requestNo) => products.FirstOrDefault(p => S(p["request_no"]) == requestNo);
    static IEnumerable<JsonObject> Groups(JsonObject p) => p["groups"].AsArray().Select(g => g.AsObject());

    // 特典（料金）: 一般料金と有料(VIP)・無料(STD)会員の割引率から会員料金を計算する
    static JsonObject Tokuten(JsonObject t)
    {
        int price = (int)t["price"];
        var o = new JsonObject
        {
            ["vc_tokuten_cd"] = S(t["cd"]), ["vc_tokuten_course_name"] = S(t["course"]), ["vc_tokuten_kbn_vip"] = "2", ["vc_tokuten_kbn_vip_text"] = "会員優待",
            ["vc_tokuten_kikan"] = S(t["kikan"]) ?? "通年", ["nm_ippan_ryoukin_from"] = price,
        };
        foreach (var kbn in new[] { "vip", "std" })
        {
            int rate = (int?)t[kbn + "_rate"] ?? 0;
            o[$"vc_waribikiritsu_flg_{kbn}"] = rate > 0 ? "1" : "0";
            if (rate > 0) o[$"nm_waribikiritsu_from_{kbn}"] = rate;
            o[$"vc_waribikigaku_flg_{kbn}"] = "0";
            o[$"vc_kaiin_ryoukingaku_flg_{kbn}"] = "0";
            o[$"nm_kaiin_ryoukingaku_from_{kbn}"] = price * (100 - rate) / 100;
        }
        return o;
    }

    static string Period(JsonObject p) => $"{S(p["from"]).Insert(6, "/").Insert(4, "/")}～{S(p["to"]).Insert(6, "/").Insert(4, "/")}";

    // 一覧行（FavProduct / ProductResult / InstantCoupon 共通）
    static JsonObject Row(JsonObject p, JsonObject g)
    {
        var o = Tokuten(g["tokutens"][0].AsObject());
        foreach (var (k, v) in new (string, JsonNode)[] {
            ("request_no", S(p["request_no"])), ("shisetsu_cd", S(p["shisetsu_cd"])), ("vc_tokuten_group_cd", S(g["vc_tokuten_group_cd"])),
            ("vc_tokuten_group_name", S(g["vc_tokuten_group_name"])), ("shohin_status", S(p["shohin_status"]) ?? "0"),
            ("image_file_name", S(p["image_file_name"])), ("shohin_name", S(p["shohin_name"])), ("comment", S(p["comment"])),
            ("copon_flag", S(p["copon_flag"]) ?? "0"), ("category", S(p["category"])), ("sub_category", S(p["sub_category"])),
            ("datekiyo_from_to", Period(p)) })
            o[k] = v;
        return o;
    }

    static bool Visible(JsonObject p, string freKbn) => S(p["fre_kbn"]) != "2" || freKbn == "2";

    JsonObject FavRows(IEnumerable<(string RequestNo, string GroupCd)> keys)
    {
        var rows = keys.Select(k => (p: Find(k.RequestNo), k.GroupCd)).Where(x => x.p != null)
            .Select(x => (x.p, g: Groups(x.p).FirstOrDefault(g => S(g["vc_tokuten_group_cd"]) == x.GroupCd)))
            .Where(x => x.g != null).Select(x => (JsonNode)Row(x.p, x.g)).ToArray();
        return rows.Length == 0 ? NoData() : Ok(new JsonObject { ["values"] = new JsonArray(rows) });
    }

    JsonObject WA0320(JsonObject b)
    {
        var p = Find(S(b["request_no"]));
        if (p == null) return Err(3001, "この特典は掲載を終了しました。");
        var g = Groups(p).FirstOrDefault(x => S(x["vc_tokuten_group_cd"]) == S(b["vc_tokuten_group_cd"])) ?? Groups(p).First();
        var res = Ok(new JsonObject
        {
            ["shisetsu_cd"] = S(p["shisetsu_cd"]), ["request_no"] = S(p["request_no"]), ["vc_tokuten_group_cd"] = S(g["vc_tokuten_group_cd"]),
            ["shohin_status"] = S(p["shohin_status"]) ?? "0", ["image_file_name"] = S(p["image_file_name"]), ["shohin_name"] = S(p["shohin_name"]),
            ["shohin_kana"] = S(p["shohin_kana"]) ?? "", ["shohin_ryaku"] = S(p["shohin_name"]).Length > 28 ? S(p["shohin_name"])[..28] : S(p["shohin_name"]),
            ["vc_tokuten_group_name"] = S(g["vc_tokuten_group_name"]), ["vc_tokuten_group_biko"] = S(g["biko"]) ?? "",
            ["da_tekiyo_from"] = int.Parse(S(p["from"])), ["da_tekiyo_to"] = int.Parse(S(p["to"])), ["vc_kinkyu"] = S(p["kinkyu"]),
            ["coupon_flg"] = S(p["copon_flag"]) ?? "0", ["coupon_url"] = S(p["coupon_url"]), ["read"] = S(p["read"]),
            ["shohin_riyo_url"] = S(p["riyo_url"]), ["category"] = S(p["category"]), ["sub_category"] = S(p["sub_category"]),
        });
        res["values"] = new JsonArray(g["tokutens"].AsArray().Select(t => (JsonNode)Tokuten(t.AsObject())).ToArray());
        return res;
    }

    JsonObject WA0330(JsonObject b)
    {
        string cd = S(b["shisetsu_cd"]);
        var shops = Arr("shops").Where(s => S(s["shisetsu_cd"]) == cd).Select(s => s.AsObject()).ToList();
        if (shops.Count == 0) return Err(1000, "該当する店舗がありません。", new JsonObject { ["shsetsu_cd"] = cd, ["values"] = new JsonArray() });
        var kenNames = Arr("areas").SelectMany(l => l["kens"].AsArray()).ToDictionary(k => (int)k["ken_cd"], k => S(k["ken_name"]));
        var res = Ok(new JsonObject
        {
            ["shsetsu_cd"] = cd,
            ["kens"] = new JsonArray(shops.Select(s => (int)s["ken_cd"]).Distinct().Select(k => (JsonNode)new JsonObject { ["ken_cd"] = k, ["ken_nm"] = kenNames.GetValueOrDefault(k) }).ToArray()),
            // 対応エリア: 住所のない（エリア単位で提供する）店舗のエリア。住所のある店舗は一覧で出す
            ["nm_areas"] = new JsonArray(shops.Where(s => s["address1"] == null).GroupBy(s => (int)s["area_id"]).Select(a => (JsonNode)new JsonObject { ["nm_area_id"] = a.Key, ["vc_area_nm"] = S(a.First()["area_nm"]) }).ToArray()),
        });
        var list = shops.Where(s => I(b["ken_cd"]) == null || (int)s["ken_cd"] == I(b["ken_cd"]))
            .Skip((I(b["seq_no_from"]) ?? 1) - 1).Take(I(b["count"]) ?? 100).Select(s => (JsonNode)new JsonObject
            {
                ["ch_tempo_cd"] = S(s["tempo_cd"]), ["vc_tempo_name"] = S(s["name"]), ["vc_tempo_kana"] = S(s["kana"]) ?? "", ["vc_eigyo_text"] = S(s["eigyo"]) ?? "",
                ["ken_cd"] = (int)s["ken_cd"], ["nm_area_id"] = (int)s["area_id"], ["nm_tempo_kihon_zip"] = S(s["zip"]),
                ["vc_tempo_kihon_address_1"] = S(s["address1"]), ["vc_tempo_kihon_address_2"] = S(s["address2"]) ?? "", ["vc_tempo_kihon_address_3"] = S(s["address3"]) ?? "",
                ["ch_toiawase_tel"] = S(s["tel"]), ["nm_map_keido"] = (double)s["lon"], ["nm_map_ido"] = (double)s["lat"],
            }).ToArray();
        res["values"] = new JsonArray(list);
        return res;
    }

    // カテゴリ検索・絞り込みの条件
    IEnumerable<JsonObject> Filter(JsonObject b) => products.Where(p =>
        Visible(p, S(b["fre_kbn"]))
        && (I(b["category"]) is not int c || c == 0 || I(p["category"]) == c)
        && (Pack(b["subcategory_pack"]) is var subs && (subs.Count == 0 || subs.Contains(S(p["sub_category"]))))
        && (Pack(b["shiborikomi_cd_pack"]) is var cds && (cds.Count == 0 || cds.Any(cd => p["shiborikomi"]?.AsArray().Any(n => S(n) == cd) == true)))
        && (string.IsNullOrEmpty(S(b["local_cd"])) || S(p["local_cd"]) == S(b["local_cd"]))
        && (I(b["ken_cd"]) is not int k || k == 0 || I(p["ken_cd"]) == k)
        && (Pack(b["district_cd_pack"]) is var ds && (ds.Count == 0 || ds.Contains(S(p["district_cd"])))));

    JsonObject WA0360(JsonObject b)
    {
        if (Member(b) is not JsonObject m) return Err(2004, "会員情報が取得できませんでした。再度ログインしてください。");
        b["fre_kbn"] ??= S(m["fre_kbn"]); // 会員区分が無ければ会員の区分で出す
        int from = I(b["seq_no_from"]) ?? 1;
        var rows = Filter(b).SelectMany(p => Groups(p).Select(g => Row(p, g))).ToList();
        var page = rows.Skip(from - 1).Take(I(b["count"]) ?? 100).Select((r, i) => { r["seq_no"] = from + i; return (JsonNode)r; }).ToArray();
        return page.Length == 0 ? NoData() : Ok(new JsonObject { ["values"] = new JsonArray(page) });
    }

    JsonObject WA0370(JsonObject b)
    {
        var cat = Arr("categories").FirstOrDefault(c => I(c["ctgr_id"]) == I(b["category"]));
        if (cat == null) return Err(1000, "該当するデータがありません。", new JsonObject { ["sub_categories"] = new JsonArray(), ["nm_shiborikomis"] = new JsonArray(), ["local_cds"] = new JsonArray() });
        var inCat = products.Where(p => I(p["category"]) == I(b["category"])).ToList();
        var used = inCat.SelectMany(p => p["shiborikomi"]?.AsArray().Select(S) ?? Enumerable.Empty<string>()).ToHashSet();
        return Ok(new JsonObject
        {
            ["sub_categories"] = new JsonArray(cat["subs"].AsArray().Select(s => (JsonNode)new JsonObject { ["sub_ctgr_id"] = (int)s["id"], ["sub_cat_nm"] = S(s["name"]) }).ToArray()),
            ["nm_shiborikomis"] = new JsonArray(Arr("shiborikomis").Where(s => used.Contains(S(s["ch_shiborikomi_cd"]))).Select(s => s.DeepClone()).ToArray()),
            ["local_cds"] = new JsonArray(inCat.GroupBy(p => S(p["local_cd"])).Select(l => (JsonNode)new JsonObject
            {
                ["local_cd"] = l.Key,
                ["ken_cds"] = new JsonArray(l.GroupBy(p => (int)p["ken_cd"]).Select(k => (JsonNode)new JsonObject
                {
                    ["ken_cd"] = k.Key,
                    ["district_cds"] = new JsonArray(k.Select(p => S(p["district_cd"])).Distinct().Select(d => (JsonNode)new JsonObject { ["district_cd"] = d }).ToArray()),
                }).ToArray()),
            }).ToArray()),
        });
    }

    JsonObject WA0380(JsonObject b)
    {
        var brand = Brand(b);
        if (brand == null) return Err(2010, "ブランドが存在しません。");
        var rows = (brand["recommended"]?.AsArray() ?? new JsonArray()).Select(r => Find(S(r))).Where(p => p != null)
            .Select(p => (JsonNode)Row(p, Groups(p).First())).ToArray();
        return rows.Length == 0 ? NoData() : Ok(new JsonObject { ["values"] = new JsonArray(rows) });
    }
    #endregion

    #region 検索
    IResult FCAPI01(HttpRequest req)
    {
        string Q(string k) => req.Query[k].ToString();
        static IResult Fail(int status, string code, string message) => Results.Json(new JsonObject
        {
            ["status"] = "99", ["errorInfo"] = new JsonObject { ["code"] = code, ["message"] = message }, ["totalCount"] = 0, ["totalPage"] = 0, ["currentPage"] = 0, ["requestNoList"] = new JsonArray(),
        }, statusCode: status);
        if (string.IsNullOrWhiteSpace(Q("keyWord"))) return Fail(400, "E0001", "keyWord is required");
        if (!int.TryParse(Q("rpp"), out int rpp) || rpp <= 0 || !int.TryParse(Q("pageNo"), out int pageNo) || pageNo <= 0) return Fail(400, "E0002", "rpp/pageNo is invalid");
        if (Brand(new JsonObject { ["brand_id"] = Q("brandid") }) == null) return Fail(403, "E0003", "brandid is not allowed");
        var cond = new JsonObject
        {
            ["fre_kbn"] = Q("chargeType"), ["category"] = Q("MIDDLECD"), ["subcategory_pack"] = Q("SMALLCD"),
            ["local_cd"] = Q("chihocd"), ["ken_cd"] = Q("kencd"), ["district_cd_pack"] = Q("areacd"),
        };
        var words = Q("keyWord").Split(new[] { ' ', '　' }, StringSplitOptions.RemoveEmptyEntries);
        // SMALLSHIBCD（"-" 区切り）: "小カテゴリ|0+絞り込みコード" はその絞り込みを持つ商品、それ以外はカテゴリID・小カテゴリID
        var shib = Q("SMALLSHIBCD").Split('-', StringSplitOptions.RemoveEmptyEntries);
        var codes = shib.Where(x => x.Contains('|')).Select(x => x.Split('|')[1].TrimStart('0')).Where(c => c != "").ToList(); // "0" はすべて
        var ids = shib.Where(x => !x.Contains('|')).ToList();
        var hits = Filter(cond).Where(p => (codes.Count == 0 || p["shiborikomi"]?.AsArray().Any(n => codes.Contains(S(n).TrimStart('0'))) == true)
            && (ids.Count == 0 || ids.Contains(S(p["category"])) || ids.Contains(S(p["sub_category"])))).Where(p => words.All(w => S(p["shohin_name"]).Contains(w, StringComparison.OrdinalIgnoreCase)
            || (S(p["shohin_kana"]) ?? "").Contains(w, StringComparison.OrdinalIgnoreCase))).ToList();
        return Results.Json(new JsonObject
        {
            ["status"] = "00", ["totalCount"] = hits.Count, ["totalPage"] = (hits.Count + rpp - 1) / rpp, ["currentPage"] = pageNo,
            ["requestNoList"] = new JsonArray(hits.Skip((pageNo - 1) * rpp).Take(rpp).Select(p => (JsonNode)new JsonObject
            {
                ["requestNo"] = S(p["request_no"]), ["name"] = S(p["shohin_name"]), ["screenCouponFlg"] = S(p["copon_flag"]) == "1" ? 1 : 0,
            }).ToArray()),
        });
    }

    // 現在地周辺の店舗の特典（店舗×特典、距離順）
    JsonObject LocationSearch(JsonObject b)
    {
        if (!double.TryParse(S(b["lat"]), out double lat) || !double.TryParse(S(b["lon"]), out double lon))
            return new JsonObject { ["return_code"] = "9001", ["rec_count"] = "0", ["hit_count"] = "0", ["store_list"] = new JsonArray() };
        string category = S(b["category"]) ?? "0";
        double km = (double?)data["location_radius_km"] ?? 20;
        var hits = Arr("shops").SelectMany(s => products.Where(p => S(p["shisetsu_cd"]) == S(s["shisetsu_cd"])).Select(p => (s, p)))
            .Where(x => category == "0" || S(x.p["category"]) == category || S(x.p["sub_category"]) == category)
            .Select(x => (x.s, x.p, d: Distance(lat, lon, (double)x.s["lat"], (double)x.s["lon"]))).Where(x => x.d <= km).OrderBy(x => x.d).ToList();
        var list = hits.Take(50).Select(x => (JsonNode)new JsonObject
        {
            ["lat"] = S(x.s["lat"]), ["lon"] = S(x.s["lon"]), ["icon_url"] = S(x.p["image_file_name"]),
            ["content"] = new JsonArray(new JsonObject { ["col"] = "NAME", ["text"] = S(x.p["shohin_name"]) },
                new JsonObject { ["col"] = "COL_20", ["text"] = S(x.p["sub_category"]) }, new JsonObject { ["col"] = "COL_11", ["text"] = S(x.p["request_no"]) }),
        }).ToArray();
        return new JsonObject { ["return_code"] = "0000", ["rec_count"] = $"{hits.Count}", ["hit_count"] = $"{list.Length}", ["store_list"] = new JsonArray(list) };
    }

    static double Distance(double lat1, double lon1, double lat2, double lon2)
    {
        double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLon = (lon2 - lon1) * r;
        double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin(dLon / 2), 2);
        return 6371 * 2 * Math.Asin(Math.Sqrt(a));
    }
    #endregion
}
