/*
 * Builds the bug-report page and binds it to a view model obtained from
 * BugReprotViewModel.NewInstance. It then fills the view model's display text and logs two
 * analytics events.
 */
using Microsoft.Maui.Controls;

using VallaTro.Resx;
using VallaTro.UI.Pages;
using Microsoft.Maui.Devices;
using VallaTro.AppLog;
using System.Linq.Expressions;
using static VallaTro.AppSetting.Const;
namespace VallaTro.UI.Pages
{
    public partial class BugReprotPage : ContentPage
    {
        private const string event_inquiry_show = "MEN06_不具合報告_お問合わせ";
        private const string event_pv_inquiry = "PV_inquiry";
        public BugReprotViewModel viewModel { get; set; }
        public BugReprotPage()
        {
            InitializeComponent();
            viewModel = BugReprotViewModel.NewInstance();
            BindingContext = viewModel;
            // Runs after BindingContext is assigned, so the ShowText change notification reaches
            // the already bound view.
            viewModel.setShowText();
            // The two calls pair the methods oppositely: this one passes MethodBraze.empty with
            // MethodFirebase.logEvent, and the next passes MethodBraze.logCustomEvent with
            // MethodFirebase.empty.
            DebugLogSend.Log(event_inquiry_show, null, MethodBraze.empty, MethodFirebase.logEvent);
            DebugLogSend.Log(event_pv_inquiry, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
        }
    }
}
