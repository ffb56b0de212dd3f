// Stand-in for the Android side of .NET MAUI that the app's renderers derive from: the compatibility renderers
// (ViewRenderer, ListViewRenderer, ImageRenderer with its image source handlers) and the Shell renderers (ShellRenderer,
// ShellItemRenderer with its bottom tab bar, ShellFlyoutRenderer). Headless: a renderer is made for its element (Handlers.cs),
// keeps the element and its plain Android control, hears the element's property changes and draws nothing. The shell's
// bottom tabs are a BottomNavigationView: a tap on a tab on the screen is a tap on its menu item.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.BottomNavigation;
using Microsoft.Maui.Controls.Platform;
using Microsoft.Maui.Controls.Platform.Compatibility;
using Microsoft.Maui.StandIn;
using AListView = Android.Widget.ListView;
using AImageView = Android.Widget.ImageView;
using AView = Android.Views.View;
using Bitmap = Android.Graphics.Bitmap;
using Bundle = Android.OS.Bundle;
using Context = Android.Content.Context;
using FrameLayout = Android.Widget.FrameLayout;
using IMenuItem = Android.Views.IMenuItem;
using LayoutInflater = Android.Views.LayoutInflater;
using ViewGroup = Android.Views.ViewGroup;

namespace Microsoft.Maui.Controls
{
    public interface IImageController
    {
        void SetIsLoading(bool isLoading);
    }
}

namespace Microsoft.Maui.Controls.Internals
{
    /// <summary>Image source handlers by image source type (UriImageSource -> the app's loader).</summary>
    public sealed class Registrar
    {
        readonly Dictionary<Type, Type> _handlers = new Dictionary<Type, Type>();

        public static Registrar Registered { get; } = new Registrar();

        public void Register(Type tview, Type trender) { lock (_handlers) _handlers[tview] = trender; }

        internal T GetHandler<T>(Type type) where T : class
        {
            // Only a handler registered for the exact type of the source is found; a source of a
            // derived type gives null here. The Xamarin.Forms registrar that MAUI carries also
            // walks up the base types.
            lock (_handlers) return _handlers.TryGetValue(type, out var h) ? Activator.CreateInstance(h) as T : null;
        }
    }
}

namespace Microsoft.Maui.Controls.Platform
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }
}

namespace Microsoft.Maui.Controls.Handlers.Compatibility
{
    public abstract class ViewRenderer<TElement, TPlatformView> : ViewGroup, IViewHandler, IStandInHandler
        where TElement : View where TPlatformView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }
        public TPlatformView Control { get; private set; }

        protected void SetNativeControl(TPlatformView control)
        {
            Control = control;
            AddView(control);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        void IStandInHandler.SetVirtualView(VisualElement view)
        {
            var old = Element;
            Element = (TElement)view;
            view.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
        }

        /// <summary>
        /// Every command is ignored. In MAUI, Invoke passes the command to the handler's command
        /// mapper.
        /// </summary>
        public void Invoke(string command, object args = null) { }
    }

    public class ListViewRenderer : ViewRenderer<ListView, AListView>
    {
        public ListViewRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (Control == null) SetNativeControl(new AListView(Context));
        }
    }

    /// <summary>The shell on Android: the flyout drawer around the current item's fragment (its pages and bottom tabs).</summary>
    public class ShellRenderer : IShellContext, IViewHandler, IStandInHandler
    {
        IShellItemRenderer _itemRenderer;
        bool _created, _resumed;

        public Context AndroidContext => Microsoft.Maui.Handlers.ViewHandler.CurrentContext;
        public Shell Shell { get; private set; }

        protected virtual void OnElementSet(Shell shell)
        {
            Shell = shell;
            var content = new FrameLayout(AndroidContext);
            CreateShellFlyoutRenderer().AttachFlyout(this, content);
            _itemRenderer = CreateShellItemRenderer(shell.CurrentItem);
            _itemRenderer.ShellItem = shell.CurrentItem;
            // フラグメントの追加はメインスレッドの次の周回で、アクティビティが動いていれば再開まで進む
            Host.Post(() =>
            {
                content.AddView(_itemRenderer.Fragment.OnCreateView(LayoutInflater.From(AndroidContext), content, null));
                _created = true;
                if (MauiAppCompatActivity.Current?.IsPaused != true) Resume();
            });
        }

        protected virtual IShellItemRenderer CreateShellItemRenderer(ShellItem shellItem) => new ShellItemRenderer(this);
        protected virtual IShellFlyoutRenderer CreateShellFlyoutRenderer() => new ShellFlyoutRenderer(this, AndroidContext);

        internal void Resume()
        {
            if (!_created || _resumed) return;
            _resumed = true;
            _itemRenderer.Fragment.OnResume();
        }

        internal void Pause()
        {
            if (!_resumed) return;
            _resumed = false;
            _itemRenderer.Fragment.OnPause();
        }

        internal bool Tap(ShellSection section) => _created && (_itemRenderer as ShellItemRenderer)?.Tap(section) == true;

        void IStandInHandler.SetVirtualView(VisualElement view) => OnElementSet((Shell)view);

        public void Invoke(string command, object args = null) { }
    }
}

namespace Microsoft.Maui.Controls.Platform.Compatibility
{
    public interface IShellContext
    {
        Context AndroidContext { get; }
        Shell Shell { get; }
    }

    public interface IShellItemRenderer : IDisposable
    {
        Fragment Fragment { get; }
        ShellItem ShellItem { get; set; }
    }

    public interface IShellFlyoutRenderer
    {
        AView AndroidView { get; }
        void AttachFlyout(IShellContext context, AView content);
    }

    /// <summary>The fragment of a shell item: its bottom tab bar, a menu item per section.</summary>
    public class ShellItemRenderer : Fragment, IShellItemRenderer, BottomNavigationView.IOnItemSelectedListener
    {
        BottomNavigationView _bottomView;

        public ShellItemRenderer(IShellContext shellContext)
        {
            ShellContext = shellContext;
            Context = shellContext.AndroidContext;
        }

        protected IShellContext ShellContext { get; }
        public Fragment Fragment => this;
        public ShellItem ShellItem { get; set; }

        public override AView OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var root = new FrameLayout(Context);
            _bottomView = new BottomNavigationView(Context);
            for (int i = 0; i < ShellItem.Items.Count; i++)
            {
                var section = ShellItem.Items[i];
                // Every section gets its own menu item here. MAUI's renderer moves the sixth and
                // later sections under a More item.
                var item = _bottomView.Menu.Add(0, i, i, section.Title);
                section.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(BaseShellItem.Title)) item.SetTitle(section.Title); };
            }
            CheckCurrentItem();
            _bottomView.SetOnItemSelectedListener(this);
            root.AddView(_bottomView);
            ShellItem.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(ShellItem.CurrentItem)) return;
                CheckCurrentItem();
                OnShellSectionChanged();
            };
            ResetAppearance();
            return root;
        }

        void CheckCurrentItem()
        {
            var index = ShellItem.Items.IndexOf(ShellItem.CurrentItem);
            if (index >= 0) _bottomView.Menu.GetItem(index).SetChecked(true);
        }

        bool BottomNavigationView.IOnItemSelectedListener.OnNavigationItemSelected(IMenuItem item) => OnItemSelected(item);

        protected virtual bool OnItemSelected(IMenuItem item)
        {
            ShellItem.CurrentItem = ShellItem.Items[item.ItemId];
            ShellContext.Shell.CurrentItem = ShellItem;
            return true;
        }

        /// <summary>
        /// Nothing happens when the current section changes, so this fragment never swaps in the
        /// section's page. MAUI's renderer switches the shown section fragment here.
        /// </summary>
        protected virtual void OnShellSectionChanged() { }
        /// <summary>
        /// No shell colors or tab appearance are applied. MAUI resets them from the shell's
        /// appearance here.
        /// </summary>
        protected virtual void ResetAppearance() { }

        // 画面のタブのタップ = 下のタブの項目のタップ
        internal bool Tap(ShellSection section)
        {
            var index = ShellItem.Items.IndexOf(section);
            if (_bottomView == null || index < 0) return false;
            _bottomView.SelectedItemId = index;
            return true;
        }
    }

    /// <summary>The drawer around the shell's content.</summary>
    public class ShellFlyoutRenderer : DrawerLayout, IShellFlyoutRenderer
    {
        public ShellFlyoutRenderer(IShellContext shellContext, Context context) : base(context) { }

        public AView AndroidView => this;

        /// <summary>
        /// Only the content is added to the drawer, with no flyout pane beside it. MAUI also builds
        /// the flyout's own view.
        /// </summary>
        protected virtual void AttachFlyout(IShellContext context, AView content) => AddView(content);

        void IShellFlyoutRenderer.AttachFlyout(IShellContext context, AView content) => AttachFlyout(context, content);
    }
}

namespace Microsoft.Maui.Controls.Compatibility.Platform.Android
{
    public interface IImageSourceHandler
    {
        Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default);
    }

    /// <summary>An image: its source is loaded by the handler registered for the source's type (Registrar).</summary>
    public class ImageRenderer : Microsoft.Maui.Controls.Handlers.Compatibility.ViewRenderer<Image, AImageView>
    {
        public ImageRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            if (Control == null) SetNativeControl(new AImageView(Context));
            _ = TryUpdateBitmap(e.OldElement);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Image.SourceProperty.PropertyName) _ = TryUpdateBitmap();
        }

        protected virtual Task TryUpdateBitmap(Image previous = null) => UpdateBitmap(previous);

        protected async Task UpdateBitmap(Image previous = null)
        {
            var image = Element;
            var source = image?.Source;
            ((IImageController)image)?.SetIsLoading(true);
            var handler = source == null ? null : Internals.Registrar.Registered.GetHandler<IImageSourceHandler>(source.GetType());
            var bitmap = handler == null ? null : await handler.LoadImageAsync(source, Context);
            if (image?.Source == source) Control.SetImageBitmap(bitmap);
            ((IImageController)image)?.SetIsLoading(false);
        }
    }
}
