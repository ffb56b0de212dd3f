// Stand-in for .NET MAUI handlers (Microsoft.Maui.Handlers.ViewHandler, property mappers, Microsoft.Maui.Platform):
// a handler registered with ConfigureMauiHandlers makes its platform (Android) view when its view is first shown;
// the screen shows the platform view's own lines when it has any (Host.IScreenLines).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.StandIn;

namespace Microsoft.Maui
{
    public interface IPropertyMapper { }
    public interface IPropertyMapper<in TVirtualView, out TViewHandler> : IPropertyMapper { }

    public class PropertyMapper<TVirtualView, TViewHandler> : IPropertyMapper<TVirtualView, TViewHandler>
    {
        public PropertyMapper(params IPropertyMapper[] chained) { }
    }
}

namespace Microsoft.Maui.Handlers
{
    public abstract class ViewHandler : IViewHandler
    {
        public static IPropertyMapper<IView, IViewHandler> ViewMapper = new PropertyMapper<IView, IViewHandler>();

        // ConfigureMauiHandlers の登録（ビューの型 -> ハンドラーの型）
        internal static readonly Dictionary<Type, Type> Registered = new Dictionary<Type, Type>();

        protected ViewHandler(IPropertyMapper mapper) { }

        public void Invoke(string command, object args = null) { }

        internal abstract void SetVirtualView(VisualElement view);

        internal static IViewHandler Create(VisualElement view)
        {
            for (var t = view.GetType(); t != null; t = t.BaseType)
                if (Registered.TryGetValue(t, out var handlerType))
                {
                    var handler = (ViewHandler)Activator.CreateInstance(handlerType);
                    handler.SetVirtualView(view);
                    return handler;
                }
            return null;
        }
    }

    public abstract class ViewHandler<TVirtualView, TPlatformView> : ViewHandler, Host.IScreenLines
        where TVirtualView : class where TPlatformView : class
    {
        protected ViewHandler(IPropertyMapper mapper) : base(mapper) { }

        public TVirtualView VirtualView { get; private set; }
        public TPlatformView PlatformView { get; private set; }

        protected abstract TPlatformView CreatePlatformView();
        protected virtual void ConnectHandler(TPlatformView platformView) { }
        protected virtual void DisconnectHandler(TPlatformView platformView) { }

        internal override void SetVirtualView(VisualElement view)
        {
            VirtualView = view as TVirtualView;
            PlatformView = CreatePlatformView();
            ConnectHandler(PlatformView);
        }

        public IEnumerable<ScreenLine> ScreenLines() => (PlatformView as Host.IScreenLines)?.ScreenLines() ?? Enumerable.Empty<ScreenLine>();
    }
}

namespace Microsoft.Maui.Platform
{
    public static class ViewExtensions
    {
        public static void RemoveFromParent(this Android.Views.View view) => view?.Parent?.RemoveView(view);
    }
}
