/*
 * A static gateway to an IReproSeting implementation for the checkbox dialog and the instance ID.
 * It must be constructed once, usually through getInstance, before Display or GetInstanceID is
 * called.
 */
using System.Threading.Tasks;

namespace VallaTro.Service
{
    public class IDialogService
    {
        private static IDialogService uniqueInstance;

        private static IReproSeting ReproSeting { get; set; }

        public IDialogService(IReproSeting reproSetingInstance)
        {
            // Every construction overwrites the shared static ReproSeting that the static methods
            // use.
            ReproSeting = reproSetingInstance;
        }

        public static IDialogService getInstance(IReproSeting reproSettingInstance)
        {
            // Only the first call creates the instance. Later calls ignore their argument and
            // return the same object.
            if (uniqueInstance == null)
            {
                uniqueInstance = new IDialogService(reproSettingInstance);
            }
            return (uniqueInstance);
        }

        public static Task<string> Display(string title, string message, string ok, string cancel, string checkBoxMessage)
        {
            return ReproSeting.Display(title, message, ok, cancel, checkBoxMessage);
        }

        public static string GetInstanceID()
        {
            return ReproSeting.getInstanceId();
        }

    }
}
