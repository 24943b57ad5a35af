/*
 * Runs the processor chain for live camera frames and for captured files. One lock serializes
 * frame handling, capture processing, processor registration and Synchronize callers. Each live
 * frame replaces the previous preview context and goes out through NextFrame as a copy. A captured
 * file passes through the Capturing processors, optional interactive processing on the UI
 * scheduler and the CapturingPostProcess processors, then reaches the destination. Its files are
 * deleted afterwards whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reactive.Concurrency;
using System.Runtime.InteropServices;
using ExifUtils.Exif;
using Mars.Common.Logging;
using Mars.Common.Processing;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Concurrency;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Processing {
	public class Worker {
		readonly IAuthorizationService authService;
		readonly object syncRoot = new object();
		readonly Properties.Settings coreSettings = Properties.Settings.Default;
		readonly IMessagingService messagingService;
		readonly Func<IImageProcessorService> imageProcessorService;
		readonly ProcessorList processors = new ProcessorList();

		ProcessorContext previewContext;
		readonly IScheduler uiScheduler;

		public event WorkerResultHandler NextFrame = frame => { };

		public Worker(IAuthorizationService authService, IMessagingService messagingService, IScheduler uiScheduler, Func<IImageProcessorService> imageProcessorService) {
			this.authService = authService;
			this.messagingService = messagingService;
			this.uiScheduler = uiScheduler;
			this.imageProcessorService = imageProcessorService;
		}

		public void CameraPlayingStarted() {
			processors.ResetAll();
		}

		public void CameraNextFrame(Bitmap frame) {
			lock (syncRoot) {
				// The previous context is disposed only here, so GetLastFrame can clone its Source
				// until the next frame arrives. Subscribers receive, and own, their own clone of
				// Preview.
				previewContext?.Dispose();
				previewContext = new ProcessorContext((Bitmap) frame.Clone());
				processors.Apply(previewContext, ProcessorMode.Preview);
				NextFrame((Bitmap) previewContext.Preview.Clone());
			}
			GC.Collect();
		}

		/// <summary>
		/// Lets callers run code that cannot interleave with frame or capture processing.
		/// </summary>
		public void Synchronize(Action action) {
			lock (syncRoot) {
				action();
			}
		}

		public void AddProcessor(ProcessorBase processor) {
			lock (syncRoot) {
				processors.Add(processor);
			}
		}

		public Maybe<Bitmap> GetLastFrame() {
			lock (syncRoot) {
				return (Bitmap) previewContext?.Source?.Clone();
			}
		}

		[System.Security.SecurityCritical]
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		public CaptureResult ProcessCaptured(string fileName, ICaptureDestination destination) {
			Log.Info("ProcessCaptured: enter");
			lock (syncRoot) {
				try {
					var previewFileName = Path.ChangeExtension(fileName, ".prw");
					// The same file is decoded twice from in-memory bytes. This gives independent
					// Source and Preview images and leaves both files unlocked for deletion in the
					// finally blocks.
					File.Copy(fileName, previewFileName);
					Log.Info("ProcessCaptured: after File.Copy");
					try {
						var previewFileContent = File.ReadAllBytes(previewFileName);
						var mainFileContent = File.ReadAllBytes(fileName);
						using (var previewImage = Image.FromStream(new MemoryStream(previewFileContent)))
						using (var mainImage = Image.FromStream(new MemoryStream(mainFileContent)))
						using (var context = new ProcessorContext((Bitmap) mainImage, (Bitmap) previewImage)) {
							Log.Info("ProcessCaptured: before processors.Apply Capturing");
							processors.Apply(context, ProcessorMode.Capturing);
							Log.Info("ProcessCaptured: after processors.Apply Capturing");

							if (coreSettings.EnableImageProcessing) {
								Log.Info("ProcessCaptured: before ProcessCapturedImage");
								var result = ProcessCapturedImage(context, fileName);
								Log.Info("ProcessCaptured: after ProcessCapturedImage");
								// A failed or closing result returns early; the finally blocks
								// still delete both files.
								if (!result.IsSuccessful()) {
									return result;
								}
							}

							Log.Info("ProcessCaptured: before processors.Apply CapturingPostProcess");

							processors.Apply(context, ProcessorMode.CapturingPostProcess);

							Log.Info("ProcessCaptured: before destination.Receive");
							destination.Receive(context);
						}
					}
					catch (ExternalException ex) {
						Log.WarnFormat("GDI+ error: {0}", ex);
						messagingService.Error(Properties.Resources.LoadFileError);
						return CaptureResult.Fail;
					}
					catch (Exception ex) {
						Log.ErrorFormat("Processing captured image exception: {0}", ex);
						throw;
					}
					finally {
						Log.Info("ProcessCaptured: before DeleteFile(previewFileName)");
						DeleteFile(previewFileName);
					}
				}
				finally {
					Log.Info("ProcessCaptured: before DeleteFile(fileName)");
					DeleteFile(fileName);
					GCUtils.CollectAndLogUsage();
				}
			}
			Log.Info("ProcessCaptured: leave");
			return CaptureResult.Success;
		}

		CaptureResult ProcessCapturedImage(ProcessorContext context, string sourceFile) {
			var mode = (ImageProcessorMode) coreSettings.ProcessingWindowMode;
			// The console program has no one to answer the processing window: it processes unseen.
			if (Mars.Common.AppInfo.IsCli && coreSettings.EnableFaceDetection)
				mode = ImageProcessorMode.StayInvisible;
			// Interactive processing runs only with face detection on or in invisible mode.
			// Otherwise the context is left unchanged and Success is returned.
			if (coreSettings.EnableFaceDetection || mode == ImageProcessorMode.StayInvisible) {
				// The processor is created and run on the UI scheduler, and this thread, still
				// holding the lock, uses the returned result directly.
				var result = uiScheduler.ScheduleAndWait(() => {
					var processor = imageProcessorService();
					return processor.ProcessImage(context.Preview, sourceFile, mode, authService.LockedMode);
				});
				if (result.IsError) {
					Log.ErrorFormat("ProcessCapturedImage: processing failed. {0}", result.Error);
					return CaptureResult.Fail;
				}
				ImageProcessorResult processed = result.Ok;
				if (processed.Image == null) {
					Log.Warn("ProcessCapturedImage: processed.Image == null");
					return CaptureResult.Fail;
				}

				switch (processed.Outcome) {
					case ImageProcessingOutcome.Success:
						// The new preview is the processed image, which the context now disposes.
						// The decoded preview is still disposed by its using block.
						context.Preview = processed.Image;
						context.Extra = processed.ExtraImage;
						context.Tags.AddRange(processed.Tags);
						context.Dpi = Resolution.GetEffectiveDpi(processed.Dpi);
						break;
					case ImageProcessingOutcome.CloseApp:
						return CaptureResult.CloseApp;
					default:
						return CaptureResult.Fail;
				}
			}
			return CaptureResult.Success;
		}

		void DeleteFile(string fileName) {
			// A failed delete is logged and shown to the user but not thrown, so cleanup does not
			// replace the capture result.
			if (!IOUtils.TryDeleteFile(fileName)) {
				Log.Warn("Cann't delete file: " + fileName);
				var error = string.Format(Properties.Resources.Common_CannotDeleteFileError, fileName);
				messagingService.Error(error);
			}
		}
	}
}
