using System;
using Microsoft.Maui.Storage;

namespace VallaTro
{
    /// <summary>
    /// アプリ設定（Preferences に保存）
    /// </summary>
    public static class Settings
    {
        const string KEY_LANGUAGE = "LANGUAGE";
        const string KEY_PUSH = "PUSH_INFO";
        const string KEY_POSITION = "POSITION_INFO";
        const string KEY_LAST_CATEGORY = "LAST_USED_COUPON_CATEGORY";
        const string KEY_CLOSE_ERROR_CODE = "CLOSE_ERROR_CODE";
        const string KEY_CLOSE_SHGRID = "CLOSE_SHGRID";
        const string KEY_CLOSE_GROUP_CD = "CLOSE_GROUP_CD";
        const string KEY_RANK = "RANK";
        const string KEY_SHOW_DIALOG = "IS_SHOW_DIALOG";
        const string KEY_IOS_SHOW_DIALOG = "IS_IOS_SHOW_DIALOG";
        const string KEY_DEVICE_AUTH = "DEVICE_AUTH";
        const string KEY_CURRENT_PAGE = "CURRENT_PAGE";
        const string KEY_TOTAL_PAGE = "TOTAL_PAGE";
        const string KEY_START_COUNT = "START_COUNT";
        const string KEY_SELECT_CATEGORY = "SELECT_CATEGORY_NAME";
        const string KEY_AREA = "AREA";
        const string KEY_TERM_AGREED = "IS_TERM_AGREED";
        const string KEY_WALK_THROUGH = "IS_WALK_THROUGH";
        // 旧アプリの保存キー
        const string KEY_OLD_USER_ID = "user_id";
        const string KEY_OLD_BRAND_ID = "brand_id";
        const string KEY_OLD_PASSWORD = "password";

        // 言語（0:日本語 1:中国語）
        public static int GetLanguage() => Preferences.Get(KEY_LANGUAGE, 0);
        public static void SetLanguage(int language) => Preferences.Set(KEY_LANGUAGE, language);

        // 端末権限
        public static void SetPushPermission(bool value) => Preferences.Set(KEY_PUSH, value);
        /// <summary>
        /// Returns the display text 有 or 無. An unset key reads as 無.
        /// </summary>
        public static string GetPushPermissionString() => Preferences.Get(KEY_PUSH, false) ? "有" : "無";
        public static void SetLocationPermission(bool value) => Preferences.Set(KEY_POSITION, value);
        public static bool GetLocationPermission() => Preferences.Get(KEY_POSITION, false);
        public static string GetLocationPermissionString() => GetLocationPermission() ? "有" : "無";

        // 最後に利用したクーポンのカテゴリ
        public static string GetLastUsedCouponCategory() => Preferences.Get(KEY_LAST_CATEGORY, "");
        /// <summary>
        /// Null is saved as "", so the getter returns "" whether the value was never set or was set
        /// to null.
        /// </summary>
        public static void SetLastUsedCouponCategory(string value) => Preferences.Set(KEY_LAST_CATEGORY, value ?? "");

        // 不具合報告用の最終エラー情報
        public static void SetCloseErrorCode(string value) => Preferences.Set(KEY_CLOSE_ERROR_CODE, value ?? "");
        public static string GetCloseErrorCode() => Preferences.Get(KEY_CLOSE_ERROR_CODE, "");
        public static void SetCloseShgrid(string value) => Preferences.Set(KEY_CLOSE_SHGRID, value ?? "");
        public static string GetCloseShgrid() => Preferences.Get(KEY_CLOSE_SHGRID, "");
        public static void SetCloseGroupCd(string value) => Preferences.Set(KEY_CLOSE_GROUP_CD, value ?? "");
        public static string GetCloseGroupCd() => Preferences.Get(KEY_CLOSE_GROUP_CD, "");

        // クーポン非表示ランク（カンマ区切り）
        public static string[] GetRANK() => Preferences.Get(KEY_RANK, "").Split(',', StringSplitOptions.RemoveEmptyEntries);

        // ブラウザ遷移の確認ダイアログで「今後は確認しない」を選んだか（true で確認しない）
        public static bool GetIsShowDialog() => Preferences.Get(KEY_SHOW_DIALOG, false);
        public static void SetIsShowDialog(bool value) => Preferences.Set(KEY_SHOW_DIALOG, value);
        public static bool GetIsIosShowDialog() => Preferences.Get(KEY_IOS_SHOW_DIALOG, false);
        public static void SetIsIOsShowDialog(bool value) => Preferences.Set(KEY_IOS_SHOW_DIALOG, value);

        // 端末認証
        public static void SetDeviceAuth(bool value) => Preferences.Set(KEY_DEVICE_AUTH, GetDeviceAuth(value));
        public static string GetDeviceAuth(bool value) => value ? "ON" : "OFF";
        public static string GetDeviceAuthString() => Preferences.Get(KEY_DEVICE_AUTH, "OFF");

        // 旧アプリからの移行
        public static string GetOldUserId() => Preferences.Get(KEY_OLD_USER_ID, "");
        public static string GetOldBrandId() => Preferences.Get(KEY_OLD_BRAND_ID, "");
        /// <summary>
        /// Removes the legacy user id, brand id and password together. SetupPage calls this on
        /// reaching the main page, so the old login can only be taken over before that.
        /// </summary>
        public static void ClearOldUserIdPassword()
        {
            Preferences.Remove(KEY_OLD_USER_ID);
            Preferences.Remove(KEY_OLD_BRAND_ID);
            Preferences.Remove(KEY_OLD_PASSWORD);
        }
        /// <summary>
        /// 旧アプリの設定（user_id / brand_id）は同じ Preferences にあり、移す物はない。
        /// 旧アプリのログインは規約同意・ウォークスルーの後のログイン画面で引き継ぐ（NewLoginModel.CheckIsLogin）
        /// </summary>
        public static void MigrateOldSettings()
        {
        }

        // 検索結果のページング
        public static void SetCurrentPage(int value) => Preferences.Set(KEY_CURRENT_PAGE, value);
        public static int GetCurrentPage() => Preferences.Get(KEY_CURRENT_PAGE, 0);
        public static void SetTotalPage(int value) => Preferences.Set(KEY_TOTAL_PAGE, value);
        public static int GetTotalPage() => Preferences.Get(KEY_TOTAL_PAGE, 0);
        public static void SetStartCount(int value) => Preferences.Set(KEY_START_COUNT, value);
        public static int GetStartCount() => Preferences.Get(KEY_START_COUNT, 0);
        // サジェストは常に先頭ページから取得する
        public static int GetSugestPage() => 0;

        // マップの選択カテゴリ
        public static void SetSeletcCategoryName(string value) => Preferences.Set(KEY_SELECT_CATEGORY, value ?? "");
        public static string GetSeletcCategoryName() => Preferences.Get(KEY_SELECT_CATEGORY, "");

        public static void SetArea(string value) => Preferences.Set(KEY_AREA, value ?? "");

        // 利用規約・ウォークスルー
        public static bool IsTermAgreed() => Preferences.Get(KEY_TERM_AGREED, false);
        public static void SetIsTermAgreed(bool value) => Preferences.Set(KEY_TERM_AGREED, value);
        public static string GetAgreeString(bool value) => value ? "同意する" : "同意しない";
        // ウォークスルー（0:未 1:済）。ウォークスルー画面の「IS_FIRST」も完了とみなす
        public static int GetIsWalkThrough() => Preferences.Get(KEY_WALK_THROUGH, Preferences.Get("IS_FIRST", true) ? 0 : 1);
        public static void SetIsWalkThrough(int value) => Preferences.Set(KEY_WALK_THROUGH, value);
    }
}
