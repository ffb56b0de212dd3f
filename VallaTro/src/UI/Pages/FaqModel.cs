/*
 * Static factory that returns a new FaqViewModel on every call.
 */
namespace VallaTro.UI.Pages
{
    public class FaqModel : BaseModel
    {
        public static FaqViewModel FaqViewModelInstance()
        {
            return new FaqViewModel();
        }
    }
}
