/*
 * Holds a record whose properties map to snake_case JSON keys through Newtonsoft.Json attributes.
 * Its own IsValid method checks the record against fixed presence and length rules. The limits are
 * kept as private constants in the class.
 */
using Newtonsoft.Json;

namespace VallaTro.Models.TeldaVo {
    public class Tempo {
        /// <summary>
        /// These limits are used only by IsValid. Ch_tempo_cd and the zip code must match their
        /// length exactly, while the others are upper bounds, all measured with string.Length.
        /// </summary>
        private const int Ch_tempo_cd_length = 4;
        private const int Vc_tempo_name_length = 80;
        private const int Vc_tempo_kana_length = 120;
        private const int Vc_eigyo_text_length = 1133;
        private const int Ken_cd_maximum = 99;
        private const int Nm_area_id_length = 2;
        private const int Nm_tempo_kihon_zip_length = 7;
        private const int Vc_tempo_kihon_address_1_length = 100;
        private const int Vc_tempo_kihon_address_3_length = 200;
        private const int Ch_toiawase_tel_length = 15;
        [JsonProperty(PropertyName = "ch_tempo_cd")]
        public string Ch_tempo_cd { get; set; }
        [JsonProperty(PropertyName = "vc_tempo_name")]
        public string Vc_tempo_name { get; set; }
        [JsonProperty(PropertyName = "vc_tempo_kana")]
        public string Vc_tempo_kana { get; set; }
        [JsonProperty(PropertyName = "vc_eigyo_text")]
        public string Vc_eigyo_text { get; set; }
        [JsonProperty(PropertyName = "ken_cd")]
        public int? Ken_cd { get; set; }
        [JsonProperty(PropertyName = "nm_area_id")]
        public int? Nm_area_id { get; set; }
        [JsonProperty(PropertyName = "nm_tempo_kihon_zip")]
        public string Nm_tempo_kihon_zip { get; set; }
        [JsonProperty(PropertyName = "vc_tempo_kihon_address_1")]
        public string Vc_tempo_kihon_address_1 { get; set; }
        [JsonProperty(PropertyName = "vc_tempo_kihon_address_2")]
        public string Vc_tempo_kihon_address_2 { get; set; }
        [JsonProperty(PropertyName = "vc_tempo_kihon_address_3")]
        public string Vc_tempo_kihon_address_3 { get; set; }
        [JsonProperty(PropertyName = "ch_toiawase_tel")]
        public string Ch_toiawase_tel { get; set; }
        
        /// <summary>
        /// IsValid does not check the two float coordinates, so any value, including null, passes.
        /// </summary>
        [JsonProperty(PropertyName = "nm_map_keido")]
        public float? Nm_map_keido { get; set; }
        [JsonProperty(PropertyName = "nm_map_ido")]
        public float? Nm_map_ido { get; set; }

        /// <summary>
        /// Returns false at the first rule that fails and true only if every rule passes, without
        /// saying which rule failed. Ch_tempo_cd, the name, the kana, Ken_cd, Nm_area_id and
        /// address 1 are required, and the other checked fields may be null.
        /// </summary>
        public bool IsValid() {
            // An empty code fails here as well as a null one, so the Length check below never sees
            // null.
            if (string.IsNullOrEmpty(this.Ch_tempo_cd)) {
                return false;
            }
            if (this.Ch_tempo_cd.Length != Ch_tempo_cd_length) {
                return false;
            }
            // Null fails, but an empty name passes, because only a length above 80 is rejected.
            if (this.Vc_tempo_name == null) {
                return false;
            }
            if (this.Vc_tempo_name.Length > Vc_tempo_name_length) {
                return false;
            }
            if (this.Vc_tempo_kana == null) {
                return false;
            }
            if (this.Vc_tempo_kana.Length > Vc_tempo_kana_length) {
                return false;
            }
            if (this.Vc_eigyo_text != null) {
                if (this.Vc_eigyo_text.Length > Vc_eigyo_text_length) {
                    return false;
                }
            }
            // A missing Ken_cd fails, and any value up to 99 passes, since no lower bound is
            // tested.
            if (this.Ken_cd.HasValue) {
                if (this.Ken_cd > Ken_cd_maximum) {
                    return false;
                }
            }
            else {
                return false;
            }
            if (this.Nm_area_id.HasValue) {
                // The limit counts characters of the decimal text, so 12 gives "12" and passes,
                // while 100 gives "100" and fails. A minus sign counts as a character.
                if (this.Nm_area_id.ToString().Length > Nm_area_id_length) {
                    return false;
                }
            }
            else {
                return false;
            }
            // The zip code is optional, but when present it must be exactly 7 characters, so an
            // empty string fails.
            if (this.Nm_tempo_kihon_zip != null) {
                if (this.Nm_tempo_kihon_zip.Length != Nm_tempo_kihon_zip_length) {
                    return false;
                }
            }
            if (string.IsNullOrEmpty(this.Vc_tempo_kihon_address_1)) {
                return false;
            }
            if (this.Vc_tempo_kihon_address_1.Length > Vc_tempo_kihon_address_1_length) {
                return false;
            }
            // Address 2 is limited by the address 1 constant, 100 characters.
            if (this.Vc_tempo_kihon_address_2 != null) {
                if (this.Vc_tempo_kihon_address_2.Length > Vc_tempo_kihon_address_1_length) {
                    return false;
                }
            }
            if (this.Vc_tempo_kihon_address_3 != null) {
                if (this.Vc_tempo_kihon_address_3.Length > Vc_tempo_kihon_address_3_length) {
                    return false;
                }
            }
            // The phone number is optional, with up to 15 characters allowed.
            if (this.Ch_toiawase_tel != null) {
                if (this.Ch_toiawase_tel.Length > Ch_toiawase_tel_length) {
                    return false;
                }
            }
            return true;
        }
    }
}
