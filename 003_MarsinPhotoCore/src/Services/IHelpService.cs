/*
 * Help content and error reporting; an ErrorReport can be built without being sent.
 */
using Mars.Common.Exceptions;

namespace Mars.inPhoto.Core.Services
{
    public interface IHelpService : IService
    {
        void ShowHelpContent();

        void SendErrorReport();

        ErrorReport CreateErrorReport();
    }
}
