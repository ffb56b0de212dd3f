/*
 * A reusable header bar whose title, back and close button flags, popup flag and two margins are
 * exposed as bindable properties. It creates a SimpleHeaderViewModel and forwards the popup flag
 * and close taps to it. On iOS, the two margin getters add a 12-unit bottom margin. The
 * constructor shrinks the close icon on small iOS displays.
 */
namespace VallaTro.UI.Views;

public partial class SimpleHeaderView : ContentView
{
    /// <summary>
    /// Assigned in the constructor after InitializeComponent; IsPopUp and CloseClick both
    /// dereference it.
    /// </summary>
    public SimpleHeaderViewModel viewModel;

    public static readonly BindableProperty Font_PositionProperty = BindableProperty.Create(
             propertyName: nameof(Font_Position),
             returnType: typeof(Thickness),
             declaringType: typeof(SimpleHeaderView),
             defaultValue: new Thickness(0, 5,0,0),
             defaultBindingMode: BindingMode.TwoWay,
             propertyChanged: (b, o, n) => (b as SimpleHeaderView).Font_Position = (Thickness)n);
    public Thickness Font_Position
    {
        get
        {
            var ss=Application.Current.MainPage.Width;
            var ss1=DeviceDisplay.MainDisplayInfo;
            // On iOS each read overwrites the stored value with a fixed margin, so a margin set
            // from XAML or a binding survives only on other platforms; for example, the default
            // (0,5,0,0) reads back as (0,5,0,12).
            if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
            {
                Font_Position = new Thickness(0, 5, 0, 12);

            }
            return (Thickness)GetValue(Font_PositionProperty);

        }
        set
        {
            SetValue(Font_PositionProperty, value);

        }
    }
    public static readonly BindableProperty CloseButton_PositionProperty = BindableProperty.Create(
             propertyName: nameof(CloseButton_Position),
             returnType: typeof(Thickness),
             declaringType: typeof(SimpleHeaderView),
             defaultValue: new Thickness(0, 0, 20, 0),
             defaultBindingMode: BindingMode.TwoWay,
             propertyChanged: (b, o, n) => (b as SimpleHeaderView).CloseButton_Position = (Thickness)n);
    public Thickness CloseButton_Position
    {
        get
        {
            var ss = Application.Current.MainPage.Width;
            var ss1 = DeviceDisplay.MainDisplayInfo;
            // Same iOS override as Font_Position: the default (0,0,20,0) reads back as
            // (0,0,20,12).
            if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
            {
                CloseButton_Position = new Thickness(0, 0, 20, 12);

            }
            return (Thickness)GetValue(CloseButton_PositionProperty);

        }
        set
        {
            SetValue(CloseButton_PositionProperty, value);

        }
    }
    /// <summary>
    /// The change callback goes through the CLR setter, so values set through a binding or SetValue
    /// still reach viewModel.isPopup.
    /// </summary>
    public static readonly BindableProperty IsPopUpProperty = BindableProperty.Create(
             propertyName: nameof(IsPopUp),
             returnType: typeof(bool),
             declaringType: typeof(SimpleHeaderView),
             defaultValue: false,
             defaultBindingMode: BindingMode.TwoWay,
             propertyChanged: (b, o, n) =>
             {

                 (b as SimpleHeaderView).IsPopUp = (bool)n;
             });

    public bool IsPopUp { get => (bool)GetValue(IsPopUpProperty); set
        {
            SetValue(IsPopUpProperty,value);
            // Mirrors the flag into the view model, which keeps its own copy rather than reading
            // this property.
            viewModel.isPopup = IsPopUp;
        }
    }
    public static readonly BindableProperty NeedBackButtonProperty = BindableProperty.Create(
      propertyName: nameof(NeedBackButton),
      returnType: typeof(bool),
      declaringType: typeof(SimpleHeaderView),
      defaultValue: null,
      defaultBindingMode: BindingMode.TwoWay,
      propertyChanged: (b, o, n) => (b as SimpleHeaderView).NeedBackButton = (bool)n);

    public bool NeedBackButton { get => (bool)GetValue(NeedBackButtonProperty); set { SetValue(NeedBackButtonProperty, value); } }

    /// <summary>
    /// Each change writes the new text directly into the element named tittle rather than going
    /// through a binding.
    /// </summary>
    public static readonly BindableProperty TittleProperty = BindableProperty.Create(
      propertyName: nameof(Tittle),
      returnType: typeof(string),
      declaringType: typeof(SimpleHeaderView),
      defaultValue: null,
      defaultBindingMode: BindingMode.TwoWay,
      propertyChanged: (b, o, n) => (b as SimpleHeaderView).tittle.Text = (string)n);

    public string Tittle { get => (string)GetValue(TittleProperty); set { SetValue(TittleProperty, value); } }


    public static readonly BindableProperty NeedCloseButtonProperty = BindableProperty.Create(
     propertyName: nameof(NeedCloseButton),
     returnType: typeof(bool),
     declaringType: typeof(SimpleHeaderView),
     defaultValue: null,
     defaultBindingMode: BindingMode.TwoWay,
     propertyChanged: (b, o, n) => (b as SimpleHeaderView).NeedCloseButton = (bool)n);

    public bool NeedCloseButton { get => (bool)GetValue(NeedCloseButtonProperty); set { SetValue(NeedCloseButtonProperty, value); } }

    /// <summary>
    /// Uses the event-handler signature and hands the close action entirely to the view model.
    /// </summary>
    public void CloseClick(object sender, EventArgs e)
    {
        viewModel.CloseClick();
    }
    public SimpleHeaderView()
	{
		// Must run first, because it creates the CloseButtonFrame and xImage elements that the
		// code below resizes.
		InitializeComponent();
        viewModel = new SimpleHeaderViewModel();
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            var s = DeviceDisplay.MainDisplayInfo;
            // DisplayInfo sizes are in pixels, and both dimensions must be within the limits; for
            // example, 640×1136 takes this branch, while 750×1334 fails it because 750 > 640.
            if (s.Width <= 640 && s.Height <= 1136)
            {
                this.CloseButtonFrame.WidthRequest = 30;
                this.xImage.HeightRequest = 17;
                this.xImage.WidthRequest = 17;
                this.CloseButtonFrame.HorizontalOptions = LayoutOptions.End;

            }
            else if (s.Width <= 750 && s.Height <= 1334)
            {
                // Reached only when the first test fails, so a 750×1334 display shrinks just the
                // icon and the close frame keeps its XAML size.
                this.xImage.HeightRequest = 17;
                this.xImage.WidthRequest = 17;
            }

        }
	}
}
