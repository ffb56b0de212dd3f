/*
 * Declares a single parameterless action, RunCustomScheme.
 */
namespace VallaTro.UI.Views
{
    /// <summary>
    /// カスタムスキームで起動された時の処理
    /// </summary>
    public interface IopenApp
    {
        void RunCustomScheme();
    }
}
