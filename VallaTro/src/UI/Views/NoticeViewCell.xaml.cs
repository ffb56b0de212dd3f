/*
 * Shows a NewsFeeds item's title and start date in a list row. Both texts are drawn in one colour
 * for read items and another for unread items.
 */
using Microsoft.Maui.Controls;
using VallaTro.Models;
using VallaTro.Resx;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace VallaTro.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoticeViewCell : ViewCell
    {
        public NoticeViewCell()
        {
            InitializeComponent();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var item = BindingContext as NewsFeeds;
            if (item != null)
            {
                this.xNoticeBody.Text = item.title;
                this.xNoticeDate.Text = item.startDate;
                // Only read == 1 counts as read, and any other value takes the dark colour. Both
                // branches set both colours, so a reused cell never keeps the previous item's
                // colour.
                if (item.read == 1)
                {
                    this.xNoticeBody.TextColor = Color.FromArgb("#CDCDCD");
                    this.xNoticeDate.TextColor = Color.FromArgb("#CDCDCD");
                }
                else
                {
                    this.xNoticeBody.TextColor = Color.FromArgb("#222222");
                    this.xNoticeDate.TextColor = Color.FromArgb("#222222");
                }
            }
        }
    }
}
