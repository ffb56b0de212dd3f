namespace VallaTro.AppNet.Api
{
    /// <summary>
    /// 入会機関一覧取得のリクエストクラス
    /// </summary>
    public class FCAPI01Request
    {
        /// <summary>
        /// システム区分
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "sysKbn")]
        public string SysKbn { get; set; }

        /// <summary>
        /// ブランドID
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "brandid")]
        public string Brandid { get; set; }

        /// <summary>
        /// 倶楽部区分
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "clubkbn")]
        public string Clubkbn { get; set; }

        /// <summary>
        /// ランク区分
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "rankkbn")]
        public string Rankkbn { get; set; }

        /// <summary>
        /// サービスタイプ
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "serviceType")]
        public string ServiceType { get; set; }

        /// <summary>
        /// 請求タイプ
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "chargeType")]
        public string ChargeType { get; set; }

        /// <summary>
        /// Web在庫
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "webStock")]
        public string WebStock { get; set; }

        /// <summary>
        /// コーポレートグループコード
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "corpGroupId")]
        public string CorpGroupId { get; set; }

        /// <summary>
        /// コーポレートコード
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "corpCd")]
        public string CorpCd { get; set; }

        /// <summary>
        /// コーポレートブランチコード
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "corpBranchCd")]
        public string CorpBranchCd { get; set; }

        /// <summary>
        /// ステータス
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "sts")]
        public string Sts { get; set; }

        /// <summary>
        /// 機器コード
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "kikicd")]
        public string Kikicd { get; set; }

        /// <summary>
        /// 契約コード
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "keiyakucd")]
        public string Keiyakucd { get; set; }

        /// <summary>
        /// 親ランク区分
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "oyarank_kbn")]
        public string Oyarank_kbn { get; set; }

        /// <summary>
        /// キーワード
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "keyWord")]
        public string KeyWord { get; set; }

        /// <summary>
        /// 地方コード
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "chihocd")]
        public string Chihocd { get; set; }

        /// <summary>
        /// 県コード
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "kencd")]
        public string Kencd { get; set; }

        /// <summary>
        /// エリアコード
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "areacd")]
        public string Areacd { get; set; }

        /// <summary>
        /// 大業態コード
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "MIDDLECD")]
        public string mIDDLECD { get; set; }

        /// <summary>
        /// 中業態コード
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "SMALLCD")]
        public string sMALLCD { get; set; }

        /// <summary>
        /// 小業態コード
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "SMALLSHIBCD")]
        public string sMALLSHIBCD { get; set; }

        /// <summary>
        /// 特色分類情報
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "usgKodawariType")]
        public string UsgKodawariType { get; set; }

        /// <summary>
        /// ページ毎件数
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "rpp")]
        public int Rpp { get; set; }

        /// <summary>
        /// ページ数
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "pageNo")]
        public int PageNo { get; set; }
    }
}
