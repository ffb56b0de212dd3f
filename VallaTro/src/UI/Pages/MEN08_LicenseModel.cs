/*
 * Creates a fresh license view model on every call, with no shared instance.
 */
namespace VallaTro.UI.Pages;

public class MEN08_LicenseModel : BaseModel
{
    //MEN08_ライセンスの状態保持クラスを生成
    public static MEN08_LicenseViewModel ViewModelInstance()
    {
        return new MEN08_LicenseViewModel();
    }
}
