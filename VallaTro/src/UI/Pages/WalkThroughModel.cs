/*
 * Backs the walkthrough page. Two command handlers log the button press, guard against re-entry
 * with the inherited IsBusy flag, and hand navigation to whatever IWalkThroughTransition the App
 * returns. The commit path also stores IS_FIRST as false in Preferences. A static factory creates
 * the view model. Layout properties compute grid row heights, font size and line height on every
 * read, from the platform, App.IsWalkThrough and the main display's pixel size. Each getter writes
 * its result into a backing property and returns it, so when no size branch matches, the last
 * stored value is returned, which starts as the default.
 */
using VallaTro.AppLog;
using VallaTro.Service;
using VallaTro.UI.Views;

namespace VallaTro.UI.Pages
{
    /// <summary>
    /// Both commands share the IsBusy flag inherited from BaseModel, so a press on either button
    /// while a command is still running is logged as busy and ignored.
    /// </summary>
    public class WalkThroughModel : BaseModel
    {

        //ウォークスルーページを閉じるコマンド
        //WalkThroughViewModel
        public void CommitCommand(WalkThroughViewModel viewModel)
        {
            Log.Start();
            // The busy check returns before the try block, so the finally block does not run:
            // Log.End gets the "busy" reason and IsBusy stays set by the call already in progress.
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }
            try
            {
                Log.Event("Commitボタン押下イベント");
                // IsBusy is raised only inside the try block, so the finally block is always there
                // to lower it again.
                IsBusy = true;
                // The flag is saved before navigating, so it stays false even when no transition
                // is registered or the transition call throws.
                Preferences.Set("IS_FIRST", false);
                // Because of the null-conditional call, a missing transition means nothing
                // navigates and the method still completes normally.
                App.GetTransition<IWalkThroughTransition>()?.WalkThroughCommit();
                // Returning from inside try still runs the finally block, so a successful press
                // also logs its end and clears IsBusy.
                return;
            }
            catch (Exception e)
            {
                // Any exception is routed here, tagged with the walkthrough page id, and is not
                // rethrown, so the caller always sees a normal return.
                ExceptionCheck.DBExceptionCheck(e, PageID.WalkThrough);
            }
            finally
            {
                // Runs after both success and exception, making Log.End and the IsBusy reset
                // unconditional once the guard has been passed.
                Log.End();
                IsBusy = false;
            }
        }

        //WalkThroughViewModel
        public void CloseCommand(WalkThroughViewModel viewModel)
        {
            Log.Start();
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }
            try
            {
                Log.Event("Closeボタン押下イベント");
                IsBusy = true;
                // Unlike the commit command, closing leaves the stored IS_FIRST value untouched.
                App.GetTransition<IWalkThroughTransition>()?.WalkCloseCommit();
                return;
            }
            catch (Exception e)
            {
                ExceptionCheck.DBExceptionCheck(e, PageID.WalkThrough);
            }
            finally
            {
                Log.End();
                IsBusy = false;
            }
        }

        /// <summary>
        /// ウォークスルーページの画面を取得するためのメソッド
        /// </summary>
        /// <returns>ウォークスルーページ画面ViewModelインスタンス</returns>
        /// <see cref="PageID.WalkThrough"/>
        public static WalkThroughViewModel NewViewModelInstance()
        {
            // Each call returns a fresh instance; nothing is cached or shared between callers.
            Log.Trace();
            return new WalkThroughViewModel();
        }

        public int Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Every model gets its own Image, whose string source is converted to a file image source;
        /// assigning the property replaces it.
        /// </summary>
        public Image ImageUrl { get; set; } = new Image
        {
            Source = "noimage_walkthrogh.png"
        };

        /// <summary>
        /// Stays null until something assigns it.
        /// </summary>
        public CustomLabel customLabel { get; set; }

        /// <summary>
        /// Starts at 6 star; the RowHeight getter only overwrites this in matching branches and
        /// otherwise returns it as stored.
        /// </summary>
        private GridLength _RowHeight { get; set; } = new GridLength(6, GridUnitType.Star);

        public GridLength RowHeight
        {
            get
            {
                double width = Application.Current.MainPage.Width;
                // DeviceDisplay.MainDisplayInfo reports Width and Height in physical pixels, which
                // is the scale all thresholds below compare against.
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                // On any platform other than iOS or Android, no branch runs and the stored value
                // is returned unchanged.
                if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
                {
                    if (App.IsWalkThrough == false)
                    {
                        // In iOS non-walkthrough mode, a width of 750 or less keeps the current
                        // value, so a fresh model returns 6 star. A width of 1125 gives 8, and
                        // widths of 1170 or 1290 give 9. Anything wider than 1290 matches nothing
                        // and keeps the stored value.
                        if (mainDisplayInfo.Width <= 640 || mainDisplayInfo.Width <= 750)
                        {
                        }
                        else if (mainDisplayInfo.Width <= 1125)
                        {
                            _RowHeight = new GridLength(8, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 1170)
                        {
                            _RowHeight = new GridLength(9, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 1290)
                        {
                            _RowHeight = new GridLength(9, GridUnitType.Star);
                        }
                    }
                    else
                    {
                        if (mainDisplayInfo.Width <= 640 || mainDisplayInfo.Width <= 750)
                        {
                        }
                        else if (mainDisplayInfo.Width <= 1125)
                        {
                            _RowHeight = new GridLength(8, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 1170)
                        {
                            _RowHeight = new GridLength(8, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 1290)
                        {
                            _RowHeight = new GridLength(9, GridUnitType.Star);
                        }
                    }
                }
                else if (DeviceInfo.Current.Platform == DevicePlatform.Android)
                {
                    if (App.IsWalkThrough == false)
                    {
                        // Branches are tested in order. For example, 1080x2400 gives 5.3 and
                        // 1080x2520 gives 6. Both 1440x3200 and 1080x2640 fall through to the
                        // width check and get 3.6. Widths above 1440 keep the stored value.
                        if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2400)
                        {
                            _RowHeight = new GridLength(5.3, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2520)
                        {
                            _RowHeight = new GridLength(6, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 1440)
                        {
                            _RowHeight = new GridLength(3.6, GridUnitType.Star);
                        }
                    }
                    else
                    {
                        // In walkthrough mode on Android, 1080x2160 gives 7, 1080x2340 gives 9,
                        // 1080x2520 gives 6, and any width from 1081 to 1440 gives 8.32.
                        if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2160)
                        {
                            _RowHeight = new GridLength(7, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2400)
                        {
                            _RowHeight = new GridLength(9, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2520)
                        {
                            _RowHeight = new GridLength(6, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 1440)
                        {
                            _RowHeight = new GridLength(8.32, GridUnitType.Star);
                        }
                    }
                }
                // The backing value persists between reads, so a later read that matches no branch
                // returns whatever an earlier read or the setter left there.
                return _RowHeight;
            }
            // A value set here lasts only until a read lands in a branch that assigns a new one.
            set => _RowHeight = value;
        }

        /// <summary>
        /// Starts at 1 star and follows the same keep-unless-matched rule as the RowHeight backing
        /// value.
        /// </summary>
        private GridLength _RowHeightSec { get; set; } = new GridLength(1, GridUnitType.Star);
        public GridLength RowHeightSec
        {
            get
            {
                double width = Application.Current.MainPage.Width;
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
                {
                    if (App.IsWalkThrough == false)
                    {
                        // On iOS outside walkthrough mode, widths up to 640, from 751 to 1125, and
                        // above 1290 get 0.8 star. Widths from 641 to 750 and from 1126 to 1290
                        // keep the stored value.
                        if (mainDisplayInfo.Width <= 640)
                        {
                            _RowHeightSec = new GridLength(0.8, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 750)
                        {
                        }
                        else if (mainDisplayInfo.Width <= 1125)
                        {
                            _RowHeightSec = new GridLength(0.8, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 1170 || mainDisplayInfo.Width <= 1290)
                        {
                        }
                        else
                        {
                            _RowHeightSec = new GridLength(0.8, GridUnitType.Star);
                        }
                    }
                    else
                    {
                        // In walkthrough mode on iOS, widths up to 1125 and above 1290 keep the
                        // stored value. A width of 1170 gives 1 star and 1290 gives 1.8.
                        if (mainDisplayInfo.Width <= 640 || mainDisplayInfo.Width <= 750 || mainDisplayInfo.Width <= 1125)
                        {
                        }
                        else if (mainDisplayInfo.Width <= 1170)
                        {
                            _RowHeightSec = new GridLength(1, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 1290)
                        {
                            _RowHeightSec = new GridLength(1.8, GridUnitType.Star);
                        }
                    }
                }
                else if (DeviceInfo.Current.Platform == DevicePlatform.Android)
                {
                    if (App.IsWalkThrough == false)
                    {
                        // Android outside walkthrough mode: 1080x2400 gives 0.28, 1080x2520 gives
                        // 0.2, and other widths up to 1440 also give 0.2. Wider screens keep the
                        // stored value.
                        if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2400)
                        {
                            _RowHeightSec = new GridLength(0.28, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 2520)
                        {
                            _RowHeightSec = new GridLength(0.2, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 1440)
                        {
                            _RowHeightSec = new GridLength(0.2, GridUnitType.Star);
                        }
                    }
                    else
                    {
                        // This chain ends in an else, so on Android in walkthrough mode every read
                        // assigns a value: 0.48 up to 1080 pixels, 0.42 up to 1440, and 1 above
                        // that.
                        if (mainDisplayInfo.Width <= 1080)
                        {
                            _RowHeightSec = new GridLength(0.48, GridUnitType.Star);
                        }
                        else if (mainDisplayInfo.Width <= 1440)
                        {
                            _RowHeightSec = new GridLength(0.42, GridUnitType.Star);
                        }
                        else
                        {
                            _RowHeightSec = new GridLength(1, GridUnitType.Star);
                        }
                    }
                }
                // Because the value is kept between reads, switching App.IsWalkThrough can carry a
                // value across modes. On a 1125-pixel iOS screen, a read outside walkthrough mode
                // stores 0.8, and a later walkthrough-mode read, whose branch is empty at that
                // width, still returns 0.8.
                return _RowHeightSec;
            }
            set => _RowHeightSec = value;
        }

        /// <summary>
        /// Public backing property with a default of 15; reading it directly returns the last
        /// stored size without rerunning the platform checks.
        /// </summary>
        public int _FontSize { get; set; } = 15;
        public int FontSize
        {
            get
            {
                double width = Application.Current.MainPage.Width;
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
                {
                    if (App.IsWalkThrough == false)
                    {
                        // On iOS outside walkthrough mode, only widths of 480 or less change the
                        // size, to 10.
                        if (mainDisplayInfo.Width <= 480)
                        {
                            _FontSize = 10;
                        }
                        else if (mainDisplayInfo.Width <= 640 || mainDisplayInfo.Width <= 750 || mainDisplayInfo.Width <= 1125 || mainDisplayInfo.Width <= 1170 || mainDisplayInfo.Width <= 1290)
                        {
                        }
                        else
                        {
                            _RowHeightSec = new GridLength(0.8, GridUnitType.Star);
                        }
                    }
                    else
                    {
                        if (mainDisplayInfo.Width <= 640 || mainDisplayInfo.Width <= 750 || mainDisplayInfo.Width <= 1125 || mainDisplayInfo.Width <= 1170 || mainDisplayInfo.Width <= 1290)
                        {
                        }
                        else
                        {
                            // On iOS in walkthrough mode, only widths above 1290 change the size,
                            // to 18.
                            _FontSize = 18;
                        }
                    }
                }
                else if (DeviceInfo.Current.Platform == DevicePlatform.Android)
                {
                    if (App.IsWalkThrough == false)
                    {
                        // Android outside walkthrough mode: 480 or less gives 12, and the other
                        // listed ranges give 14. A 1080x2400 screen matches none of them and keeps
                        // 15 on a fresh model.
                        if (mainDisplayInfo.Width <= 480)
                        {
                            _FontSize = 12;
                        }
                        else if (mainDisplayInfo.Width <= 720)
                        {
                            _FontSize = 14;
                        }
                        else if (mainDisplayInfo.Width <= 768)
                        {
                            _FontSize = 14;
                        }
                        else if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 1920)
                        {
                            _FontSize = 14;
                        }
                        else if (mainDisplayInfo.Width > 1080 && mainDisplayInfo.Width <= 1440)
                        {
                            _FontSize = 14;
                        }
                    }
                    else
                    {
                        // Android walkthrough mode: widths up to 768 and 1080-wide screens no
                        // taller than 1920 get 14, and widths from 1081 to 1440 get 15. A
                        // 1080x2400 screen keeps the stored size.
                        if (mainDisplayInfo.Width <= 720)
                        {
                            _FontSize = 14;
                        }
                        else if (mainDisplayInfo.Width <= 768)
                        {
                            _FontSize = 14;
                        }
                        else if (mainDisplayInfo.Width <= 1080 && mainDisplayInfo.Height <= 1920)
                        {
                            _FontSize = 14;
                        }
                        else if (mainDisplayInfo.Width > 1080 && mainDisplayInfo.Width > 1080 && mainDisplayInfo.Width <= 1440)
                        {
                            _FontSize = 15;
                        }
                    }
                }
                return _FontSize;
            }
            set => _FontSize = value;
        }
        /// <summary>
        /// Public backing property with a default of 1.2; reading it directly skips the checks in
        /// LineHeight.
        /// </summary>
        public double _LineHeight { get; set; } = 1.2;
        public double LineHeight
        {
            get
            {
                double width = Application.Current.MainPage.Width;
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
                {
                    if (App.IsWalkThrough == false)
                    {
                        if (mainDisplayInfo.Width == 640 || mainDisplayInfo.Width == 750 || mainDisplayInfo.Width == 1125 || mainDisplayInfo.Width == 1170 || mainDisplayInfo.Width <= 1290)
                        {
                        }
                    }
                    else
                    {
                        if (mainDisplayInfo.Width <= 640 || mainDisplayInfo.Width <= 750 || mainDisplayInfo.Width <= 1125 || mainDisplayInfo.Width <= 1170 || mainDisplayInfo.Width <= 1290)
                        {
                        }
                        else
                        {
                            _FontSize = 18;
                        }
                    }
                }
                else if (DeviceInfo.Current.Platform == DevicePlatform.Android)
                {
                    if (App.IsWalkThrough == false)
                    {
                        if (mainDisplayInfo.Width > 1080 && mainDisplayInfo.Width <= 1440)
                        {
                        }
                    }
                    else
                    {
                        // This is the only branch that assigns the line height: Android in
                        // walkthrough mode with a width from 1081 to 1440 gives 1.16.
                        if (mainDisplayInfo.Width > 1080 && mainDisplayInfo.Width > 1080 && mainDisplayInfo.Width <= 1440)
                        {
                            _LineHeight = 1.16;
                        }
                    }
                }
                // In every other case the stored value is returned, which is 1.2 unless the setter
                // or an earlier matching read changed it.
                return _LineHeight;
            }
            set => _LineHeight = value;
        }
    }

}
