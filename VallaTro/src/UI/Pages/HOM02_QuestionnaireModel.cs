/*
 * Supplies the static factory that builds a new questionnaire view model;
 * HOM02_QuestionnaireViewModel.Instance delegates to it.
 */
using VallaTro.AppLog;

namespace VallaTro.UI.Pages
{
    public class HOM02_QuestionnaireModel : BaseModel
    {
        /// <summary>
        /// インスタンス作成
        /// </summary>
        public static HOM02_QuestionnaireViewModel ViewModelInstance()
        {
            return new HOM02_QuestionnaireViewModel();
        }
    }
}
