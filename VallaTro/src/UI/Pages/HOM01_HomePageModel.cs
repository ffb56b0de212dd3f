/*
 * Defines a plain card record holding id, image URL and deeplink strings, and a model whose static
 * factory builds a new HOM01_HomePageViewModel; the view model's NewInstance goes through this
 * factory.
 */
using VallaTro.AppLog;
using VallaTro.Service;
using VallaTro.UI.Views;

namespace VallaTro.UI.Pages
{
    /// <summary>
    /// Model
    /// </summary>
    public class ShowHomeCard
    {
        public string id { get; set; }

        public string imageUrl { get; set; }

        public string deeplink { get; set; }
    }

    public class HOM01_HomePageModel : BaseModel
    {
        /// <summary>
        /// Instance creation method
        /// </summary>
        public static HOM01_HomePageViewModel NewViewModelInstance()
        {
            return new HOM01_HomePageViewModel();
        }
    }
}
