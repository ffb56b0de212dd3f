/*
 * Model behind the customer center page. It creates the page's view model and navigates home by
 * asking the application coordinator to set up the main page, guarded by the shared busy flag.
 */
using System;
using Microsoft.Maui.Controls;
using VallaTro.AppLog;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.UI.Coordinator;
using VallaTro.Resx;

namespace VallaTro.UI.Pages
{
    public class LOG02_CustomerCenterModel : BaseModel
    {
        public static LOG02_CustomerCenterViewModel NewViewModelInstance()
        {
            Log.Trace();
            return new LOG02_CustomerCenterViewModel();
        }

        //ホーム
        public void ToHome()
        {
            // A call made while busy returns at once, so repeated taps do not start a second page
            // setup. The flag is cleared in finally even if SetupPage throws, and such errors are
            // only logged.
            if ( IsBusy == true )
            {
                Log.End("busy");
                return;
            }
            try
            {
                Log.Event("ログインイベント");
                IsBusy = true;
                // アプリコーディネータ呼び出し
                ((App)Application.Current).applicationCoordinator.SetupPage(XamarinInitPage.Main);
            }
            catch (Exception err)
            {
                Log.Debug("error----->", err.ToString());
            }
            finally
            {
                Log.End();
                IsBusy = false;
            }
        }
    }
}
