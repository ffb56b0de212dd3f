/*
 * Questionnaire view model that adds only a private model field to BaseViewModel. Instance returns
 * a new object on each call through the model's factory, and the questionnaire page binds to it.
 */
namespace VallaTro.UI.Pages
{
    public class HOM02_QuestionnaireViewModel : BaseViewModel
    {
        #region Property

        /// <summary>
        /// Model
        /// </summary>
        private HOM02_QuestionnaireModel Model = new HOM02_QuestionnaireModel();

        #endregion

        #region NewInstance

        /// <summary>
        /// インスタンス作成
        /// </summary>
        public static HOM02_QuestionnaireViewModel Instance()
        {
            return HOM02_QuestionnaireModel.ViewModelInstance();
        }

        #endregion
    }
}
