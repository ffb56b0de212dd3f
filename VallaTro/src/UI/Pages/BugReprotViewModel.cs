/*
 * Backs the bug-report page with bindable margins, display text, a copy-visibility flag and two
 * commands. Each margin getter re-reads the main display's size and the platform on every read. It
 * picks a Thickness from width and height ladders, and falls back to the value held in its backing
 * field when no branch matches. Text and commands are delegated to a BugReportModel held in the
 * model field. Instances come from BugReportModel.ViewModelInstance through NewInstance, not from
 * a public constructor call.
 */
using Newtonsoft.Json;
using System.Runtime.Intrinsics.X86;
using System.Web;

using VallaTro.Resx;
using Microsoft.Maui;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Compatibility;
using SQLite;
using Microsoft.Maui.Controls;
using static VallaTro.AppSetting.Const;

namespace VallaTro.UI.Pages
{
    public class BugReprotViewModel : BaseViewModel
    {
        private string _ShowText;
        private bool _CopyTextIsVisible;
        /// <summary>
        /// setShowText and both commands act on this model instance.
        /// </summary>
        public BugReportModel model = new BugReportModel();
        private Thickness _Introduce0_Margin = new Thickness(0, 0, 0, 0);
        /// <summary>
        /// Only iOS changes this value, keyed on width alone. For example, a width of 1170 gives a
        /// top margin of 5, while 1290 gives 0. A width above 1290, or any non-iOS platform,
        /// matches no branch and returns whatever the field last held.
        /// </summary>
        public Thickness Introduce0_Margin
        {
            get
            {
                var display = Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo;
                // MainDisplayInfo reports sizes as doubles, and the cast truncates any fraction
                // before the comparisons.
                var width = (int)display.Width;
                var height = (int)display.Height;

                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    if (width <= 640)
                    {
                        _Introduce0_Margin = new Thickness(0, 0, 0, 0);
                    }
                    else if (width <= 750)
                    {
                        _Introduce0_Margin = new Thickness(0, 0, 0, 0);
                    }
                    else if (width <= 1125)
                    {
                        _Introduce0_Margin = new Thickness(0, 5, 0, 0);
                    }
                    else if (width <= 1170)
                    {
                        _Introduce0_Margin = new Thickness(0, 5, 0, 0);
                    }
                    else if (width <= 1290)
                    {
                        _Introduce0_Margin = new Thickness(0, 0, 0, 0);
                    }
                }
                // The field serves as both cache and fallback, so a value stored by an earlier
                // read or by the setter is returned when no branch matched.
                return _Introduce0_Margin;
            }
            set
            {
                _Introduce0_Margin = value;
                OnPropertyChanged("Introduce0_Margin");
            }
        }

        private Thickness _Lable_Margin = new Thickness(16, 16, 16, 16);

        /// <summary>
        /// On iOS, widths from 751 to 1170 get 11 on every side and the other listed widths get 16.
        /// For example, a width of 828 falls into the 1125 branch and gets 11.
        /// </summary>
        public Thickness Lable_Margin
        {
            get
            {
                var display = Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo;
                var width = (int)display.Width;
                var height = (int)display.Height;

                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    if (width <= 640)
                    {
                        _Lable_Margin = new Thickness(16, 16, 16, 16);
                    }
                    else if (width <= 750)
                    {
                        _Lable_Margin = new Thickness(16, 16, 16, 16);
                    }
                    else if (width <= 1125)
                    {
                        _Lable_Margin = new Thickness(11, 11, 11, 11);
                    }
                    else if (width <= 1170)
                    {
                        _Lable_Margin = new Thickness(11, 11, 11, 11);
                    }
                    else if (width <= 1290)
                    {
                        _Lable_Margin = new Thickness(16, 16, 16, 16);
                    }
                }
                return _Lable_Margin;
            }
            set
            {
                _Lable_Margin = value;
                OnPropertyChanged("Lable_Margin");
            }
        }

        private Thickness _Introduce_Margin = new Thickness(10, 10, 10, 10);

        /// <summary>
        /// iOS checks width and height together. A 1170x2532 display fails the first test because
        /// 1170 is over 1125, so it takes the second and gets a top of 15. A 1125x2500 display
        /// fails the first test on height and also lands in the second.
        /// </summary>
        public Thickness Introduce_Margin
        {
            get
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    var display = Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo;
                    var width = (int)display.Width;
                    var height = (int)display.Height;

                    if (width <= 1125 && height <= 2436)
                    {
                        _Introduce_Margin = new Thickness(10, 10, 10, 10);
                    }
                    else if (width <= 1170 && height <= 2532)
                    {
                        _Introduce_Margin = new Thickness(10, 15, 10, 10);
                    }
                }
                else
                {
                    // Non-iOS branches return a new Thickness without storing it, so the backing
                    // field is left unchanged.
                    var display = Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo;
                    var width = (int)display.Width;
                    var height = (int)display.Height;
                    if (width <= 1080 && height <= 2400)
                    {
                        return new Thickness(10, 16, 15, 10);
                    }
                    // The first test already covers heights up to 2400, so this branch only
                    // catches heights from 2401 to 2520 and returns the same value.
                    if (width <= 1080 && height <= 2520)
                    {
                        return new Thickness(10, 16, 15, 10);
                    }
                    if (width <= 1440 && height <= 2960)
                    {
                        // A display wider than 1440 or taller than 2960, for example 1440x3040,
                        // matches none of these and falls back to the stored field.
                        return new Thickness(10, 15, 15, 10);
                    }
                }
                return _Introduce_Margin;
            }
            set
            {
                _Introduce_Margin = value;
                OnPropertyChanged("Introduce_Margin");
            }
        }


        private Thickness _Introduce2_Margin = new Thickness(10, 10, 10, 10);

        /// <summary>
        /// Every iOS branch yields the same Thickness, so on iOS only widths over 1290 change the
        /// result, by returning the stored field.
        /// </summary>
        public Thickness Introduce2_Margin
        {
            get
            {
                var display = Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo;
                var width = (int)display.Width;
                var height = (int)display.Height;

                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    if (width <= 640)
                    {
                        _Introduce2_Margin = new Thickness(10, 15, 10, 10);
                    }
                    else if (width <= 750)
                    {
                        _Introduce2_Margin = new Thickness(10, 15, 10, 10);
                    }
                    else if (width <= 1125)
                    {
                        _Introduce2_Margin = new Thickness(10, 15, 10, 10);
                    }
                    else if (width <= 1170)
                    {
                        _Introduce2_Margin = new Thickness(10, 15, 10, 10);
                    }
                    else if (width <= 1290)
                    {
                        _Introduce2_Margin = new Thickness(10, 15, 10, 10);
                    }
                }
                else
                {
                    // On non-iOS platforms, a width of 1080 with any height up to 2520 gets a
                    // right margin of 15 through either test.
                    if (width <= 1080 && height <= 2400)
                    {
                        return new Thickness(10, 10, 15, 10);
                    }
                    if (width <= 1080 && height <= 2520)
                    {
                        return new Thickness(10, 10, 15, 10);
                    }
                }
                return _Introduce2_Margin;
            }
            set
            {
                _Introduce2_Margin = value;
                OnPropertyChanged("Introduce2_Margin");
            }
        }

        private Thickness _CustomButton_Margin = new Thickness(15, 5, 15, 15);

        /// <summary>
        /// On iOS, widths from 751 to 1170 give a top of 6 and the other listed widths give 5. On
        /// other platforms, a height up to 2400 gives a top of 0 and a height from 2401 to 2520
        /// gives 3.
        /// </summary>
        public Thickness CustomButton_Margin
        {
            get
            {
                var display = Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo;
                var width = (int)display.Width;
                var height = (int)display.Height;

                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    if (width <= 640)
                    {
                        _CustomButton_Margin = new Thickness(15, 5, 15, 15);
                    }
                    else if (width <= 750)
                    {
                        _CustomButton_Margin = new Thickness(15, 5, 15, 15);
                    }
                    else if (width <= 1125)
                    {
                        _CustomButton_Margin = new Thickness(15, 6, 15, 15);
                    }
                    else if (width <= 1170)
                    {
                        _CustomButton_Margin = new Thickness(15, 6, 15, 15);
                    }
                    else if (width <= 1290)
                    {
                        _CustomButton_Margin = new Thickness(15, 5, 15, 15);
                    }
                }
                else
                {
                    if (width <= 1080 && height <= 2400)
                    {
                        return new Thickness(15, 0, 15, 10);
                    }
                    if (width <= 1080 && height <= 2520)
                    {
                        return new Thickness(15, 3, 15, 10);
                    }
                }
                return _CustomButton_Margin;
            }
            // A later read returns this stored value only when no branch matches the current
            // display.
            set
            {
                _CustomButton_Margin = value;
                OnPropertyChanged("CustomButton_Margin");
            }
        }
        /// <summary>
        /// Filled from model.SetShowText through setShowText.
        /// </summary>
        public string ShowText
        {
            get { return _ShowText; }
            set
            {
                _ShowText = value;
                OnPropertyChanged("ShowText");
            }
        }


        public bool CopyTextIsVisible
        {
            get { return _CopyTextIsVisible; }
            set
            {
                _CopyTextIsVisible = value;
                OnPropertyChanged("CopyTextIsVisible");
            }
        }

        /// <summary>
        /// Creation is delegated to BugReportModel.ViewModelInstance, and the page calls this
        /// method.
        /// </summary>
        internal static BugReprotViewModel NewInstance()
        {
            return BugReportModel.ViewModelInstance();
        }

        // ModelのSetShowText
        public void setShowText()
        {
            // Assigning through the property rather than the field raises the change notification.
            ShowText = model.SetShowText();
        }


        // ButtonのCommand
        public Command ToInquiry
        {
            // Each read builds a new Command. Its action calls model.ToInquiryAsync and discards
            // whatever that call returns.
            get
            {
                return new Command(() =>
                {
                    model.ToInquiryAsync();
                });
            }
        }

        public Command LongPressCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Passes this view model to the model so the long-press handling can reach it.
                    model.LongPress(this);
                });
            }
        }
    }
}
