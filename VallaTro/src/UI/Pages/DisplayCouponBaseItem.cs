/*
 * Plain data for one coupon row; only ShowFocusBtn has a non-default starting value, true.
 */
using VallaTro.Resx;

namespace VallaTro.UI.Pages
{
    public class DisplayCouponBaseItem
    {
        public int ProductID { get; set; }
        public string coupon_image_path { get; set; }
        public string DisplayCategoryName { get; set; }
        public string DisplayCouponName { get; set; }
        public string expiration_from { get; set; }
        public string expiration_to { get; set; }

        public bool ShowFocusBtn { get; set; } = true;
    }
}
