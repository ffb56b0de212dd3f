/*
 * Maps the version and emergency-maintenance JSON into one OsData block per platform, plus a small
 * topic-version type. The outer isValid accepts the file only when both the ios and android blocks
 * are present and each passes its own isValid.
 */
using Newtonsoft.Json;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// バージョンチェック＆緊急メンテナンス情報ファイル
    /// </summary>
    public class VersionDataResponse
    {
        public class OsData
        {
            [JsonProperty(PropertyName = "emergency")]
            public int emergency { get; set; }	//緊急メンテナンス 1:メンテナンス中
            [JsonProperty(PropertyName = "version_name")]
            public string version_name { get; set; }	//最新バージョン
            [JsonProperty(PropertyName = "link")]
            public string link { get; set; }	//ストアURL

            public bool isValid()
            {
                // emergency must be exactly 0 or 1; a key missing from the JSON leaves it at 0.
                if (emergency != 0 && emergency != 1) { return false; }
                // version_name must parse as System.Version, so "1.2.3" passes while "1" or
                // "1.2.3-beta" fails.
                if (string.IsNullOrEmpty(version_name) || !System.Version.TryParse(version_name, out _)) { return false; }
                return !string.IsNullOrEmpty(link);
            }
        }

        [JsonProperty(PropertyName = "ios")]
        public OsData DataOfIos { get; set; }
        [JsonProperty(PropertyName = "android")]
        public OsData DataOfAndroid { get; set; }

        public bool isValid()
        {
            return DataOfIos != null && DataOfIos.isValid() && DataOfAndroid != null && DataOfAndroid.isValid();
        }
    }

    /// <summary>
    /// トピックバージョン情報
    /// </summary>
    public class TopicVersionResponse
    {
        /// <summary>
        /// Deserialization throws when topic is missing or null, instead of leaving it null.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string topic { get; set; }
    }
}
