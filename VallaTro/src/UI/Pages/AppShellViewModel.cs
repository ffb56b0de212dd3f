/*
 * Exposes the tab shell's lifecycle and tab actions to the view and forwards each one to a single
 * AppShellModel instance that it owns. Only the version check uses a fresh AppVersionCheckModel.
 * Calls other than the news fetch and the version check are made without await, so callers do not
 * wait for them to finish.
 */
using VallaTro.AppNet.Api;

namespace VallaTro.UI.Pages
{
    /// <summary>
    /// メイン(タブ)画面用のViewModelクラス
    /// </summary>
    public class AppShellViewModel : BaseViewModel
    {
        /// <summary>
        /// There is one model per view model, so every forwarded call shares this model's state.
        /// </summary>
        private AppShellModel model = new AppShellModel();

        /// <summary>
        /// バックグラウンド移行時コマンド（認証状態のリセット）
        /// </summary>
        public Command BackGroundCommand => new Command(() =>
        {
            // Passes this view model to the model. The BackGroundCommand getter builds a new
            // Command on each read, so two reads return distinct instances.
            model.BackGroundCommandAsync(this);
        });

        /// <summary>
        /// フォアグラウンド復帰時（端末認証のロック解除）
        /// </summary>
        public void ForeGroundCommand()
        {
            model.ForeGroundCommandAsync();
        }

        /// <summary>
        /// 端末認証の実行
        /// </summary>
        public void AuthAsync()
        {
            model.ToRunAuth();
        }

        /// <summary>
        /// フォアグラウンド時の端末認証（第一認証方式のみ）
        /// </summary>
        public void ForeAuthAsync()
        {
            // Makes the same model call as ForeGroundCommand; the two entry points differ only in
            // name.
            model.ForeGroundCommandAsync();
        }

        /// <summary>
        /// 会員サイトタブ押下
        /// </summary>
        public void ReceiptClicked()
        {
            model.ReceiptClickedCommandAsync(this);
        }

        /// <summary>
        /// お知らせ取得
        /// </summary>
        public async void GetNewsFeedsFormServer()
        {
            // This method is async void, so the caller cannot await the fetch and does not receive
            // its exceptions.
            await model.getNewFeedsFromServer();
        }

        /// <summary>
        /// お気に入りIDの更新
        /// </summary>
        public void UpdateProductFav()
        {
            model.UpdateProduceFav();
        }

        /// <summary>
        /// バージョンチェック
        /// </summary>
        public async void VersionCheckAsync()
        {
            // A new AppVersionCheckModel is created on each call, so no version-check state
            // carries over between calls.
            await new AppVersionCheckModel().VersionCheckAsync(false);
        }

        /// <summary>
        /// 共通検索結果の有効期限チェック
        /// </summary>
        public void toCheckCommonResults()
        {
            model.toCheckCommonResults();
        }
    }
}
