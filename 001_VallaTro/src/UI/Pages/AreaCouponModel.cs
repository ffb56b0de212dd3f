using TeldavoRestAPI.Entity;
using TeldavoRestAPI.Request;
using TeldavoRestAPI.Response;
using TeldavoRestAPI.RestApiClient;

using VallaTro.Application;
using VallaTro.UI.ViewModels;
using VallaTro.UI.Commons;
using VallaTro.Models.API;

namespace VallaTro.UI.Pages;

public class AreaCouponModel
{
    public static AreaCouponViewModel NewViewModelInstance()
    {
        AppLog.Log.Trace("");
        return new AreaCouponViewModel();
    }
}
