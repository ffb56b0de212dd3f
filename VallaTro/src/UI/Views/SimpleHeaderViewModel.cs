using VallaTro.UI.Pages;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// ヘッダー用のViewModelクラス
    /// </summary>
    public class SimpleHeaderViewModel : BaseViewModel
    {
        private SimpleHeaderModel model = new SimpleHeaderModel();

        /// <summary>
        /// true : ポップアップ画面のヘッダー
        /// </summary>
        public bool isPopup { get; set; }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        public void CloseClick()
        {
            // isPopup is read at tap time, so it only needs to be set before the button is
            // pressed.
            model.CloseClick(isPopup);
        }
    }
}
