/*
 * Supplies the inquiry screen's model, whose static factory returns a new MEN07_InquiryViewModel
 * on every call.
 */
using Microsoft.Maui.Layouts;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.Models.TeldaVo;

namespace VallaTro.UI.Pages
{
    #region モデル

    /// <summary>
    /// お問い合わせのモデル
    /// </summary>
    public class MEN07_InquiryModel : BaseModel
    {
        public static MEN07_InquiryViewModel ViewModelInstance()
        {
            return new MEN07_InquiryViewModel();
        }
    }
    #endregion
}
