/*
 * Displays one coupon or product row in a list cell and lets the user mark it as a favorite,
 * stored in the local database. Bindable properties carry the row data (title, photo and the
 * InstantCoupon record) and the layout values. Several layout getters ignore the bound value on
 * recognized screens and work out a width, height, margin or font size from the display instead.
 * When the binding context changes, the photo and title are copied into named controls and the
 * stored favorite state is loaded into isFavorite and the button image. A tap on the favorite
 * button reads isFavorite, limits how many favorites can be added, writes or deletes the favorite
 * row, shows a popup and logs an analytics event.
 */
using VallaTro.AppLog;
using VallaTro.DB;
using VallaTro.Models.TeldaVo;
using VallaTro.Resx;
using VallaTro.Service;

namespace VallaTro.UI.Views;

public partial class InstantProductCell : ViewCell
{
	/// <summary>
	/// Cached favorite state for the current CouponContent. updateFavIcon fills it from the
	/// database, and favorite_Clicked reads it to pick add or remove, then flips it.
	/// </summary>
	public bool isFavorite;
	/// <summary>
	/// Parameter keys for the analytics dictionary that favorite_Clicked sends with both the add
	/// and the remove event.
	/// </summary>
	const string sub_category_name = "sub_cat_nm";
	const string sub_category_id = "sub_category";
	const string shohin_name = "shohin_name";
	const string request_no = "request_no";
	const string coupon_flg = "coupon_flg";
	/// <summary>
	/// Event names passed to DebugLogSend.Log; one is chosen by whether the tap removes or adds a
	/// favorite.
	/// </summary>
	const string EV_add_home_fav = "EV_add_home_fav";
	const string EV_remove_home_fav = "EV_remove_home_fav";
	/// <summary>
	/// Largest number of favorite rows allowed; an add is refused once GetProductFav already
	/// returns this many items.
	/// </summary>
	private int productFavlistLimit = 30;

	public InstantProductCell()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Default is a 4* star width. The change callback copies the new value back through the CLR
	/// setter, and setting an equal value again raises no further change.
	/// </summary>
	public static readonly BindableProperty First_PositionProperty =
BindableProperty.Create("Font_Position", typeof(GridLength), typeof(InstantProductCell), new GridLength(4, GridUnitType.Star), BindingMode.TwoWay,
						propertyChanged: (b, o, n) => (b as InstantProductCell).First_Position = (GridLength)n);

	/// <summary>
	/// Default is an 11* star width, used when the getter below finds no matching screen size.
	/// </summary>
	public static readonly BindableProperty Sec_PositionProperty =
BindableProperty.Create("Font_Position", typeof(GridLength), typeof(InstantProductCell), new GridLength(11, GridUnitType.Star), BindingMode.TwoWay,
						propertyChanged: (b, o, n) => (b as InstantProductCell).Sec_Position = (GridLength)n);

	/// <summary>
	/// Default is a 1.2* star width, used when the getter below finds no matching screen size.
	/// </summary>
	public static readonly BindableProperty Three_PositionProperty =
BindableProperty.Create("Font_Position", typeof(GridLength), typeof(InstantProductCell), new GridLength(1.2, GridUnitType.Star), BindingMode.TwoWay,
						propertyChanged: (b, o, n) => (b as InstantProductCell).Three_Position = (GridLength)n);

	public static readonly BindableProperty CouponIDProperty =
	BindableProperty.Create(nameof(CouponID), typeof(string), typeof(InstantProductCell), null, BindingMode.TwoWay);

	public static readonly BindableProperty CouponTitleProperty =
	BindableProperty.Create(nameof(CouponTitle), typeof(string), typeof(InstantProductCell), null, BindingMode.TwoWay);

	public static readonly BindableProperty CouponPhotoProperty =
	BindableProperty.Create(nameof(CouponPhoto), typeof(UriImageSource), typeof(InstantProductCell), null, BindingMode.TwoWay);

	public static readonly BindableProperty CouponDateProperty =
	BindableProperty.Create(nameof(CouponDate), typeof(string), typeof(InstantProductCell), null, BindingMode.TwoWay);

	public static readonly BindableProperty TokutenGroupProperty =
	BindableProperty.Create(nameof(TokutenGroup), typeof(string), typeof(InstantProductCell), null, BindingMode.TwoWay);

	public static readonly BindableProperty CouponCategoryIDProperty =
	BindableProperty.Create(nameof(CouponCategoryID), typeof(string), typeof(InstantProductCell), null, BindingMode.TwoWay);

	public static readonly BindableProperty CouponStatusProperty =
	BindableProperty.Create(nameof(CouponStatus), typeof(string), typeof(InstantProductCell), null, BindingMode.TwoWay);

	public static readonly BindableProperty UnitHeightProperty =
		BindableProperty.Create(nameof(UnitHeight), typeof(int), typeof(InstantProductCell), 60, BindingMode.TwoWay);

	public static readonly BindableProperty UnitThicknessProperty =
		BindableProperty.Create(nameof(UnitThickness), typeof(Thickness), typeof(InstantProductCell), new Thickness(0, 0, -60, 0), BindingMode.TwoWay);

	public static readonly BindableProperty FontSize_CategoryProperty =
	BindableProperty.Create(nameof(FontSize_Category), typeof(int), typeof(InstantProductCell), 11, BindingMode.TwoWay);


	public static readonly BindableProperty FontSize_CouponTitleProperty =
		BindableProperty.Create(nameof(FontSize_CouponTitle), typeof(int), typeof(InstantProductCell), 16, BindingMode.TwoWay);

	public static readonly BindableProperty ShowTokutenGroupProperty =
	BindableProperty.Create(nameof(ShowTokutenGroup), typeof(bool), typeof(InstantProductCell), false, BindingMode.TwoWay);

	public static readonly BindableProperty Copon_flagProperty =
	BindableProperty.Create(nameof(Copon_flag), typeof(string), typeof(InstantProductCell), null, BindingMode.TwoWay);

	/// <summary>
	/// Holds the coupon record whose Request_no and Vc_tokuten_group_cd identify the favorite row,
	/// and whose Subcategory, Shohin_name and Copon_flag feed the analytics events.
	/// </summary>
	public static readonly BindableProperty CouponContentProperty =
	BindableProperty.Create(nameof(CouponContent), typeof(InstantCoupon), typeof(InstantProductCell), null, BindingMode.TwoWay);

	/// <summary>
	/// The default off icon is a single ImageSource, created once when the type is initialized and
	/// shared by every cell that has not set its own.
	/// </summary>
	public static readonly BindableProperty FavButtonImageProperty =
	BindableProperty.Create(nameof(FavButtonImage), typeof(ImageSource), typeof(InstantProductCell), ImageSource.FromFile("home_fav_off"), BindingMode.TwoWay);

	/// <summary>
	/// Absolute width for the first grid column, chosen by platform and screen size. The bound
	/// value is returned only when no size rule returns first.
	/// </summary>
	public GridLength First_Position
	{
		get
		{
			DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
			// On iOS, DisplayInfo.Width is in pixels. Most widths store 80 through the setter and
			// then fall through, so the final GetValue returns 80. A width of exactly 1242 or
			// between 1126 and 1242 returns 88 without storing it. For example, a width of 828
			// stores 80.
			if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
			{
				if (mainDisplayInfo.Width <= 640)
				{
					First_Position = new GridLength(80);
				}
				else if (mainDisplayInfo.Width <= 750)
				{
					First_Position = new GridLength(80);
				}
				else if (mainDisplayInfo.Width <= 1125)
				{
					First_Position = new GridLength(80);
				}
				else if (mainDisplayInfo.Width <= 1242)
				{
					return new GridLength(88);
				}
				else if (mainDisplayInfo.Width <= 1170)
				{
					First_Position = new GridLength(80);
				}
				else if (mainDisplayInfo.Width <= 1290)
				{
					First_Position = new GridLength(80);
				}
				else
				{
					First_Position = new GridLength(80);
				}
			}
			else if (DeviceInfo.Current.Platform == DevicePlatform.Android)
			{
				DisplayInfo mainDisplayInfo2 = DeviceDisplay.MainDisplayInfo;
				// Converts pixels to inches using Android's 160 dp per inch. Example: 1080x1920 at
				// density 3 gives 360x640 dp, which is 2.25x4.0 inches, a diagonal of about 4.59,
				// so the width is 80. Diagonals over 11 inches fall through to the bound value.
				double widthDp = mainDisplayInfo.Width / mainDisplayInfo.Density;
				double heightDp = mainDisplayInfo.Height / mainDisplayInfo.Density;
				double dpPerInch = 160.0;
				double widthInch = widthDp / dpPerInch;
				double heightInch = heightDp / dpPerInch;
				double diagonalInch = Math.Sqrt(Math.Pow(widthInch, 2.0) + Math.Pow(heightInch, 2.0));
				if (diagonalInch <= 4.0)
				{
					return new GridLength(70);
				}
				if (diagonalInch <= 4.7)
				{
					return new GridLength(80);
				}
				if (diagonalInch <= 4.95)
				{
					return new GridLength(60);
				}
				if (diagonalInch <= 5.0)
				{
					return new GridLength(85);
				}
				if (diagonalInch <= 5.3)
				{
					return new GridLength(85);
				}
				if (diagonalInch <= 5.5)
				{
					return new GridLength(85);
				}
				if (diagonalInch <= 5.8)
				{
					return new GridLength(70);
				}
				if (diagonalInch <= 6.3)
				{
					return new GridLength(80);
				}
				if (diagonalInch <= 11.0)
				{
					return new GridLength(100);
				}
			}
			// Reached on iOS after a stored value, on Android above 11 inches, and on any other
			// platform. In the last two cases it returns the bound or default 4* value.
			return (GridLength)GetValue(First_PositionProperty);
		}
		set
		{
			SetValue(First_PositionProperty, value);
		}
	}

	/// <summary>
	/// Width for the middle column, worked out the same way as First_Position but with its own
	/// table.
	/// </summary>
	public GridLength Sec_Position
	{
		get
		{
			DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
			// The iOS widths store 220, except that up to 1242 returns 242 directly and 1243 to
			// 1290 stores 200.
			if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
			{
				if (mainDisplayInfo.Width <= 640)
				{
					Sec_Position = new GridLength(220);
				}
				else if (mainDisplayInfo.Width <= 750)
				{
					Sec_Position = new GridLength(220);
				}
				else if (mainDisplayInfo.Width <= 1125)
				{
					Sec_Position = new GridLength(220);
				}
				else if (mainDisplayInfo.Width <= 1242)
				{
					return new GridLength(242);
				}
				else if (mainDisplayInfo.Width <= 1170)
				{
					Sec_Position = new GridLength(220);
				}
				else if (mainDisplayInfo.Width <= 1290)
				{
					Sec_Position = new GridLength(200);
				}
				else
				{
					Sec_Position = new GridLength(220);
				}
			}
			else if (DeviceInfo.Current.Platform == DevicePlatform.Android)
			{
				DisplayInfo mainDisplayInfo2 = DeviceDisplay.MainDisplayInfo;
				// The diagonal is computed as in First_Position. A 4.59-inch screen lands in the
				// 4.7 band and gets 220, and 8.0 inches gets 580.
				double widthDp = mainDisplayInfo.Width / mainDisplayInfo.Density;
				double heightDp = mainDisplayInfo.Height / mainDisplayInfo.Density;
				double dpPerInch = 160.0;
				double widthInch = widthDp / dpPerInch;
				double heightInch = heightDp / dpPerInch;
				double diagonalInch = Math.Sqrt(Math.Pow(widthInch, 2.0) + Math.Pow(heightInch, 2.0));
				if (diagonalInch <= 4.0)
				{
					return new GridLength(160);
				}
				if (diagonalInch <= 4.7)
				{
					return new GridLength(220);
				}
				if (diagonalInch <= 4.95)
				{
					return new GridLength(200);
				}
				if (diagonalInch <= 5.0)
				{
					return new GridLength(245);
				}
				if (diagonalInch <= 5.3)
				{
					return new GridLength(237);
				}
				if (diagonalInch <= 5.6)
				{
					return new GridLength(250);
				}
				if (diagonalInch <= 5.8)
				{
					return new GridLength(240);
				}
				if (diagonalInch <= 6.0)
				{
					return new GridLength(230);
				}
				if (diagonalInch <= 6.1)
				{
					return new GridLength(270);
				}
				if (diagonalInch <= 6.3)
				{
					return new GridLength(250);
				}
				if (diagonalInch <= 7.1)
				{
					return new GridLength(400);
				}
				if (diagonalInch <= 8.9)
				{
					return new GridLength(580);
				}
				if (diagonalInch <= 11.0)
				{
					return new GridLength(615);
				}
			}
			return (GridLength)GetValue(Sec_PositionProperty);
		}
		set
		{
			SetValue(Sec_PositionProperty, value);
		}
	}

	/// <summary>
	/// Width for the third column, which holds the favorite button, worked out the same way as the
	/// two columns before it.
	/// </summary>
	public GridLength Three_Position
	{
		get
		{
			DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
			if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
			{
				// The iOS widths store 24, except the 1242 band, which returns 26.4 directly, a
				// tenth more than 24.
				if (mainDisplayInfo.Width <= 640)
				{
					Three_Position = new GridLength(24);
				}
				else if (mainDisplayInfo.Width <= 750)
				{
					Three_Position = new GridLength(24);
				}
				else if (mainDisplayInfo.Width <= 1125)
				{
					Three_Position = new GridLength(24);
				}
				else if (mainDisplayInfo.Width <= 1242)
				{
					return new GridLength(26.4);
				}
				else if (mainDisplayInfo.Width <= 1170)
				{
					Three_Position = new GridLength(24);
				}
				else if (mainDisplayInfo.Width <= 1290)
				{
					Three_Position = new GridLength(24);
				}
				else
				{
					Three_Position = new GridLength(24);
				}
			}
			else if (DeviceInfo.Current.Platform == DevicePlatform.Android)
			{
				DisplayInfo mainDisplayInfo2 = DeviceDisplay.MainDisplayInfo;
				double widthDp = mainDisplayInfo.Width / mainDisplayInfo.Density;
				double heightDp = mainDisplayInfo.Height / mainDisplayInfo.Density;
				double dpPerInch = 160.0;
				double widthInch = widthDp / dpPerInch;
				double heightInch = heightDp / dpPerInch;
				double diagonalInch = Math.Sqrt(Math.Pow(widthInch, 2.0) + Math.Pow(heightInch, 2.0));
				// The Android bands here differ from the other columns. For example, 4.59 inches
				// reaches the 4.95 band and gets 20.
				if (diagonalInch <= 4.0)
				{
					return new GridLength(15);
				}
				if (diagonalInch <= 4.95)
				{
					return new GridLength(20);
				}
				if (diagonalInch <= 5.0)
				{
					return new GridLength(22);
				}
				if (diagonalInch <= 5.3)
				{
					return new GridLength(21);
				}
				if (diagonalInch <= 5.5)
				{
					return new GridLength(21);
				}
				if (diagonalInch <= 6.3)
				{
					return new GridLength(20);
				}
				if (diagonalInch <= 7.1)
				{
					return new GridLength(21);
				}
				if (diagonalInch <= 11.0)
				{
					return new GridLength(22);
				}
			}
			return (GridLength)GetValue(Three_PositionProperty);
		}
		set
		{
			SetValue(Three_PositionProperty, value);
		}
	}

	public string CouponID
	{
		get
		{
			return (string)GetValue(CouponIDProperty);
		}
		set
		{
			SetValue(CouponIDProperty, value);
		}
	}

	public string CouponTitle
	{
		get
		{
			return (string)GetValue(CouponTitleProperty);
		}
		set
		{
			SetValue(CouponTitleProperty, value);
		}
	}

	public UriImageSource CouponPhoto
	{
		get
		{
			return (UriImageSource)GetValue(CouponPhotoProperty);
		}
		set
		{
			SetValue(CouponPhotoProperty, value);
		}
	}

	public string CouponDate
	{
		get
		{
			return (string)GetValue(CouponDateProperty);
		}
		set
		{
			SetValue(CouponDateProperty, value);
		}
	}

	public string TokutenGroup
	{
		get
		{
			return (string)GetValue(TokutenGroupProperty);
		}
		set
		{
			SetValue(TokutenGroupProperty, value);
		}
	}

	public string CouponCategoryID
	{
		get
		{
			return (string)GetValue(CouponCategoryIDProperty);
		}
		set
		{
			SetValue(CouponCategoryIDProperty, value);
		}
	}

	public string CouponStatus
	{
		get
		{
			return (string)GetValue(CouponStatusProperty);
		}
		set
		{
			SetValue(CouponStatusProperty, value);
		}
	}

	/// <summary>
	/// Row height for small screens. iOS compares the main page size in device-independent units,
	/// while every other platform compares raw DisplayInfo pixels.
	/// </summary>
	public int UnitHeight
	{
		get
		{
			if (DeviceInfo.Platform == DevicePlatform.iOS)
			{
				double width = Application.Current.MainPage.Width;
				double height = Application.Current.MainPage.Height;
				// Only a main page of at most 320x568 units gets 61. A missed check falls through
				// to the bound value, which defaults to 60.
				if (width <= 320.0 && height <= 568.0)
				{
					return 61;
				}
			}
			else
			{
				DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
				int width = (int)mainDisplayInfo.Width;
				int height = (int)mainDisplayInfo.Height;
				// The checks run from smallest to largest, and the first match wins. Example:
				// 480x800 px fails the first two checks and returns 62. A 720x1280 screen fails
				// the strict 1184 height limit and falls through to 60.
				if (width <= 240 && height <= 320)
				{
					return 80;
				}
				if (width <= 320 && height <= 480)
				{
					return 80;
				}
				if (width <= 480 && height <= 800)
				{
					return 62;
				}
				if (width < 768 && height < 1184)
				{
					return 77;
				}
			}
			return (int)GetValue(UnitHeightProperty);
		}
		set
		{
			SetValue(UnitHeightProperty, value);
		}
	}

	/// <summary>
	/// Margin with a negative right edge, set by the same size checks as UnitHeight. Only the right
	/// value changes between sizes, and the default is -60.
	/// </summary>
	public Thickness UnitThickness
	{
		get
		{
			if (DeviceInfo.Platform == DevicePlatform.iOS)
			{
				double width = Application.Current.MainPage.Width;
				double height = Application.Current.MainPage.Height;
				if (width <= 320.0 && height <= 568.0)
				{
					return new Thickness(0.0, 0.0, -41.0, 0.0);
				}
			}
			else
			{
				DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
				int width = (int)mainDisplayInfo.Width;
				int height = (int)mainDisplayInfo.Height;
				if (width <= 240 && height <= 320)
				{
					return new Thickness(0.0, 0.0, -60.0, 0.0);
				}
				if (width <= 320 && height <= 480)
				{
					return new Thickness(0.0, 0.0, -60.0, 0.0);
				}
				if (width <= 480 && height <= 800)
				{
					return new Thickness(0.0, 0.0, -42.0, 0.0);
				}
				if (width < 768 && height < 1184)
				{
					return new Thickness(0.0, 0.0, -57.0, 0.0);
				}
			}
			return (Thickness)GetValue(UnitThicknessProperty);
		}
		set
		{
			SetValue(UnitThicknessProperty, value);
		}
	}

	/// <summary>
	/// Category label font size, set by the same size checks as UnitHeight. Example: a 480x800
	/// Android screen gets 8, and unmatched screens get the bound default of 11.
	/// </summary>
	public int FontSize_Category
	{
		get
		{
			if (DeviceInfo.Platform == DevicePlatform.iOS)
			{
				double width = Application.Current.MainPage.Width;
				double height = Application.Current.MainPage.Height;
				if (width <= 320.0 && height <= 568.0)
				{
					return 8;
				}
			}
			else
			{
				DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
				int width = (int)mainDisplayInfo.Width;
				int height = (int)mainDisplayInfo.Height;
				if (width <= 240 && height <= 320)
				{
					return 11;
				}
				if (width <= 320 && height <= 480)
				{
					return 11;
				}
				if (width <= 480 && height <= 800)
				{
					return 8;
				}
				if (width < 768 && height < 1184)
				{
					return 10;
				}
			}
			return (int)GetValue(FontSize_CategoryProperty);
		}
		set
		{
			SetValue(FontSize_CategoryProperty, value);
		}
	}

	/// <summary>
	/// Coupon title font size, set by the same size checks. Example: a 480x800 Android screen gets
	/// 11, and unmatched screens get the bound default of 16.
	/// </summary>
	public int FontSize_CouponTitle
	{
		get
		{
			if (DeviceInfo.Platform == DevicePlatform.iOS)
			{
				double width = Application.Current.MainPage.Width;
				double height = Application.Current.MainPage.Height;
				if (width <= 320.0 && height <= 568.0)
				{
					return 12;
				}
			}
			else
			{
				DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
				int width = (int)mainDisplayInfo.Width;
				int height = (int)mainDisplayInfo.Height;
				if (width <= 240 && height <= 320)
				{
					return 16;
				}
				if (width <= 320 && height <= 480)
				{
					return 16;
				}
				if (width <= 480 && height <= 800)
				{
					return 11;
				}
				if (width < 768 && height < 1184)
				{
					return 15;
				}
			}
			return (int)GetValue(FontSize_CouponTitleProperty);
		}
		set
		{
			SetValue(FontSize_CouponTitleProperty, value);
		}
	}

	public bool ShowTokutenGroup
	{
		get
		{
			return (bool)GetValue(ShowTokutenGroupProperty);
		}
		set
		{
			SetValue(ShowTokutenGroupProperty, value);
		}
	}

	public string Copon_flag
	{
		get
		{
			return (string)GetValue(Copon_flagProperty);
		}
		set
		{
			SetValue(Copon_flagProperty, value);
		}
	}

	public InstantCoupon CouponContent
	{
		get
		{
			return (InstantCoupon)GetValue(CouponContentProperty);
		}
		set
		{
			SetValue(CouponContentProperty, value);
		}
	}

	public ImageSource FavButtonImage
	{
		get
		{
			return (ImageSource)GetValue(FavButtonImageProperty);
		}
		set
		{
			SetValue(FavButtonImageProperty, value);
		}
	}

	protected override void OnBindingContextChanged()
	{
		// The photo is cleared before the base call, so a cell given a null context, or one whose
		// copy below throws, does not keep showing the previous item's picture.
		imgPhoto.Source = null;
		base.OnBindingContextChanged();
		try
		{
			// Only a real context is copied into the controls and used to query the favorite
			// state. The title and photo are read from the bindable properties, not from the
			// context object.
			if (base.BindingContext != null)
			{
				imgPhoto.Source = CouponPhoto;
				lblCouponTitle.Text = CouponTitle;
				updateFavIcon();
			}
		}
		catch (Exception e)
		{
			// Any exception raised before updateFavIcon first awaits is passed to ExceptionCheck
			// under PageID.Other instead of stopping the cell.
			ExceptionCheck.DBExceptionCheck(e, PageID.Other);
		}
	}

	/// <summary>
	/// Runs without being awaited, so the caller goes on before the lookup ends. It looks up the
	/// favorite row by the request number and group code pair, stores the result in isFavorite, and
	/// shows the matching icon.
	/// </summary>
	public async void updateFavIcon()
	{
		isFavorite = await App.DataBase.IsProductFav(CouponContent.Request_no, CouponContent.Vc_tokuten_group_cd);
		if (isFavorite)
		{
			FavButtonImage = ImageSource.FromFile("home_fav_on");
		}
		else
		{
			FavButtonImage = ImageSource.FromFile("home_fav_off");
		}
	}

	private async void favorite_Clicked(object sender, EventArgs e)
	{
		try
		{
			// The subcategory name is fetched before branching because both the add and the remove
			// event log it. If this lookup throws, nothing is toggled.
			string SuncategoryName = await App.DataBase.GetTbSubCategoryNameAsync(CouponContent.Subcategory);
			// The branch relies on isFavorite matching the database, as set by updateFavIcon or by
			// earlier taps on this cell.
			if (isFavorite)
			{
				// Not awaited, so the event is logged and isFavorite flips while the delete may
				// still be running.
				setUnFavorite();
				DebugLogSend.Log(EV_remove_home_fav, new Dictionary<string, string>()
				{
					{ sub_category_id, CouponContent.Subcategory },
					{ sub_category_name, SuncategoryName },
					{ shohin_name, CouponContent.Shohin_name },
					{ request_no, CouponContent.Request_no },
					{ coupon_flg, CouponContent.Copon_flag }
				},MethodBraze.logCustomEvent, MethodFirebase.logEvent);
			}
			else
			{
				// On adding, the current favorite rows are counted first. Example: with 29 rows
				// the add goes ahead and makes 30, and the next add from any cell sees 30 and is
				// refused.
				List<TB_PRODUCT_FAV_ITEM> items = await App.DataBase.GetProductFav();
				if (items.Count >= productFavlistLimit)
				{
					// Shows the translated message and close button, then records the error code
					// through Settings. The return skips setFavorite, the event and the flip
					// below, so isFavorite stays false.
					await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_021"], Translator.Instance["btn_close"]);
					Settings.SetCloseErrorCode("RCAPI_021");
					return;
				}
				setFavorite();
				DebugLogSend.Log(EV_add_home_fav, new Dictionary<string, string>()
				{
					{ sub_category_id, CouponContent.Subcategory },
					{ sub_category_name, SuncategoryName },
					{ shohin_name, CouponContent.Shohin_name },
					{ request_no, CouponContent.Request_no },
					{ coupon_flg, CouponContent.Copon_flag }
				},MethodBraze.logCustomEvent, MethodFirebase.logEvent);
			}
			// Reached after either branch succeeds, so the next tap takes the opposite path. Any
			// exception above skips the flip and is only written to the debug log.
			isFavorite = !isFavorite;
		}
		catch (Exception ex)
		{
			Log.Debug($"{ex}");
		}
	}

	/// <summary>
	/// Switches the icon to on before the insert, so the button changes right away. The success
	/// popup is shown only after the insert completes without throwing.
	/// </summary>
	public async void setFavorite()
	{
		try
		{
			FavButtonImage = ImageSource.FromFile("home_fav_on");
			// The row is keyed by the same request number and group code pair that IsProductFav
			// and DeleteProductFavAsync use.
			await App.DataBase.InsertProductFavAsync(new TB_PRODUCT_FAV_ITEM
			{
				request_no = CouponContent.Request_no,
				vc_tokuten_group_cd = CouponContent.Vc_tokuten_group_cd
			});
			DependencyService.Get<IMessagePopup>().MessagePopup(Translator.Instance["RCAPI_022"], false);
		}
		catch (Exception ex)
		{
			Log.Debug($"{ex}");
		}
	}

	/// <summary>
	/// Mirrors setFavorite: the icon turns off first, then the row with the same key pair is
	/// deleted, and then the removal popup is shown.
	/// </summary>
	public async void setUnFavorite()
	{
		try
		{
			FavButtonImage = ImageSource.FromFile("home_fav_off");
			await App.DataBase.DeleteProductFavAsync(new TB_PRODUCT_FAV_ITEM
			{
				request_no = CouponContent.Request_no,
				vc_tokuten_group_cd = CouponContent.Vc_tokuten_group_cd
			});
			DependencyService.Get<IMessagePopup>().MessagePopup(Translator.Instance["RCAPI_023"], false);
		}
		catch (Exception ex)
		{
			Log.Debug($"{ex}");
		}
	}
}
