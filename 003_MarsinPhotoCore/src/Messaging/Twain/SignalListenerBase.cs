/*
 * Listens for named system semaphores that other processes release and runs a handler for each
 * signal on a background thread. A subclass registers its semaphores in CreateSemaphores through
 * CreateSemaphore. Start runs that step and then launches the listener thread, which polls the
 * semaphores until Stop clears the running flag and then closes them. SendSignal is the sending
 * side and releases an existing named semaphore.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Mars.Common.Logging;

namespace Mars.inPhoto.Core.Messaging.Twain
{
    public abstract class SignalListenerBase
    {
        [DebuggerDisplay("Signal: {Name}")]
        private class SignalInfo
        {
            public string Name { get; set; }
            public Semaphore Semaphore { get; set; }
            public Action Handler { get; set; }
        }

        /// <summary>
        /// Stop writes this flag on the caller's thread and the listener loop reads it, hence
        /// volatile; Stop takes effect only at the loop's next check.
        /// </summary>
        private volatile bool appIsRunning;
        private readonly string threadName;

        protected abstract bool CreateSemaphores();

        private readonly List<SignalInfo> signals = new List<SignalInfo>();

        protected SignalListenerBase(string threadName)
        {
            this.threadName = threadName;
        }

        /// <summary>
        /// Returns false only when no semaphore of that name exists; a semaphore already at its
        /// maximum of one counts as sent, since its signal is still pending.
        /// </summary>
        public bool SendSignal(string semaphoreName)
        {
            try
            {
                // Освобождает семафор и сигнализирует об этом ожидающему потоку
                using (Semaphore semaphore = Semaphore.OpenExisting(semaphoreName))
                    semaphore.Release();
                Log.DebugFormat("'{0}' signal have been sent", semaphoreName);
                return true;
            }
            catch(WaitHandleCannotBeOpenedException)
            {
                return false;
            }
            catch(SemaphoreFullException)
            {
                return true;
            }
        }

        private void CloseSemaphores()
        {
            foreach (var signal in signals)
            {
                signal.Semaphore.Close();
            }
            // Closed semaphores are dropped, so a later Start listens on new ones only.
            signals.Clear();
        }

        protected bool CreateSemaphore(string name, Action handler)
        {
            Semaphore semaphore;
            try
            {
                // Initial count 0 and maximum 1: the listener waits until someone releases it, and
                // repeated releases before the signal is consumed merge into one.
                semaphore = new Semaphore(0, 1, name);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                Log.Error("WaitHandleCannotBeOpenedException for semaphore '" + name + "'");
                // One failure undoes the whole set: the semaphores created so far are closed and
                // the list is emptied, so Start gets false and launches no thread.
                CloseSemaphores();
                return false;
            }
            catch (Exception exc)
            {
                Log.Error(exc.ToString());
                CloseSemaphores();
                return false;
            }

            var signal = new SignalInfo
            {
                Name = name,
                Semaphore = semaphore,
                Handler = handler
            };
            signals.Add(signal);

            Log.Info("Semaphore '" + name + "' successfully created.");
            return true;
        }

        private void SignalListenerProcess()
        {
            if (!signals.Any())
                return;

            Log.InfoFormat("Signals listener '{0}' started", threadName);

            while (appIsRunning)
            {
                // ToArray runs every wait before any handler runs, so with two semaphores and no
                // signal a pass takes about 200 ms plus the 100 ms sleep. Handlers run on this
                // thread.
                foreach (var signal in signals.Where(x => x.Semaphore.WaitOne(100, false)).ToArray())
                {
                    Log.DebugFormat("'{0}' signal have been received", signal.Name);
                    signal.Handler.Invoke();
                }
                Thread.Sleep(100);
            }

            CloseSemaphores();
        }

        /// <summary>
        /// Starts listeners for signal exchange between inPhoto and its modules
        /// </summary>
        public void Start()
        {
            if (!CreateSemaphores())
            {
                Log.Error("Cann't start listener '" + threadName + "': semaphores creation failed.");
                return;
            }

            appIsRunning = true;

            var thread = new Thread(SignalListenerProcess)
            {
                Name = threadName,
                Priority = ThreadPriority.BelowNormal
            };
            thread.Start();
        }

        /// <summary>
        /// Stops signal listeners
        /// </summary>
        public void Stop()
        {
            appIsRunning = false;
        }
    }
}
