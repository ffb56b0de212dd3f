/*
 * A side-menu view model whose command methods each forward to a method of its own SideMenuModel,
 * passing itself in. The calls are not awaited, so these methods cannot report when that work ends
 * or whether it failed.
 */
using VallaTro.UI.Pages;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// サイドメニュー用のViewModelクラス
    /// </summary>
    public class SideMenuViewModel : BaseViewModel
    {
        private SideMenuModel model = new SideMenuModel();

        public void TeldavoSiteCommand() => model.TeldavoSiteCommandAsync(this);

        public void TreatmentCommand() => model.TreatmentAsync(this);

        public void UseAgreementCommand() => model.UseAgreementCommandAsync(this);

        public void SecurityCommand() => model.SecurityAuthCommandAsync(this);

        public void ReportCommand() => model.ReportCommandAsync(this);

        public void QaCommand() => model.QaCommandAsync(this);

        public void PrivacyCommand() => model.PoricyCommandAsync(this);

        public void PoricyCommand() => model.PoricyCommandAsync(this);

        public void LicenseCommand() => model.LicenseCommandAsync(this);
    }
}
