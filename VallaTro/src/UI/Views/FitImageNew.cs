/*
 * An Image subclass that adds nothing beyond an empty constructor.
 */
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// ホームのバナー画像(高さはViewModelのバインドで決める)
    /// </summary>
    public class FitImageNew : Image
    {
        public FitImageNew()
        {
        }
    }
}
