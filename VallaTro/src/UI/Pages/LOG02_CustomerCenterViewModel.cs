/*
 * View model for the customer center page. ToHome is forwarded to the model instance this view
 * model owns, and LoginBtn_Margin gives the login button a margin that depends on the screen size.
 */
using VallaTro.AppLog;

namespace VallaTro.UI.Pages
{
    public class LOG02_CustomerCenterViewModel : BaseViewModel
    {
        public static LOG02_CustomerCenterViewModel NewInstance()
        {
            return LOG02_CustomerCenterModel.NewViewModelInstance();
        }

        /// <summary>
        /// Each view model creates its own model, so the model's busy flag is not shared between
        /// page instances.
        /// </summary>
        public LOG02_CustomerCenterModel model = new LOG02_CustomerCenterModel();

        private Microsoft.Maui.Thickness _LoginBtn_Margin = new Microsoft.Maui.Thickness(5, 25, 5, 4);

        public void ToHome()
        {
            model.ToHome();
        }

        public Microsoft.Maui.Thickness LoginBtn_Margin
        {
            get
            {
                // On non-iOS devices, the two tests together reduce to width ≤ 1080 and height ≤
                // 2520 pixels, and such screens get a bottom margin of 0. For example, 1080×2400
                // returns (5,25,5,0), while 1440×3040 falls through to the stored margin.
                if(Microsoft.Maui.Devices.DeviceInfo.Platform != Microsoft.Maui.Devices.DevicePlatform.iOS)
                {
                    var display = Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo;

                    var width_px = (int) display.Width;
                    var height_px = (int) display.Height;

                    if( (width_px <= 1080 && height_px <= 2400) 
                        || (width_px <= 1080 && height_px <= 2520))
                    {
                        return new Microsoft.Maui.Thickness(5, 25, 5, 0);
                    }
                }
                return _LoginBtn_Margin;
            }
            // The setter stores the value and raises change notification, but on the small non-iOS
            // screens described above the getter still returns its fixed margin, not the stored
            // one.
            set
            {
                _LoginBtn_Margin = value;
                OnPropertyChanged("LoginBtn_Margin");
            }
        }
    }
}
