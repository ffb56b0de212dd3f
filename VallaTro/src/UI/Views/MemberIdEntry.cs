/*
 * An Entry subclass with an empty constructor; it adds no behaviour.
 */
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// アプリID(会員ID)入力欄
    /// </summary>
    public class MemberIdEntry : Entry
    {
        public MemberIdEntry()
        {
        }
    }
}
