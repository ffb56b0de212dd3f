/*
 * Shows one coupon row in a list. Whenever the binding context changes, the bound title, photo,
 * benefit group, status and flag values are copied into the XAML image and labels. The row height,
 * right margin, two font sizes and stack margin have getters that return fixed values for certain
 * screen sizes. If no size rule matches, they fall back to the value stored in the bindable
 * property, so a set value only takes effect outside those ranges. The constructor sets slide
 * visibility from the platform and the current tab, using the App.Instance.showSlide flag that all
 * cells share. The iOS getters read the main page size, so Application.Current.MainPage must exist
 * before they are read.
 */
namespace VallaTro.UI.Views
{
	using VallaTro.Resx;
	using VallaTro.Service;
	using System;
	using static VallaTro.Constants;

	public partial class ProductCell : ViewCell
	{
		/// <summary>
		/// クーポンID
		/// </summary>
		public static readonly BindableProperty CouponIDProperty =
		BindableProperty.Create(
			propertyName: "CouponID",
			returnType: typeof(string),
			declaringType: typeof(ProductCell),
			defaultBindingMode: BindingMode.OneWay);

		public string CouponID
		{
			get { return (string)GetValue(CouponIDProperty); }
			set { SetValue(CouponIDProperty, value); }
		}

		/// <summary>
		/// クーポンタイトル
		/// </summary>
		public static readonly BindableProperty CouponTitleProperty =
		BindableProperty.Create(
			propertyName: "CouponTitle",
			returnType: typeof(string),
			declaringType: typeof(ProductCell),
			defaultBindingMode: BindingMode.OneWay);

		public string CouponTitle
		{
			get { return (string)GetValue(CouponTitleProperty); }
			set { SetValue(CouponTitleProperty, value); }
		}

		/// <summary>
		/// クーポン写真
		/// </summary>
		public static readonly BindableProperty CouponPhotoProperty =
		BindableProperty.Create(propertyName: "CouponPhoto",
			returnType: typeof(UriImageSource),
			declaringType: typeof(ProductCell),
			defaultBindingMode: BindingMode.OneWay);

		public UriImageSource CouponPhoto
		{
			get { return (UriImageSource)GetValue(CouponPhotoProperty); }
			set { SetValue(CouponPhotoProperty, value); }
		}

		/// <summary>
		/// 配信日
		/// </summary>
		public static readonly BindableProperty CouponDateProperty =
		BindableProperty.Create(
			propertyName: "CouponDate",
			returnType: typeof(string),
			declaringType: typeof(ProductCell),
			defaultBindingMode: BindingMode.OneWay);

		public string CouponDate
		{
			get { return (string)GetValue(CouponDateProperty); }
			set { SetValue(CouponDateProperty, value); }
		}

		/// <summary>
		/// 特典有
		/// </summary>
		public static readonly BindableProperty TokutenGroupProperty =
			BindableProperty.Create(
				propertyName: "TokutenGroup",
				returnType: typeof(string),
				declaringType: typeof(ProductCell),
				defaultBindingMode: BindingMode.OneWay);

		public string TokutenGroup
		{
			get { return (string)GetValue(TokutenGroupProperty); }
			set { SetValue(TokutenGroupProperty, value); }
		}

		/// <summary>
		/// クーポンIDカテゴリー
		/// </summary>
		public static readonly BindableProperty CouponCategoryIDProperty =
			BindableProperty.Create(
				propertyName: "CouponCategoryID",
				returnType: typeof(string),
				declaringType: typeof(ProductCell),
				defaultBindingMode: BindingMode.OneWay);

		public string CouponCategoryID
		{
			get { return (string)GetValue(CouponCategoryIDProperty); }
			set { SetValue(CouponCategoryIDProperty, value); }
		}


		/// <summary>
		/// お気に入りステータス
		/// </summary>
		public static readonly BindableProperty CouponStatusProperty =
			BindableProperty.Create(
				propertyName: "CouponStatus",
				returnType: typeof(string),
				declaringType: typeof(ProductCell),
				defaultBindingMode: BindingMode.OneWay);

		public string CouponStatus
		{
			get { return (string)GetValue(CouponStatusProperty); }
			set { SetValue(CouponStatusProperty, value); }
		}

		/// <summary>
		/// 行の高さ
		/// </summary>
		public static readonly BindableProperty UnitHeightProperty =
		BindableProperty.Create("UnitHeight", typeof(int), typeof(ProductCell), 60, BindingMode.OneWay);

		/// <summary>
		/// On iOS the getter compares the main page size in layout units. On Android it compares
		/// MainDisplayInfo width and height, cast to int, against a table where the first match
		/// wins. For example, 480x800 fails the first two rules because 480 &gt; 320 and matches
		/// the third, giving 62. 720x1280 fails the last rule because 1280 &gt;= 1184, so it
		/// returns the stored value, which defaults to 60.
		/// </summary>
		public int UnitHeight
		{
			get
			{
				// iを汎用版にすると、5.1.2612で異常があった為、iPhone SE（1生、2生）の対応しかやっていません。
				double width;
				double heigth;
				if (DeviceInfo.Platform == DevicePlatform.iOS)
				{
					width = Application.Current.MainPage.Width;
					heigth = Application.Current.MainPage.Height;
					// Both limits must hold. A page 320 wide but taller than 568 falls through to
					// the stored value.
					if (width <= 320 && heigth <= 568)     // iPhone SE (1G)、5S、5C
					{
						return 61;
					}
				}
				else
				{
					// Androidは汎用的に対応しました
					var screen = DeviceDisplay.MainDisplayInfo;
					int w = (int)screen.Width;
					int h = (int)screen.Height;
					// The ranges are nested, so a 240x320 display also meets every later
					// condition. The order of the checks decides the result, even though the first
					// two rules both return 80.
					if ((w <= 240 && h <= 320))
					{
						return 80;
					}
					else if ((w <= 320 && h <= 480))
					{
						return 80;
					}
					else if ((w <= 480 && h <= 800))
					{
						return 62;
					}
					else if ((w < 768 && h < 1184))
					{
						return 77;
					}
				}
				return (int)GetValue(UnitHeightProperty);
			}
			set { SetValue(UnitHeightProperty, value); }
		}

		/// <summary>
		/// 行の枠線
		/// </summary>
		public static readonly BindableProperty UnitThicknessProperty =
		BindableProperty.Create("UnitThickness", typeof(Thickness), typeof(ProductCell), new Thickness(0, 0, -60, 0), BindingMode.OneWay);

		/// <summary>
		/// Uses the same screen table as UnitHeight, but returns a negative right margin. The
		/// stored default is -60, which the two smallest Android ranges also return.
		/// </summary>
		public Thickness UnitThickness
		{
			get
			{
				double width;
				double heigth;
				if (DeviceInfo.Platform == DevicePlatform.iOS)
				{
					width = Application.Current.MainPage.Width;
					heigth = Application.Current.MainPage.Height;
					if (width <= 320 && heigth <= 568)      // iPhone SE (1G)、5S、5C
					{
						return new Thickness(0, 0, -41, 0);
					}
				}
				else
				{
					// Androidは汎用的に対応しました
					var screen = DeviceDisplay.MainDisplayInfo;
					int w = (int)screen.Width;
					int h = (int)screen.Height;
					if ((w <= 240 && h <= 320))
					{
						return new Thickness(0, 0, -60, 0);
					}
					else if ((w <= 320 && h <= 480))
					{
						return new Thickness(0, 0, -60, 0);
					}
					else if ((w <= 480 && h <= 800))
					{
						return new Thickness(0, 0, -42, 0);
					}
					else if ((w < 768 && h < 1184))
					{
						return new Thickness(0, 0, -57, 0);
					}
				}
				return (Thickness)GetValue(UnitThicknessProperty);
			}
			set { SetValue(UnitThicknessProperty, value); }
		}

		/// <summary>
		/// 行のフォントサイズ
		/// </summary>
		public static readonly BindableProperty FontSize_CategoryProperty =
			   BindableProperty.Create("FontSize_Category", typeof(int), typeof(ProductCell), 11, BindingMode.OneWay);
		/// <summary>
		/// Uses the same screen table with a stored default of 11. For example, an Android display
		/// of 400x700 matches the third rule and gets 8.
		/// </summary>
		public int FontSize_Category
		{
			get
			{
				// iを汎用版にすると、5.1.2612で異常があった為、iPhone SE（1生、2生）の対応しかやっていません。
				double width;
				double heigth;

				if (DeviceInfo.Platform == DevicePlatform.iOS)
				{
					width = Application.Current.MainPage.Width;
					heigth = Application.Current.MainPage.Height;
					if (width <= 320 && heigth <= 568)      // iPhone SE (1G)、5S、5C
					{
						return 8;
					}
				}
				else
				{
					// Androidは汎用的に対応しました
					var screen = DeviceDisplay.MainDisplayInfo;
					int w = (int)screen.Width;
					int h = (int)screen.Height;
					if ((w <= 240 && h <= 320))
					{
						return 11;
					}
					else if ((w <= 320 && h <= 480))
					{
						return 11;
					}
					else if ((w <= 480 && h <= 800))
					{
						return 8;
					}
					else if ((w < 768 && h < 1184))
					{
						return 10;
					}
				}
				return (int)GetValue(FontSize_CategoryProperty);
			}
			set { SetValue(FontSize_CategoryProperty, value); }
		}

		public static readonly BindableProperty FontSize_CouponTitleProperty =
			   BindableProperty.Create("FontSize_CouponTitle", typeof(int), typeof(ProductCell), 16, BindingMode.OneWay);
		/// <summary>
		/// Uses the same screen table with a stored default of 16. The 480x800 Android range gets
		/// the smallest size, 11.
		/// </summary>
		public int FontSize_CouponTitle
		{
			get
			{
				// iを汎用版にすると、5.1.2612で異常があった為、iPhone SE（1生、2生）の対応しかやっていません。
				double width;
				double heigth;
				if (DeviceInfo.Platform == DevicePlatform.iOS)
				{
					width = Application.Current.MainPage.Width;
					heigth = Application.Current.MainPage.Height;
					if (width <= 320 && heigth <= 568)      // iPhone SE (1G)、5S、5C
					{
						return 12;
					}
				}
				else
				{
					// Androidは汎用的に対応しました
					var screen = DeviceDisplay.MainDisplayInfo;
					int w = (int)screen.Width;
					int h = (int)screen.Height;
					if ((w <= 240 && h <= 320))
					{
						return 16;
					}
					else if ((w <= 320 && h <= 480))
					{
						return 16;
					}
					else if ((w <= 480 && h <= 800))
					{
						return 11;
					}
					else if ((w < 768 && h < 1184))
					{
						return 15;
					}
				}
				return (int)GetValue(FontSize_CouponTitleProperty);
			}
			set { SetValue(FontSize_CouponTitleProperty, value); }
		}

		/// <summary>
		/// 特典有を表示するかどうかのフラッグ
		/// </summary>
		public static readonly BindableProperty ShowTokutenGroupProperty =
		BindableProperty.Create(propertyName: "ShowTokutenGroup",
			returnType: typeof(bool),
			declaringType: typeof(ProductCell),
			defaultBindingMode: BindingMode.OneWay);

		public bool ShowTokutenGroup
		{
			get { return (bool)GetValue(ShowTokutenGroupProperty); }
			set { SetValue(ShowTokutenGroupProperty, value); }
		}

		/// <summary>
		/// クーポンフラッグ
		/// </summary>
		public static readonly BindableProperty Copon_flagProperty =
		BindableProperty.Create(propertyName: "Copon_flag",
			returnType: typeof(string),
			declaringType: typeof(ProductCell),
			defaultBindingMode: BindingMode.OneWay);

		public string Copon_flag
		{
			get { return (string)GetValue(Copon_flagProperty); }
			set { SetValue(Copon_flagProperty, value); }
		}

		public static readonly BindableProperty StackMarginProperty =
			BindableProperty.Create("StackMargin", typeof(Thickness), typeof(ProductCell), new Thickness(0, 0, 0, 0), BindingMode.OneWay);

		/// <summary>
		/// Only iOS is checked, and it uses the display's pixel width, not the page width. Every
		/// branch returns a bottom margin of 6, so any iOS display up to 1290 pixels wide gets
		/// (0,0,0,6). Wider iOS displays and all Android devices get the stored value, which
		/// defaults to zero.
		/// </summary>
		public Thickness StackMargin
		{
			get
			{
				double width;

				if (DeviceInfo.Platform == DevicePlatform.iOS)
				{
					width = Application.Current.MainPage.Width;
					var screen = DeviceDisplay.MainDisplayInfo;
					if (screen.Width <= 640)
					{ // iPhone (1G, 3G, 3GS, 4, 4S)
						return new Thickness(0, 0, 0, 6);
					}
					else if (screen.Width <= 750)
					{
						// iPhone (6, 6s, 7, 8)
						return new Thickness(0, 0, 0, 6);
					}
					else if (screen.Width <= 1170)
					{
						// iPhone（X ,XS） // iPhone（XR、11 Pro Max）
						return new Thickness(0, 0, 0, 6);
					}
					else if (screen.Width <= 1290)
					{
						// iPhone（XS Max）
						return new Thickness(0, 0, 0, 6);
					}
				}
				return (Thickness)GetValue(StackMarginProperty);
			}
			set { SetValue(StackMarginProperty, value); }
		}
		/// <summary>
		/// Cells are built one after another, and all of them share App.Instance.showSlide. On
		/// Android in the FAV01 tab, the first cell built while the flag is false hides the slide
		/// and sets the flag, so each later cell shows it. Any other non-iOS case resets the flag
		/// to false. Coming back to FAV01 therefore starts again with a hidden first cell.
		/// </summary>
		public ProductCell()
		{
			InitializeComponent();

			if (DeviceInfo.Platform == DevicePlatform.iOS)
			{
				xSlide.IsVisible = false;
				SetupIos();
			}
			else if (DeviceInfo.Platform == DevicePlatform.Android && App.Instance.CheckIndex == tabPageID.FAV01)
			{
				if (App.Instance.showSlide)
				{
					xSlide.IsVisible = true;
				}
				else
				{
					xSlide.IsVisible = false;
					App.Instance.showSlide = true;
				}
			}
			else
			{
				xSlide.IsVisible = false;
				App.Instance.showSlide = false;
			}
		}
		/// <summary>
		/// The image is cleared before the base call so a reused cell does not keep the previous
		/// item's photo. The property reads after the base call see the values bound from the new
		/// context. When the context is null, the image stays cleared and the labels keep their
		/// earlier text.
		/// </summary>
		protected override void OnBindingContextChanged()
		{
			imgPhoto.Source = null;
			base.OnBindingContextChanged();
			try
			{
				if (BindingContext != null)
				{
					imgPhoto.Source = CouponPhoto;
					lblCouponTitle.Text = CouponTitle;
					if (string.IsNullOrEmpty(TokutenGroup))
					{
						lblTokutenGroupFrame.IsVisible = false;
					}
					else
					{
						lblTokutenGroup.Text = TokutenGroup;
					}

					// A null status is also not "0", so the label is shown. Its key is built as
					// "good_status_" + CouponStatus, so status "2" looks up "good_status_2" and
					// null looks up "good_status_".
					if (CouponStatus != "0")
					{
						lblCouponStatus.IsVisible = true;
						lblCouponStatus.Text = Translator.Instance["good_status_" + CouponStatus];
					}
					else
					{
						lblCouponStatus.IsVisible = false;
					}

					// This overrides the visibility set a few lines above. The frame's final
					// visibility therefore follows ShowTokutenGroup alone, and an empty
					// TokutenGroup only skips setting the label text.
					lblTokutenGroupFrame.IsVisible = ShowTokutenGroup;
					// Any value other than "0", including null, shows the icon.
					if (Copon_flag != "0")
					{
						lblIcon.IsVisible = true;
					}
					else
					{
						lblIcon.IsVisible = false;
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception thrown while copying the values goes to ExceptionCheck with the
				// Other page ID. Views not yet updated keep their previous state.
				ExceptionCheck.DBExceptionCheck(ex, AppLog.PageID.Other);
			}
		}
		/// <summary>
		/// Called only from the constructor on iOS. It picks the icon's left margin from the
		/// display's pixel width. Widths up to 750 get 4, 751 to 1241 get 0, and 1242 or more get
		/// -7. For example, a width of 1125 gives a margin of 0.
		/// </summary>
		private void SetupIos()
		{
			double width = DeviceDisplay.Current.MainDisplayInfo.Width;
			if (width <= 750)           // iPhoneX以下
			{
				lblIcon.Margin = new Thickness(4, 0, 0, 0);
			}
			else if (width < 1242)      // iPhoneX
			{
				lblIcon.Margin = new Thickness(0, 0, 0, 0);
			}
			else                        // iPhoneXPlus
			{
				lblIcon.Margin = new Thickness(-7, 0, 0, 0);
			}
		}
	}
}
