using CommunityToolkit.Maui.Core.Extensions;
using Microsoft.Maui.Layouts;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.Constants;
using VallaTro.Models.TeldaVo;
using VallaTro.UI.Resources.Fonts;
using VallaTro.UI.Resources.Styles;
using VallaTro.UI.Themes;
using VallaTro.Utils;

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
