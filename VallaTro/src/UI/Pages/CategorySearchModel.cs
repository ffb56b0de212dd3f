/*
 * Builds a WA0370 request from the app's current user item and the view model's selected category,
 * posts it, and stores the response on the view model only when its error code is 0 and IsValid
 * passes. Every other path returns whatever viewModel.Response already held, including a null
 * network result and exceptions.
 */
using VallaTro.Resx;
using VallaTro.AppNet.Api;
using VallaTro.Extensions;
using VallaTro.AppLog;
using VallaTro.AppNet;
using VallaTro.Service;

namespace VallaTro.UI.Pages
{
	public class CategorySearchModel : BaseModel
	{
		internal static CategorySearchViewModel NewViewModelInstance()
		{
			return new CategorySearchViewModel();
		}

		public async Task<WA0370Response> GetAreaAsync(CategorySearchViewModel viewModel)
		{
			try
			{
				WA0370Request request = new WA0370Request();
				request.User_id = (long)App.Instance.userItem.User_id;
				request.Brand_id = (int)App.Instance.userItem.Brand_id;
				// Any failing cast throws into the catch below, so the request is never sent.
				request.Kiki_cd = (int)App.Instance.userItem.Kiki_cd;
				request.Category =(int)viewModel.dataViewModel.CategoryItem.CategoryID;

				NetworkResult<WA0370Response> result = await Network.WA0370PostAsync(request);

				if (result != null)
				{
					WA0370Response response = result.DeserializedObject;

					// A nonzero code is shown and recorded with the API prefix, so code 5 becomes
					// WA0370_5.
					if (response.Error_code != 0)
					{
						await DisplayAlert(string.Empty, response.Error_message,
						null, Translator.Instance["btn_close"]);
						Settings.SetCloseErrorCode($"WA0370_{response.Error_code}");
						return viewModel.Response;
					}

					// Validation only runs after the error code is 0.
					if (!response.IsValid())
					{
						await AlertDialog.DisplayAlert(null,
						Translator.Instance["RCAPI_025"], Translator.Instance["btn_close"]);
						Settings.SetCloseErrorCode("RCAPI_025");
						return viewModel.Response;
					}

					Log.Trace("ステータス=200かつエラーコード=0の場合");
					viewModel.Response = response;
					return viewModel.Response;

				}
				return viewModel.Response;
			}
			catch (Exception exc)
			{
				// Exceptions are only logged and not shown to the user.
				Log.Debug($"{exc}");
				return viewModel.Response;
			}
		}
	}
}
