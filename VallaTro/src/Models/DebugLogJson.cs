/*
 * Request body serialized with the entries under the debug_log key. The constructor stores the
 * given list object, not a copy.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VallaTro.Models
{
    /// <summary>
    /// アプリ状態ログ送信ボディ
    /// </summary>
    public class DebugLogJson
    {
        [JsonProperty("debug_log")]
        public List<DebugLog> DebugLogs { get; set; }

        public DebugLogJson(List<DebugLog> debugLogs)
        {
            DebugLogs = debugLogs;
        }
    }
}
