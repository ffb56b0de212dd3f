/*
 * Flat app-state log entry covering member, client name, OS version, terminal name, status,
 * screen, occurrence time and error detail. Every field is a string, so it can be stored and sent
 * as is.
 */
namespace VallaTro.Models
{
    /// <summary>
    /// アプリ状態ログ（送信失敗時は SQLite に保存）
    /// </summary>
    public class DebugLog
    {
        public string member_id { get; set; }
        public string client_name { get; set; }
        public string os_version { get; set; }
        public string terminal_name { get; set; }
        public string log_status { get; set; }
        public string screen_id { get; set; }
        public string occur_time { get; set; }
        public string error_detail { get; set; }
    }
}
