/*
 * A Frame subclass with an empty constructor; it adds no behaviour.
 */
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// セル・カード用の枠
    /// </summary>
    public class MaterialFrame : Frame
    {
        public MaterialFrame()
        {
        }
    }
}
