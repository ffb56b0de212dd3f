/*
 * A header view model that owns one QuestionnaireHeaderModel and forwards the close-button press
 * to it; it holds no state.
 */
using VallaTro.UI.Pages;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// アンケート画面ヘッダー用のViewModelクラス
    /// </summary>
    public class QuestionnaireHeaderViewModel : BaseViewModel
    {
        private QuestionnaireHeaderModel model = new QuestionnaireHeaderModel();

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        public void CloseClick()
        {
            model.CloseClick();
        }
    }
}
