/*
 * Sets up the guide screen: binds the view model, loads an image from under the network base URL,
 * starts loading the text and logs two events.
 */
namespace VallaTro.UI.Pages;

using VallaTro.AppLog;
using VallaTro.Resx;
using VallaTro.UI.Views;

public partial class GuidePage : ContentPage {

	private const string event_pv_guide = "PV_NG_login";
	private const string event_guide_show = "LOG03_ご案内";

	public GuideViewModel ViewModel { get; set; }

	public GuidePage() {
		InitializeComponent();

		ViewModel = GuideViewModel.Instance();
		this.BindingContext = ViewModel;
		UrlImage.Source= VallaTro.AppNet.Network.BaseUrl + "coa/apps/img/guide_img.jpg";
		ViewModel.setShowText();
		// This call passes Firebase's logEvent with an empty Braze method, and the next passes
		// Braze's logCustomEvent with an empty Firebase one.
		DebugLogSend.Log(event_guide_show, null, MethodBraze.empty, MethodFirebase.logEvent);
		DebugLogSend.Log(event_pv_guide, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
	}
}
