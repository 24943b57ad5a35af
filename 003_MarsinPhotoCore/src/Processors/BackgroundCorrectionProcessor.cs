/*
 * Image processor whose Mode covers both preview and capturing, and whose Process runs under the
 * SyncRoot lock. DoSynchronized lets other code run an action under that same lock, so the action
 * never overlaps a frame being processed.
 */
using System;

using Mars.Common;

using BackgroundCorrection;
using Emgu.CV;

namespace Mars.inPhoto.Core.Processors
{
    /// <summary>
    /// BackgroundCorrectionProcessor
    /// </summary>
    public class BackgroundCorrectionProcessor : Processing.ProcessorBase
    {
        public BackgroundCorrectionMode CorrectionMode { get; set; }
        public CorrectionPreset CorrectionPreset { get; set; }

        public BackgroundCorrectionProcessor() : base()
        {
            Mode = Processing.ProcessorMode.Preview | Processing.ProcessorMode.Capturing;
        }

        public override void Process(Processing.ProcessorContext context)
        {
            // In case, second thread wants to process
            lock (SyncRoot) { CorrectBackground(context); }
        }

        public void DoSynchronized(Action action)
        {
            lock (SyncRoot) { action(); }
        }

        private void CorrectBackground(Processing.ProcessorContext context)
        {
        }
    }
}
