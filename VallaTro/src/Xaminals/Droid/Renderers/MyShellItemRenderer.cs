/*
 * Android bottom-tab renderer for a shell item that passes tab events to callbacks set from
 * outside and draws each tab's icon from drawable names. OnCreateView finds the
 * BottomNavigationView among the base view's children, hides labels, doubles the icon size and
 * clears the icon tint so icons keep their own colors. SetSelectedImage then gives the selected
 * tab image [0] and every other tab image [1] from GetImageAt. Tab taps first go to
 * OnBottomItemSelected, which can cancel the change. Section changes run OnShellSectionChangedFunc
 * on a worker thread before the base handling.
 */
using System;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Google.Android.Material.BottomNavigation;
using Microsoft.Maui.Controls.Platform.Compatibility;
using VallaTro.AppLog;
using VallaTro.Service;

namespace Xaminals.Droid.Renderers
{
    public class MyShellItemRenderer : ShellItemRenderer
    {
        /// <summary>
        /// Assigned in OnCreateView; if several children are BottomNavigationView instances, the
        /// last one found is kept.
        /// </summary>
        private BottomNavigationView _bottomNavView;

        public System.Action ShellOnAppear;
        public System.Action ShellOnDisappear;
        public Func<string, bool> OnBottomItemSelected { set; get; }
        public System.Action OnShellSectionChangedFunc { set; get; }
        public System.Func<int, string[]> GetImageAt { set; get; }
        public MyShellItemRenderer(IShellContext shellContext) : base(shellContext)
        {
        }

        protected override void ResetAppearance()
        {
            base.ResetAppearance();
            // ボトムナビゲーションを更新すると、まれにここで落ちてしまって起動できなくなるため、try catchで保護する
            try
            {
                if (_bottomNavView != null)
                {
                    // A null tint list makes the menu icons draw in their own drawable colors
                    // instead of a single tint color.
                    _bottomNavView.ItemIconTintList = null;
                }
            }
            catch (Exception ex)
            {
                Log.Debug("Shell Loading Error:" + ex);
            }
        }

        protected override void OnShellSectionChanged()
        {
            OnShellSectionChangedAsync();
        }

        /// <summary>
        /// async void: the callback runs on a thread-pool thread, and the base section-change
        /// handling runs only after the callback completes, after OnShellSectionChanged has already
        /// returned.
        /// </summary>
        private async void OnShellSectionChangedAsync()
        {
            if (OnShellSectionChangedFunc != null)
            {
                await Task.Run(() =>
                {
                    OnShellSectionChangedFunc.Invoke();
                });
            }
            base.OnShellSectionChanged();
        }

        protected override bool OnItemSelected(IMenuItem item)
        {
            // 特定のイベント発生時の処理
            try
            {
                // When a selection callback is set, a null title or a false result cancels the tab
                // change before any icon or base selection changes; without a callback, selection
                // goes ahead. An exception in the callback is logged and selection continues.
                if (OnBottomItemSelected != null)
                {
                    if (item.TitleFormatted != null)
                    {
                        if (!OnBottomItemSelected.Invoke(item.TitleFormatted.ToString()))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }
            SetSelectedImage(item);

            var flag = base.OnItemSelected(item);

            if (_bottomNavView != null)
            {
                // ビューの更新は一番最後にする
                _bottomNavView.ItemIconTintList = null;
            }

            return flag;
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            var viewGroup = (ViewGroup)view;
            for (int i = 0; i < viewGroup.ChildCount; i++)
            {
                var child = viewGroup.GetChildAt(i);
                // Matches the exact type only, so a subclass of BottomNavigationView is not picked
                // up.
                if (child.GetType() == typeof(BottomNavigationView))
                {
                    _bottomNavView = (BottomNavigationView)child;
                }
            }
            _bottomNavView.ItemHorizontalTranslationEnabled = false;
            _bottomNavView.LabelVisibilityMode = LabelVisibilityMode.LabelVisibilityUnlabeled;
            _bottomNavView.ItemIconTintList = null;
            // ItemIconSize is in pixels, so a 24 px icon becomes 48 px.
            _bottomNavView.ItemIconSize = _bottomNavView.ItemIconSize * 2;     // 画像サイズを2倍にする
            IMenuItem item = _bottomNavView.Menu.GetItem(_bottomNavView.SelectedItemId);
            SetSelectedImage(item);

            return view;
        }

        /// <summary>
        /// Forwards the fragment resume and pause to the ShellOnAppear and ShellOnDisappear
        /// callbacks.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            ShellOnAppear?.Invoke();
        }

        public override void OnPause()
        {
            ShellOnDisappear();
            base.OnPause();
        }

        /// <summary>
        /// GetImageAt(index) must return at least two names: [0] for the selected state and [1] for
        /// the unselected state. For example, a three-tab menu with the second tab selected uses
        /// GetImageAt(0)[1], GetImageAt(1)[0] and GetImageAt(2)[1]. Nothing changes when GetImageAt
        /// is null, and any failure is passed to ExceptionCheck.DBExceptionCheck.
        /// </summary>
        private void SetSelectedImage(IMenuItem item)
        {
            if (GetImageAt == null)
            {
                return;
            }
            try
            {
                var menu = _bottomNavView.Menu;
                for (int index = 0; index < menu.Size(); index++)
                {
                    if (_bottomNavView.Menu.GetItem(index) == item)
                    {
                        _bottomNavView.Menu.GetItem(index).SetIcon(getResource(GetImageAt(index)[0]));
                    }
                    else
                    {
                        _bottomNavView.Menu.GetItem(index).SetIcon(getResource(GetImageAt(index)[1]));
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionCheck.DBExceptionCheck(ex);
            }
        }

        int getResource(string imageName)
        {
            // Looks up a drawable by name in the app package; returns 0 when no drawable has that
            // name.
            return this.Context.Resources.GetIdentifier(imageName, "drawable", this.Context.PackageName);
        }

        public void ResetImages()
        {
            try
            {
                var menu = _bottomNavView.Menu;
                IMenuItem item = menu.GetItem(_bottomNavView.SelectedItemId);
                SetSelectedImage(item);
            }
            catch (Exception ex)
            {
                ExceptionCheck.DBExceptionCheck(ex);
            }
        }
        public void ResetIconColor()
        {
            try
            {
                _bottomNavView.ItemIconTintList = null;
            }
            catch (Exception ex)
            {
                ExceptionCheck.DBExceptionCheck(ex);
            }
        }

    }
}
