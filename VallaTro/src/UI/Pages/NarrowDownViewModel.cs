/*
 * Lets the user narrow the list by category. The view binds the selected category name, and
 * SelectClick closes the popup, resolves the name to a category ID through the model, and passes
 * that ID to memberCardViewModel. It then logs the choice to the Braze and Firebase event methods.
 * The index lookups pass straight through to the model. memberCardViewModel must be assigned
 * before the command runs; otherwise the update throws and the command only writes a debug log.
 */
using Mopups.Services;

namespace VallaTro.UI.Pages
{
    public class NarrowDownViewModel : BaseViewModel
    {
        /// <summary>
        /// カテゴリー名（ロギング用）
        /// </summary>
        private const string key_category_name = "cat_nm";
        /// <summary>
        /// カテゴリーID（ロギング用）
        /// </summary>
        private const string key_category_id = "category";

        /// <summary>
        /// モデル
        /// </summary>
        public NarrowDownModel model = new NarrowDownModel();

        /// <summary>
        /// Must be set by whoever creates this view model before SelectClick runs; a null here
        /// surfaces as a caught exception inside the command and the category is never applied.
        /// </summary>
        public MemberCardViewModel memberCardViewModel;

        /// <summary>
        /// 作成したViewModelを返す
        /// </summary>
        internal static NarrowDownViewModel NewInstance()
        {
            // Instances come from the model's static factory rather than a direct constructor
            // call.
            return NarrowDownModel.NewViewModelInstance();
        }

        /// <summary>
        /// 選択中のカテゴリー名
        /// </summary>
        private string _SelectCategoryName = "すべて";
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public string SelectCategoryName {
            get {
                return _SelectCategoryName;
            }
            set {
                _SelectCategoryName = value;
                OnPropertyChanged("SelectCategoryName");
            }
        }

        /// <summary>
        /// 絞り込み選択コマンド
        /// </summary>
        public Command SelectClick
        {
            get
            {
                // The getter builds a fresh Command on each read; the popup is popped first, so it
                // stays closed even if a later step fails.
                return new Command(async arg =>
                {
                    try
                    {
                        // ドロワーメニュー非表示
                        await MopupService.Instance.PopAsync();

                        // カテゴリーIDを取得
                        var id = await model.getCategoryId(SelectCategoryName);

                        // カテゴリ更新
                        await memberCardViewModel.updateSelectCategoryID(id, true);

                        // ロギング
                        // サーチ結果削除（イベントパラメータ：カテゴリーID、カテゴリー名）
                        AppLog.DebugLogSend.Log("EV_category_search_results_filter_end",
                            new Dictionary<string, string>
                            {
                                { key_category_id,   id },
                                { key_category_name, SelectCategoryName }
                            },
                            AppLog.MethodBraze.logCustomEvent,
                            AppLog.MethodFirebase.logEvent);
                    }
                    catch (Exception exception)
                    {
                        // Every failure ends here; when an earlier step throws, the analytics
                        // event is not sent.
                        AppLog.Log.Debug($"{exception}");
                    }
                });
            }
        }

        /// <summary>
        /// カテゴリーのインデックスを取得する
        /// </summary>
        /// <param name="SelectCategoryname">カテゴリー名</param>
        public async Task<int> GetIndex(string? SelectCategoryname)
        {
            return await model.GetIndex(SelectCategoryname);
        }

        /// <summary>
        /// Same pass-through as GetIndex, but for the sub-category position.
        /// </summary>
        public async Task<int> GetSubCategoryIndex(string? SelectCategoryname)
        {
            return await model.GetSubCategoryIndex(SelectCategoryname);
        }
    }
}
