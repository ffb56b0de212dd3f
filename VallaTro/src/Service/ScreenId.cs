/*
 * Members take implicit values 0 through 9 in declaration order, so inserting or reordering
 * members shifts every later value.
 */
namespace VallaTro.Service
{
    /// <summary>
    /// カスタムスキームの遷移先画面ID（CustomScheme.ScreenIdGetName の順）
    /// </summary>
    public enum ScreenId
    {
        PRO01,
        PRO02,
        NEI01,
        MEN02,
        MEN03,
        STA02,
        HOM01,
        FAV01,
        CAT01,
        NOT01,
    }
}
