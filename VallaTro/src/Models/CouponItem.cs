/*
 * Area coupon record: the shared coupon fields plus an area string.
 */
namespace VallaTro.Models
{
    /// <summary>
    /// エリア別クーポン（SQLite）
    /// </summary>
    public class CouponItem : CouponBaseItem
    {
        public string area { get; set; }
    }
}
