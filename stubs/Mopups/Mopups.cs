// Stand-in for Mopups (popup pages and the popup stack): headless, popups lie over the current page and get their own lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.StandIn;
using Mopups.Enums;
using Mopups.Interfaces;
using Mopups.Pages;

namespace Mopups.Enums
{
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }
}

namespace Mopups.Interfaces
{
    public interface IPopupAnimation
    {
        void Preparing(View content, PopupPage page);
        void Disposing(View content, PopupPage page);
        Task Appearing(View content, PopupPage page);
        Task Disappearing(View content, PopupPage page);
    }

    public interface IPopupNavigation
    {
        event EventHandler<PopupNavigationEventArgs> Pushing, Pushed, Popping, Popped;
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public sealed class PopupNavigationEventArgs : EventArgs
    {
        public PopupNavigationEventArgs(PopupPage page, bool isAnimated) { Page = page; IsAnimated = isAnimated; }
        public PopupPage Page { get; }
        public bool IsAnimated { get; }
    }
}

namespace Mopups.Animations.Base
{
    public abstract class BaseAnimation : IPopupAnimation
    {
        public uint DurationIn { get; set; } = 200;
        public uint DurationOut { get; set; } = 200;
        [System.ComponentModel.TypeConverter(typeof(EasingTypeConverter))]
        public Easing EasingIn { get; set; } = Easing.Linear;
        [System.ComponentModel.TypeConverter(typeof(EasingTypeConverter))]
        public Easing EasingOut { get; set; } = Easing.Linear;
        public virtual void Preparing(View content, PopupPage page) { }
        public virtual void Disposing(View content, PopupPage page) { }
        /// <summary>
        /// These complete at once without touching the content, while the Mopups animations fade,
        /// scale or move the content over DurationIn and DurationOut.
        /// </summary>
        public virtual Task Appearing(View content, PopupPage page) => Task.CompletedTask;
        public virtual Task Disappearing(View content, PopupPage page) => Task.CompletedTask;
    }
}

namespace Mopups.Animations
{
    public class FadeAnimation : Base.BaseAnimation { public bool HasBackgroundAnimation { get; set; } = true; }
    public class ScaleAnimation : FadeAnimation
    {
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
    }
    public class MoveAnimation : FadeAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
    }
}

namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage), new Animations.ScaleAnimation());
        public static readonly BindableProperty HasSystemPaddingProperty = BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty HasKeyboardOffsetProperty = BindableProperty.Create(nameof(HasKeyboardOffset), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty IsAnimationEnabledProperty = BindableProperty.Create(nameof(IsAnimationEnabled), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty BackgroundInputTransparentProperty = BindableProperty.Create(nameof(BackgroundInputTransparent), typeof(bool), typeof(PopupPage), false);
        public IPopupAnimation Animation { get => (IPopupAnimation)GetValue(AnimationProperty); set => SetValue(AnimationProperty, value); }
        public bool HasSystemPadding { get => (bool)GetValue(HasSystemPaddingProperty); set => SetValue(HasSystemPaddingProperty, value); }
        public bool HasKeyboardOffset { get => (bool)GetValue(HasKeyboardOffsetProperty); set => SetValue(HasKeyboardOffsetProperty, value); }
        public bool IsAnimationEnabled { get => (bool)GetValue(IsAnimationEnabledProperty); set => SetValue(IsAnimationEnabledProperty, value); }
        public bool CloseWhenBackgroundIsClicked { get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty); set => SetValue(CloseWhenBackgroundIsClickedProperty, value); }
        public bool BackgroundInputTransparent { get => (bool)GetValue(BackgroundInputTransparentProperty); set => SetValue(BackgroundInputTransparentProperty, value); }
        public event EventHandler BackgroundClicked;

        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        // 背景（ポップアップの外）をタップした
        public async Task SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (OnBackgroundClicked() && Services.MopupService.Instance.PopupStack.Contains(this))
                await Services.MopupService.Instance.RemovePageAsync(this);
        }
    }
}

namespace Mopups.Services
{
    sealed class PopupNavigation : IPopupNavigation
    {
        readonly List<PopupPage> _stack = new List<PopupPage>();
        public event EventHandler<PopupNavigationEventArgs> Pushing, Pushed, Popping, Popped;
        public IReadOnlyList<PopupPage> PopupStack => _stack.ToList();

        public PopupNavigation()
        {
            Host.TopPopup = () => _stack.LastOrDefault();
            Host.PopupBack = () =>
            {
                var top = _stack.LastOrDefault();
                if (top == null) return false;
                if (!top.SendBackButtonPressed()) _ = RemovePageAsync(top);
                return true;
            };
            var tap = Host.TapHook;
            Host.TapHook = t => t is PopupPage p ? Run(p.SendBackgroundClick) : tap?.Invoke(t) == true;
        }

        static bool Run(Func<Task> f) { _ = f(); return true; }

        /// <summary>
        /// Ignores animate and never runs the page's Animation, whereas Mopups plays it when
        /// animate and IsAnimationEnabled are both true; the events still report the animate
        /// argument as given.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_stack.Contains(page)) throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
            Pushing?.Invoke(this, new PopupNavigationEventArgs(page, animate));
            _stack.Add(page);
            page.Parent = Application.Current?.MainPage;
            page.SendAppearing();
            Pushed?.Invoke(this, new PopupNavigationEventArgs(page, animate));
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            var top = _stack.LastOrDefault() ?? throw new InvalidOperationException("No Page in PopupStack");
            return RemovePageAsync(top, animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            if (_stack.Count == 0) throw new InvalidOperationException("No Page in PopupStack");
            foreach (var p in _stack.ToList()) await RemovePageAsync(p, animate);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (page == null) throw new InvalidOperationException("Page can not be null");
            if (!_stack.Contains(page)) throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
            Popping?.Invoke(this, new PopupNavigationEventArgs(page, animate));
            _stack.Remove(page);
            page.SendDisappearing();
            page.Parent = null;
            Popped?.Invoke(this, new PopupNavigationEventArgs(page, animate));
            return Task.CompletedTask;
        }
    }

    public static class MopupService
    {
        static IPopupNavigation _instance;
        public static IPopupNavigation Instance => _instance ??= new PopupNavigation();
    }
}
