using System;
using Newtonsoft.Json;
using SQLite;
using VallaTro;

namespace VallaTro.Models
{
    /// <summary>
    /// User data model
    /// </summary>
    public class User
    {
        /// <summary>
        /// 会員番号 暗号化
        /// </summary>
        [PrimaryKey, Column("kaiinno"), JsonIgnore]
        public string _kaiinnoEncrypted { get; set; }

        /// <summary>
        /// 会員番号
        /// </summary>
        [Ignore]
        public string kaiinno
        {
            get
            {
                // Only the encrypted value is stored, and it is also the primary key. Every read
                // of kaiinno decrypts it again.
                return Utils.DecryptAES(_kaiinnoEncrypted);
            }
            set
            {
                // Setting kaiinno replaces the primary key value. Database lookups by member
                // number compare against the encrypted form.
                _kaiinnoEncrypted = Utils.EncryptAES(value);
            }
        }
        public string userid { get; set; }
        public string brandid { get; set; }
        public string clubkbn { get; set; }
        public string rankkbn { get; set; }
        public string oyarank_kbn { get; set; }
        public string sysKbn { get; set; }
        public string corpGroupId { get; set; }
        public string corpCd { get; set; }
        public string corpBranchCd { get; set; }
        public string keiyakucd { get; set; }
        public string keiyaCaf { get; set; }
        public string kigyoCaf { get; set; }
        public string memCaf { get; set; }
        public string login_time { get; set; }

        /// <summary>
        /// Indicate this login user has coupon 1 week is [True] otherwise [False].
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public bool HasCoupon
        {
            // This is always the opposite of IsInRankcord. Both properties call Settings.GetRANK()
            // again on every access.
            get { return !Settings.GetRANK().Contains(rankkbn); }
        }

        /// <summary>
        /// Indicate this login user is in rankcord 1 week is [True] otherwise [False].
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public bool IsInRankcord
        {
            get { return Settings.GetRANK().Contains(rankkbn); }
        }
    }
}
