/*
 * Message names for MessagingCenter. Each value equals its constant's name, so senders and
 * subscribers that use these constants instead of literals agree on the string.
 */
namespace VallaTro
{
    /// <summary>
    /// MessagingCenter のメッセージ名
    /// </summary>
    public static class MessengerKeys
    {
        public const string RELOAD_MAP = "RELOAD_MAP";
        public const string LOAD_MAP_FAIL = "LOAD_MAP_FAIL";
        public const string LOAD_MAP_FAIL_FLAG = "LOAD_MAP_FAIL_FLAG";
        public const string MAP_INITIALIZATION = "MAP_INITIALIZATION";
        public const string APPEAR_MAP = "APPEAR_MAP";
        public const string DISAPPEAR_MAP = "DISAPPEAR_MAP";
        public const string NOTICE_ICON_CHANGED = "NOTICE_ICON_CHANGED";
        public const string FAV_LIST_UPDATE = "FAV_LIST_UPDATE";
        public const string SUGGEST_UPDATE = "SUGGEST_UPDATE";
        public const string CLEAR_KEYWORD = "CLEAR_KEYWORD";
        /// <summary>
        /// Names are used as they stand, including SELECTED_DISTRICTE_UPDATE. Changing a value
        /// breaks any subscriber that still uses the old literal.
        /// </summary>
        public const string SELECTED_DISTRICTE_UPDATE = "SELECTED_DISTRICTE_UPDATE";
        public const string COUPON_DETAIL_UPDATE = "COUPON_DETAIL_UPDATE";
    }
}
