/*
 * Holds the guide screen's bindable state, and each setter raises OnPropertyChanged so the bound
 * page refreshes. Loading the text and running the commands are handed to a GuideModel, which
 * receives this view model.
 */
namespace VallaTro.UI.Pages;

public class GuideViewModel: BaseViewModel {

	#region field
	private string _ShowText;
	private bool _CopyTextIsVisible;
	private string _WebLogInText;
	private GuideModel Model = new GuideModel();
	#endregion

	public GuideViewModel()
	{

	}

	/// <summary>
	/// The page gets its view model here rather than through the public constructor.
	/// </summary>
	public static GuideViewModel Instance() {
		return GuideModel.GuideInstance();
	}

	public string ShowText {
		get { return _ShowText; }
		set {
			_ShowText = value;
			OnPropertyChanged(nameof(ShowText));
		}
	}

	public bool CopyTextIsVisible {
		get { return _CopyTextIsVisible; }
		set {
			_CopyTextIsVisible = value;
			OnPropertyChanged(nameof(CopyTextIsVisible));
		}
	}
	public string WebLogInText {
		get { return _WebLogInText; }
		set {
			_WebLogInText = value;
			OnPropertyChanged(nameof(WebLogInText));
		}
	}

	/// <summary>
	/// Awaits the model's text and assigns it through ShowText so the binding updates, but the
	/// caller gets no task to await.
	/// </summary>
	public async void setShowText() {
		this.ShowText = await this.Model.SetShowText(this);
	}

	public Command ToInquiry
	{
		get
		{
			return new Command(() =>
			{
				this.Model.ToInquiryAsync();
			});
		}
	}

	public Command LongPressCommand {
		get {
			return new Command(() => {
				this.Model.LongPress(this);
			});
		}
	}
}
