/*
 * Provides a static factory that returns a new, separate search result view model.
 */
namespace VallaTro.UI.Pages;

public class SearchResultModel : BaseModel
{
    internal static SearchResultViewModel NewViewModelInstance()
    {
        return new SearchResultViewModel();
    }
}
