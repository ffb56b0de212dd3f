/*
 * Maintenance popup built on the Mopups PopupPage. Its whole layout comes from the XAML loaded by
 * InitializeComponent, with no further code-behind behaviour.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Microsoft.Maui.Graphics;
using VallaTro.AppLog;
using VallaTro.UI;
using Mopups.Pages;
using Mopups.Enums;
using Mopups.Animations;
using Mopups.Animations.Base;
using VallaTro.Resx;

namespace VallaTro.UI.Pages
{
    public partial class Maintenance : PopupPage
    {
        public Maintenance()
        {
            InitializeComponent();
        }
    }
}
