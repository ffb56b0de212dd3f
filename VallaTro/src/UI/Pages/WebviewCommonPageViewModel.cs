/*
 * Exposes a close command that forwards to its own WebviewCommonPageModel, passing itself.
 * NewInstance returns an instance built by the model.
 */
namespace VallaTro.UI.Pages;

public class WebviewCommonPageViewModel : BaseViewModel
{
    private WebviewCommonPageModel model = new WebviewCommonPageModel();

    public new static WebviewCommonPageViewModel NewInstance()
    {
        return WebviewCommonPageModel.NewViewModelInstance();
    }

    /// <summary>
    /// 閉じるボタンコマンド
    /// </summary>
    public Command WebviewCommonPageCloseCommand => new Command(() =>
    {
        model.WebviewCommonPageCloseCommand(this);
    });
}
