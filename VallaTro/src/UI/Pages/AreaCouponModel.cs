

/*
 * A static factory writes an empty trace entry, then returns a new AreaCouponViewModel.
 */
namespace VallaTro.UI.Pages;

public class AreaCouponModel
{
    public static AreaCouponViewModel NewViewModelInstance()
    {
        AppLog.Log.Trace("");
        return new AreaCouponViewModel();
    }
}
