/*
 * Shared message boxes and input prompts; dialogs return a bool answer, and the input prompts
 * return a Maybe that may hold no value.
 */
using Mars.Common.Tools;

namespace Mars.inPhoto.Core.Services
{
    [ServiceMeta(Shared = true)]
    public interface IMessagingService : IService
    {
        /// <summary>
        /// cancellable defaults to false, so callers that omit it get the non-cancellable form.
        /// </summary>
        bool Info(string message, bool cancellable = false);
        void Error(string message);
        void Warn(string message);
        void Exclamation(string message);
        bool QuestionDialog(string message);
        bool ErrorDialog(string message);
        bool WarnDialog(string message);
        Maybe<string> InputDialog(string title, string description);
        Maybe<int> NumberInputDialog(string title, string description, int minValue, int maxValue, int value);
    }
}
