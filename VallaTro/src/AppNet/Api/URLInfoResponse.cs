/*
 * Holds the five document URLs that Json.NET maps from the lowercase keys of the URL-management
 * JSON file, plus a check that all of them are usable.
 */
using Newtonsoft.Json;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// URL管理ファイル（利用規約・プライバシーポリシー・FAQ・お問い合わせ・ライセンス）
    /// </summary>
    public class URLInfoResponse
    {
        [JsonProperty(PropertyName = "license")]
        public string License { get; set; }
        [JsonProperty(PropertyName = "terms")]
        public string Terms { get; set; }
        [JsonProperty(PropertyName = "faq")]
        public string Faq { get; set; }
        [JsonProperty(PropertyName = "privacy")]
        public string Privacy { get; set; }
        [JsonProperty(PropertyName = "inquiry")]
        public string Inquiry { get; set; }

        public bool IsValid()
        {
            foreach (var url in new[] { License, Terms, Faq, Privacy, Inquiry })
            {
                // Every one of the five must parse as an absolute URI; a single null, empty or
                // relative value makes the whole check false.
                if (!System.Uri.TryCreate(url, System.UriKind.Absolute, out _)) { return false; }
            }
            return true;
        }
    }
}
