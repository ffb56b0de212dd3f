namespace VallaTro.Resx {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources_zh {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources_zh() {
        }
        
        /// <summary>
        ///   此类别使用的快取的资源管理员执行个体。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VallaTro.Resx.AppResources.zh", typeof(AppResources_zh).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   覆写目前执行緒的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string txt_bt_change_language_en {
            get {
                return ResourceManager.GetString("txt_bt_change_language_en", resourceCulture);
            }
        }
        
        internal static string txt_bt_change_language_zh {
            get {
                return ResourceManager.GetString("txt_bt_change_language_zh", resourceCulture);
            }
        }
        
        internal static string txt_bt_change_language_ja {
            get {
                return ResourceManager.GetString("txt_bt_change_language_ja", resourceCulture);
            }
        }
        
        internal static string txt_bt_login {
            get {
                return ResourceManager.GetString("txt_bt_login", resourceCulture);
            }
        }
        
        internal static string popup_update {
            get {
                return ResourceManager.GetString("popup_update", resourceCulture);
            }
        }
        
        internal static string txt_login_btn {
            get {
                return ResourceManager.GetString("txt_login_btn", resourceCulture);
            }
        }
        
        internal static string txt_bt_change_language {
            get {
                return ResourceManager.GetString("txt_bt_change_language", resourceCulture);
            }
        }
        
        internal static string txt_first_login {
            get {
                return ResourceManager.GetString("txt_first_login", resourceCulture);
            }
        }
        
        internal static string txt_note_login {
            get {
                return ResourceManager.GetString("txt_note_login", resourceCulture);
            }
        }
        
        internal static string txt_bt_login_other {
            get {
                return ResourceManager.GetString("txt_bt_login_other", resourceCulture);
            }
        }
        
        internal static string txt_note_login_mail {
            get {
                return ResourceManager.GetString("txt_note_login_mail", resourceCulture);
            }
        }
        
        internal static string txt_login_mail {
            get {
                return ResourceManager.GetString("txt_login_mail", resourceCulture);
            }
        }
        
        internal static string txt_login_password {
            get {
                return ResourceManager.GetString("txt_login_password", resourceCulture);
            }
        }
        
        internal static string txt_forget_pw_guide {
            get {
                return ResourceManager.GetString("txt_forget_pw_guide", resourceCulture);
            }
        }
        
        internal static string txt_cannot_login {
            get {
                return ResourceManager.GetString("txt_cannot_login", resourceCulture);
            }
        }
        
        internal static string force_update_title {
            get {
                return ResourceManager.GetString("force_update_title", resourceCulture);
            }
        }
        
        internal static string index_html {
            get {
                return ResourceManager.GetString("index_html", resourceCulture);
            }
        }
        
        internal static string show_guide {
            get {
                return ResourceManager.GetString("show_guide", resourceCulture);
            }
        }
        
        internal static string sub_show_guide {
            get {
                return ResourceManager.GetString("sub_show_guide", resourceCulture);
            }
        }
        
        internal static string webview_url_area_coupon {
            get {
                return ResourceManager.GetString("webview_url_area_coupon", resourceCulture);
            }
        }
        
        internal static string url_faq {
            get {
                return ResourceManager.GetString("url_faq", resourceCulture);
            }
        }
        
        internal static string membership_card {
            get {
                return ResourceManager.GetString("membership_card", resourceCulture);
            }
        }
        
        internal static string popular_coupon {
            get {
                return ResourceManager.GetString("popular_coupon", resourceCulture);
            }
        }
        
        internal static string area_coupon {
            get {
                return ResourceManager.GetString("area_coupon", resourceCulture);
            }
        }
        
        internal static string member_site {
            get {
                return ResourceManager.GetString("member_site", resourceCulture);
            }
        }
        
        internal static string receipt_collect {
            get {
                return ResourceManager.GetString("receipt_collect", resourceCulture);
            }
        }
        
        internal static string menu_title {
            get {
                return ResourceManager.GetString("menu_title", resourceCulture);
            }
        }
        
        internal static string push_permission_set {
            get {
                return ResourceManager.GetString("push_permission_set", resourceCulture);
            }
        }
        
        internal static string faq {
            get {
                return ResourceManager.GetString("faq", resourceCulture);
            }
        }
        
        internal static string Profile_Passport {
            get {
                return ResourceManager.GetString("Profile_Passport", resourceCulture);
            }
        }
        
        internal static string language_select {
            get {
                return ResourceManager.GetString("language_select", resourceCulture);
            }
        }
        
        internal static string privacy_policy {
            get {
                return ResourceManager.GetString("privacy_policy", resourceCulture);
            }
        }
        
        internal static string logout {
            get {
                return ResourceManager.GetString("logout", resourceCulture);
            }
        }
        
        internal static string guid_tip {
            get {
                return ResourceManager.GetString("guid_tip", resourceCulture);
            }
        }
        
        internal static string guid_tip_small {
            get {
                return ResourceManager.GetString("guid_tip_small", resourceCulture);
            }
        }
        
        internal static string expiration_date_title {
            get {
                return ResourceManager.GetString("expiration_date_title", resourceCulture);
            }
        }
        
        internal static string expiration_date_tip {
            get {
                return ResourceManager.GetString("expiration_date_tip", resourceCulture);
            }
        }
        
        internal static string expiration_date_tip_small {
            get {
                return ResourceManager.GetString("expiration_date_tip_small", resourceCulture);
            }
        }
        
        internal static string member_id_title {
            get {
                return ResourceManager.GetString("member_id_title", resourceCulture);
            }
        }
        
        internal static string member_id {
            get {
                return ResourceManager.GetString("member_id", resourceCulture);
            }
        }
        
        internal static string usage_rul_up {
            get {
                return ResourceManager.GetString("usage_rul_up", resourceCulture);
            }
        }
        
        internal static string usage_rule_middle {
            get {
                return ResourceManager.GetString("usage_rule_middle", resourceCulture);
            }
        }
        
        internal static string usage_rule_down {
            get {
                return ResourceManager.GetString("usage_rule_down", resourceCulture);
            }
        }
        
        internal static string language_select_title {
            get {
                return ResourceManager.GetString("language_select_title", resourceCulture);
            }
        }
        
        internal static string japanese {
            get {
                return ResourceManager.GetString("japanese", resourceCulture);
            }
        }
        
        internal static string english {
            get {
                return ResourceManager.GetString("english", resourceCulture);
            }
        }
        
        internal static string notice_detail {
            get {
                return ResourceManager.GetString("notice_detail", resourceCulture);
            }
        }
        
        internal static string notice_list_title {
            get {
                return ResourceManager.GetString("notice_list_title", resourceCulture);
            }
        }
        
        internal static string notice_detail_title {
            get {
                return ResourceManager.GetString("notice_detail_title", resourceCulture);
            }
        }
        
        internal static string string_show_area {
            get {
                return ResourceManager.GetString("string_show_area", resourceCulture);
            }
        }
        
        internal static string catalogy_selecte {
            get {
                return ResourceManager.GetString("catalogy_selecte", resourceCulture);
            }
        }
        
        internal static string area1 {
            get {
                return ResourceManager.GetString("area1", resourceCulture);
            }
        }
        
        internal static string area2 {
            get {
                return ResourceManager.GetString("area2", resourceCulture);
            }
        }
        
        internal static string area3 {
            get {
                return ResourceManager.GetString("area3", resourceCulture);
            }
        }
        
        internal static string area4 {
            get {
                return ResourceManager.GetString("area4", resourceCulture);
            }
        }
        
        internal static string area5 {
            get {
                return ResourceManager.GetString("area5", resourceCulture);
            }
        }
        
        internal static string area6 {
            get {
                return ResourceManager.GetString("area6", resourceCulture);
            }
        }
        
        internal static string area7 {
            get {
                return ResourceManager.GetString("area7", resourceCulture);
            }
        }
        
        internal static string area8 {
            get {
                return ResourceManager.GetString("area8", resourceCulture);
            }
        }
        
        internal static string area9 {
            get {
                return ResourceManager.GetString("area9", resourceCulture);
            }
        }
        
        internal static string area10 {
            get {
                return ResourceManager.GetString("area10", resourceCulture);
            }
        }
        
        internal static string catalogy {
            get {
                return ResourceManager.GetString("catalogy", resourceCulture);
            }
        }
        
        internal static string title_detail_coupon {
            get {
                return ResourceManager.GetString("title_detail_coupon", resourceCulture);
            }
        }
        
        internal static string detail_offline_title_page1 {
            get {
                return ResourceManager.GetString("detail_offline_title_page1", resourceCulture);
            }
        }
        
        internal static string detail_offline_title_page2 {
            get {
                return ResourceManager.GetString("detail_offline_title_page2", resourceCulture);
            }
        }
        
        internal static string detail_offline_date {
            get {
                return ResourceManager.GetString("detail_offline_date", resourceCulture);
            }
        }
        
        internal static string detail_offline_note {
            get {
                return ResourceManager.GetString("detail_offline_note", resourceCulture);
            }
        }
        
        internal static string lable_name {
            get {
                return ResourceManager.GetString("lable_name", resourceCulture);
            }
        }
        
        internal static string detail_coupon_member_lable {
            get {
                return ResourceManager.GetString("detail_coupon_member_lable", resourceCulture);
            }
        }
        
        internal static string string_note {
            get {
                return ResourceManager.GetString("string_note", resourceCulture);
            }
        }
        
        internal static string detail_offline_copyright_template {
            get {
                return ResourceManager.GetString("detail_offline_copyright_template", resourceCulture);
            }
        }
        
        internal static string template_url_member {
            get {
                return ResourceManager.GetString("template_url_member", resourceCulture);
            }
        }
        
        internal static string simple_chinese {
            get {
                return ResourceManager.GetString("simple_chinese", resourceCulture);
            }
        }
        
        internal static string privacy_title {
            get {
                return ResourceManager.GetString("privacy_title", resourceCulture);
            }
        }
        
        internal static string url_privacy {
            get {
                return ResourceManager.GetString("url_privacy", resourceCulture);
            }
        }
        
        internal static string url_forget_pw_guide {
            get {
                return ResourceManager.GetString("url_forget_pw_guide", resourceCulture);
            }
        }
        
        internal static string url_cannot_login {
            get {
                return ResourceManager.GetString("url_cannot_login", resourceCulture);
            }
        }
        
        internal static string url_member_site {
            get {
                return ResourceManager.GetString("url_member_site", resourceCulture);
            }
        }
        
        internal static string verson_update_notice {
            get {
                return ResourceManager.GetString("verson_update_notice", resourceCulture);
            }
        }
        
        internal static string url_encryption {
            get {
                return ResourceManager.GetString("url_encryption", resourceCulture);
            }
        }
        
        internal static string app_coupon_image_path {
            get {
                return ResourceManager.GetString("app_coupon_image_path", resourceCulture);
            }
        }
        
        internal static string zenkoku {
            get {
                return ResourceManager.GetString("zenkoku", resourceCulture);
            }
        }
        
        internal static string hokkaido {
            get {
                return ResourceManager.GetString("hokkaido", resourceCulture);
            }
        }
        
        internal static string tohoku {
            get {
                return ResourceManager.GetString("tohoku", resourceCulture);
            }
        }
        
        internal static string kanto {
            get {
                return ResourceManager.GetString("kanto", resourceCulture);
            }
        }
        
        internal static string koushinetsu {
            get {
                return ResourceManager.GetString("koushinetsu", resourceCulture);
            }
        }
        
        internal static string hokurikuTokai {
            get {
                return ResourceManager.GetString("hokurikuTokai", resourceCulture);
            }
        }
        
        internal static string kinki {
            get {
                return ResourceManager.GetString("kinki", resourceCulture);
            }
        }
        
        internal static string cyuugoku {
            get {
                return ResourceManager.GetString("cyuugoku", resourceCulture);
            }
        }
        
        internal static string shikoku {
            get {
                return ResourceManager.GetString("shikoku", resourceCulture);
            }
        }
        
        internal static string kyushu {
            get {
                return ResourceManager.GetString("kyushu", resourceCulture);
            }
        }
        
        internal static string okinawa {
            get {
                return ResourceManager.GetString("okinawa", resourceCulture);
            }
        }
        
        internal static string PP_ID {
            get {
                return ResourceManager.GetString("PP_ID", resourceCulture);
            }
        }
        
        internal static string json_zenkoku {
            get {
                return ResourceManager.GetString("json_zenkoku", resourceCulture);
            }
        }
        
        internal static string json_hokkaido {
            get {
                return ResourceManager.GetString("json_hokkaido", resourceCulture);
            }
        }
        
        internal static string json_tohoku {
            get {
                return ResourceManager.GetString("json_tohoku", resourceCulture);
            }
        }
        
        internal static string json_kanto {
            get {
                return ResourceManager.GetString("json_kanto", resourceCulture);
            }
        }
        
        internal static string json_koushinetsu {
            get {
                return ResourceManager.GetString("json_koushinetsu", resourceCulture);
            }
        }
        
        internal static string json_hokurikuTokai {
            get {
                return ResourceManager.GetString("json_hokurikuTokai", resourceCulture);
            }
        }
        
        internal static string json_kinki {
            get {
                return ResourceManager.GetString("json_kinki", resourceCulture);
            }
        }
        
        internal static string json_cyuugoku {
            get {
                return ResourceManager.GetString("json_cyuugoku", resourceCulture);
            }
        }
        
        internal static string json_shikoku {
            get {
                return ResourceManager.GetString("json_shikoku", resourceCulture);
            }
        }
        
        internal static string json_kyushu {
            get {
                return ResourceManager.GetString("json_kyushu", resourceCulture);
            }
        }
        
        internal static string json_okinawa {
            get {
                return ResourceManager.GetString("json_okinawa", resourceCulture);
            }
        }
        
        internal static string json_version {
            get {
                return ResourceManager.GetString("json_version", resourceCulture);
            }
        }
        
        internal static string txt_login_user_id {
            get {
                return ResourceManager.GetString("txt_login_user_id", resourceCulture);
            }
        }
        
        internal static string limit_time {
            get {
                return ResourceManager.GetString("limit_time", resourceCulture);
            }
        }
        
        internal static string title_popular_coupon {
            get {
                return ResourceManager.GetString("title_popular_coupon", resourceCulture);
            }
        }
        
        internal static string title_push_permission {
            get {
                return ResourceManager.GetString("title_push_permission", resourceCulture);
            }
        }
        
        internal static string json_rank {
            get {
                return ResourceManager.GetString("json_rank", resourceCulture);
            }
        }
        
        internal static string push_unread {
            get {
                return ResourceManager.GetString("push_unread", resourceCulture);
            }
        }
        
        internal static string btn_retry {
            get {
                return ResourceManager.GetString("btn_retry", resourceCulture);
            }
        }
        
        internal static string btn_close {
            get {
                return ResourceManager.GetString("btn_close", resourceCulture);
            }
        }
        
        internal static string language_current {
            get {
                return ResourceManager.GetString("language_current", resourceCulture);
            }
        }
        
        internal static string title_member_card {
            get {
                return ResourceManager.GetString("title_member_card", resourceCulture);
            }
        }
        
        internal static string sub_title_member_card {
            get {
                return ResourceManager.GetString("sub_title_member_card", resourceCulture);
            }
        }
        
        internal static string sub_popular_coupon {
            get {
                return ResourceManager.GetString("sub_popular_coupon", resourceCulture);
            }
        }
        
        internal static string title_coupon_list_area {
            get {
                return ResourceManager.GetString("title_coupon_list_area", resourceCulture);
            }
        }
        
        internal static string sub_title_coupon_list_area {
            get {
                return ResourceManager.GetString("sub_title_coupon_list_area", resourceCulture);
            }
        }
        
        internal static string cafeteria_plan {
            get {
                return ResourceManager.GetString("cafeteria_plan", resourceCulture);
            }
        }
        
        internal static string Auth_Explain {
            get {
                return ResourceManager.GetString("Auth_Explain", resourceCulture);
            }
        }
        
        internal static string Auth_Cancel {
            get {
                return ResourceManager.GetString("Auth_Cancel", resourceCulture);
            }
        }
        
        internal static string like_count0 {
            get {
                return ResourceManager.GetString("like_count0", resourceCulture);
            }
        }
        
        internal static string tab_title_one_tap_coupon {
            get {
                return ResourceManager.GetString("tab_title_one_tap_coupon", resourceCulture);
            }
        }
        
        internal static string tab_title_earn_gift {
            get {
                return ResourceManager.GetString("tab_title_earn_gift", resourceCulture);
            }
        }
        
        internal static string area12 {
            get {
                return ResourceManager.GetString("area12", resourceCulture);
            }
        }
        
        internal static string popup_button {
            get {
                return ResourceManager.GetString("popup_button", resourceCulture);
            }
        }
        
        internal static string popup_label {
            get {
                return ResourceManager.GetString("popup_label", resourceCulture);
            }
        }
        
        internal static string coupon_count0 {
            get {
                return ResourceManager.GetString("coupon_count0", resourceCulture);
            }
        }
        
        internal static string sidemenu_navigation {
            get {
                return ResourceManager.GetString("sidemenu_navigation", resourceCulture);
            }
        }
        
        internal static string sidemenu_profile {
            get {
                return ResourceManager.GetString("sidemenu_profile", resourceCulture);
            }
        }
        
        internal static string sidemenu_co_news {
            get {
                return ResourceManager.GetString("sidemenu_co_news", resourceCulture);
            }
        }
        
        internal static string sidemenu_area50 {
            get {
                return ResourceManager.GetString("sidemenu_area50", resourceCulture);
            }
        }
        
        internal static string text_navigation_next {
            get {
                return ResourceManager.GetString("text_navigation_next", resourceCulture);
            }
        }
        
        internal static string text_navigation_finish {
            get {
                return ResourceManager.GetString("text_navigation_finish", resourceCulture);
            }
        }
        
        internal static string text_navigation_start {
            get {
                return ResourceManager.GetString("text_navigation_start", resourceCulture);
            }
        }
    }
}
