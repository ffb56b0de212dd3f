namespace VallaTro.AppSetting
{
    /// <summary>
    /// 設定定数（using static で参照される）
    /// </summary>
    public static class Const
    {
    }
}
