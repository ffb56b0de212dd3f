/*
 * View model for the coupon popup; NewInstance hands creation to UseCouponPopUptModel's factory
 * method.
 */
namespace VallaTro.UI.Pages;

public class UseCouponPopUpViewModel : BaseViewModel
{
    private UseCouponPopUptModel Model = new UseCouponPopUptModel();
    public UseCouponPopUpViewModel()
    {

    }
    internal static UseCouponPopUpViewModel NewInstance()
        => UseCouponPopUptModel.ViewModelInstance();
}
