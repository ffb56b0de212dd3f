/*
 * Enumerates the selection modes of the narrowing screen; values follow declaration order starting
 * at 0.
 */
namespace VallaTro.UI.Pages
{
    /// <summary>
    /// 絞り込み選択画面のモード
    /// </summary>
    public enum SubCategoryMode
    {
        AreaSelect,
        KenSelect,
        SubCategorySelect,
        CategorySelect,
        CategotyGuRuMeiSelect,
    }
}
