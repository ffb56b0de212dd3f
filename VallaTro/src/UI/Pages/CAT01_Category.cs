/*
 * Holds the bindable state of a category page: a nested model class acts only as a factory for
 * fresh view models, and the view model keeps suggestion lists, category entries, placeholder text
 * and two display flags. Each settable property stores its value and then calls OnPropertyChanged
 * with its own name.
 */
using VallaTro.Models.TeldaVo;
using VallaTro.Resx;
using System.Collections.Generic;


namespace VallaTro.UI.Pages;

public class CAT01_CategoryModel : BaseModel
{
    /// <summary>
    /// Builds a new view model on every call; nothing is cached or shared.
    /// </summary>
    public static CAT01_CategoryViewModel NewViewModelInstance() => new CAT01_CategoryViewModel();
}

public class CAT01_CategoryViewModel : BaseViewModel
{
    private CAT01_CategoryModel model = new();

    private List<ProductResult> _SuggestList;
    /// <summary>
    /// Only assigning a new list calls OnPropertyChanged; adding to or removing from the existing
    /// list does not.
    /// </summary>
    public List<ProductResult> SuggestList
    {
        get => _SuggestList;
        set { _SuggestList = value; this.OnPropertyChanged("SuggestList");  }
    }

    private System.Collections.ObjectModel.ObservableCollection<ProductResult> _SuggestObList;
    /// <summary>
    /// An ObservableCollection reports item additions and removals itself, so this setter is needed
    /// only when the whole collection is swapped.
    /// </summary>
    public System.Collections.ObjectModel.ObservableCollection<ProductResult> SuggestObList
    {
        get => _SuggestObList;
        set { _SuggestObList = value; this.OnPropertyChanged("SuggestObList"); }
    }

    public VallaTro.DB.TB_USER_ITEM user_info { get; set; }

    private List<CategoryItem> _CategoryList;
    public List<CategoryItem> CategoryList
    {
        get => _CategoryList;
        set { _CategoryList = value; this.OnPropertyChanged("CategoryList"); }
    }

    /// <summary>
    /// Read from the translator once, when the view model is constructed.
    /// </summary>
    private string _PlaceholderText = Translator.Instance["placeholder"];
    public string PlaceholderText
    {
        get => _PlaceholderText;
        set { _PlaceholderText = value; this.OnPropertyChanged("PlaceholderText"); }
    }




    private bool _IsNoGoodsTextShow = false;
    public bool IsNoGoodsTextShow
    {
        get => _IsNoGoodsTextShow;
        set { _IsNoGoodsTextShow = value; OnPropertyChanged(nameof(IsNoGoodsTextShow)); }
    }

    internal static CAT01_CategoryViewModel NewInstance()
    {
        return CAT01_CategoryModel.NewViewModelInstance();
    }

    public class CategoryItem
    {
        public string CategoryName { get; set; }
        public int? CategoryID { get; set; }
        public string CategoryUrl { get; set; }
        public string keyWordString { get; set; }
        public int? Url_flag { get; set; } = 0;
        /// <summary>
        /// Evaluates to true only when Url_flag is exactly 1; null, the default 0, or any other
        /// value gives false.
        /// </summary>
        public bool showUrlButton => Url_flag == 1;

        public CAT02_SearchResultPageViewModel userSearchModel;
    }

    private bool _isIndicatorActive;
    public bool IsIndicatorActive
    {
        get => _isIndicatorActive;
        set { _isIndicatorActive = value; this.OnPropertyChanged("IsIndicatorActive"); }
    }
}
