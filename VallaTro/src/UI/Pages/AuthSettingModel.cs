/*
 * The model behind the authentication setting screen: it sets the view model's switch from the
 * stored auth method. Re-entry is blocked through the IsBusy flag inherited from BaseModel.
 */
using VallaTro.AppLog;
using VallaTro.Service;
using System;

namespace VallaTro.UI.Pages
{
    public class AuthSettingModel : BaseModel
    {
        /// <summary>
        /// Factory used by AuthSettingViewModel.NewInstance, so creating the view model goes
        /// through the model.
        /// </summary>
        public static AuthSettingViewModel NewViewModelInstance()
        {
            Log.Trace();
            return new AuthSettingViewModel();
        }

        /// <summary>
        /// 処理中を解除
        /// </summary>
        public void ResetIsBusy()
        {
            IsBusy = false;
        }

        /// <summary>
        /// 環境設定画面・初期表示処理
        /// </summary>
        public void InitializeCommandAsync(AuthSettingViewModel authSettingViewModel)
        {
            Log.Start();
            // A call that arrives while an earlier one is still running returns without touching
            // the switch.
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }

            try
            {
                Log.Event("初期画面表示処理");
                IsBusy = true;

                // The switch is on only for the exact stored value "AUTH_METHOD_A". Any other
                // value, including the default returned when the preference was never written,
                // turns it off and also stores false for device auth.
                if (authSettingViewModel.Auth_Method == "AUTH_METHOD_A")
                {
                    authSettingViewModel.authSwitch.IsToggled = true;

                }
                else
                {
                    authSettingViewModel.authSwitch.IsToggled = false;
                    Settings.SetDeviceAuth(false);
                }
            }
            catch (Exception ex)
            {
                Log.Error("", ex);
            }
            finally
            {
                Log.End();
                // IsBusy is cleared even after a logged exception, so later calls are not blocked.
                IsBusy = false;
            }
        }

    }
}
