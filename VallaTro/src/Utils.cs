/*
 * Shared helpers: AES encryption with three fixed key and IV pairs, returning Base64, with
 * decryption handed to Decrypter with the same pairs. Also builds page URLs, resolving relative
 * paths against the brand-site host in App.Instance.userItem, opens them in the browser, and lists
 * an object's properties through reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Maui.ApplicationModel;
using VallaTro.AppConvert;

namespace VallaTro
{
    /// <summary>
    /// 暗号化・URL などの共通処理
    /// </summary>
    public static class Utils
    {
        // AES（ECB）: 旧会員番号
        static readonly byte[] AES_KEY = Encoding.UTF8.GetBytes("VallaTroAESKey16");
        static readonly byte[] AES_IV = new byte[16];
        // AES256（CBC）: 会員情報（WA0060）
        static readonly byte[] AES256_KEY = Encoding.UTF8.GetBytes("VallaTroMemberInfoAES256Key01234");
        static readonly byte[] AES256_IV = Encoding.UTF8.GetBytes("VallaTroMemberIV");
        // AES256（CBC）: ログイン用URLスキームの value
        static readonly byte[] URL_AES256_KEY = Encoding.UTF8.GetBytes("VallaTroLoginUrlAES256Key0123456");
        static readonly byte[] URL_AES256_IV = Encoding.UTF8.GetBytes("VallaTroLoginIV0");

        /// <summary>
        /// Encryption and decryption of each kind read the same key and IV fields, so changing a
        /// field changes both sides at once; values stored earlier would then no longer decrypt.
        /// </summary>
        public static string EncryptAES(string value) => Encrypt(value, AES_KEY, AES_IV, CipherMode.ECB);
        public static string DecryptAES(string value) => Decrypter.DecryptAES(value, AES_KEY, AES_IV);
        public static string EncryptAES256(string value) => Encrypt(value, AES256_KEY, AES256_IV, CipherMode.CBC);
        public static string DecryptAES256(string value) => Decrypter.DecryptAES256(value, AES256_KEY, AES256_IV);
        public static string URLEncryptAES256(string value) => Encrypt(value, URL_AES256_KEY, URL_AES256_IV, CipherMode.CBC);
        public static string URLDecryptAES256(string value) => Decrypter.DecryptAES256(value, URL_AES256_KEY, URL_AES256_IV);

        /// <summary>
        /// AES暗号化（PKCS7）し Base64 で返す
        /// </summary>
        static string Encrypt(string value, byte[] key, byte[] ivs, CipherMode mode)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = mode;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = key;
                aes.IV = ivs;
                // Null is encrypted like "". PKCS7 adds 1 to 16 bytes, so 5 bytes become one
                // 16-byte block (24 Base64 characters) and 16 bytes become two blocks (44
                // characters).
                var bytes = Encoding.UTF8.GetBytes(value ?? "");
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public static string Base64Encode(string value) => Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? ""));

        /// <summary>
        /// 画面遷移用URL（前後の空白を除き、空白をエンコードする）
        /// </summary>
        public static string TeldaVoGetScreenTransitionUrlWrapper(string url)
        {
            // Only ASCII spaces are encoded, so " /news/a b.html " becomes "/news/a%20b.html";
            // null becomes "".
            url = (url ?? "").Trim().Replace(" ", "%20");
            // 相対パスは会員のブランドサイト（Br_url_w_sp）のページ
            var host = App.Instance?.userItem?.Br_url_w_sp;
            // Anything starting with "http", https included, is kept. A relative path is joined to
            // a set host with exactly one slash: "H/" and "/news/a%20b.html" give
            // "H/news/a%20b.html". With no host, the path is returned unchanged.
            return url.StartsWith("http") || string.IsNullOrEmpty(host) ? url : host.TrimEnd('/') + "/" + url.TrimStart('/');
        }

        /// <summary>
        /// 外部ブラウザで開く
        /// </summary>
        public static async void ScreenTransition(string url)
        {
            // This method is async void, so callers cannot see failures. Every exception is caught
            // and logged here, including the UriFormatException that new Uri throws for a relative
            // or empty result.
            try
            {
                await Launcher.OpenAsync(new Uri(TeldaVoGetScreenTransitionUrlWrapper(url)));
            }
            catch (Exception ex)
            {
                AppLog.Log.Error("", ex);
            }
        }

        /// <summary>
        /// 公開プロパティを「名前=値」で列挙した文字列
        /// </summary>
        public static string ToStringProperties(this object obj)
        {
            // Indexers are skipped because GetValue would need index arguments. A null value
            // prints as "Name=", and a getter that throws makes the whole call throw.
            return string.Join(", ", obj.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0)
                .Select(p => $"{p.Name}={p.GetValue(obj)}"));
        }
    }
}
