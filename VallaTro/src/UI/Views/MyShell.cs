/*
 * Serves as the app's Shell. The constructor publishes itself through the static Instance, binds a
 * new AppShellViewModel, subscribes to language, foreground and background messages, and starts a
 * version check. Most public methods pass straight through to that view model. Bottom-tab
 * selection logs a per-tab event, keeps the App's map-jump flags in step, removes notice and
 * search-result pages from the coordinator's navigation stack, and then either hands off to the
 * view model or broadcasts reset messages. Lifecycle hooks and SetTitles are virtual so a subclass
 * can extend them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using VallaTro.AppLog;
using VallaTro.Models;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Application = Microsoft.Maui.Controls.Application;
using MenuItem = Microsoft.Maui.Controls.MenuItem;
using TextAlignment = Microsoft.Maui.TextAlignment;


namespace VallaTro.UI.Views
{
    public class MyShell : Shell
    {
        /// <summary>
        /// Holds the most recently constructed shell, because the constructor assigns it.
        /// OnShellSectionChanged touches the navigation stack only while it is non-null.
        /// </summary>
        public static MyShell Instance;
        AppShellViewModel viewModel;
        public int CheckIndex;

        /// <summary>
        /// These are the event names passed to DebugLogSend when OnBottomItemSelected matches the
        /// corresponding tab title.
        /// </summary>
        const string event_EV_tab_home = "EV_tab_home";
        const string event_EV_tab_wishlist = "EV_tab_favlist";
        const string event_EV_tab_search = "EV_tab_search";
        const string event_EV_tab_map = "EV_tab_map";

        //自定義Shell使用
        public bool IsBusy = false;
        /// <summary>
        /// Holds one string array per bottom tab. GetImageAt indexes it directly, so it must be
        /// assigned before that call.
        /// </summary>
        protected List<string[]> BottomNavBarImages;
        public Action ResetImagesDelege;

        public MyShell()
        {
            Instance = this;

            viewModel = new AppShellViewModel();
            this.BindingContext = viewModel;

            
            // A language change only re-runs SetTitles, which is empty here and does work only
            // when a subclass overrides it.
            MessagingCenter.Subscribe<Resx.Translator>(this, "LANGUAGE_CHANGED", (send) =>
            {
                SetTitles(setTitle: true);
            });

            VersionCheck();

            // The FORE_GROUND and BACK_GROUND subscriptions stay live until PageMessageClear
            // removes them. The language subscription is not removed there.
            MessagingCenter.Subscribe<App>(this, "FORE_GROUND", (send) =>
            {
                ForeGroundCommand();
            });
            
            MessagingCenter.Subscribe<App>(this, "BACK_GROUND", (send) =>
            {
                viewModel.BackGroundCommand.Execute(1);
            });
        }

        static public void RunCustomScheme()
        {
            DependencyService.Get<IopenApp>().RunCustomScheme();
        }
        
        /// <summary>
        /// IsFromNavigation sets this to false, and the next ShellOnAppear sets it back to true.
        /// </summary>
        private bool IsNotFromNavigation = true;

        public void OnShellSectionChanged()
        {
            try
            {
                if (Instance != null)
                {
                    // The cast expects NavigationStack to be a List<Page>. If the navigation page
                    // is null or the stack is another type, an exception is thrown and the catch
                    // below only logs it.
                    var pages = (List<Page>)(App.Current as App).applicationCoordinator.GetNavigationPage()?.NavigationStack;
                    // A stack that holds only its root page is left untouched.
                    if (pages.Count > 1)
                    {
                        ResetPage(pages);
                    }
                }
            }
            catch( Exception ex)
            {
                AppLog.Log.Debug($"{ex}", "OnShellSectionChanged", "UI/Views/MyShell.cs", 75);
            }
        }
        
        /// <summary>
        /// Returns true when the tab switch should go ahead. Returns false while data-on-appear
        /// processing is running or when the site item is chosen.
        /// </summary>
        public bool OnBottomItemSelected(string title)
        {
            // Titles are compared against fixed literal strings, so any title that does not match
            // falls to default and logs no event.
            switch (title)
            {
                case "ホーム":
                    DebugLogSend.Log(event_EV_tab_home, null, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                    break;
                case "お気に入り":
                    DebugLogSend.Log(event_EV_tab_wishlist, null, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                    break;
                case "検索":
                    DebugLogSend.Log(event_EV_tab_search, null, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                    break;
                case "近くの特典":
                    DebugLogSend.Log(event_EV_tab_map, null, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
                    break;
                default:
                    // no actions need in other pages
                    break;
            }
            
            // Choosing the map tab sets both flags, and they stay set until a tab other than the
            // map or site item is chosen.
            if (!App.Instance.JumpMapPaged && "近くの特典".Equals(title))
            {
                App.Instance.iosJumpMapPage = true;
                App.Instance.JumpMapPaged = true;
            }
            // The site item is excluded here, so selecting it leaves the map flags as they were.
            if (!("近くの特典".Equals(title)) && Translator.Instance["sidemenu_teldavo_site"] != title)
            {
                App.Instance.iosJumpMapPage = false;
                App.Instance.JumpMapPaged = false;
            }

            // This early return skips stack cleanup and the messages, but the analytics event and
            // the flag updates above have already run.
            if (App.Instance.isDataOnAppearProcessing)
                return false;
            try
            {
                var pages = (List<Page>)(App.Current as App).applicationCoordinator.GetNavigationPage()?.NavigationStack;
                    if (pages.Count > 1)
                    {
                        ResetPage(pages);
                    }
            }
            catch (Exception ex)
            {
                AppLog.Log.Debug($"{ex}", "OnBottomItemSelected", "UI/Views/MyShell.cs", 146);
            }
           
            // The site item is handed to ReceiptClicked and is not treated as a tab switch, so
            // neither reset message is sent.
            if(title== Translator.Instance["sidemenu_teldavo_site"])
            {
                viewModel.ReceiptClicked();
                return false;
            }
            MessagingCenter.Send<MyShell>(this, MessengerKeys.NOTICE_ICON_CHANGED);
            MessagingCenter.Send<MyShell>(this, MessengerKeys.CLEAR_KEYWORD);
            return true;

        }
        

        /// <summary>
        /// Removes at most one page of each of three kinds, matching any page whose ToString()
        /// contains the name. Pages are looked up in the given list but removed from the
        /// coordinator's current navigation page. Example: the stack [Home, NoticeListPage,
        /// NoticeDetailPage] is reduced to [Home].
        /// </summary>
        public void ResetPage(List<Page> pages)
        {
            //if  notice pop
            var pg = pages.Find(page => page != null && page.ToString().Contains("NoticeListPage"));
            if (pg != null)
            {
                App.Instance.applicationCoordinator.GetNavigationPage()?.RemovePage(pg);
            }
            //if  search
            pg = pages.Find(page => page != null && page.ToString().Contains("CAT02_SearchResultPage"));
            if (pg != null)
            {
                App.Instance.applicationCoordinator.GetNavigationPage()?.RemovePage(pg);
            }

            //if  notice pop
            pg = pages.Find(page => page != null && page.ToString().Contains("NoticeDetailPage"));
            if (pg != null)
            {
                App.Instance.applicationCoordinator.GetNavigationPage()?.RemovePage(pg);
            }
        }

        public void GetNewsFeeds()
        {
            viewModel.GetNewsFeedsFormServer();
        }
        public void updateProducrFav()
        {
            viewModel.UpdateProductFav();
        }
        public void VersionCheck()
        {
            viewModel.VersionCheckAsync();
        }
        public void ForeGroundCommand()
        {
            viewModel.ForeGroundCommand();
        }
        /// <summary>
        /// 共通結果からの起動の場合
        /// </summary>
        public void toCheckCommonResults()
        {
            viewModel.toCheckCommonResults();
        }

        /// <summary>
        /// Clear메세지
        /// </summary>
        /// <returns></returns>
        public void PageMessageClear()
        {
            // Only the two app-state subscriptions are removed. The LANGUAGE_CHANGED handler
            // remains registered.
            MessagingCenter.Unsubscribe<App>(this, "FORE_GROUND");
            MessagingCenter.Unsubscribe<App>(this, "BACK_GROUND");
        }

        public virtual void ShellOnAppear()
        {
            AppLog.Log.Event($"===>> LifeCycle Shell OnAppear");
            // On Android, every appearance calls RunCustomScheme through the IopenApp dependency
            // service.
            if (DeviceInfo.Platform == DevicePlatform.Android)
                RunCustomScheme();
            if (!IsNotFromNavigation)
                IsNotFromNavigation = true;
        }
        public virtual void ShellOnDisappear()
        {
            AppLog.Log.Event($"===>> LifeCycle Shell OnDisappear");
        }
        
        /// <summary>
        /// An index outside the list throws ArgumentOutOfRangeException, and no bounds check is
        /// done here.
        /// </summary>
        public string[] GetImageAt(int index)
        {
            return (this.BottomNavBarImages[index]);
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            AppLog.Log.Debug($" OnPropertyChanged =============>> {propertyName}", "OnPropertyChanged", "UI/Views/MyShell.cs", 259);
            // SIDE_MENU_CLOSED is sent only when the flyout becomes hidden. Opening the flyout
            // sends nothing.
            if ("FlyoutIsPresented".Equals(propertyName))
            {
                if (FlyoutIsPresented == false)
                {
                    MessagingCenter.Send<MyShell>(this, "SIDE_MENU_CLOSED");
                }
            }
        }
        
        protected virtual void SetTitles(bool setTitle= true)
        {
        }

        public void AuthAsync()
        {
            viewModel.AuthAsync();
        }
        
        public void ForeAuthAsync()
        {
            viewModel.ForeAuthAsync();
        }

        public void IsFromNavigation()
        {
            IsNotFromNavigation = false;
        }
    }
}
