/*
 * Holds a FaqModel and gets its instance from that model's static factory.
 */
using VallaTro.AppLog;

namespace VallaTro.UI.Pages
{
    public class FaqViewModel : BaseViewModel
    {

        private FaqModel Model = new();

        public static FaqViewModel Instance()
        {
            return FaqModel.FaqViewModelInstance();
        }

    }
}
