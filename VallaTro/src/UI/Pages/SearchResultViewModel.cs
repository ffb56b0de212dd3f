/*
 * Holds two bindable search-result lists: one of name-and-group rows and one of
 * name-plus-two-group rows. Each list raises a change when it is reassigned, and creation goes
 * through SearchResultModel.
 */
namespace VallaTro.UI.Pages;

public class SearchResultViewModel : BaseViewModel
{
    /// <summary>
    /// Hides the base factory so that the result is typed as SearchResultViewModel.
    /// </summary>
    public new static SearchResultViewModel NewInstance()
    {
        return SearchResultModel.NewViewModelInstance();
    }

    private List<ShowSearchResultData> _ResultList;
    public List<ShowSearchResultData> ResultList
    {
        get => _ResultList;
        set
        {
            _ResultList = value;
            // Only assigning a whole list notifies the view. The nested row types raise no
            // notifications, so edits to a row's fields do not refresh the view.
            OnPropertyChanged(nameof(ResultList));
        }
    }

    private List<ShowSearchResultDataTwo> _ResultListTwo;
    public List<ShowSearchResultDataTwo> ResultListTwo
    {
        get => _ResultListTwo;
        set
        {
            _ResultListTwo = value;
            OnPropertyChanged(nameof(ResultListTwo));
        }
    }

    /// <summary>
    /// 検索結果（商品名と特典グループ）
    /// </summary>
    public class ShowSearchResultData
    {
        public string shohinn_name_one { get; set; }
        public string tokutenn_group { get; set; }
    }

    /// <summary>
    /// 検索結果（商品名と特典グループ２件）
    /// </summary>
    public class ShowSearchResultDataTwo
    {
        public string shohinn_name_two { get; set; }
        public string tokutenn_group_one { get; set; }
        public string tokutenn_group_two { get; set; }
    }
}
