using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Handlers.Compatibility;
using Microsoft.Maui.Controls.Platform;
using VallaTro.UI.Views;
using System;
using System.Collections.Generic;
using static Android.Views.ViewGroup;
using Color = Microsoft.Maui.Graphics.Color;


namespace VallaTro.Droid.Renderers
{
    /// <summary>
    /// Android list view renderer that reports the list's vertical scroll offset, in dp, to a
    /// CustomListView whose HandleScroll is set.
    /// </summary>
    public class CustomListViewRenderer : ListViewRenderer
    {
        /// <summary>
        /// Keeps the Scroll handler from being attached twice if OnElementChanged runs again for
        /// this renderer.
        /// </summary>
        bool IsInit = false;
        /// <summary>
        /// Pixel heights of rows seen as the first visible row, keyed by adapter position. An entry
        /// is added once and is never updated or removed.
        /// </summary>
        private Dictionary<int, int> listViewItemHeights = new Dictionary<int, int>();

        public CustomListViewRenderer(Context context) : base(context)
        {
        }
        protected override void Dispose(bool disposing)
        {
            var customListView = Element as CustomListView;
            // Detaches under the same HandleScroll condition under which the handler was attached.
            if (Control != null && customListView.HandleScroll)
            {
                Control.Scroll -= ListViewScrolled;
            }

            base.Dispose(disposing);
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Microsoft.Maui.Controls.ListView> e)
        {
            base.OnElementChanged(e);
            var customListView = Element as CustomListView;
            if (customListView != null && Control != null && !IsInit && customListView.HandleScroll)
            {
                Control.Scroll += ListViewScrolled;
                IsInit = true;
            }
        }
        void ListViewScrolled(object sender, AbsListView.ScrollEventArgs e)
        {
            // Exceptions are logged here so a failing report does not escape the platform scroll
            // event.
            try
            {
                var customListView = Element as CustomListView;
                if (customListView != null)
                {
                    if (e.FirstVisibleItem == 0)
                    {
                        customListView.FireScrollEvent(new ScrollEventArgs() { Y = ConvertPixelsToDp(GetYPosition()), AndroidFirstPostionVisible = e.FirstVisibleItem });
                    }
                    else
                    {
                        customListView.FireScrollEvent(new ScrollEventArgs() { Y = ConvertPixelsToDp(GetYPosition()), AndroidFirstPostionVisible = e.FirstVisibleItem });
                    }
                }
            }
            catch (Exception ex)
            {
                AppLog.Log.Debug($"{ex}", "ListViewScrolled");
            }

        }

        //用來計算ListView Y軸滑動長度
        private int GetYPosition()
        {
            if (Control != null)
            {
                try
                {
                    global::Android.Views.View c = Control.GetChildAt(0);
                    // The first visible child's Top is zero or negative while it is partly
                    // scrolled off, so its negation is the pixels hidden above it.
                    int scrolly = -c.Top;

                    // The above expression should work, but it returns incorrect results sometimes (to be specific, although not exclusively, top is negative but it shouldn't).
                    // Normally, you would call it done and be done with it, but when you do, you may give it try, and you'd see that the scroll bar (if you chose to enable if by calling
                    // SetFastScrollEnabled(true) on the list view inside the renderer) is not consistent with the above computation. That is, the scroll button position and the actual list
                    // item visible are not in sync, which indicates some sort of inconsistency in computing the position relative to the scroll bar size. So, we come up with this algorithm 
                    // ourselves.
                    if (!listViewItemHeights.ContainsKey(Control.FirstVisiblePosition))
                    {
                        // Only the first height seen for a position is kept. Later layout changes
                        // to that row are not reflected.
                        listViewItemHeights.Add(Control.FirstVisiblePosition, c.Height);
                    }
                    // Add the recorded heights of all earlier rows. Rows never seen as first
                    // visible add nothing. Example: rows 0 and 1 recorded at 120 px each, and the
                    // child at position 2 has top -30, giving 270 px.
                    for (int i = 0; i < Control.FirstVisiblePosition; i++)
                    {
                        if (listViewItemHeights.ContainsKey(i) && listViewItemHeights[i] != 0)
                        {
                            scrolly += listViewItemHeights[i];
                        }
                    }
                    return scrolly;
                }
                catch (Exception ex)
                {
                    // An empty list has no child at index 0. The resulting exception ends here,
                    // and the offset reads as 0.
                    Service.ExceptionCheck.DBExceptionCheck(ex, AppLog.PageID.Other);
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        private float ConvertDpToPixels(float dpValue)
        {
            return dpValue * Resources.DisplayMetrics.Density;
        }

        //這個函式是將像素轉換為 dp 。這通常用於將 ListView 的當前滾動位置轉換為 dp，以便在 Xamarin 應用程序中進一步處理。
        private int ConvertPixelsToDp(float pixelValue)
        {
            // The cast truncates. At density 3.0, both 270 px and 271 px give 90 dp.
            return (int)(pixelValue / Resources.DisplayMetrics.Density);
        }


    }
}
