/*
 * Shows a carousel that runs either as a walkthrough or as a navigation guide, chosen by the
 * constructor flag. The constructor stores the flag, creates and binds the view model, sets
 * device-dependent spacing in Setup, and starts the slide image downloads in SetPage. It then
 * attaches an indicator view whose next, previous and close commands drive the carousel. When the
 * carousel's center item reaches index 4, the page ends through the view model's commit or close
 * command, and each position change updates the indicator. Most steps catch exceptions and log
 * them through Log.Debug instead of rethrowing.
 */
using System;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using System.Net;
using System.IO;
using static Microsoft.Maui.Controls.VisualElement;
using VallaTro.UI.Views;
using VallaTro.AppConvert;
using VallaTro.AppLog;

namespace VallaTro.UI.Pages
{
    public partial class WalkThroughPage : ContentPage
    {
        //pagination
        private WalkThroughIndicatorView IndicatorView;
        /// <summary>
        /// Both lengths are 4, so in either mode the Scrolled handler closes the page when the
        /// center index reaches 4.
        /// </summary>
        const int WalkThroughLength = 4;
        const int NavigationLength = 4;
        /// <summary>
        /// Created before Setup is called, because Setup writes the AutoSize values and the header
        /// flag straight into it.
        /// </summary>
        public WalkThroughViewModel ViewModel { get; set; }

        int iOSPaddingSE =25;
        int iOSPadding = 60;
        /// <summary>
        /// Font size given to every slide label, but only on iOS in navigation mode on displays no
        /// larger than 640x1136 pixels.
        /// </summary>
        int SEFontSIze = 16;
        /// <summary>
        /// Margin given to Page0 in the same small-iOS navigation case as the font size above.
        /// </summary>
        Thickness SEMargin = new Thickness(0, 60, 0, 140);

        /// <summary>
        /// Decides which page ID is logged, which mode the indicator is built in, and which view
        /// model command ends the page after scrolling.
        /// </summary>
        bool IsWalkThrough;

        /// <summary>
        /// InitializeComponent must run before carouselView, IndicatorViewStack or Page0 are
        /// touched. Setup runs outside the try block, so an exception there reaches the caller
        /// instead of being logged.
        /// </summary>
        public WalkThroughPage(bool isWalkThrough)
        {
            IsWalkThrough = isWalkThrough;
            InitializeComponent();
            ViewModel = WalkThroughViewModel.NewInstance();
            BindingContext = ViewModel;
            Setup(isWalkThrough);

            try
            {
                if (IsWalkThrough)
                {
                    Log.View(PageID.WalkThrough);
                }
                else
                {
                    Log.View(PageID.NavigationPage);
                }

                SetPage();

                // Starts at 0 to match the carousel's first position; after that it is updated by
                // the PositionChanged handler.
                IndicatorView = new WalkThroughIndicatorView(IsWalkThrough)
                {
                    SelectedIndex = 0
                };
                IndicatorView.NextCommand = new Command(() => { NextPage(); });
                IndicatorView.PreviousCommand = new Command(() => { PreviousPage(); });
                // The close button always passes true, so it runs the commit command in both
                // modes. Only the scroll-to-end path picks the command by mode.
                IndicatorView.CloseCommand = new Command(() => { ClosePage(true); });
                IndicatorView.Margin = new Thickness(0, 0, 0, 15);

                IndicatorViewStack.Children.Add(IndicatorView);

                // Scrolled fires repeatedly while the user drags, and this check runs on every
                // event. In walkthrough mode, reaching index 4 runs the commit command; in
                // navigation mode it runs the close command.
                this.carouselView.Scrolled += (s,e) =>
                {
                    var now = e.CenterItemIndex;
                    var max = IsWalkThrough ? WalkThroughLength : NavigationLength; // NavigationLength = 4
                    if (now == max )
                    {
                        ClosePage(IsWalkThrough); // IsWalkthrouugh true or false
                    }
                };

                // Keeps the indicator in step when the user swipes directly instead of using the
                // indicator's buttons.
                this.carouselView.PositionChanged += (s, e) =>
                {
                    IndicatorView.SelectedIndex = e.CurrentPosition;
                };
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }
            
        }

        /// <summary>
        /// Sets the app-wide App.IsWalkThrough flag, then picks five spacing values by platform,
        /// mode and the display's pixel size. Branches test rising upper bounds in order, so the
        /// first match wins. For example, an iOS walkthrough on an 828-pixel-wide display fails the
        /// 640 and 750 tests and passes 1125, which gives 11, 5, 5, 12, 53. On platforms other than
        /// iOS and Android nothing is set, so the view model keeps its own values.
        /// </summary>
        private void Setup(bool isWalkThrough)
        {
            App.IsWalkThrough = isWalkThrough;
            var width = Application.Current.MainPage.Width;

            // DeviceDisplay.MainDisplayInfo reports Width and Height in physical pixels, not
            // device-independent units, which is why the thresholds are values like 1125 and 1170.
            var displayInfo = DeviceDisplay.MainDisplayInfo;

            //auto distance
            if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
            {
                // Only navigation mode sets the header flag; in walkthrough mode it keeps whatever
                // value the view model started with.
                if (isWalkThrough == false)//navi
                {
                    ViewModel.IsHeaderVisiable = true;
                    if (displayInfo.Width <= 640)
                    {
                        ViewModel.AutoSizeFirst = 13;
                        ViewModel.AutoSizeSecond = 20;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 40;
                    }
                    //SE 750*1334*3
                    else if (displayInfo.Width <= 750)
                    {
                        ViewModel.AutoSizeFirst = 10;
                        ViewModel.AutoSizeSecond = 10;
                        ViewModel.AutoSizeThree = 5;
                        ViewModel.AutoSizeFour = 10;
                        ViewModel.AutoSizeFive = 50;
                    }
                    //1125*2436
                    else if (displayInfo.Width <= 1125)
                    {
                        ViewModel.AutoSizeFirst = 6;
                        ViewModel.AutoSizeSecond = 0;
                        ViewModel.AutoSizeThree = 5;
                        ViewModel.AutoSizeFour = 24;
                        ViewModel.AutoSizeFive = 74;

                    }
                    //1170*2532
                    else if (displayInfo.Width <= 1170)
                    {
                        ViewModel.AutoSizeFirst = 10;
                        ViewModel.AutoSizeSecond = 0;
                        ViewModel.AutoSizeThree = 5;
                        ViewModel.AutoSizeFour = 30;
                        ViewModel.AutoSizeFive = 71;
                    }
                    // 1290*2796
                    else if (displayInfo.Width <= 1290)
                    {
                        ViewModel.AutoSizeFirst = 13;
                        ViewModel.AutoSizeSecond = 20;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 40;
                    }
                    else // default 
                    {
                        ViewModel.AutoSizeFirst = 13;
                        ViewModel.AutoSizeSecond = 20;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 40;
                    }
                }
                //walkthrough
                else
                {
                    if (displayInfo.Width <= 640)
                    {
                        ViewModel.AutoSizeFirst = 13;
                        ViewModel.AutoSizeSecond = 20;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 40;
                    }
                    //SE 750*1334*3
                    else if (displayInfo.Width <= 750)
                    {
                        ViewModel.AutoSizeFirst = 10;
                        ViewModel.AutoSizeSecond = 10;
                        ViewModel.AutoSizeThree = 5;
                        ViewModel.AutoSizeFour = 10;
                        ViewModel.AutoSizeFive = 50;
                    }
                    //1125*2436
                    else if (displayInfo.Width <= 1125)
                    {
                        ViewModel.AutoSizeFirst = 11;
                        ViewModel.AutoSizeSecond = 5;
                        ViewModel.AutoSizeThree = 5;
                        ViewModel.AutoSizeFour = 12;
                        ViewModel.AutoSizeFive = 53;

                    }
                    //1170*2532
                    else if (displayInfo.Width <= 1170)
                    {
                        ViewModel.AutoSizeFirst = 10;
                        ViewModel.AutoSizeSecond = 8;
                        ViewModel.AutoSizeThree = 5;
                        ViewModel.AutoSizeFour = 10;
                        ViewModel.AutoSizeFive = 47;
                    }
                    else if (displayInfo.Width <= 1242)
                    {
                        ViewModel.AutoSizeFirst = 13;
                        ViewModel.AutoSizeSecond = 20;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 40;
                    }
                    else // default 
                    {
                        ViewModel.AutoSizeFirst = 13;
                        ViewModel.AutoSizeSecond = 20;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 40;
                    }
                }

            }
            else if(DeviceInfo.Current.Platform == DevicePlatform.Android)
            {
                if (isWalkThrough == false)//navi
                {
                    ViewModel.IsHeaderVisiable = true;

                    // On Android both width and height must be within the bounds. For example, a
                    // 1080x2520 display fails the 2400-height tests and matches the 2520 branch,
                    // which gives 10, 50, 50, 0, 3.
                    if (displayInfo.Width <= 1080 && displayInfo.Height <= 2400)
                    {
                        ViewModel.AutoSizeFirst = 16;
                        ViewModel.AutoSizeSecond = 50;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 0;
                    }
                    else if (displayInfo.Width <= 1080 && displayInfo.Height <= 2400)
                    {
                        ViewModel.AutoSizeFirst = 16;
                        ViewModel.AutoSizeSecond = 50;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 5;
                    }
                    else if (displayInfo.Width <= 1080 && displayInfo.Height <= 2520)
                    {
                        ViewModel.AutoSizeFirst = 10;
                        ViewModel.AutoSizeSecond = 50;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 3;
                    }
                    else if (displayInfo.Width <= 1440)
                    {
                        ViewModel.AutoSizeFirst = 16;
                        ViewModel.AutoSizeSecond = 50;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 5;
                    }
                    else // default 
                    {
                        ViewModel.AutoSizeFirst = 15;
                        ViewModel.AutoSizeSecond = 50;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 5;
                    }

                }
                //walkthrough
                else
                {
                    // Walkthrough example: a 1080x2400 display fails the 2160 test and matches the
                    // next branch, which gives 6, 20, 50, 0, 25. Displays wider than 1440 pixels
                    // fall to the default, where AutoSizeFirst is 50.
                    if (displayInfo.Width <= 1080 && displayInfo.Height <= 2160)
                    {
                        ViewModel.AutoSizeFirst = 5;
                        ViewModel.AutoSizeSecond = 15;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 30;
                    }
                    else if (displayInfo.Width <= 1080 && displayInfo.Height <= 2400)
                    {
                        ViewModel.AutoSizeFirst = 6;
                        ViewModel.AutoSizeSecond = 20;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 25;
                    }
                    else if (displayInfo.Width <= 1080 && displayInfo.Height <= 2520)
                    {
                        ViewModel.AutoSizeFirst = 8;
                        ViewModel.AutoSizeSecond = 20;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 15;
                    }
                    else if (displayInfo.Width <= 1440)
                    {
                        ViewModel.AutoSizeFirst = 10;
                        ViewModel.AutoSizeSecond = 10;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 17;
                    }
                    else // default 
                    {
                        ViewModel.AutoSizeFirst = 50;
                        ViewModel.AutoSizeSecond = 20;
                        ViewModel.AutoSizeThree = 50;
                        ViewModel.AutoSizeFour = 0;
                        ViewModel.AutoSizeFive = 20;
                    }
                }
            }

        }

        /// <summary>
        /// Starts the four downloads, which return right away while the files load in the
        /// background. Then, on iOS in navigation mode, it shrinks the slide label fonts and sets
        /// Page0's margin on displays no larger than 640x1136 pixels.
        /// </summary>
        private void SetPage()
        {
            // image download
            DownloadImage(0);
            DownloadImage(1);
            DownloadImage(2);
            DownloadImage(3);

            if (DeviceInfo.Platform == DevicePlatform.iOS && IsWalkThrough == false)
            {
                var width = Application.Current.MainPage.Width;

                var displayInfo = DeviceDisplay.MainDisplayInfo;

                if (displayInfo.Width <= 640 && displayInfo.Height <= 1136)
                {
                    // Loops over a copy from ToList and uses IndexOf to find each item's position
                    // before writing back into the live collection.
                    var result = ViewModel.WalkThrows.ToList();
                    
                    foreach (var item in result)
                    {
                        var num = ViewModel.WalkThrows.IndexOf(item);
                        ViewModel.WalkThrows[num].customLabel.FontSize = SEFontSIze;
                    }

                    Page0.Margin = SEMargin;
                }
            }
        }

        /// <summary>
        /// Builds a local path under LocalApplicationData from the index; i = 0 gives the file name
        /// "walkthrough - 01.gif". Any existing file there is deleted first, so each page open
        /// downloads a fresh copy. The download itself is WebClient.DownloadFileAsync from BaseUrl
        /// plus "apps/img/walkthrough-01.gif". The leading "0" gives a two-digit suffix only for i
        /// up to 8; the calls use 0 to 3.
        /// </summary>
        private void DownloadImage(int i)
        {
            try
            {
                string appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                string filePath = Path.Combine(appDataPath, "walkthrough" + " - 0" + (i + 1).ToString() + ".gif");
                
                // 이미 파일이 존재하면 삭제 (캐시 무시)
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                
                var client = new WebClient();
                // The download is accepted only if the file exists and is non-empty; the handler
                // checks the file on disk, not the event's error or cancel state. On success, the
                // slide whose Id equals i gets the file as its image source, and OnAppearing is
                // called again.
                client.DownloadFileCompleted += (s, e) =>
                {
                    if (File.Exists(filePath) && (new FileInfo(filePath).Length > 0))
                    {
                        ImageSource source = ImageSource.FromFile(filePath);
                        // Slide Ids are expected to match the download index i. SingleOrDefault
                        // throws if more than one slide has that Id; the outer catch logs
                        // exceptions only from the synchronous part of DownloadImage.
                        var model = ViewModel.WalkThrows.Where(x => x.Id == i).SingleOrDefault();
                        var num = ViewModel.WalkThrows.IndexOf(model);
                        ViewModel.WalkThrows[num].ImageUrl.Source = source;
                        OnAppearing();
                    }
                };

                var url = VallaTro.AppNet.Network.BaseUrl + "apps/img/" + "walkthrough" + "-0" + (i + 1).ToString() + ".gif";
                
                // If the URL fails validation, no download starts. The old file has already been
                // deleted, so the slide keeps its current source.
                if (JsonValueCheck.isValidUrl(url, false))
                {
                    client.DownloadFileAsync(new Uri(url), filePath);
                }
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }

        /// <summary>
        /// Asks the carousel for the next index; any exception ScrollTo throws is logged and the
        /// position stays as it was.
        /// </summary>
        private void NextPage()
        {
            try
            {
                this.carouselView.ScrollTo(carouselView.Position + 1);
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }

        /// <summary>
        /// From position 0 this asks for index -1; any exception ScrollTo throws is logged instead
        /// of propagating.
        /// </summary>
        private void PreviousPage()
        {
            try
            {
                this.carouselView.ScrollTo(carouselView.Position - 1);
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }

        /// <summary>
        /// The parameter hides the field of the same name, so the caller chooses the command.
        /// Walkthrough runs CommitCommand and navigation runs CloseCommand; a null command is
        /// skipped by the null-conditional call.
        /// </summary>
        private void ClosePage(bool IsWalkThrough)
        {
            try
            {
                if(IsWalkThrough)
                {
                    ViewModel.CommitCommand?.Execute(null);
                }
                else
                {
                    ViewModel.CloseCommand?.Execute(null);
                }
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
           
        }

        /// <summary>
        /// Sets IsAnimationPlaying on the tapped Image so a GIF slide starts playing when tapped.
        /// </summary>
        private void ImageClicked(object sender, TappedEventArgs e)
        {
            (sender as Microsoft.Maui.Controls.Image).IsAnimationPlaying = true;
        }
        /// <summary>
        /// Besides the normal page lifecycle, DownloadImage calls this after each successful
        /// download; it only forwards to the base implementation.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Returns the indicator created in the constructor, or null if the constructor's try block
        /// failed before creating it.
        /// </summary>
        public Microsoft.Maui.Controls.View GetIndicatorView()
        {
            return IndicatorView;
        }

        /// <summary>
        /// width starts at 400 as a fallback, is replaced by the page width, and in most branches
        /// is then replaced by a fraction of the display's pixel width. Only the rectangle's Y
        /// depends on it. Example: an iOS walkthrough on a 750x1334 display gives width = 750 ×
        /// 2.83 / 5 = 424.5 and Y = 424.5 × 1.544 − 160 ≈ 495.4. If an exception occurs, the last
        /// width assigned is used.
        /// </summary>
        public Microsoft.Maui.Graphics.Rect GetIndicatorRect()
        {
            var width = 400.0;
            try
            {
                width = Application.Current.MainPage.Width;
                
                var displayInfo = DeviceDisplay.MainDisplayInfo;

                if (IsWalkThrough)
                {
                    // Device.RuntimePlatform is compared as a string here, while Setup uses
                    // DeviceInfo.Current.Platform.
                    if (Device.RuntimePlatform == "Android")
                    {
                        if (displayInfo.Width <= 480 && displayInfo.Height <= 800)
                        {
                            width = displayInfo.Width * 3.2 / 5;
                        }
                        else if (displayInfo.Width <= 768 && displayInfo.Height <= 1184)
                        {
                            width = displayInfo.Width * 2.3 / 5;
                        }
                        else
                        {
                            width = displayInfo.Width * 1.9 / 5;
                        }
                    }
                    else
                    {
                        if (displayInfo.Width <= 640 && displayInfo.Height <= 1136)
                        {
                            width = displayInfo.Width * 2.75 / 5;
                        }
                        else if (displayInfo.Width <= 750 && displayInfo.Height <= 1334)
                        {
                            width = displayInfo.Width * 2.83 / 5;
                        }
                        else if (displayInfo.Width <= 828 && displayInfo.Height <= 1792)
                        {
                            width = displayInfo.Width * 3.4 / 5;
                        }
                        else
                        {
                            width = displayInfo.Width * 2.25 / 5;
                        }
                    }
                }
                else
                {
                    // In Android navigation mode only an exact 768x1184 display changes anything,
                    // scaling the page width by 0.9; every other Android display keeps the page
                    // width unchanged.
                    if (Device.RuntimePlatform == "Android")
                    {
                        if (displayInfo.Width == 768 && displayInfo.Height == 1184)
                        {
                            width = width * 0.9;
                        }
                    }
                    else
                    {
                        if (displayInfo.Width <= 640 && displayInfo.Height <= 1136)
                        {
                            width = displayInfo.Width * 2.75/5;
                        }
                        else if (displayInfo.Width <= 750 && displayInfo.Height <= 1334)
                        {
                            width = displayInfo.Width * 2.8/5;
                        }
                        else if (displayInfo.Width <= 828 && displayInfo.Height <= 1792)
                        {
                            width = displayInfo.Width * 3.2/5;
                        }
                        else
                        {
                            width = displayInfo.Width * 2.2/5;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }

            // X is always 0 and the size is always 90x140; only Y moves, by width × 1.544 − 160.
            return new Microsoft.Maui.Graphics.Rect(0, width * 1.544 - 160, 90, 140);
        }

        /// <summary>
        /// Asks the transition registered as IWebviewCommonPageTransition to close the webview
        /// page; if none is registered, the null-conditional call does nothing, and any exception
        /// is logged.
        /// </summary>
        private void ImageButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                App.GetTransition<IWebviewCommonPageTransition>()?.WebviewCommonPageClose();
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }
        }
    }
}
