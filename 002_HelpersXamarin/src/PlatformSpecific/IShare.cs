/*
 * Platform share sheet for a title, message and file path.
 */
using System.Threading.Tasks;
using Prism.Commands;

namespace Helpers.Xamarin.PlatformSpecific
{
    public interface IShare
    {
        /// <summary>
        /// Both commands are optional and default to null.
        /// </summary>
        Task Show(string title, string message, string filePath, DelegateCommand okCommand=null, DelegateCommand cancelCommand=null);
    }
}
