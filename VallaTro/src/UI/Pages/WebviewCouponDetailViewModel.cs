/*
 * Holds the coupon product ID and the bindable page URL for a coupon web view. It forwards loading
 * and closing to its own WebviewCouponDetailModel, passing itself as the first argument.
 */
namespace VallaTro.UI.Pages;

public class WebviewCouponDetailViewModel : BaseViewModel
{
    private WebviewCouponDetailModel model = new WebviewCouponDetailModel();

    public new static WebviewCouponDetailViewModel NewInstance()
    {
        return WebviewCouponDetailModel.NewViewModelInstance();
    }

    /// <summary>
    /// 商品ID
    /// </summary>
    public string shgrid { get; set; }

    /// <summary>
    /// Backing field for the URL. Unlike shgrid, changes to it are announced through
    /// OnPropertyChanged.
    /// </summary>
    private string _webviewCouponSourse;
    /// <summary>
    /// 表示するクーポンのURL
    /// </summary>
    public string webviewCouponSourse
    {
        get => _webviewCouponSourse;
        set
        {
            _webviewCouponSourse = value;
            OnPropertyChanged(nameof(webviewCouponSourse));
        }
    }

    /// <summary>
    /// 閉じるボタンコマンド
    /// </summary>
    public Command WebviewCouponDetailPageCloseCommand => new Command(() =>
    {
        model.WebviewCouponDetailPageCloseCommand(this);
    });

    /// <summary>
    /// クーポンの読み込み
    /// </summary>
    public void LoadWebviewCoupon(string id, string linkpath)
    {
        // The call is not awaited, so LoadWebviewCoupon does not wait for the model call to
        // complete.
        model.LoadWebviewCouponAsync(this, id, linkpath);
    }
}
