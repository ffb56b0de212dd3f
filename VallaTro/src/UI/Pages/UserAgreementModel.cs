/*
 * Factory that returns a new UserAgreementViewModel on every call.
 */
namespace VallaTro.UI.Pages;

public class UserAgreementModel
{
    public UserAgreementModel() { }

    internal static UserAgreementViewModel ViewModelInstance()
        => new UserAgreementViewModel();
}
