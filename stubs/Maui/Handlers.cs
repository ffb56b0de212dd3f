// Stand-in for .NET MAUI handlers (Microsoft.Maui.Handlers.ViewHandler, property and command mappers, the entry and
// search bar handlers, Microsoft.Maui.Platform): a handler or compatibility renderer registered with
// ConfigureMauiHandlers is made for its view when the view is first shown (or asked for its Handler), makes its
// platform (Android) view, and runs the view's commands (Invoke) through its command mapper; the screen shows the
// platform view's own lines when it has any (Host.IScreenLines).
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.AppCompat.Widget;
using Microsoft.Maui.Controls;
using Microsoft.Maui.StandIn;
using Context = Android.Content.Context;

namespace Microsoft.Maui
{
    public interface IPropertyMapper { }
    public interface IPropertyMapper<in TVirtualView, out TViewHandler> : IPropertyMapper { }

    public class PropertyMapper<TVirtualView, TViewHandler> : IPropertyMapper<TVirtualView, TViewHandler>
    {
        /// <summary>
        /// Chained mappers are dropped and nothing is mapped in this stub. In MAUI, a property
        /// mapper copies each view property onto the platform view whenever that property changes.
        /// </summary>
        public PropertyMapper(params IPropertyMapper[] chained) { }
    }

    public abstract class CommandMapper
    {
        internal abstract bool Invoke(object handler, object view, string command, object args);
    }

    public class CommandMapper<TVirtualView, TViewHandler> : CommandMapper
    {
        readonly CommandMapper _chained;
        readonly Dictionary<string, Action<TViewHandler, TVirtualView, object>> _commands = new Dictionary<string, Action<TViewHandler, TVirtualView, object>>();

        public CommandMapper(CommandMapper chained = null) { _chained = chained; }

        public Action<TViewHandler, TVirtualView, object> this[string key] { get => _commands.TryGetValue(key, out var a) ? a : null; set => _commands[key] = value; }

        internal override bool Invoke(object handler, object view, string command, object args)
        {
            if (!_commands.TryGetValue(command, out var action)) return _chained?.Invoke(handler, view, command, args) == true;
            action((TViewHandler)handler, (TVirtualView)view, args);
            return true;
        }
    }

    // 登録されたハンドラー・レンダラーに要素を渡す（MAUI の IElementHandler.SetVirtualView）
    interface IStandInHandler { void SetVirtualView(VisualElement view); }
}

namespace Microsoft.Maui.Handlers
{
    public abstract class ViewHandler : IViewHandler, IStandInHandler
    {
        public static IPropertyMapper<IView, IViewHandler> ViewMapper = new PropertyMapper<IView, IViewHandler>();

        // ConfigureMauiHandlers の登録（ビューの型 -> ハンドラー・レンダラーの型）
        internal static readonly Dictionary<Type, Type> Registered = new Dictionary<Type, Type>();

        // 表示しているアクティビティ（アクティビティの無いテストではアプリのコンテキスト）
        internal static Context CurrentContext => MauiAppCompatActivity.Current ?? Android.App.Application.Context;

        readonly CommandMapper _commandMapper;

        /// <summary>
        /// The property mapper is ignored here, so a handler never updates its platform view from
        /// the view's properties. In MAUI, the handler runs the mapper when it connects and on each
        /// property change.
        /// </summary>
        protected ViewHandler(IPropertyMapper mapper, CommandMapper commandMapper = null) { _commandMapper = commandMapper; }

        public Context Context => CurrentContext;

        public void Invoke(string command, object args = null) => _commandMapper?.Invoke(this, VirtualViewObject, command, args);

        internal abstract object VirtualViewObject { get; }
        internal abstract void SetVirtualView(VisualElement view);
        void IStandInHandler.SetVirtualView(VisualElement view) => SetVirtualView(view);

        internal static IViewHandler Create(VisualElement view)
        {
            for (var t = view.GetType(); t != null; t = t.BaseType)
                if (Registered.TryGetValue(t, out var handlerType))
                {
                    // 互換レンダラーはコンテキストを受け取る
                    var handler = handlerType.GetConstructor(new[] { typeof(Context) }) != null
                        ? Activator.CreateInstance(handlerType, CurrentContext) : Activator.CreateInstance(handlerType);
                    ((IStandInHandler)handler).SetVirtualView(view);
                    return (IViewHandler)handler;
                }
            return null;
        }
    }

    public abstract class ViewHandler<TVirtualView, TPlatformView> : ViewHandler, Host.IScreenLines
        where TVirtualView : class where TPlatformView : class
    {
        protected ViewHandler(IPropertyMapper mapper, CommandMapper commandMapper = null) : base(mapper, commandMapper) { }

        public TVirtualView VirtualView { get; private set; }
        public TPlatformView PlatformView { get; private set; }

        protected abstract TPlatformView CreatePlatformView();
        protected virtual void ConnectHandler(TPlatformView platformView) { }
        protected virtual void DisconnectHandler(TPlatformView platformView) { }

        internal override object VirtualViewObject => VirtualView;

        internal override void SetVirtualView(VisualElement view)
        {
            VirtualView = view as TVirtualView;
            PlatformView = CreatePlatformView();
            ConnectHandler(PlatformView);
        }

        public IEnumerable<ScreenLine> ScreenLines() => (PlatformView as Host.IScreenLines)?.ScreenLines() ?? Enumerable.Empty<ScreenLine>();
    }

    public class EntryHandler : ViewHandler<Entry, AppCompatEditText>
    {
        public EntryHandler() : base(ViewMapper) { }

        protected override AppCompatEditText CreatePlatformView() => new AppCompatEditText(Context);
    }

    public class SearchBarHandler : ViewHandler<SearchBar, SearchView>
    {
        public SearchBarHandler() : base(ViewMapper) { }

        protected override SearchView CreatePlatformView() => new SearchView(Context);
    }
}

namespace Microsoft.Maui.Platform
{
    public static class ViewExtensions
    {
        public static void RemoveFromParent(this Android.Views.View view) => view?.Parent?.RemoveView(view);
    }
}
