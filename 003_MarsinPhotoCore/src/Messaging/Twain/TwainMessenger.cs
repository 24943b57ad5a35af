/*
 * Tracks one TWAIN session through the signal listener: the other side signals start and end on
 * two semaphores this instance creates, and this side signals transfer and close on two others.
 * State moves from Default to Started on a start signal, to Transfered when this side reports a
 * transfer, and back to Default on every end signal.
 */
using System;
using System.Threading;
using Mars.Common.Logging;

namespace Mars.inPhoto.Core.Messaging.Twain
{
    internal class TwainMessenger : SignalListenerBase
    {
        public static TwainMessenger Instance { get; } = new TwainMessenger();

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event EventHandler TwainStart = delegate { };
        public event EventHandler TwainEnd = delegate { };
        public event EventHandler UnexpectedTwainEnd = delegate { };

        public enum TwainState
        {
            Default,
            Started,
            Transfered
        }

        private TwainMessenger() : base("inPhoto TWAIN Signals Listener")
        {
        }

        public void NotifyTwainTransfer()
        {
            try
            {
                // The state is set first, as the other side may answer with its end at once.
                State = TwainState.Transfered;
                ReleaseExistingSemaphore(TwainTransferName);
            }
            catch (Exception exc)
            {
                Log.Error(exc.ToString());
            }
        }

        public void NotifyTwainClose()
        {
            try
            {
                ReleaseExistingSemaphore(TwainCloseName);
            }
            catch (Exception exc)
            {
                Log.Error(exc.ToString());
            }
        }

        private static void ReleaseExistingSemaphore(string name)
        {
            bool createdNew;
            // Opens the named semaphore or creates it with count 0 and maximum 1; Release throws
            // when the count is already one, and the callers log that.
            using (var semaphore = new Semaphore(0, 1, name, out createdNew))
            {
                semaphore.Release();
                // The send is logged only when the semaphore already existed before this call.
                if (!createdNew)
                {
                    Log.InfoFormat("Signal '{0}' have been sent", name);
                }
            }
        }

        protected override bool CreateSemaphores()
        {
            return CreateSemaphore(TwainStartName, OnTwainStart) &&
                   CreateSemaphore(TwainEndName, OnTwainEnd);
        }

        private void OnTwainEnd()
        {
            // An end after a transfer, or with no start seen, is a normal end. Example: start
            // followed by end with no transfer raises UnexpectedTwainEnd.
            if (State == TwainState.Transfered || State == TwainState.Default)
            {
                TwainEnd(this, EventArgs.Empty);
            }
            else
            {
                UnexpectedTwainEnd(this, EventArgs.Empty);
            }
            State = TwainState.Default;
        }

        private void OnTwainStart()
        {
            TwainStart(this, EventArgs.Empty);
            State = TwainState.Started;
        }

        public TwainState State { get; private set; }

        #region Semaphore names

        private const string TwainStartName = "inPhoto4TwainStart";
        private const string TwainEndName = "inPhoto4TwainEnd";
        private const string TwainTransferName = "inPhoto4Transfer";
        private const string TwainCloseName = "inPhoto4CloseDS";

        #endregion
    }
}
