/*
 * One entry of a filter list: a category id and name, plus a bindable select-icon flag.
 */
using System.ComponentModel;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// 絞り込みリストの項目
    /// </summary>
    public class NarrowCategoryItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int? CategoryId { get; set; }

        public string CategoryName { get; set; }

        private bool _IsShowSelectIcon;
        /// <summary>選択アイコン表示</summary>
        public bool IsShowSelectIcon
        {
            get => _IsShowSelectIcon;
            set
            {
                _IsShowSelectIcon = value;
                // Raised on every set, even when the value is unchanged; the id and name raise
                // nothing.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsShowSelectIcon)));
            }
        }
    }
}
