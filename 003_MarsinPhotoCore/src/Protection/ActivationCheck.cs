/*
 * Static entry points that each build a fresh ActivationChecker for the command line, run Handle
 * or Verify, copy its SerialNumber into the shared static property and pass back the checker's
 * result.
 */
using ActivationLib;

namespace Mars.inPhoto.Core.Protection
{
    public static class ActivationCheck
    {
        public static string SerialNumber { get; private set; }

        public static bool Handle(string cmdLine, ActivationParams parameters)
        {
            var checker = new ActivationChecker(cmdLine);
            var handled = checker.Handle(parameters);
            SerialNumber = checker.SerialNumber;
            return handled;
        }

        public static bool Verify(string cmdLine)
        {
            var checker = new ActivationChecker(cmdLine);
            var handled = checker.Verify();
            SerialNumber = checker.SerialNumber;
            return handled;
        }
    }
}
