/*
 * Extends ListView with two bindable flags and a Scroll event. Scroll is raised only when outside
 * code calls FireScrollEvent while HandleScroll is true. Nothing in the control measures scrolling
 * itself, so whatever tracks scroll position must call FireScrollEvent with a populated
 * ScrollEventArgs.
 */
using System;
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// スクロール位置を通知するリストビュー
    /// (Android側は CustomListViewRenderer がスクロール量を FireScrollEvent で渡す)
    /// </summary>
    [ContentProperty(nameof(ItemTemplate))]
    public class CustomListView : ListView
    {
        public CustomListView()
        {
        }

        /// <summary>
        /// XAMLの CachingStrategy 指定時に使われる
        /// </summary>
        public CustomListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
        }

        /// <summary>
        /// Defaults to false, so Scroll stays silent even when handlers are attached until
        /// HandleScroll is enabled.
        /// </summary>
        public static readonly BindableProperty HandleScrollProperty =
            BindableProperty.Create(nameof(HandleScroll), typeof(bool), typeof(CustomListView), false);

        /// <summary>
        /// スクロールイベントを通知するか
        /// </summary>
        public bool HandleScroll
        {
            get { return (bool)GetValue(HandleScrollProperty); }
            set { SetValue(HandleScrollProperty, value); }
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public static readonly BindableProperty RunColorSelectProperty =
            BindableProperty.Create(nameof(RunColorSelect), typeof(bool), typeof(CustomListView), true);

        /// <summary>
        /// 行選択時の色表示を行うか
        /// </summary>
        public bool RunColorSelect
        {
            get { return (bool)GetValue(RunColorSelectProperty); }
            set { SetValue(RunColorSelectProperty, value); }
        }

        /// <summary>
        /// スクロール通知
        /// </summary>
        public event EventHandler<ScrollEventArgs> Scroll;

        public void FireScrollEvent(ScrollEventArgs e)
        {
            // Checked on each call, so toggling HandleScroll takes effect from the next
            // notification.
            if (HandleScroll)
            {
                Scroll?.Invoke(this, e);
            }
        }
    }

    /// <summary>
    /// リストのスクロール量(dp)と先頭の表示行
    /// </summary>
    public class ScrollEventArgs : EventArgs
    {
        /// <summary>
        /// The caller fills in Y and the first visible row, and the control passes them through
        /// unchanged.
        /// </summary>
        public double Y { get; set; }

        public int AndroidFirstPostionVisible { get; set; }
    }
}
