/*
 * Runs face detection on a background worker every few frames and hands the latest result to each
 * processed frame. Process counts frames. It starts the worker with a clone of the source when the
 * worker is idle and the count is a multiple of FaceTrackingSpeed. The worker copies the frame,
 * asks ImageProcessor to find a face and, on completion, stores the outcome in a shared field.
 * Each Process call copies that field into the context under resultLock, and ResetResult or Reset
 * clear it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Mars.Common;
using Mars.Common.Logging;
using Mars.Common.Processing;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Core.Processors
{
    public class FaceDetectionProcessor : ProcessorBase, IDisposable
    {
        /// <summary>
        /// Stands in for the face when detection finds none, so a result without a face still
        /// carries a rectangle.
        /// </summary>
        static readonly Rectangle defaultFaceRect = new Rectangle(1, 1, 1, 1);
        bool disposed;
        long framesCounter;

        FaceDetectionResult result;
        readonly BackgroundWorker worker = new BackgroundWorker();
        /// <summary>
        /// The lock is static, so every instance shares it.
        /// </summary>
        static readonly object resultLock = new object();

        public int FaceTrackingSpeed { get; set; }
        public IImageProcessorService ImageProcessor { get; set; }

        public FaceDetectionProcessor()
        {
            worker.RunWorkerCompleted += RunWorkerCompleted;
            worker.DoWork += DoWork;
            worker.WorkerSupportsCancellation = true;
        }

        public void ResetResult()
        {
            // A detection that is already running still finishes, but its result is dropped
            // because the cancellation is checked after it.
            worker.CancelAsync();
            lock (resultLock)
                result = null;
        }

        FaceDetectionResult DoDetectFace(Bitmap source)
        {
            try
            {
                // Detection runs on a fresh copy with the same size, format and resolution; the
                // clone passed in is disposed in finally whether detection succeeds or fails.
                using (var bitmap = new Bitmap(source.Width, source.Height, source.PixelFormat))
                {
                    bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
                    using (var g = Graphics.FromImage(bitmap))
                        g.DrawImageUnscaled(source, Point.Empty);
                    var result = ImageProcessor.DetectFace(bitmap);
                    if (!result.IsFaceDetected)
                    {
                        result.Face = defaultFaceRect;
                    }
                    return result;
                }
            }
            catch (Exception x)
            {
                Log.ErrorFormat("ERROR: {0}: {1}", GetType().Name, x);
                // A null result leaves the stored result empty once the worker completes.
                return null;
            }
            finally
            {
                source.Dispose();
            }
        }

        void DoWork(object sender, DoWorkEventArgs args)
        {
            var source = args.Argument as Bitmap;
            if (source == null)
                throw new ArgumentException("frame as Bitmap == null");
            var result = DoDetectFace(source);
            // Cancellation is checked only after detection has finished, so a cancelled run costs
            // a full detection but leaves no result.
            if (((BackgroundWorker)sender).CancellationPending)
            {
                args.Cancel = true;
                return;
            }
            args.Result = result;
        }

        void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            try
            {
                // The old result is cleared first, so a failed or cancelled run leaves none.
                lock (resultLock)
                    result = null;
                var error = args.Error;
                if (error != null)
                {
                    // These three exception types end the run quietly with no result; any other is
                    // logged and thrown again.
                    if (error is InvalidOperationException
                        || error is SEHException
                        || error is FileNotFoundException)
                    {
                        return;
                    }

                    Log.ErrorFormat("ERROR: {0}.{1}: {2}", GetType().Name,
                        MethodInfo.GetCurrentMethod().Name, error);

                    throw error;
                }
                if (args.Cancelled)
                    return;

                lock (resultLock)
                    result = args.Result as FaceDetectionResult;
            }
            catch (Exception x)
            {
                Log.ErrorFormat("ERROR: {0}.{1}(2): {2}", GetType().Name,
                    MethodInfo.GetCurrentMethod().Name, x);
                throw;
            }
        }

        internal override void Reset()
        {
            base.Reset();
            lock (resultLock)
                result = null;
            framesCounter = 0;
        }

        #region Overrides of ProcessorBase

        public override void Process(ProcessorContext context)
        {
            lock (SyncRoot)
            {
                DetectFace(context);
                lock (resultLock)
                {
                    if (result != null)
                        context.FaceDetectionResult = result.Clone();
                }
            }
        }
        #endregion

        protected void DetectFace(ProcessorContext context)
        {
            // With FaceTrackingSpeed 5, frames 5, 10 and 15 start a detection if the worker is
            // idle; a speed of 0 or less turns detection off.
            framesCounter++;
            if (!worker.IsBusy &&
                FaceTrackingSpeed > 0 && framesCounter%FaceTrackingSpeed == 0)
            {
                // The worker gets its own clone, which DoDetectFace disposes.
                worker.RunWorkerAsync(context.Source.Clone());
            }
        }
        #region Implementation of IDisposable

        /// <summary>
        /// Implementation of <see cref="IDisposable"/>.
        /// Disposes managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Actual disposing of resources.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (worker != null)
                    {
                        worker.RunWorkerCompleted -= RunWorkerCompleted;
                        worker.DoWork -= DoWork;
                        worker.Dispose();
                    }
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Destructs instance of the <see cref="FaceDetectionProcessor"/> class.
        /// </summary>
        ~FaceDetectionProcessor()
        {
            Dispose(false);
        }
        #endregion
    }
}
