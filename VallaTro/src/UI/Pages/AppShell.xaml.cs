/*
 * Builds a bottom tab bar of five tabs and keeps three lists aligned by position: tabtypeList,
 * BottomNavBarImages and xTabBar.Items. SetTab and AddTabSite append or insert into all three
 * together, so SetTitles can read each one with the same index. SetTitles then sets each tab's
 * translated title, and gives the selected tab its "on" icon and every other tab its "off" icon.
 * The hardware back button is passed on or consumed depending on the stored authentication
 * preference.
 */
using Microsoft.Maui.Storage;

using VallaTro.AppLog;
using VallaTro.Service;
using VallaTro.UI.Views;

namespace VallaTro.UI.Pages;

public partial class AppShell : MyShell
{
  /// <summary>
  /// The bracketed key serves as the Binding path, and SetTitles strips the brackets to look up the
  /// same key directly.
  /// </summary>
  private Dictionary<TabType, string> AppShellPairs = new Dictionary<TabType, string>
  {
    { TabType.home, $"[txt_bt_home_tab]"},
    { TabType.favorite, $"[txt_bt_favorite_tab]"},
    { TabType.search, $"[txt_bt_search_tab]"},
    { TabType.neighborhood, $"[txt_bt_neighborhood_tab]"},
    { TabType.membersite, $"[sidemenu_teldavo_site]"},
  };

  /// <summary>
  /// Entry i must describe xTabBar.Items[i] and BottomNavBarImages[i], because SetTitles indexes
  /// all three in step.
  /// </summary>
  private List<TabType> tabtypeList = new List<TabType>();

  private enum TabType
  {
    home, favorite, search, neighborhood, membersite
  }

  public AppShell()
  {
    try
    {
      // Must exist before SetTab and AddTabSite add icon pairs to it.
      BottomNavBarImages = new List<string[]>();

      InitializeComponent();
      SetTab(TabType.home);
      SetTab(TabType.favorite);
      SetTab(TabType.search);
      SetTab(TabType.neighborhood);
      // Added after the four SetTab calls, so the member site tab ends up at index 4.
      AddTabSite();
      // Passing true keeps the titles on Android for the first layout.
      SetTitles(true);

      MessagingCenter.Subscribe<App>(this, "FORE_GROUND", (sender) =>
      {
        ShellOnResume();
      });


    }
    catch (Exception Exp)
    {
      ExceptionCheck.DBExceptionCheck(Exp, PageID.Main);
    }

  }

  /// <summary>
  /// Gives the tab an empty ShellContent and an icon pair in [on, off] order.
  /// </summary>
  private void AddTabSite()
  {
    tabtypeList.Add(TabType.membersite);

    Tab tabSite;
    ShellContent shellContentSite;

    tabSite = new Tab();
    shellContentSite = new ShellContent();

    tabSite.SetBinding(Page.TitleProperty, new Binding($"{AppShellPairs[TabType.membersite]}", source: Resx.Translator.Instance));

    tabSite.Icon = "tab_position_off";
    BottomNavBarImages.Add(new string[] { "tab_site_on", "tab_site_off" });
    tabSite.Items.Add(shellContentSite);
    xTabBar.Items.Add(tabSite);
  }

  /// <summary>
  /// With an index, inserts at the same position in all three lists so they stay aligned; for
  /// example, index 1 shifts existing entries from position 1 onward up by one. Without an index,
  /// appends to all three.
  /// </summary>
  private void SetTab(TabType tabType, int? index = null)
  {
    if (index == null)
    {
      tabtypeList.Add(tabType);
    }
    else
    {
      tabtypeList.Insert(index.Value, tabType);
    }

    Tab tab;
    ShellContent shellContent;

    tab = new Tab();
    shellContent = new ShellContent();

    tab.SetBinding(Page.TitleProperty, new Binding($"{AppShellPairs[tabType]}", source: Resx.Translator.Instance));
    switch (tabType)
    {
      case TabType.home:
        shellContent.Content = new HOM01_HomePage();
        tab.Icon = "tab_home_on";
        if (index == null)
        {
          BottomNavBarImages.Add(new string[] { "tab_home_on", "tab_home_off" });
        }
        else
        {
          BottomNavBarImages.Insert(index.Value, new string[] { "tab_home_on", "tab_home_off" });
        }
        break;

      case TabType.favorite:
        shellContent.Content = new AreaCouponPage();
        tab.Icon = "tab_heart_off";
        if (index == null)
        {
          BottomNavBarImages.Add(new string[] { "tab_heart_on", "tab_heart_off" });
        }
        else
        {
          BottomNavBarImages.Insert(index.Value, new string[] { "tab_heart_on", "tab_heart_off" });
        }
        break;

      case TabType.search:
        shellContent.Content = new CAT01_Category();
        tab.Icon = "tab_glass_off";
        if (index == null)
        {
          BottomNavBarImages.Add(new string[] { "tab_glass_on", "tab_glass_off" });
        }
        else
        {
          BottomNavBarImages.Insert(index.Value, new string[] { "tab_glass_on", "tab_glass_off" });
        }
        break;

      case TabType.neighborhood:
        shellContent.Content = new MemberCardPage();
        tab.Icon = "tab_position_off";
        if (index == null)
        {
          BottomNavBarImages.Add(new string[] { "tab_position_on", "tab_position_off" });
        }
        else
        {
          BottomNavBarImages.Insert(index.Value, new string[] { "tab_position_on", "tab_position_off" });
        }
        break;
    }
    tab.Items.Add(shellContent);

    if (index == null)
    {
      xTabBar.Items.Add(tab);
    }
    else
    {
      xTabBar.Items.Insert(index.Value, tab);
    }
  }


  /// <summary>
  /// Passing false clears the Android labels after the switch; a num outside the tab range throws
  /// on the Items lookup.
  /// </summary>
  public void SetCurrentItem(int num)
  {
    xTabBar.CurrentItem = xTabBar.Items[num];
    SetTitles(false);
  }

  // Back a telefo hw gombjara
  protected override bool OnBackButtonPressed()
  {
    IAuthenticationService authService = DependencyService.Get<IAuthenticationService>();

    // Forwards to base only when AUTH_METHOD is "AUTH_METHOD_A", or is "AUTH_METHOD_B" while
    // IsAvailable() returns true. Any other value, including the "AUTH_METHOD_Init" default used
    // when nothing is stored, returns true and swallows the press.
    return Preferences.Get("AUTH_METHOD", "AUTH_METHOD_Init") == "AUTH_METHOD_A" || (Preferences.Get("AUTH_METHOD", "AUTH_METHOD_Init") == "AUTH_METHOD_B" && (authService.IsAvailable())) ? base.OnBackButtonPressed() : true;
  }



  public void ShellOnResume()
  {


  }


  public int GetCurrentItem()
  {
    // Returns -1 when CurrentItem is not among the Items.
    return xTabBar.Items.IndexOf(xTabBar.CurrentItem);
  }

  protected override void SetTitles(bool setTitle = true)
  {
    for (int i = 0; i < tabtypeList.Count; i++)
    {
      // "[txt_bt_home_tab]" becomes "txt_bt_home_tab" for the indexer.
      var value = Resx.Translator.Instance[AppShellPairs[tabtypeList[i]].Replace("]", "").Replace("[", "")];

      xTabBar.Items[i].Title = value;

      // Element 0 of each icon pair is the selected icon and element 1 the unselected one.
      if (GetCurrentItem() == i)
        xTabBar.Items[i].Icon = BottomNavBarImages[i][0];
      else
        xTabBar.Items[i].Icon = BottomNavBarImages[i][1];

      // On Android, when setTitle is false, the title set above is blanked so the tab shows only
      // its icon.
      if (DeviceInfo.Platform == DevicePlatform.Android && !setTitle)
      {
        xTabBar.Items[i].Title = "";
      }
    }
  }
}
