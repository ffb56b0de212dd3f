/*
 * Factory that logs a trace and returns a new AuthConfirmViewModel.
 */
using VallaTro.AppLog;

namespace VallaTro.UI.Pages;

public class AuthConfirmModel
{
	public static AuthConfirmViewModel NewViewModelInstance()
	{
		Log.Trace();

		return new AuthConfirmViewModel();
	}
}
