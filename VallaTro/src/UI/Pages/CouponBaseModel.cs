/*
 * Abstract base for coupon page models: subclasses supply the area filters for an area, check and
 * update coupon versions for a CouponBaseViewModel, and report its current area.
 */
using VallaTro.AppLog;
using VallaTro.AppNet.Api;
using VallaTro.Models;
using VallaTro.Resx;
using System.Collections.Generic;
using Microsoft.Maui.Devices;

namespace VallaTro.UI.Pages
{
    public abstract class CouponBaseModel : BaseModel
    {
        public async void InitializeCommandAsync(CouponBaseViewModel viewModel)
        {
        }

        protected abstract List<AreaFilter> GetAreaFilterByArea(string v);

        protected abstract Dictionary<string, string> CheckCouponVersions(
            CouponBaseViewModel viewModel, string area = null);

        protected abstract void UpdateCouponVersions(CouponBaseViewModel viewModel, string area = null);

        protected abstract string GetArea(CouponBaseViewModel viewModel);
    }
}
