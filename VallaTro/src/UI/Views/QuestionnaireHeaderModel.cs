/*
 * Handles the header's close button: it ignores clicks while busy, ensures a main page exists,
 * then asks any registered header transition to close, logging the call and sending failures to
 * the exception check.
 */
using Microsoft.Maui.Controls;
using VallaTro.UI.Pages;

namespace VallaTro.UI.Views
{
	public class QuestionnaireHeaderModel : BaseModel
	{

		public QuestionnaireHeaderModel()
		{

		}

		/// <summary>
		/// 閉じるボタン押下時の処理
		/// </summary>
		public void CloseClick()
		{
			AppLog.Log.Start();
			// A click that arrives while busy returns before the try, so it leaves the flag to the
			// call that set it.
			if (IsBusy)
			{
				AppLog.Log.End("busy");
				return;
			}
			try
			{
				AppLog.Log.Event("閉じるボタン押下イベント");
				IsBusy = true;

				if (Application.Current.MainPage == null)
				{
					Application.Current.MainPage = new HOM01_HomePage();
				}

				App.GetTransition<ISimpleHeaderTransition>()?.CloseButtonClick(false);
			}
			catch (System.Exception e)
			{
				Service.ExceptionCheck.DBExceptionCheck(e, AppLog.PageID.Other);
			}
			finally
			{

				AppLog.Log.End();
				IsBusy = false;
			}
		}
    }
}
