/*
 * An Entry subclass that adds nothing beyond being its own distinct type.
 */
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    public class PasswordEntry : Entry
    {
        public PasswordEntry()
        {
        }
    }
}
