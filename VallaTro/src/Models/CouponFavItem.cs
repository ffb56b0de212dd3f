namespace VallaTro.Models
{
    /// <summary>
    /// 全国クーポン（SQLite）
    /// </summary>
    public class CouponFavItem : CouponBaseItem
    {
    }
}
