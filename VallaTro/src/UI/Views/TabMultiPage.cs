/*
 * Pages are used as given; building one from a data item always throws.
 */
using System;

using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    public class TabMultiPage : MultiPage<Page>
    {
        protected override Page CreateDefault(object item)
        {
            throw new NotSupportedException();
        }
    }
}
