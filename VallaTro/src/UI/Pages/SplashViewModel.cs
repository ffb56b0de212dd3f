/*
 * Thin view model that creates a SplashModel with the given navigation delegate and passes both of
 * its calls straight to that model.
 */
namespace VallaTro.UI.Pages;

using VallaTro.UI.Coordinator;

/// <summary>
/// 画面イベント
/// </summary>
public class SplashViewModel : BaseModel
{
    private SplashModel model;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SplashViewModel(GoXamarinDelege goXamarinDelege)
    {
        this.model = new SplashModel(goXamarinDelege);
    }

    ///<summary>
    ///表示スレッド
    ///<summary>
    public async void executeSplashLogicAsync(Action[]? actions = null)
    {
        // The forwarded calls are async void and are not awaited, so their exceptions and
        // completion are not seen here.
        this.model.executeSplashLogicAsync(actions);
    }

    ///<summary>
    ///ログインを状態で画面遷移
    ///<summary>
    public async void ToNextPage(int i)
    {
        this.model.ToNextPage(i);
    }
}
