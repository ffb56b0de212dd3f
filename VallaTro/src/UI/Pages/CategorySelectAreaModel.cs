/*
 * Creates a fresh CategorySelectAreaViewModel with no further setup.
 */
namespace VallaTro.UI.Pages;


public class CategorySelectAreaModel : BaseModel
{
    internal static CategorySelectAreaViewModel NewViewModelInstance()
    {
        return new CategorySelectAreaViewModel();
    }
}
