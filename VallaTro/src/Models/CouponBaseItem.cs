/*
 * Fields shared by both coupon records: shgrid, category id and a validity window, all kept as
 * plain strings.
 */
namespace VallaTro.Models
{
    /// <summary>
    /// クーポン（旧エリアクーポン）
    /// </summary>
    public class CouponBaseItem
    {
        public string shgrid { get; set; }
        public string category_id { get; set; }
        /// <summary>有効期間（yyyyMMddHHmm）</summary>
        public string expiration_from { get; set; }
        public string expiration_to { get; set; }
    }
}
