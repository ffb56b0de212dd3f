/*
 * Drives a paged walk-through strip. An integer SelectedIndex decides which of seven indicator
 * colors gets the active color, which previous, next and login buttons are visible, and which
 * page-view events are logged. The constructor sets the first page's state and logging by hand,
 * then, after a short delay, sets the button flags on the UI thread. Next, previous and close
 * clicks only forward to commands bound by the host, so this view reacts to page changes only when
 * SelectedIndex is written. The margin and height getters recompute their values from the platform
 * and the display's pixel size on every read.
 */
using VallaTro.AppLog;

namespace VallaTro.UI.Views;

public partial class WalkThroughIndicatorView : ContentView
{
    /// <summary>
    /// Plain field, not bindable. It is copied from the constructor argument and read only in the
    /// SelectedIndex handler at index 3, where it decides whether the login button appears; it is
    /// separate from the static App.IsWalkThrough used by Margin_Category.
    /// </summary>
    public bool IsWalkThrough;
    /// <summary>
    /// Logged by CloseButton_Clicked in a single call that selects both MethodBraze.logCustomEvent
    /// and MethodFirebase.logEvent.
    /// </summary>
    private const string event_EV_login = "EV_login";
    /// <summary>
    /// Each of pages one to four has a pair: the _show name is sent with MethodFirebase.logEvent
    /// and MethodBraze.empty, and the plain name with MethodBraze.logCustomEvent and
    /// MethodFirebase.empty.
    /// </summary>
    private const string event_walkThrough_one_show = "STA03_ウォークスルー1";
    private const string event_walkThrough_one = "PV_walk_through_1";
    private const string event_walkThrough_two_show = "STA03_ウォークスルー2";
    private const string event_walkThrough_two = "PV_walk_through_2";
    private const string event_walkThrough_three_show = "STA03_ウォークスルー3";
    private const string event_walkThrough_three = "PV_walk_through_3";
    private const string event_walkThrough_four_show = "STA03_ウォークスルー4";
    private const string event_walkThrough_four = "PV_walk_through_4";
    /// <summary>
    /// Logged only from the constructor, and only when it is built with isWalkThrough false, ahead
    /// of the page-one pair.
    /// </summary>
    private const string event_help_show = "MEN01_使い方";
    private const string event_PV_help = "PV_help";
    private Thickness SC05NormalMargin = new Thickness(10, 28, 10, 0);
    /// <summary>
    /// Sets page one's state directly because SelectedIndex starts at its default of 0, and a
    /// bindable property's propertyChanged callback does not run for its default value, so case 0
    /// never fires on creation. IndicatorColor5 to 7 are not touched here and keep their #FFFFFF
    /// default until SelectedIndex changes.
    /// </summary>
    public WalkThroughIndicatorView(bool isWalkThrough)
    {
        InitializeComponent();
        IndicatorColor1 = Color.FromRgba("#30A2AB");
        IndicatorColor2 = Color.FromRgba("#D3D3D3");
        IndicatorColor3 = Color.FromRgba("#D3D3D3");
        IndicatorColor4 = Color.FromRgba("#D3D3D3");
        // In help mode (isWalkThrough false) the help pair is logged first, so opening help
        // produces four events and opening the walk-through produces two.
        if(!isWalkThrough){
            DebugLogSend.Log(event_help_show, null, MethodBraze.empty, MethodFirebase.logEvent);
            DebugLogSend.Log(event_PV_help, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
        }
        DebugLogSend.Log(event_walkThrough_one_show, null, MethodBraze.empty, MethodFirebase.logEvent);
        DebugLogSend.Log(event_walkThrough_one, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
        IsWalkThrough = isWalkThrough;
        // All four visibility properties default to true, so until this runs the block and the
        // previous and login buttons keep their default visibility. The work waits 100 ms on the
        // thread pool and then goes through Dispatcher, because these bindable properties drive
        // on-screen controls.
        Task.Run(async () => {
            await Task.Delay(100);
            Dispatcher.Dispatch(() => {
                // BlockVisiable is set only here, and only to false; nothing else in the view
                // changes it.
                BlockVisiable = false;
                IsPrevisouButtonVisiable = false;
                IsNextButtonVisiable = true;
                IsLoginButtonVisiable = false;  
            });
          } );
    }

    /// <summary>
    /// Written back by the host through the TwoWay binding. Every change runs the callback below,
    /// which recolors the strip and, for indexes 0 to 3, also logs events and updates the button
    /// flags.
    /// </summary>
    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set => SetValue(SelectedIndexProperty, value);
    }
    public static readonly BindableProperty SelectedIndexProperty =
    BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(WalkThroughIndicatorView), 0, BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            var control = bindable as WalkThroughIndicatorView;
            if (newValue is int value)
            {
                // Indexes 0 to 5 each highlight the matching IndicatorColorN and return early.
                // Index 6 breaks out instead, and values outside 0 to 6 match no case, so all of
                // them reach the code after the switch and highlight IndicatorColor7; for example,
                // 6 and 9 both end with only the seventh dot active.
                switch(value) 
                { 
                    case 6:
                        break;
                    // Same colors and events as the constructor, so returning to page one repeats
                    // its logging; previous is hidden because there is no page before it.
                    case 0:
                        control.IndicatorColor1 = Color.FromRgba("#30A2AB");
                        control.IndicatorColor2 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor3 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor4 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor5 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor6 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor7 = Color.FromRgba("#D3D3D3");
                        DebugLogSend.Log(event_walkThrough_one_show, null, MethodBraze.empty, MethodFirebase.logEvent);
                        DebugLogSend.Log(event_walkThrough_one, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
                        control.IsPrevisouButtonVisiable = false;
                        control.IsNextButtonVisiable = true;
                        control.IsLoginButtonVisiable = false;
                        return;
                    case 1:
                        control.IndicatorColor1 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor2 = Color.FromRgba("#30A2AB");
                        control.IndicatorColor3 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor4 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor5 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor6 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor7 = Color.FromRgba("#D3D3D3");
                        DebugLogSend.Log(event_walkThrough_two_show, null, MethodBraze.empty, MethodFirebase.logEvent);
                        DebugLogSend.Log(event_walkThrough_two, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
                        // The middle pages 1 and 2 show both arrows and hide login.
                        control.IsPrevisouButtonVisiable = true;
                        control.IsNextButtonVisiable = true;
                        control.IsLoginButtonVisiable = false; 
                        return; 
                    case 2:
                        control.IndicatorColor1 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor2 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor3 = Color.FromRgba("#30A2AB");
                        control.IndicatorColor4 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor5 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor6 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor7 = Color.FromRgba("#D3D3D3");
                        DebugLogSend.Log(event_walkThrough_three_show, null, MethodBraze.empty, MethodFirebase.logEvent);
                        DebugLogSend.Log(event_walkThrough_three, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
                        control.IsPrevisouButtonVisiable = true;
                        control.IsNextButtonVisiable = true;
                        control.IsLoginButtonVisiable = false; 
                        return;
                    case 3:
                        control.IndicatorColor1 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor2 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor3 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor4 = Color.FromRgba("#30A2AB");
                        control.IndicatorColor5 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor6 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor7 = Color.FromRgba("#D3D3D3");
                        DebugLogSend.Log(event_walkThrough_four_show, null, MethodBraze.empty, MethodFirebase.logEvent);
                        DebugLogSend.Log(event_walkThrough_four, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
                        // Reaching index 3 calls Settings.SetIsWalkThrough(1) on every visit, in
                        // both walk-through and help mode.
                        Settings.SetIsWalkThrough(1);
                        control.IsPrevisouButtonVisiable = true;
                        control.IsNextButtonVisiable = false;
                        // Login shows only in walk-through mode. In help mode the flag is left
                        // unchanged, and cases 0 to 2 and the constructor all leave it false.
                        if(control.IsWalkThrough)
                            control.IsLoginButtonVisiable = true;
                        return;
                    // Indexes 4 and 5 only move the highlight. They log nothing and keep whatever
                    // button flags the previous index left, for example the hidden next arrow
                    // after index 3.
                    case 4:
                        control.IndicatorColor1 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor2 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor3 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor4 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor5 = Color.FromRgba("#30A2AB");
                        control.IndicatorColor6 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor7 = Color.FromRgba("#D3D3D3");
                        return;
                    case 5:
                        control.IndicatorColor1 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor2 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor3 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor4 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor5 = Color.FromRgba("#D3D3D3");
                        control.IndicatorColor6 = Color.FromRgba("#30A2AB");
                        control.IndicatorColor7 = Color.FromRgba("#D3D3D3");
                        return;             
                }
            } 
            // Reached for 6 and for any index without a case.
            control.IndicatorColor1 = Color.FromRgba("#D3D3D3");
            control.IndicatorColor2 = Color.FromRgba("#D3D3D3");
            control.IndicatorColor3 = Color.FromRgba("#D3D3D3");
            control.IndicatorColor4 = Color.FromRgba("#D3D3D3");
            control.IndicatorColor5 = Color.FromRgba("#D3D3D3");
            control.IndicatorColor6 = Color.FromRgba("#D3D3D3");
            control.IndicatorColor7 = Color.FromRgba("#30A2AB");
        });

    /// <summary>
    /// The getter may store a new margin on each read and then returns the stored value. The choice
    /// depends on DeviceDisplay's pixel width, the platform, and the static App.IsWalkThrough, not
    /// this view's field. Widths that no branch covers leave the stored value as is, starting from
    /// the default Thickness(15, 10, 15, 0).
    /// </summary>
    public Thickness Margin_Category
    {

        get 
        { 
            var width = Microsoft.Maui.Controls.Application.Current.MainPage.Width;
			var Info = Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo;
            if(DeviceInfo.Current.Platform == DevicePlatform.iOS){
               if (!App.IsWalkThrough){
					// Trace on iOS with App.IsWalkThrough false: a width of 750 hits this empty
					// branch and keeps the stored margin; 1125 gives top 22; 1170 or 1290 give top
					// 20; anything over 1290 matches nothing.
					if ( Info.Width <= 640 || Info.Width <= 750){	
					} else if (Info.Width <= 1125){
						Margin_Category = new Thickness(15, 22, 15, 0);
					} else if (Info.Width <= 1170){
						Margin_Category = new Thickness(15, 20, 15, 0);
					} else if (Info.Width <= 1290){
						Margin_Category = new Thickness(15, 20, 15, 0);
					} 
				}else{
					// In walk-through mode, iOS widths 751 to 1170 give top 20, while 750 or less
					// and 1171 to 1290 fall into empty branches and keep the stored margin.
					if ( Info.Width <= 640 || Info.Width <= 750){	
					} else if (Info.Width <= 1125){
						Margin_Category = new Thickness(15, 20, 15, 0);
					} else if (Info.Width <= 1170){
						Margin_Category = new Thickness(15, 20, 15, 0);
					} else if (Info.Width <= 1290){	
					} 
				}
			} else if (DeviceInfo.Current.Platform == DevicePlatform.Android){
				// Android uses the same Thickness(15, 20, 15, 0) for widths up to 1440 in both
				// modes; wider displays keep the stored margin.
				if (!App.IsWalkThrough){
					if (Info.Width <= 1080){
						Margin_Category = new Thickness(15, 20, 15, 0);
					}else if(Info.Width <= 1440){
						Margin_Category = new Thickness(15, 20, 15, 0);
					}
				}else{
					if (Info.Width <= 1080){
						Margin_Category = new Thickness(15, 20, 15, 0);
					}else if(Info.Width <= 1440){
						Margin_Category = new Thickness(15, 20, 15, 0);
					}
					
				}
			} 
            return (Thickness)GetValue(Margin_CategoryProperty); 
        }
        set => SetValue(Margin_CategoryProperty, value);
    }
    /// <summary>
    /// Default margin, returned whenever the getter's width checks store no value.
    /// </summary>
    public static readonly BindableProperty Margin_CategoryProperty =
    BindableProperty.Create(nameof(Margin_Category), typeof(Thickness), typeof(WalkThroughIndicatorView), new Thickness(15, 10, 15, 0), BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
        });
    /// <summary>
    /// An int property with its own bindable property, separate from the inherited double
    /// HeightRequest of the base view. On Android, a display at most 1440 by 2960 pixels stores 70
    /// on each read: 1080 by 2400 gives 70, while 1440 by 3200 fails the height test and returns
    /// the stored value, 60 by default. Other platforms always get the stored value.
    /// </summary>
    public int HeightRequest
    {
        get 
        { 
            var Info = Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo;
            var width = (int)Info.Width;
            var height = (int)Info.Height;
            if(Microsoft.Maui.Controls.Device.RuntimePlatform == Microsoft.Maui.Controls.Device.Android){
                if(width <= 1440 && height <= 2960){
                    HeightRequest = 70;
                }
            } 
            return (int)GetValue(HeightRequestProperty); 
        }
        set => SetValue(HeightRequestProperty, value);
    }
    public static readonly BindableProperty HeightRequestProperty =
    BindableProperty.Create(nameof(HeightRequest), typeof(int), typeof(WalkThroughIndicatorView), 60, BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {        
        });
    /// <summary>
    /// One of seven color slots, one per dot position. Each SelectedIndex change sets exactly one
    /// slot to the active color and the rest to the inactive color; all slots start as #FFFFFF.
    /// </summary>
    public Color IndicatorColor1
    {
        get => (Color)GetValue(IndicatorColor1Property);
        set => SetValue(IndicatorColor1Property, value);
    }
    public static readonly BindableProperty IndicatorColor1Property =
    BindableProperty.Create(nameof(IndicatorColor1), typeof(Color), typeof(WalkThroughIndicatorView), Color.FromRgba("#FFFFFF"), BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {        
        });
    public Color IndicatorColor2
    {
        get => (Color)GetValue(IndicatorColor2Property);
        set => SetValue(IndicatorColor2Property, value);
    }
    public static readonly BindableProperty IndicatorColor2Property =
    BindableProperty.Create(nameof(IndicatorColor2), typeof(Color), typeof(WalkThroughIndicatorView), Color.FromRgba("#FFFFFF"), BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {        
        });
    public Color IndicatorColor3
    {
        get => (Color)GetValue(IndicatorColor3Property);
        set => SetValue(IndicatorColor3Property, value);
    }
    public static readonly BindableProperty IndicatorColor3Property =
    BindableProperty.Create(nameof(IndicatorColor3), typeof(Color), typeof(WalkThroughIndicatorView), Color.FromRgba("#FFFFFF"), BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {        
        });
    public Color IndicatorColor4
    {
        get => (Color)GetValue(IndicatorColor4Property);
        set => SetValue(IndicatorColor4Property, value);
    }
    public static readonly BindableProperty IndicatorColor4Property =
    BindableProperty.Create(nameof(IndicatorColor4), typeof(Color), typeof(WalkThroughIndicatorView), Color.FromRgba("#FFFFFF"), BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {        
        });
    public Color IndicatorColor5
    {
        get => (Color)GetValue(IndicatorColor5Property);
        set => SetValue(IndicatorColor5Property, value);
    }
    public static readonly BindableProperty IndicatorColor5Property =
    BindableProperty.Create(nameof(IndicatorColor5), typeof(Color), typeof(WalkThroughIndicatorView), Color.FromRgba("#FFFFFF"), BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {        
        });
    public Color IndicatorColor6
    {
        get => (Color)GetValue(IndicatorColor6Property);
        set => SetValue(IndicatorColor6Property, value);
    }
    public static readonly BindableProperty IndicatorColor6Property =
    BindableProperty.Create(nameof(IndicatorColor6), typeof(Color), typeof(WalkThroughIndicatorView), Color.FromRgba("#FFFFFF"), BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {        
        });
    public Color IndicatorColor7
    {
        get => (Color)GetValue(IndicatorColor7Property);
        set => SetValue(IndicatorColor7Property, value);
    }
    public static readonly BindableProperty IndicatorColor7Property =
    BindableProperty.Create(nameof(IndicatorColor7), typeof(Color), typeof(WalkThroughIndicatorView), Color.FromRgba("#FFFFFF"), BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {  
        });
    /// <summary>
    /// The click handler only forwards to this command, so moving to another page depends on the
    /// host changing SelectedIndex.
    /// </summary>
    public Command NextCommand
    {
        get => (Command)GetValue(NextCommandProperty);
        set => SetValue(NextCommandProperty, value);
    }
    public static readonly BindableProperty NextCommandProperty =
        BindableProperty.Create(nameof(NextCommand), typeof(Command), typeof(WalkThroughIndicatorView), null, BindingMode.TwoWay);

    private void NextButton_Clicked(object sender, EventArgs e)
    {
        // Executes with parameter 0 whatever the current page is; if no command is bound, the
        // click does nothing.
        NextCommand?.Execute(0);
    }

    public Command PreviousCommand
    {
        get => (Command)GetValue(PreviousCommandProperty);
        set => SetValue(PreviousCommandProperty, value);
    }
    public static readonly BindableProperty PreviousCommandProperty =
        BindableProperty.Create(nameof(PreviousCommand), typeof(Command), typeof(WalkThroughIndicatorView), null, BindingMode.TwoWay);

    private void PreviousButton_Clicked(object sender, EventArgs e)
    {
        // Same pattern as NextButton_Clicked: parameter 0, and no effect when no command is bound.
        PreviousCommand?.Execute(0);
    }
     
    public Command CloseCommand
    {
        get => (Command)GetValue(CloseCommandProperty);
        set => SetValue(CloseCommandProperty, value);
    }
    public static readonly BindableProperty CloseCommandProperty =
        BindableProperty.Create(nameof(CloseCommand), typeof(Command), typeof(WalkThroughIndicatorView), null, BindingMode.TwoWay);

    private void CloseButton_Clicked(object sender, EventArgs e)
    {
		// The login event is logged before the command runs, so it is recorded even when
		// CloseCommand is null.
		DebugLogSend.Log(event_EV_login, null, MethodBraze.logCustomEvent, MethodFirebase.logEvent);
        CloseCommand?.Execute(0);
    }
    #region 프로퍼티 선언 블록
    /// <summary>
    /// 로그인 버튼 visiandable
    /// </summary>
    public bool IsLoginButtonVisiable
	{
		get { return (bool)GetValue(IsLoginButtonVisiableProperty); }
		// Besides SetValue, the setter calls OnPropertyChanged itself, so listeners are notified
		// on every assignment even when the value is unchanged; the other three visibility
		// properties follow the same pattern.
		set { SetValue(IsLoginButtonVisiableProperty, value); OnPropertyChanged("IsLoginButtonVisiable"); }
	}
    /// <summary>
    /// 다음화살표 visiandable 
    /// </summary>
    public bool IsNextButtonVisiable
	{
		get { return (bool)GetValue(IsNextButtonVisiableProperty); }
		set { SetValue(IsNextButtonVisiableProperty, value); OnPropertyChanged("IsNextButtonVisiable"); }
	}
    /// <summary>
    /// 이전화살표 visiandable 
    /// </summary>
    public bool IsPrevisouButtonVisiable
	{
		get { return (bool)GetValue(IsPrevisouButtonVisiableProperty); }
		set { SetValue(IsPrevisouButtonVisiableProperty, value); OnPropertyChanged("IsPrevisouButtonVisiable"); }
	}
    public bool BlockVisiable
	{
		get { return (bool)GetValue(BlockVisiableProperty); }
		set { SetValue(BlockVisiableProperty, value); OnPropertyChanged("BlockVisiable"); }
	}
	/// <summary>
	/// All four visibility properties default to true, and these defaults show until the
	/// constructor's delayed dispatch sets them.
	/// </summary>
	public static readonly BindableProperty IsLoginButtonVisiableProperty =
		BindableProperty.Create("IsLoginButtonVisiable", typeof(bool), typeof(WalkThroughIndicatorView),true, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => {});
    public static readonly BindableProperty IsNextButtonVisiableProperty =
		BindableProperty.Create("IsNextButtonVisiable", typeof(bool), typeof(WalkThroughIndicatorView),true, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => {});
    public static readonly BindableProperty IsPrevisouButtonVisiableProperty =
		BindableProperty.Create("IsPrevisouButtonVisiable", typeof(bool), typeof(WalkThroughIndicatorView),true, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => {});
    public static readonly BindableProperty BlockVisiableProperty =
	
		BindableProperty.Create("BlockVisiable", typeof(bool), typeof(WalkThroughIndicatorView),true, BindingMode.TwoWay,
            		propertyChanged: (bindable, oldValue, newValue) => {});
    #endregion

}
