/*
 * Factory that creates a fresh UseCouponPopUpViewModel on each call.
 */
namespace VallaTro.UI.Pages;

internal class UseCouponPopUptModel
{
    public UseCouponPopUptModel()
    {

    }

    internal static UseCouponPopUpViewModel ViewModelInstance()
        => new UseCouponPopUpViewModel();
}
