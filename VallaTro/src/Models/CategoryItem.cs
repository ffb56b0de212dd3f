/*
 * Category entry with an id read from JSON and an area name filled in locally. Newtonsoft.Json
 * skips areaname both when reading and when writing.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace VallaTro.Models
{
    /// <summary>
    /// エリア別カテゴリ（旧エリアクーポン）
    /// </summary>
    public class CategoryItem : INotifyPropertyChanged
    {
        /// <summary>カテゴリID</summary>
        public string ctid { get; set; }

        /// <summary>エリア名（DB保存時に設定）</summary>
        [JsonIgnore]
        public string areaname { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// 妥当性チェック
        /// </summary>
        public bool IsVaild()
        {
            // Valid only when ctid contains a non-whitespace character. A null, empty or blank id
            // fails, and areaname is not checked.
            return !string.IsNullOrWhiteSpace(ctid);
        }
    }
}
