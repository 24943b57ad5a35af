/*
 * Saves a processed image to its final file. The image receives the context's tags, is compressed
 * into a temporary file, renamed to a .jpg path and converted to the destination format. It is
 * then moved to the name supplied by the file name provider. If that move fails, the user sees the
 * error and is asked for another path. Success returns the final path.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.AccessControl;
using Autofac;
using Mars.Common.Logging;
using Mars.Common.Options;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Options;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Processing {
	internal class ImageSaver : IImageSaver, IService {
		readonly Func<IOptionsService> optionsServiceFactory;
		readonly IMessagingService messaging;
		readonly IFileNameProvider fileNameProvider;
		readonly ImageFormatConverter.ImageFormatInfo destinationFormatInfo;

		public ImageSaver(Func<IOptionsService> optionsServiceFactory, IMessagingService messaging, IFileNameProvider fileNameProvider, DestinationFormatProvider destinationFormatProvider) {
			this.optionsServiceFactory = optionsServiceFactory;
			this.messaging = messaging;
			this.fileNameProvider = fileNameProvider;
			destinationFormatInfo = destinationFormatProvider.Get();
		}

		bool CheckPath() {
			// Keeps showing the file options page until both folder and prefix contain only valid
			// characters; cancelling the dialog aborts the save. The page is built only when shown,
			// so a valid path needs no window.
			while (Settings.Default.ImageFolder.IndexOfAny(Path.GetInvalidPathChars()) >= 0 ||
				Settings.Default.ImagePrefix.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) {
				var optionsService = optionsServiceFactory();
				optionsService.OnlyPages(page => page is FileOptionsPage);
				if (!optionsService.Show()) {
					return false;
				}
			}
			return true;
		}

		public Maybe<string> Save(Image image, ProcessorContext context) {
			if (!CheckPath()) {
				return Maybe<string>.Nothing;
			}

			// Compression errors are held by TempImage and resurface at the rename below, so a
			// failed save still reaches the file name prompt first.
			var temp = new TempImage();
			context.ApplyTagsTo(image);
			temp.Save(image);

			if (!fileNameProvider.GetFileName(out var fileName)) {
				temp.Dispose();
				return Maybe<string>.Nothing;
			}

			var jpgFileName = Path.ChangeExtension(temp.Path, "jpg");
			try {
				temp.Rename(jpgFileName);
			}
			catch (ArgumentOutOfRangeException) {
				messaging.Error(Properties.Resources.ImageSizeLimitTooLow);
				temp.Dispose();
				return Maybe<string>.Nothing;
			}

			var jpgConverter = new ImageFormatConverter(destinationFormatInfo);
			var convertedImagePath = jpgConverter.Convert(jpgFileName);

			var shouldAskUserForPath = false;
			// ReSharper disable TooWideLocalVariableScope
			string exceptionMessage = default;

			// ReSharper restore TooWideLocalVariableScope
			try {
				// Any existing target is deleted first, because File.Move does not overwrite.
				if (File.Exists(fileName)) {
					File.Delete(fileName);
				}
				File.Move(convertedImagePath, fileName);

				Log.InfoFormat("Image saved into file '{0}'", fileName);
				// Turns on inheritance of access rules from the parent folder for the moved file.
				// A failure here is only logged.
				try {
					var fileSecurity = File.GetAccessControl(fileName);
					fileSecurity.SetAccessRuleProtection(false, false);
					File.SetAccessControl(fileName, fileSecurity);
				}
				catch (Exception exc) {
					Log.WarnFormat("Set file access rule protection failed: {0}", exc);
				}
			}
			catch (Exception exc) {
				shouldAskUserForPath = true;
				exceptionMessage = exc.Message;
				Log.WarnFormat("Resulting image save failed: {0}", exc);
			}
			if (shouldAskUserForPath) {
				Log.Info("Asking for file name...");
				var errorMessage = string.Format(Properties.Resources.ImageSaver_CannotSaveResultingImage, exceptionMessage);
				messaging.Error(errorMessage);

				// On cancel the converted file is removed and nothing is returned. Otherwise the
				// chosen folder is created if needed before the move.
				if (!fileNameProvider.AskForFilePath(ref fileName)) {
					File.Delete(convertedImagePath);
					return Maybe<string>.Nothing;
				}

				IOUtils.CreateFileDirectoryIfNotExists(fileName);
				File.Move(convertedImagePath, fileName);

				Log.InfoFormat("Image saved into file '{0}'", fileName);
			}
			return fileName.ToMaybe();
		}

		/// <summary>
		/// A temporary file whose save errors are stored rather than thrown, then rethrown by Move
		/// or Rename. Rename also points Path at the new name, so the file is tracked there.
		/// </summary>
		class TempImage : TempFile {
			Exception error;

			public void Save(Image image) {
				var strategy = CompressionStrategy.GetCurrent();
				try {
					strategy.Execute(image);
					image.Save(Path, strategy.Encoder, strategy.EncoderParams);
				}
				catch (Exception exception) {
					error = exception;
				}
			}

			public void Move(string fileName) {
				if (error != null) {
					throw error;
				}
				if (File.Exists(fileName)) {
					IOUtils.TryDeleteFile(fileName);
				}
				File.Move(Path, fileName);
			}

			public void Rename(string fileName) {
				if (error != null) {
					throw error;
				}
				if (File.Exists(fileName)) {
					IOUtils.TryDeleteFile(fileName);
				}
				File.Move(Path, fileName);
				Path = fileName;
			}
		}
	}
}
