/*
 * Handles the close button of a simple header by passing the click to whatever
 * ISimpleHeaderTransition the app resolves. IsBusy guards the call so that a repeated tap during
 * it is ignored.
 */
using VallaTro.AppLog;
using VallaTro.Service;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;

namespace VallaTro.UI.Views
{
    public class SimpleHeaderModel : BaseModel
    {
        public SimpleHeaderModel() { }

        /// <summary>
        /// 閉じるボタンの押下処理
        /// </summary>
        /// <param name="isPopUp">true : CPUPOPPup false : それ以外</param>
        public void CloseClick(bool isPopUp)
        {
            Log.Start();

            // A tap that arrives while busy returns without touching IsBusy, so the call already
            // running still resets it.
            if (IsBusy)
            {
                Log.End("busy");
                return;
            }

            try
            {
                Log.Event("閉じるボタン押下イベント");
                //ビジーを開始
                IsBusy = true;

                //画面遷移を取得
                ISimpleHeaderTransition? transition = App.GetTransition<ISimpleHeaderTransition>();

                // 閉じるボタン押下後の処理を実行
                transition?.CloseButtonClick(isPopUp);
            }
            catch (Exception ex)
            {
                // Exceptions from the transition are reported with PageID.Other and not rethrown;
                // the finally block then clears the busy flag on both paths.
                ExceptionCheck.DBExceptionCheck(ex, AppLog.PageID.Other);
            }
            finally
            {
                //ビジーを解除
                Log.End();
                IsBusy = false;
            }
        }
    }
}
