/*
 * A View subclass with no content or behaviour of its own.
 */
using Microsoft.Maui.Controls;
using VallaTro.Models;
using VallaTro.Resx;

namespace VallaTro.UI.Views
{
    public class NoticeContentCardView : View
    {
        
        public NoticeContentCardView()
        {
            
        }
    }
}
