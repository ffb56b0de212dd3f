/*
 * Holds the narrowing-category list for binding. It forwards sub-category display to its own
 * NarrowCategoryModel, passing itself along with the name and index.
 */
using VallaTro.UI.Views;

namespace VallaTro.UI.Pages;

/// <summary>
/// 絞り込みカテゴリ画面用のViewModelクラス
/// </summary>
public class NarrowCategoryViewModel : BaseViewModel
{
    private NarrowCategoryModel model = new NarrowCategoryModel();

    /// <summary>
    /// Hides BaseViewModel.NewInstance with a typed factory from NarrowCategoryModel.
    /// </summary>
    public new static NarrowCategoryViewModel NewInstance()
    {
        return NarrowCategoryModel.NewViewModelInstance();
    }

    /// <summary>
    /// 親のMemberCardViewModel
    /// </summary>
    public MemberCardViewModel memberCardViewModel { get; set; }

    private List<NarrowCategoryItem> _NarrowCategoryList;
    public List<NarrowCategoryItem> NarrowCategoryList
    {
        get => _NarrowCategoryList;
        set
        {
            _NarrowCategoryList = value;
            // Replacing the whole list raises a change, but changing items inside it does not,
            // because it is a plain List.
            OnPropertyChanged(nameof(NarrowCategoryList));
        }
    }

    /// <summary>
    /// サブカテゴリーの表示
    /// </summary>
    public void showSubCategory(string categoryName, int index = 0)
    {
        // index defaults to 0 when the caller omits it.
        model.showSubCategory(this, categoryName, index);
    }
}
