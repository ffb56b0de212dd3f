/*
 * Declares an awaitable dialog that takes a title, message, two button labels and a checkbox
 * message and returns a string, plus an instance ID getter.
 */
using System.Threading.Tasks;

namespace VallaTro.Service
{
    /// <summary>
    /// Repro ダイアログ・インスタンスID
    /// </summary>
    public interface IReproSeting
    {
        Task<string> Display(string title, string message, string ok, string cancel, string checkBoxMessage);
        string getInstanceId();
    }
}
