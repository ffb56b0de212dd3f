/*
 * Sets up a three-tab shell by supplying image names for the bottom bar, building the XAML layout,
 * selecting the first tab, and filling in localized tab titles.
 */
using System.Collections.Generic;
using Microsoft.Maui.Graphics;

using VallaTro.UI.Views;

namespace VallaTro.UI.Pages;

public partial class AppShellNoCoupon : MyShell
{
	public AppShellNoCoupon()
	{
        // Each entry holds two image names for one tab, in tab order; only the first tab has two
        // different names.
        BottomNavBarImages = new List<string[]>
        {
            new string[]{ "icon_pin_on", "icon_pin_off" },
            new string[]{ "icon_site_off", "icon_site_off" },
            new string[]{ "icon_receipt_off", "icon_receipt_off" },
        };

        InitializeComponent();
        // Has to come after InitializeComponent, which creates xTabBar.
        xTabBar.CurrentItem = xTabBar.Items[0];
    }

    protected override bool OnBackButtonPressed()
    {
        return base.OnBackButtonPressed();
    }

    protected override void SetTitles(bool setTitle = true)
    {
        xTabBar.Items[0].Title = Resx.Translator.Instance["tab_title_member_card"];
        xTabBar.Items[1].Title = Resx.Translator.Instance["member_site"];
        xTabBar.Items[2].Title = Resx.Translator.Instance["receipt_collect"];
    }
}
