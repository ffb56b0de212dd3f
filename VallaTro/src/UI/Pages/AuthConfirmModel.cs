using VallaTro.AppLog;

namespace VallaTro.UI.Pages;

public class AuthConfirmModel
{
	public static AuthConfirmViewModel NewViewModelInstance()
	{
		Log.Trace();

		AuthConfirmViewModel vm = new ();

		return vm;
	}
}
