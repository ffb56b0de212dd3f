// Stand-in for .NET MAUI (application, pages, navigation stacks, Shell): headless, raises the lifecycle events a device would, draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.StandIn;

namespace Microsoft.Maui.Controls
{
    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        void RemovePage(Page page);
        void InsertPageBefore(Page page, Page before);
    }

    // ページの積み重ね（NavigationPage と ShellSection で共用）
    sealed class PageStack
    {
        readonly Page _ownerPage;
        readonly Element _owner;
        public readonly List<Page> Pages = new List<Page>();
        public PageStack(Element owner) { _owner = owner; _ownerPage = owner as Page; }
        public event Action Changed;
        public Page Top => Pages.LastOrDefault();

        public Task Push(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            if (Pages.Contains(page)) throw new InvalidOperationException("Page must not already be in the navigation stack");
            Pages.Add(page);
            page.Parent = _owner;
            Changed?.Invoke();
            return Task.CompletedTask;
        }

        public Task<Page> Pop()
        {
            if (Pages.Count <= 1) return Task.FromResult<Page>(null);
            var top = Top;
            Pages.RemoveAt(Pages.Count - 1);
            Changed?.Invoke();
            top.Parent = null;
            return Task.FromResult(top);
        }

        public Task PopToRoot()
        {
            if (Pages.Count <= 1) return Task.CompletedTask;
            var removed = Pages.Skip(1).ToList();
            Pages.RemoveRange(1, Pages.Count - 1);
            Changed?.Invoke();
            foreach (var p in removed) p.Parent = null;
            return Task.CompletedTask;
        }

        public void Remove(Page page)
        {
            int i = Pages.IndexOf(page);
            if (i < 0) throw new ArgumentException("Page to remove must be contained on this Navigation Page");
            Pages.RemoveAt(i);
            if (i == Pages.Count) Changed?.Invoke();
            page.Parent = null;
        }

        public void InsertBefore(Page page, Page before)
        {
            int i = Pages.IndexOf(before);
            if (i < 0) throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
            Pages.Insert(i, page);
            page.Parent = _owner;
        }
    }

    interface IStackHost { PageStack Stack { get; } }

    sealed class NavigationProxy : INavigation
    {
        readonly Element _owner;
        public NavigationProxy(Element owner) { _owner = owner; }

        PageStack Host()
        {
            for (var e = _owner; e != null; e = e.Parent)
            {
                if (e is IStackHost h) return h.Stack;
                if (e is Shell sh) return sh.CurrentItem?.CurrentItem?.Stack;
            }
            return null;
        }

        PageStack Need() => Host() ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

        public IReadOnlyList<Page> NavigationStack => Host()?.Pages ?? new List<Page> { _owner as Page };
        public IReadOnlyList<Page> ModalStack => Application.Current?.ModalPages ?? new List<Page>();
        public Task PushAsync(Page page) => Need().Push(page);
        /// <summary>
        /// The animated flag is ignored in every navigation overload here, since nothing is drawn.
        /// In MAUI, it chooses whether the page transition is animated.
        /// </summary>
        public Task PushAsync(Page page, bool animated) => Need().Push(page);
        public Task<Page> PopAsync() => Need().Pop();
        public Task<Page> PopAsync(bool animated) => Need().Pop();
        public Task PopToRootAsync() => Need().PopToRoot();
        public Task PopToRootAsync(bool animated) => Need().PopToRoot();
        public Task PushModalAsync(Page page) => Application.Current.PushModal(page);
        public Task PushModalAsync(Page page, bool animated) => Application.Current.PushModal(page);
        public Task<Page> PopModalAsync() => Application.Current.PopModal();
        public Task<Page> PopModalAsync(bool animated) => Application.Current.PopModal();
        public void RemovePage(Page page) => Need().Remove(page);
        public void InsertPageBefore(Page page, Page before) => Need().InsertBefore(page, before);
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page));
        public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(Page));
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }
        public IList<ToolbarItem> ToolbarItems { get; }
        public event EventHandler Appearing, Disappearing;
        public bool HasAppeared { get; private set; }

        public Page() { ToolbarItems = new ElementCollection<ToolbarItem>(Adopt, Drop); }

        internal override IEnumerable<Element> LogicalChildren => ToolbarItems;

        // 表示中の子ページ（コンテナーが上書き）
        internal virtual Page ShownChild => null;
        Page _shownChild;
        internal void SyncShown()
        {
            var now = HasAppeared ? ShownChild : null;
            if (now == _shownChild) return;
            var old = _shownChild;
            _shownChild = now;
            old?.SendDisappearing();
            now?.SendAppearing();
        }

        public void SendAppearing()
        {
            if (HasAppeared) return;
            HasAppeared = true;
            // Each time a page appears, it is laid out to the whole main display in
            // device-independent units. For example, 1080 by 2400 pixels at density 2.75 gives
            // about 392.7 by 872.7. In MAUI, a page is instead measured and arranged by its
            // platform view.
            var d = DeviceDisplay.MainDisplayInfo;
            Layout(new Rect(0, 0, d.Width / d.Density, d.Height / d.Density));
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            SyncShown();
        }

        public void SendDisappearing()
        {
            if (!HasAppeared) return;
            HasAppeared = false;
            SyncShown();
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;
        public bool SendBackButtonPressed() => OnBackButtonPressed();

        public Task DisplayAlert(string title, string message, string cancel) => Host.ShowDialog(title, message, cancel);
        /// <summary>
        /// The flow direction is ignored in this stub. MAUI lays the alert out right to left when
        /// asked.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel, FlowDirection flowDirection) => DisplayAlert(title, message, cancel);
        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
            => await Host.ShowDialog(title, message, accept, cancel) == accept;
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel, FlowDirection flowDirection) => DisplayAlert(title, message, accept, cancel);
        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
            => Host.ShowDialog(title, null, new[] { destruction }.Concat(buttons ?? new string[0]).Append(cancel).Where(b => b != null).ToArray());
        /// <summary>
        /// placeholder, maxLength and keyboard never reach a prompt in this stub. MAUI shows the
        /// placeholder, caps the input length (-1 meaning no cap) and picks the soft keyboard from
        /// them.
        /// </summary>
        public Task<string> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel", string placeholder = null,
            int maxLength = -1, Keyboard keyboard = null, string initialValue = "")
            => Host.ShowPrompt(title, message, accept, cancel, initialValue);
    }

    public class TemplatedPage : Page { }

    [ContentProperty(nameof(Content))]
    public class ContentPage : TemplatedPage
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage),
            propertyChanged: (b, o, n) => { ((Element)b).Drop(o); ((Element)b).Adopt(n); });
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        internal override IEnumerable<Element> LogicalChildren => (Content != null ? new Element[] { Content } : Array.Empty<Element>()).Concat(base.LogicalChildren);
    }

    public class NavigationPage : Page, IStackHost
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(NavigationPage), null);
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage));
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage));
        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);
        public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
        public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);
        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }

        readonly PageStack _stack;
        PageStack IStackHost.Stack => _stack;
        public NavigationPage() { _stack = new PageStack(this); _stack.Changed += () => { SyncShown(); OnPropertyChanged(nameof(CurrentPage)); }; }
        public NavigationPage(Page root) : this() { _stack.Push(root); }
        public Page CurrentPage => _stack.Top;
        public Page RootPage => _stack.Pages.FirstOrDefault();
        internal override Page ShownChild => CurrentPage;
        internal override IEnumerable<Element> LogicalChildren => _stack.Pages.Concat(base.LogicalChildren);
        public Task PushAsync(Page page) => _stack.Push(page);
        public Task PushAsync(Page page, bool animated) => _stack.Push(page);
        public Task<Page> PopAsync() => _stack.Pop();
        public Task<Page> PopAsync(bool animated) => _stack.Pop();
        public Task PopToRootAsync() => _stack.PopToRoot();
        public Task PopToRootAsync(bool animated) => _stack.PopToRoot();

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage?.SendBackButtonPressed() == true) return true;
            if (_stack.Pages.Count > 1) { _ = _stack.Pop(); return true; }
            return false;
        }
    }

    public abstract class MultiPage<T> : Page where T : Page
    {
        readonly ElementCollection<T> _children;
        T _current;
        protected MultiPage() { _children = new ElementCollection<T>(Adopt, Drop); }
        public IList<T> Children => _children;
        /// <summary>
        /// ItemsSource and ItemTemplate are plain properties here and make no children. In MAUI,
        /// setting ItemsSource makes one page per item from ItemTemplate, or through CreateDefault
        /// when no template is set.
        /// </summary>
        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public T CurrentPage { get => _current ?? _children.FirstOrDefault(); set { _current = value; SyncShown(); OnPropertyChanged(); CurrentPageChanged?.Invoke(this, EventArgs.Empty); } }
        public event EventHandler CurrentPageChanged;
        protected abstract T CreateDefault(object item);
        internal override Page ShownChild => CurrentPage;
        internal override IEnumerable<Element> LogicalChildren => _children.Concat(base.LogicalChildren);
    }

    public class FlyoutPage : Page
    {
        public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create(nameof(IsPresented), typeof(bool), typeof(FlyoutPage), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((FlyoutPage)b).IsPresentedChanged?.Invoke(b, EventArgs.Empty));
        Page _flyout, _detail;
        public Page Flyout { get => _flyout; set { Drop(_flyout); _flyout = value; Adopt(value); SyncShown(); } }
        public Page Detail { get => _detail; set { Drop(_detail); _detail = value; Adopt(value); SyncShown(); } }
        public bool IsPresented { get => (bool)GetValue(IsPresentedProperty); set => SetValue(IsPresentedProperty, value); }
        public event EventHandler IsPresentedChanged;
        internal override Page ShownChild => Detail;
        internal override IEnumerable<Element> LogicalChildren => new[] { _flyout, _detail }.Where(p => p != null).Concat(base.LogicalChildren);
        protected override bool OnBackButtonPressed()
        {
            if (IsPresented) { IsPresented = false; return true; }
            return Detail?.SendBackButtonPressed() == true;
        }
    }

    public class Application : Element
    {
        static Application _current;
        public static Application Current { get => _current; set => _current = value; }
        Page _mainPage;
        internal readonly List<Page> ModalPages = new List<Page>();
        ResourceDictionary _resources;
        internal ResourceDictionary ResourcesOrNull => _resources;
        bool _asleep;

        public Application() { Current = this; }

        public ResourceDictionary Resources { get => _resources ??= new ResourceDictionary(); set => _resources = value; }
        public AppTheme UserAppTheme { get; set; }
        /// <summary>
        /// In this stub, a theme left Unspecified always reads as Light, whatever the device uses.
        /// MAUI reports the system theme in that case.
        /// </summary>
        public AppTheme RequestedTheme => UserAppTheme == AppTheme.Unspecified ? AppTheme.Light : UserAppTheme;
        /// <summary>
        /// Nothing in this stub raises this event. MAUI raises it when the requested theme changes,
        /// such as when the user switches between light and dark mode.
        /// </summary>
        public event EventHandler<AppThemeChangedEventArgs> RequestedThemeChanged;

        public Page MainPage
        {
            get => _mainPage;
            set
            {
                if (_mainPage == value) return;
                OnPropertyChanging();
                var old = _mainPage;
                _mainPage = value;
                if (value != null) value.Parent = this;
                SyncShown();
                if (old != null && old.Parent == this) old.Parent = null;
                OnPropertyChanged();
            }
        }

        // 表示中のページ：モーダルの一番上、なければ MainPage
        Page _shown;
        internal Page ShownPage => ModalPages.LastOrDefault() ?? _mainPage;
        internal void SyncShown()
        {
            var now = _asleep ? _shown : ShownPage;
            if (now == _shown) return;
            var old = _shown;
            _shown = now;
            old?.SendDisappearing();
            now?.SendAppearing();
        }

        internal Task PushModal(Page page)
        {
            ModalPages.Add(page);
            page.Parent = this;
            SyncShown();
            return Task.CompletedTask;
        }

        internal Task<Page> PopModal()
        {
            var top = ModalPages.LastOrDefault();
            if (top == null) return Task.FromResult<Page>(null);
            ModalPages.RemoveAt(ModalPages.Count - 1);
            SyncShown();
            top.Parent = null;
            return Task.FromResult(top);
        }

        internal override IEnumerable<Element> LogicalChildren => new[] { _mainPage }.Where(p => p != null).Concat(ModalPages);

        public IPlatformElementConfiguration<T, Application> On<T>() where T : IConfigPlatform => new PlatformConfigurationRegistry<T, Application>(this);

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }
        public void SendStart() { _asleep = false; OnStart(); SyncShown(); }
        public void SendSleep() { OnSleep(); _asleep = true; }
        public void SendResume() { _asleep = false; OnResume(); SyncShown(); }
    }

    public class AppThemeChangedEventArgs : EventArgs { public AppThemeChangedEventArgs(AppTheme appTheme) { RequestedTheme = appTheme; } public AppTheme RequestedTheme { get; } }

    public interface IConfigPlatform { }
    public interface IPlatformElementConfiguration<out TPlatform, out TElement> where TPlatform : IConfigPlatform where TElement : Element { TElement Element { get; } }
    sealed class PlatformConfigurationRegistry<TPlatform, TElement> : IPlatformElementConfiguration<TPlatform, TElement> where TPlatform : IConfigPlatform where TElement : Element
    {
        public PlatformConfigurationRegistry(TElement element) { Element = element; }
        public TElement Element { get; }
    }

    // Shell
    public class BaseShellItem : NavigableElement
    {
        public static readonly BindableProperty TitleProperty = Page.TitleProperty;
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(BaseShellItem));
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(BaseShellItem), true);
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ImageSource Icon { get => (ImageSource)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public string Route { get; set; }
        internal Shell Shell { get { for (var e = Parent; e != null; e = e.Parent) if (e is Shell s) return s; return null; } }
    }

    public class ShellGroupItem : BaseShellItem { }

    // 子の出し入れで Parent と CurrentItem を保つ一覧（XAML の暗黙変換にも対応）
    public sealed class ShellElementCollection<T> : ElementCollection<T>, IList where T : BaseShellItem
    {
        readonly Func<object, T> _convert;
        public ShellElementCollection(Element owner, Func<object, T> convert, Action changed)
            : base(i => { owner.AddChild(i); changed(); }, i => { owner.RemoveChild(i); changed(); }) { _convert = convert; }
        int IList.Add(object value) { Add(value as T ?? _convert(value)); return Count - 1; }
    }

    [ContentProperty(nameof(Items))]
    public class ShellItem : ShellGroupItem
    {
        public static readonly BindableProperty CurrentItemProperty = BindableProperty.Create(nameof(CurrentItem), typeof(ShellSection), typeof(ShellItem), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((ShellItem)b).Shell?.OnCurrentChanged());
        public ShellItem() { Items = new ShellElementCollection<ShellSection>(this, o => o is ShellContent c ? (ShellSection)c : o is TemplatedPage p ? (ShellSection)p : null, ItemsChanged); }
        public IList<ShellSection> Items { get; }
        public ShellSection CurrentItem { get => (ShellSection)GetValue(CurrentItemProperty); set => SetValue(CurrentItemProperty, value); }
        void ItemsChanged() { if (CurrentItem == null || !Items.Contains(CurrentItem)) CurrentItem = Items.FirstOrDefault(); }
        internal override IEnumerable<Element> LogicalChildren => Items;
        public static implicit operator ShellItem(ShellSection shellSection) { var i = new ShellItem(); i.Items.Add(shellSection); return i; }
        public static implicit operator ShellItem(ShellContent shellContent) => (ShellSection)shellContent;
        public static implicit operator ShellItem(TemplatedPage page) => (ShellSection)page;
        public static implicit operator ShellItem(MenuItem menuItem) => new MenuShellItem(menuItem);
    }
    public class TabBar : ShellItem { }
    public class FlyoutItem : ShellItem { }
    public sealed class MenuShellItem : ShellItem
    {
        internal MenuShellItem(MenuItem menuItem) { MenuItem = menuItem; AddChild(menuItem); }
        public MenuItem MenuItem { get; }
        internal override IEnumerable<Element> LogicalChildren => new[] { MenuItem };
    }

    [ContentProperty(nameof(Items))]
    public class ShellSection : ShellGroupItem, IStackHost
    {
        public static readonly BindableProperty CurrentItemProperty = BindableProperty.Create(nameof(CurrentItem), typeof(ShellContent), typeof(ShellSection), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((ShellSection)b).Shell?.OnCurrentChanged());
        readonly PageStack _stack;
        PageStack IStackHost.Stack => Stack;
        public ShellSection()
        {
            _stack = new PageStack(this);
            _stack.Changed += () => Shell?.OnCurrentChanged();
            Items = new ShellElementCollection<ShellContent>(this, o => o is TemplatedPage p ? (ShellContent)p : null, ItemsChanged);
        }
        public IList<ShellContent> Items { get; }
        public ShellContent CurrentItem { get => (ShellContent)GetValue(CurrentItemProperty); set => SetValue(CurrentItemProperty, value); }
        void ItemsChanged() { if (CurrentItem == null || !Items.Contains(CurrentItem)) CurrentItem = Items.FirstOrDefault(); }
        // 先頭は表示中の ShellContent のページ
        internal PageStack Stack
        {
            get
            {
                var root = CurrentItem?.GetOrCreatePage();
                if (_stack.Pages.Count == 0) { if (root != null) _stack.Pages.Add(root); }
                else if (_stack.Pages[0] != root) { if (root == null) _stack.Pages.RemoveAt(0); else _stack.Pages[0] = root; }
                return _stack;
            }
        }
        internal Page CurrentPage => Stack.Top;
        internal override IEnumerable<Element> LogicalChildren => Items.Concat<Element>(_stack.Pages.Skip(1));
        public static implicit operator ShellSection(ShellContent shellContent) { var s = new ShellSection(); s.Items.Add(shellContent); return s; }
        public static implicit operator ShellSection(TemplatedPage page) => (ShellContent)page;
    }
    public class Tab : ShellSection { }

    public class ShellContent : BaseShellItem
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(object), typeof(ShellContent),
            propertyChanged: (b, o, n) => { ((Element)b).Drop(o); ((Element)b).Adopt(n); ((ShellContent)b).Shell?.OnCurrentChanged(); });
        public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(ShellContent));
        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public DataTemplate ContentTemplate { get => (DataTemplate)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
        Page _created;
        internal Page GetOrCreatePage()
        {
            if (Content is Page p) return p;
            if (_created == null && ContentTemplate != null) { _created = Templates.Create(ContentTemplate, null, this) as Page; AddChild(_created); }
            return _created;
        }
        internal override IEnumerable<Element> LogicalChildren => new[] { Content as Element ?? _created }.Where(e => e != null);
        public static implicit operator ShellContent(TemplatedPage page) => new ShellContent { Content = page };
    }

    [ContentProperty(nameof(Items))]
    public class Shell : Page
    {
        static BindableProperty A<T>(string name, object def = null) => BindableProperty.CreateAttached(name, typeof(T), typeof(Shell), def);
        public new static readonly BindableProperty BackgroundColorProperty = A<Color>("BackgroundColor");
        public static readonly BindableProperty DisabledColorProperty = A<Color>("DisabledColor");
        public static readonly BindableProperty ForegroundColorProperty = A<Color>("ForegroundColor");
        public static readonly BindableProperty TitleColorProperty = A<Color>("TitleColor");
        public static readonly BindableProperty UnselectedColorProperty = A<Color>("UnselectedColor");
        public static readonly BindableProperty TabBarBackgroundColorProperty = A<Color>("TabBarBackgroundColor");
        public static readonly BindableProperty TabBarForegroundColorProperty = A<Color>("TabBarForegroundColor");
        public static readonly BindableProperty TabBarTitleColorProperty = A<Color>("TabBarTitleColor");
        public static readonly BindableProperty TabBarUnselectedColorProperty = A<Color>("TabBarUnselectedColor");
        public static readonly BindableProperty TabBarIsVisibleProperty = A<bool>("TabBarIsVisible", true);
        public static readonly BindableProperty NavBarIsVisibleProperty = A<bool>("NavBarIsVisible", true);
        public static readonly BindableProperty NavBarHasShadowProperty = A<bool>("NavBarHasShadow", true);
        public static void SetBackgroundColor(BindableObject obj, Color value) => obj.SetValue(BackgroundColorProperty, value);
        public static void SetTabBarIsVisible(BindableObject obj, bool value) => obj.SetValue(TabBarIsVisibleProperty, value);
        public static bool GetTabBarIsVisible(BindableObject obj) => (bool)obj.GetValue(TabBarIsVisibleProperty);
        public static void SetNavBarIsVisible(BindableObject obj, bool value) => obj.SetValue(NavBarIsVisibleProperty, value);
        public static bool GetNavBarIsVisible(BindableObject obj) => (bool)obj.GetValue(NavBarIsVisibleProperty);
        public static void SetNavBarHasShadow(BindableObject obj, bool value) => obj.SetValue(NavBarHasShadowProperty, value);

        public static readonly BindableProperty CurrentItemProperty = BindableProperty.Create(nameof(CurrentItem), typeof(ShellItem), typeof(Shell), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Shell)b).OnCurrentChanged());
        public static readonly BindableProperty FlyoutIsPresentedProperty = BindableProperty.Create(nameof(FlyoutIsPresented), typeof(bool), typeof(Shell), false, BindingMode.TwoWay);
        public static readonly BindableProperty MenuItemTemplateProperty = BindableProperty.Create(nameof(MenuItemTemplate), typeof(DataTemplate), typeof(Shell));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(Shell));

        public static void SetMenuItemTemplate(BindableObject obj, DataTemplate value) => obj.SetValue(MenuItemTemplateProperty, value);
        public static DataTemplate GetMenuItemTemplate(BindableObject obj) => (DataTemplate)obj.GetValue(MenuItemTemplateProperty);
        public static Shell Current => Application.Current?.MainPage as Shell;
        public Shell()
        {
            Items = new ShellElementCollection<ShellItem>(this, o => o switch { MenuItem m => (ShellItem)m, ShellSection s => (ShellItem)s, ShellContent c => (ShellItem)c, TemplatedPage p => (ShellItem)p, _ => null }, ItemsChanged);
        }
        public IList<ShellItem> Items { get; }
        public ShellItem CurrentItem { get => (ShellItem)GetValue(CurrentItemProperty); set => SetValue(CurrentItemProperty, value); }
        public bool FlyoutIsPresented { get => (bool)GetValue(FlyoutIsPresentedProperty); set => SetValue(FlyoutIsPresentedProperty, value); }
        public DataTemplate MenuItemTemplate { get => (DataTemplate)GetValue(MenuItemTemplateProperty); set => SetValue(MenuItemTemplateProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public Page CurrentPage => CurrentItem?.CurrentItem?.CurrentPage;
        internal override Page ShownChild => CurrentPage;

        void ItemsChanged()
        {
            if (CurrentItem == null || !Items.Contains(CurrentItem)) CurrentItem = Items.FirstOrDefault(i => i is not MenuShellItem);
        }

        internal void OnCurrentChanged() { SyncShown(); OnPropertyChanged(nameof(CurrentPage)); }

        // フライアウトの中身：MenuItem ごとに MenuItemTemplate から作る
        List<View> _flyoutViews;
        public IReadOnlyList<View> FlyoutViews
        {
            get
            {
                if (_flyoutViews != null) return _flyoutViews;
                _flyoutViews = new List<View>();
                foreach (var m in Items.OfType<MenuShellItem>())
                {
                    var template = (DataTemplate)m.MenuItem.GetValue(MenuItemTemplateProperty) ?? MenuItemTemplate;
                    if (Templates.Create(template, m.MenuItem, this) is View v) { v.Parent = m.MenuItem; _flyoutViews.Add(v); }
                }
                return _flyoutViews;
            }
        }

        internal override IEnumerable<Element> LogicalChildren => Items.Concat<Element>(_flyoutViews ?? Enumerable.Empty<View>()).Concat(base.LogicalChildren);

        // 表示でシェルのレンダラー（Android のフラグメントと下のタブ）ができる
        protected override void OnAppearing() { _ = FlyoutViews; _ = Handler; base.OnAppearing(); }

        protected override bool OnBackButtonPressed()
        {
            if (FlyoutIsPresented) { FlyoutIsPresented = false; return true; }
            if (CurrentPage?.SendBackButtonPressed() == true) return true;
            var stack = CurrentItem?.CurrentItem?.Stack;
            if (stack != null && stack.Pages.Count > 1) { _ = stack.Pop(); return true; }
            return false;
        }
    }
}

namespace Microsoft.Maui.Controls.PlatformConfiguration
{
    public sealed class Android : IConfigPlatform { }
    public sealed class iOS : IConfigPlatform { }
}

namespace Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific
{
    public enum WindowSoftInputModeAdjust { Pan, Resize, Unspecified }
    // MAUI では Application という名前だが、Controls.Application と衝突しないよう別名にしている
    public static class AndroidApplication
    {
        /// <summary>
        /// The value is ignored and the window's soft input mode stays as it is. In MAUI, this sets
        /// whether the window pans or resizes when the keyboard opens.
        /// </summary>
        public static IPlatformElementConfiguration<Android, Controls.Application> UseWindowSoftInputModeAdjust(this IPlatformElementConfiguration<Android, Controls.Application> config, WindowSoftInputModeAdjust value) => config;
    }
}

namespace Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific
{
    public enum GroupHeaderStyle { Plain, Grouped }
    public static class Page
    {
        public static readonly BindableProperty UseSafeAreaProperty = BindableProperty.CreateAttached("UseSafeArea", typeof(bool), typeof(Page), false);
        public static void SetUseSafeArea(BindableObject element, bool value) => element.SetValue(UseSafeAreaProperty, value);
    }
    public static class Application
    {
        public static readonly BindableProperty EnableAccessibilityScalingForNamedFontSizesProperty = BindableProperty.CreateAttached("EnableAccessibilityScalingForNamedFontSizes", typeof(bool), typeof(Application), true);
        public static void SetEnableAccessibilityScalingForNamedFontSizes(BindableObject element, bool value) => element.SetValue(EnableAccessibilityScalingForNamedFontSizesProperty, value);
    }
    public static class ListView
    {
        public static readonly BindableProperty GroupHeaderStyleProperty = BindableProperty.CreateAttached("GroupHeaderStyle", typeof(GroupHeaderStyle), typeof(ListView), GroupHeaderStyle.Plain);
        public static void SetGroupHeaderStyle(BindableObject element, GroupHeaderStyle value) => element.SetValue(GroupHeaderStyleProperty, value);
    }
}
