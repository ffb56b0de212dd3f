/*
 * View model for the terms page; Instance() hands creation to TermsServiceModel's factory method.
 */
namespace VallaTro.UI.Pages;

public class TermsServiceViewModel: BaseViewModel
{
    private TermsServiceModel Model = new TermsServiceModel();
    public TermsServiceViewModel() : base() { }
    internal static TermsServiceViewModel Instance() => TermsServiceModel.ViewModelNewInstance();
}
