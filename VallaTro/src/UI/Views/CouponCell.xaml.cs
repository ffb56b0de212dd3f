/*
 * A list cell for one coupon, with bindable properties for the coupon's data, layout values that
 * change with screen size, and a like toggle stored in Preferences. Each layout getter asks about
 * the platform first. On iOS it compares the main page's width and height with 320 by 568. On
 * other platforms it compares the main display's pixel width and height with four size tiers, and
 * the first tier that matches wins. If no tier matches, the getter returns the stored bindable
 * value. When a recycled cell gets a new binding context, the photo is cleared and then set again,
 * and LikeCommand adds or removes CouponID in a comma-joined list of liked keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using VallaTro.AppLog;
using VallaTro.Service;

namespace VallaTro.UI.Views;

public partial class CouponCell : ViewCell
{
    public CouponCell()
    {
        // InitializeComponent creates the named child elements, such as imgPhoto, that
        // OnBindingContextChanged writes to.
        InitializeComponent();
    }

    /// <summary>
    /// The coupon's key. LikeCommand uses it to add or remove this coupon in the stored list of
    /// liked coupons.
    /// </summary>
    public static readonly BindableProperty CouponIDProperty = BindableProperty.Create(nameof(CouponID), typeof(string), typeof(CouponCell), default(string), BindingMode.TwoWay);
    public string CouponID
    {
        get { return (string)GetValue(CouponIDProperty); }
        set { SetValue(CouponIDProperty, value); }
    }

    public static readonly BindableProperty CouponTitleProperty = BindableProperty.Create(nameof(CouponTitle), typeof(string), typeof(CouponCell), default(string), BindingMode.TwoWay);
    public string CouponTitle
    {
        get { return (string)GetValue(CouponTitleProperty); }
        set { SetValue(CouponTitleProperty, value); }
    }

    /// <summary>
    /// OnBindingContextChanged turns this string into an image source. A plain string converts to
    /// an ImageSource, so it can be a file name or an absolute URI.
    /// </summary>
    public static readonly BindableProperty CouponPhotoProperty = BindableProperty.Create(nameof(CouponPhoto), typeof(string), typeof(CouponCell), default(string), BindingMode.TwoWay);
    public string CouponPhoto
    {
        get { return (string)GetValue(CouponPhotoProperty); }
        set { SetValue(CouponPhotoProperty, value); }
    }

    public static readonly BindableProperty CouponDateProperty = BindableProperty.Create(nameof(CouponDate), typeof(string), typeof(CouponCell), default(string), BindingMode.TwoWay);
    public string CouponDate
    {
        get { return (string)GetValue(CouponDateProperty); }
        set { SetValue(CouponDateProperty, value); }
    }

    public static readonly BindableProperty CouponCategoryProperty = BindableProperty.Create(nameof(CouponCategory), typeof(string), typeof(CouponCell), default(string), BindingMode.TwoWay);
    public string CouponCategory
    {
        get { return (string)GetValue(CouponCategoryProperty); }
        set { SetValue(CouponCategoryProperty, value); }
    }

    public static readonly BindableProperty CouponCategoryIDProperty = BindableProperty.Create(nameof(CouponCategoryID), typeof(string), typeof(CouponCell), default(string), BindingMode.TwoWay);
    public string CouponCategoryID
    {
        get { return (string)GetValue(CouponCategoryIDProperty); }
        set { SetValue(CouponCategoryIDProperty, value); }
    }

    /// <summary>
    /// Defaults to false. LikeCommand sets it after each toggle, and because the mode is TwoWay the
    /// new value can flow back to the bound source.
    /// </summary>
    public static readonly BindableProperty LikedProperty = BindableProperty.Create(nameof(Liked), typeof(bool), typeof(CouponCell), false, BindingMode.TwoWay, null);
    public bool Liked
    {
        get { return (bool)GetValue(LikedProperty); }
        set { SetValue(LikedProperty, value); }
    }


    /// <summary>
    /// Defaults to true, so the like button is shown unless a binding turns it off.
    /// </summary>
    public static readonly BindableProperty ShowLikedBtnProperty = BindableProperty.Create(nameof(ShowLikedBtn), typeof(bool), typeof(CouponCell), true, BindingMode.TwoWay, null);
    public bool ShowLikedBtn
    {
        get { return (bool)GetValue(ShowLikedBtnProperty); }
        set { SetValue(ShowLikedBtnProperty, value); }
    }

    #region レスポンシブ設定
    /// <summary>
    /// Tier getters below follow one pattern. A matching tier's constant takes priority over
    /// anything set through the setter, and the stored value only comes back when no tier matches.
    /// </summary>
    public static readonly BindableProperty UnitHeightProperty = BindableProperty.Create(nameof(UnitHeight), typeof(int), typeof(CouponCell), 60, BindingMode.TwoWay);
    public int UnitHeight
    {
        get
        {
            // The iOS branch reads MainPage size in device-independent units. Before the page has
            // been laid out, Width and Height are -1, which also passes the 320 by 568 check, so
            // the small-screen value is returned.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                double windowsWidth = Application.Current.MainPage.Width;
                double windowsHeight = Application.Current.MainPage.Height;
                if (windowsWidth <= 320 && windowsHeight <= 568)
                {
                    return 61;
                }
            }
            else
            {
                // MainDisplayInfo reports physical pixels, not device-independent units. The tiers
                // below are therefore pixel sizes.
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                // The tiers are tested from smallest to largest, and the first match wins. For
                // example, a 480 by 800 display fails the first two tiers and returns 62. A 720 by
                // 1280 display fails the last tier on height (1280 is not below 1184) and falls
                // through to the stored default of 60.
                if (width <= 240 && height <= 320)
                {
                    return 80;
                }
                else if (width <= 320 && height <= 480)
                {
                    return 80;
                }
                else if (width <= 480 && height <= 800)
                {
                    return 62;
                }
                else if (width < 768 && height < 1184)
                {
                    return 77;
                }
            }
            return (int)GetValue(UnitHeightProperty);
        }
        set { SetValue(UnitHeightProperty, value); }
    }

    //Thickness(left , top , right , bottom)
    public static readonly BindableProperty UnitThicknessProperty = BindableProperty.Create(nameof(UnitThickness), typeof(Thickness), typeof(CouponCell), new Thickness(0, 0, -60, 0), BindingMode.TwoWay);
    /// <summary>
    /// Only the right margin changes between tiers, and it is negative. For example, the 480 by 800
    /// tier gives -42, while the stored default is -60.
    /// </summary>
    public Thickness UnitThickness
    {
        get
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                double windowsWidth = Application.Current.MainPage.Width;
                double windowsHeight = Application.Current.MainPage.Height;
                if (windowsWidth <= 320 && windowsHeight <= 568)
                {
                    return new Thickness(0, 0, -41, 0);
                }
            }
            else
            {
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                if (width <= 240 && height <= 320)
                {
                    return new Thickness(0, 0, -60, 0);
                }
                else if (width <= 320 && height <= 480)
                {
                    return new Thickness(0, 0, -60, 0);
                }
                else if (width <= 480 && height <= 800)
                {
                    return new Thickness(0, 0, -42, 0);
                }
                else if (width < 768 && height < 1184)
                {
                    return new Thickness(0, 0, -57, 0);
                }
            }
            return (Thickness)GetValue(UnitThicknessProperty);
        }
        set { SetValue(UnitThicknessProperty, value); }
    }

    public static readonly BindableProperty FontSize_CategoryProperty = BindableProperty.Create(nameof(FontSize_Category), typeof(int), typeof(CouponCell), 11, BindingMode.TwoWay);
    /// <summary>
    /// The category font size drops to 8 on the small iOS size and on the 480 by 800 tier.
    /// Otherwise it stays between 10 and 11.
    /// </summary>
    public int FontSize_Category
    {
        get
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                double windowsWidth = Application.Current.MainPage.Width;
                double windowsHeight = Application.Current.MainPage.Height;
                if (windowsWidth <= 320 && windowsHeight <= 568)
                {
                    return 8;
                }
            }
            else
            {
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                if (width <= 240 && height <= 320)
                {
                    return 11;
                }
                else if (width <= 320 && height <= 480)
                {
                    return 11;
                }
                else if (width <= 480 && height <= 800)
                {
                    return 8;
                }
                else if (width < 768 && height < 1184)
                {
                    return 10;
                }
            }
            return (int)GetValue(FontSize_CategoryProperty);
        }
        set { SetValue(FontSize_CategoryProperty, value); }
    }

    public static readonly BindableProperty FontSize_CouponTitleProperty = BindableProperty.Create(nameof(FontSize_CouponTitle), typeof(int), typeof(CouponCell), 16, BindingMode.TwoWay);
    /// <summary>
    /// The title font size follows the same tiers: 12 on small iOS, 11 on the 480 by 800 tier, 15
    /// on the largest tier, and 16 otherwise by default.
    /// </summary>
    public int FontSize_CouponTitle
    {
        get
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                double windowsWidth = Application.Current.MainPage.Width;
                double windowsHeight = Application.Current.MainPage.Height;
                if (windowsWidth <= 320 && windowsHeight <= 568)
                {
                    return 12;
                }
            }
            else
            {
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                if (width <= 240 && height <= 320)
                {
                    return 16;
                }
                else if (width <= 320 && height <= 480)
                {
                    return 16;
                }
                else if (width <= 480 && height <= 800)
                {
                    return 11;
                }
                else if (width < 768 && height < 1184)
                {
                    return 15;
                }
            }
            return (int)GetValue(FontSize_CouponTitleProperty);
        }
        set { SetValue(FontSize_CouponTitleProperty, value); }
    }

    public static readonly BindableProperty LikeBtnWidthroperty = BindableProperty.Create(nameof(LikeBtnWidth), typeof(double), typeof(CouponCell), 22.58, BindingMode.TwoWay);
    /// <summary>
    /// Returns 0 on the small iOS size and on the 480 by 800 tier, which gives the like button no
    /// width there. Every other tier returns 22.58, the same as the stored default.
    /// </summary>
    public double LikeBtnWidth
    {
        get
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                double windowsWidth = Application.Current.MainPage.Width;
                double windowsHeight = Application.Current.MainPage.Height;
                if (windowsWidth <= 320 && windowsHeight <= 568)
                {
                    return 0;
                }
            }
            else
            {
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                if (width <= 240 && height <= 320)
                {
                    return 22.58;
                }
                else if (width <= 320 && height <= 480)
                {
                    return 22.58;
                }
                else if (width <= 480 && height <= 800)
                {
                    return 0;
                }
                else if (width < 768 && height < 1184)
                {
                    return 22.58;
                }
            }
            return (double)GetValue(LikeBtnWidthroperty);
        }
        set { SetValue(LikeBtnWidthroperty, value); }
    }

    public static readonly BindableProperty LikeBtnHeightroperty = BindableProperty.Create(nameof(LikeBtnHeight), typeof(int), typeof(CouponCell), 20, BindingMode.TwoWay);
    /// <summary>
    /// The like button height follows the width tiers. It is 15 on small iOS, 14 on the 480 by 800
    /// tier and 18 on the largest tier, while the smaller tiers keep 20.
    /// </summary>
    public int LikeBtnHeight
    {
        get
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                double windowsWidth = Application.Current.MainPage.Width;
                double windowsHeight = Application.Current.MainPage.Height;
                if (windowsWidth <= 320 && windowsHeight <= 568)
                {
                    return 15;
                }
            }
            else
            {
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                if (width <= 240 && height <= 320)
                {
                    return 20;
                }
                else if (width <= 320 && height <= 480)
                {
                    return 20;
                }
                else if (width <= 480 && height <= 800)
                {
                    return 14;
                }
                else if (width < 768 && height < 1184)
                {
                    return 18;
                }
            }
            return (int)GetValue(LikeBtnHeightroperty);
        }
        set { SetValue(LikeBtnHeightroperty, value); }
    }

    public static readonly BindableProperty LikeBtnThicknessProperty = BindableProperty.Create(nameof(LikeBtnThickness), typeof(Thickness), typeof(CouponCell), new Thickness(15, 30, 20, 0), BindingMode.TwoWay);
    /// <summary>
    /// All four parts of this Thickness vary by tier, but the bottom stays 0. The left, top and
    /// right shrink together on the smaller layouts, for example to 10, 20 and 14 on the 480 by 800
    /// tier.
    /// </summary>
    public Thickness LikeBtnThickness
    {
        get
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                double windowsWidth = Application.Current.MainPage.Width;
                double windowsHeight = Application.Current.MainPage.Height;
                if (windowsWidth <= 320 && windowsHeight <= 568)
                {
                    return new Thickness(12, 22, 15, 0);
                }
            }
            else
            {
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                int width = (int)mainDisplayInfo.Width;
                int height = (int)mainDisplayInfo.Height;

                if (width <= 240 && height <= 320)
                {
                    return new Thickness(15, 30, 20, 0);
                }
                else if (width <= 320 && height <= 480)
                {
                    return new Thickness(15, 30, 20, 0);
                }
                else if (width <= 480 && height <= 800)
                {
                    return new Thickness(10, 20, 14, 0);
                }
                else if (width < 768 && height < 1184)
                {
                    return new Thickness(15, 29, 20, 0);
                }
            }
            return (Thickness)GetValue(LikeBtnThicknessProperty);
        }
        set { SetValue(LikeBtnThicknessProperty, value); }
    }
    #endregion
    /// <summary>
    /// Cells in a list are reused for different items, so this runs every time a cell is given a
    /// new coupon.
    /// </summary>
    protected override void OnBindingContextChanged()
    {
        // Clearing the image before anything else keeps a reused cell from showing the previous
        // coupon's photo while the new one loads.
        imgPhoto.Source = null;
        base.OnBindingContextChanged();

        try
        {
            // A null context leaves the image cleared. The photo is only set when there is a
            // context to take it from.
            if (BindingContext != null)
            {
                imgPhoto.Source = CouponPhoto;
            }

        }
        catch (Exception ex)
        {
            //デバッグ用
            ExceptionCheck.DBExceptionCheck(ex, PageID.Other);
        }
    }

    /// <summary>
    /// Each read of this property builds a new Command. The toggle reads and writes Preferences
    /// directly on every run.
    /// </summary>
    public Command LikeCommand
    {
        get
        {
            return new Command((obj) =>
            {
                // The list is stored as one comma-joined string under the key coupon_liked. An
                // empty store splits into a single empty entry, so the list starts as [""].
                var liked_coupon_keys = new List<string>(Preferences.Get("coupon_liked", "").Split(','));
                // Liked is worked out from whether the key was there, not from its earlier value.
                // If Remove finds CouponID, the coupon is unliked. If not, it is liked. Remove
                // deletes only the first match, so a key stored twice leaves one copy behind, and
                // Liked still becomes false.
                Liked = !liked_coupon_keys.Remove(CouponID);
                // Trace with CouponID "A" and an empty store. Splitting gives [""], Remove finds
                // nothing, so Liked is true and the list becomes ["", "A"], which is saved as
                // ",A". On the next toggle, Remove finds "A", Liked is false, and the store
                // becomes "".
                if (Liked) liked_coupon_keys.Add(CouponID);
                Preferences.Set("coupon_liked", string.Join(",", liked_coupon_keys));
            });
        }
    }
}
