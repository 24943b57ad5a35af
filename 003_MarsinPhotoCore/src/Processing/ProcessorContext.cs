/*
 * Carries the images that one frame or capture passes through the processors, plus the tags, face
 * detection result and dpi collected along the way. It owns its bitmaps and disposes Source,
 * Preview and any Extra together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using ExifUtils.Exif;
using Mars.Common.Processing;

namespace Mars.inPhoto.Core.Processing {
	public class ProcessorContext : IDisposable {
		public Bitmap Source { get; internal set; }

		public Bitmap Preview { get; set; }

		public Bitmap Extra { get; set; }

		public List<ExifProperty> Tags { get; } = new List<ExifProperty>();
		public FaceDetectionResult FaceDetectionResult { get; set; }

		public PropertyItem[] PropertyItems { get; }

		public int? Dpi { get; set; }

		/// <summary>
		/// Preview starts as a clone so processors can alter it without touching Source.
		/// </summary>
		public ProcessorContext(Bitmap source) : this(source, (Bitmap) source.Clone()) {}

		public ProcessorContext(Bitmap source, Bitmap preview) {
			Source = source;
			Preview = preview;
			PropertyItems = source.PropertyItems;
			FaceDetectionResult = new FaceDetectionResult();
		}

		public void Dispose() {
			Source.Dispose();
			Preview.Dispose();
			Extra?.Dispose();
		}
	}
}
