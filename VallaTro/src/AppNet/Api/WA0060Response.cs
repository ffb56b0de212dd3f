/*
 * Holds a response whose fields travel through JSON as AES-256 ciphertext, and checks the
 * decrypted values before use. Each field is a pair: an underscored string property bound to the
 * JSON key, and a plain property that decrypts with Utils.DecryptAES256 when read and stores
 * Utils.EncryptAES256 of the value's text when written. Numeric fields are parsed from the
 * decrypted text on every read. IsValid runs the inherited checks first, then decrypts and tests
 * each field in turn, stopping at the first failure. Any exception raised on the way, from
 * decryption, parsing or a null, is logged and reported as false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using VallaTro.AppLog;

namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// Extends WA0020Response, whose IsValid supplies the shared checks that run before the field
    /// checks below.
    /// </summary>
    public class WA0060Response : WA0020Response
    {
        /// <summary>
        /// Digit count required of Kose_dt, Fe_from and Fe_to as decimal text; 12345678 has 8
        /// digits and passes, 1234567 has 7 and fails.
        /// </summary>
        private const int dt_length = 8;
        /// <summary>
        /// Digit count required of Nykiym; 100000000000 has 12 digits and passes.
        /// </summary>
        private const int nykiym_length = 12;
        /// <summary>
        /// Upper bound on the decrypted length of Emal_ad.
        /// </summary>
        private const int emal_ad_Length = 255;
        /// <summary>
        /// Upper bound on the decrypted length of T_user_id.
        /// </summary>
        private const int user_id__Length = 255;
        /// <summary>
        /// Shared upper bound for L_name, F_name, L_kana and F_kana; a 21-character value fails.
        /// </summary>
        private const int name_Length = 20;
        /// <summary>
        /// Highest Ken_cd accepted: 99 passes, 100 fails.
        /// </summary>
        private const int kenn_cd_Maximum = 99;
        /// <summary>
        /// Zero length, used as the empty-text test for Kose_dt and Emal_ad.
        /// </summary>
        private const int minimum = 0;

        /// <summary>
        /// Ciphertext exactly as carried under the JSON key; Sibetu is the readable view over it.
        /// </summary>
        [JsonProperty(PropertyName = "sibetu")]
        public string? _Sibetu { get; set; }
        /// <summary>
        /// Returns null when no ciphertext is held, otherwise the decrypted text; setting it
        /// replaces the ciphertext with the encryption of the new value.
        /// </summary>
        public string? Sibetu
        {
            get
            {
                if (_Sibetu == null)
                {
                    return _Sibetu;
                }
                else
                {
                    return Utils.DecryptAES256(_Sibetu);
                }
            }
            set
            {
#pragma warning disable CS8604 // Null 参照引数の可能性があります。
                _Sibetu = Utils.EncryptAES256(value.ToString());
#pragma warning restore CS8604 // Null 参照引数の可能性があります。
            }
        }

        [JsonProperty(PropertyName = "kose_dt")]
        public string? _Kose_dt { get; set; }
        /// <summary>
        /// Unlike Fe_from, this getter has no null branch, so the stored text always goes through
        /// DecryptAES256 and int.Parse; anything they throw reaches the caller, and IsValid turns
        /// it into false.
        /// </summary>
        public int? Kose_dt
        {
            get
            {
                return int.Parse(Utils.DecryptAES256(_Kose_dt));
            }
            set
            {
#pragma warning disable CS8604 // Null 参照引数の可能性があります。
                // A number is stored as the ciphertext of its decimal text; for example, 12345678
                // is encrypted as "12345678".
                _Kose_dt = Utils.EncryptAES256(value.ToString());
#pragma warning restore CS8604 // Null 参照引数の可能性があります。
            }
        }

        [JsonProperty(PropertyName = "emal_ad")]
        public string? _Emal_ad { get; set; }
        public string? Emal_ad
        {
            get
            {
                if (_Emal_ad == null)
                {
                    return _Emal_ad;
                }
                else
                {
                    return Utils.DecryptAES256(_Emal_ad);
                }
            }
            set
            {
#pragma warning disable CS8604 // Null 参照引数の可能性があります。
                _Emal_ad = Utils.EncryptAES256(value.ToString());
#pragma warning restore CS8604 // Null 参照引数の可能性があります。
            }
        }

        [JsonProperty(PropertyName = "l_name")]
        public string? _L_name { get; set; }
        public string? L_name
        {
            get
            {
                if (_L_name == null)
                {
                    return _L_name;
                }
                else
                {
                    return Utils.DecryptAES256(_L_name);
                }
            }
            set
            {
#pragma warning disable CS8604 // Null 参照引数の可能性があります。
                _L_name = Utils.EncryptAES256(value.ToString());
#pragma warning restore CS8604 // Null 参照引数の可能性があります。
            }
        }

        [JsonProperty(PropertyName = "f_name")]
        public string? _F_name { get; set; }
        public string? F_name 
        {
            get
            {
                if (_F_name == null)
                {
                    return _F_name;
                }
                else
                {
                    return Utils.DecryptAES256(_F_name);
                }
            }
            set
            {
#pragma warning disable CS8604 // Null 参照引数の可能性があります。
                _F_name = Utils.EncryptAES256(value.ToString());
#pragma warning restore CS8604 // Null 参照引数の可能性があります。
            }
        }

        [JsonProperty(PropertyName = "l_kana")]
        public string? _L_kana { get; set; }
        public string? L_kana 
        {
            get
            {
                if (_L_kana == null)
                {
                    return _L_kana;
                }
                else
                {
                    return Utils.DecryptAES256(_L_kana);
                }
            }
            set
            {
#pragma warning disable CS8604 // Null 参照引数の可能性があります。
                _L_kana = Utils.EncryptAES256(value.ToString());
#pragma warning restore CS8604 // Null 参照引数の可能性があります。
            }
        }

        [JsonProperty(PropertyName = "f_kana")]
        public string? _F_kana { get; set; }
        public string? F_kana 
        {
            get
            {
                if (_F_kana == null)
                {
                    return _F_kana;
                }
                else
                {
                    return Utils.DecryptAES256(_F_kana);
                }
            }
            set
            {
#pragma warning disable CS8604 // Null 参照引数の可能性があります。
                _F_kana = Utils.EncryptAES256(value.ToString());
#pragma warning restore CS8604 // Null 参照引数の可能性があります。
            }
        }

        [JsonProperty(PropertyName = "ken_cd")]
        public string? _Ken_cd { get; set; }
        /// <summary>
        /// Parsed like Kose_dt, with no null branch before decryption and int.Parse.
        /// </summary>
        public int? Ken_cd 
        {
            get
            {
                return int.Parse(Utils.DecryptAES256(_Ken_cd));
            }
            set
            {
#pragma warning disable CS8604 // Null 参照引数の可能性があります。
                _Ken_cd = Utils.EncryptAES256(value.ToString());
#pragma warning restore CS8604 // Null 参照引数の可能性があります。
            }
        }

        [JsonProperty(PropertyName = "fe_from")]
        public string? _Fe_from { get; set; }
        public int? Fe_from 
        {
            get
            {
                // A null ciphertext maps to a null number; otherwise the decrypted text must parse
                // as an int.
                return _Fe_from == null ? (int?)null : int.Parse(Utils.DecryptAES256(_Fe_from));
            }
            set
            {
#pragma warning disable CS8604 // Null 参照引数の可能性があります。
                _Fe_from = Utils.EncryptAES256(value.ToString());
#pragma warning restore CS8604 // Null 参照引数の可能性があります。
            }
        }

        [JsonProperty(PropertyName = "fe_to")]
        public string? _Fe_to { get; set; }
        public int? Fe_to 
        {
            get
            {
                return _Fe_to == null ? (int?)null : int.Parse(Utils.DecryptAES256(_Fe_to));
            }
            set
            {
#pragma warning disable CS8604 // Null 参照引数の可能性があります。
                _Fe_to = Utils.EncryptAES256(value.ToString());
#pragma warning restore CS8604 // Null 参照引数の可能性があります。
            }
        }

        [JsonProperty(PropertyName = "nykiym")]
        public string? _Nykiym { get; set; }
        public long? Nykiym 
        {
            get
            {
                // Parsed as long because a 12-digit value such as 999999999999 exceeds
                // int.MaxValue (2147483647).
                return _Nykiym == null ? (long?)null : long.Parse(Utils.DecryptAES256(_Nykiym));
            }
            set
            {
#pragma warning disable CS8604 // Null 参照引数の可能性があります。
                _Nykiym = Utils.EncryptAES256(value.ToString());
#pragma warning restore CS8604 // Null 参照引数の可能性があります。
            }
        }

        [JsonProperty(PropertyName = "t_user_id")]
        public string? _T_user_id { get; set; }
        public string? T_user_id 
        {
            get
            {
                if (_T_user_id == null)
                {
                    return _T_user_id;
                }
                else
                {
                    return Utils.DecryptAES256(_T_user_id);
                }
            }
            set
            {
#pragma warning disable CS8604 // Null 参照引数の可能性があります。
                _T_user_id = Utils.EncryptAES256(value.ToString());
#pragma warning restore CS8604 // Null 参照引数の可能性があります。
            }
        }

        [JsonProperty(PropertyName = "dummy_flg")]
        public string? _Dummy_flg { get; set; }
        public string? Dummy_flg
        {
            get
            {
                if (_Dummy_flg == null)
                {
                    return _Dummy_flg;
                }
                else
                {
                    return Utils.DecryptAES256(_Dummy_flg);
                }
            }
            set
            {
#pragma warning disable CS8604 // Null 参照引数の可能性があります。
                _Dummy_flg = Utils.EncryptAES256(value.ToString());
#pragma warning restore CS8604 // Null 参照引数の可能性があります。
            }
        }

        [JsonProperty(PropertyName = "spw_flg")]
        public string? _Spw_flg { get; set; }
        public string? Spw_flg
        {
            get
            {
                if (_Spw_flg == null)
                {
                    return _Spw_flg;
                }
                else
                {
                    return Utils.DecryptAES256(_Spw_flg);
                }
            }
            set
            {
#pragma warning disable CS8604 // Null 参照引数の可能性があります。
                _Spw_flg = Utils.EncryptAES256(value.ToString());
#pragma warning restore CS8604 // Null 参照引数の可能性があります。
            }
        }

        /// <summary>
        /// Each property read here decrypts afresh, and most fields are read twice: once for the
        /// null test and once for the length test. The method returns true only when every check
        /// passes in order.
        /// </summary>
        public bool IsValid()
        {
            try
            {
                // 共通パラメータチェック
                if (!base.IsValid())
                {
                    return false;
                }

                // 性別
                if (Sibetu == null)
                {
                    return false;
                }
                // The decrypted value must equal one of the entries in SibetuSample exactly. That
                // list includes empty text, so "" passes and "4" fails.
                if (!SibetuSample.Contains(Sibetu))
                {
                    return false;
                }

                // 誕生日
                if (Kose_dt == null)
                {
                    return false;
                }
                // The check counts the digits of the parsed number, not of the decrypted text, so
                // leading zeros are lost: "01234567" parses to 1234567, which has seven digits and
                // fails.
                if (Kose_dt.ToString().Length != dt_length && Kose_dt.ToString().Length != minimum)
                {
                    return false;
                }

                // メールアドレス
                if (Emal_ad == null)
                {
                    // A missing address is not an error. The property is set to empty text, which
                    // stores the encrypted "" back into _Emal_ad, so calling IsValid changes the
                    // object. An address that is present but empty fails instead.
                    Emal_ad = "";
                }
                else if (Emal_ad.Length == minimum)
                {
                    return false;
                }
                else if (Emal_ad.Length > emal_ad_Length)
                {
                    return false;
                }

                // 会員氏名（姓）
                if (L_name == null)
                {
                    return false;
                }
                if (L_name.Length > name_Length)
                {
                    return false;
                }

                // 会員氏名（名）
                if (F_name == null)
                {
                    return false;
                }
                if (F_name.Length > name_Length)
                {
                    return false;
                }

                // 会員氏名（姓）フリガナ
                if (L_kana == null)
                {
                    return false;
                }
                if (L_kana.Length > name_Length)
                {
                    return false;
                }

                // 会員氏名（名）フリガナ
                if (F_kana == null)
                {
                    return false;
                }
                if (F_kana.Length > name_Length)
                {
                    return false;
                }

                // 都道府県
                if (Ken_cd == null)
                {
                    return false;
                }
                // For example, 13 passes and 100 fails.
                if (Ken_cd > kenn_cd_Maximum)
                {
                    return false;
                }

                // 利用可能時間帯（From）
                if (Fe_from != null)
                {
                    // Optional: a null value skips the check, but a present one must have exactly
                    // 8 digits. For example, 12345678 passes and 123456789 fails.
                    if (Fe_from.ToString().Length != dt_length)
                    {
                        return false;
                    }
                }

                // 利用可能時間帯（To）
                if (Fe_to != null)
                {
                    if (Fe_to.ToString().Length != dt_length)
                    {
                        return false;
                    }
                }

                // 年収
                if (Nykiym != null)
                {
                    // Same rule with 12 digits: an 11-digit value such as 99999999999 fails.
                    if (Nykiym.ToString().Length != nykiym_length)
                    {
                        return false;
                    }
                }

                // トライアル利用ユーザーID
                if (T_user_id == null) { }
                else if (T_user_id.Length > user_id__Length)
                {
                    return false;
                }

                // ダミーユーザーフラグ
                if (Dummy_flg == null) { }
                else if (Dummy_flg.Length > 1)
                {
                    // Flags are optional; when present they may hold at most one character, so
                    // empty text also passes.
                    return false;
                }

                // 社員フラグ
                if (Spw_flg == null) { }
                else if (Spw_flg.Length > 1)
                {
                    return false;
                }
                

                return true;
            }
            catch (Exception e)
            {
                // The class name is prefixed to the exception text so the debug log shows which
                // response failed validation.
                Log.Debug(this.GetType().Name + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Plain-text values compared against the decrypted Sibetu, never against the ciphertext.
        /// </summary>
        private List<string> SibetuSample = new List<string> { "1", "2", "3", "" };
    }
}
