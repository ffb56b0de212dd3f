/*
 * Lists the same ten identifiers in the same order as ScreenId, so members with the same name have
 * equal values in both enums.
 */
namespace VallaTro.UI.Pages
{
    /// <summary>
    /// お知らせリンクの遷移先画面ID
    /// </summary>
    public enum TransLationPage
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
