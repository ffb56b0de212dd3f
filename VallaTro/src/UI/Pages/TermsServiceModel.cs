/*
 * Model for the terms of service page; its only member is a factory returning a new
 * TermsServiceViewModel.
 */
namespace VallaTro.UI.Pages;

using VallaTro.AppLog;
using Newtonsoft.Json;
using VallaTro.Service;


///<summary>
///利用規約ページのモデル
///</summary>
public class TermsServiceModel : BaseModel
{
    public TermsServiceModel()
    {
    }

    internal static TermsServiceViewModel ViewModelNewInstance()
    {
        return new();
    }
}
