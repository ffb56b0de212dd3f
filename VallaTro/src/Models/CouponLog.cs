/*
 * One coupon-display log entry. Every field, including the display time and error code, is a
 * string.
 */
namespace VallaTro.Models
{
    /// <summary>
    /// クーポン表示ログ（送信失敗時は SQLite に保存）
    /// </summary>
    public class CouponLog
    {
        public string shgrid { get; set; }
        public string member_id { get; set; }
        public string coupon_display_time { get; set; }
        public string errorcode { get; set; }
    }
}
