/*
 * Aspect ratios for cropping, each with a list caption. CropController recognises Custom and
 * Square by reference and reads Ratio for the others.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations {

	public class CropAspectRatio {

		/// <summary>
		/// Returns a new instance on every call, so it never matches the shared fields by
		/// reference; for example, a 3000×2000 image gives a Ratio of about 0.667.
		/// </summary>
		public static CropAspectRatio Original( int width, int height ) {
			return new CropAspectRatio( width, height, "Same as original" );
		}

		/// <summary>
		/// Its Ratio is 0/0, which is NaN, so callers must handle Custom before reading Ratio.
		/// </summary>
		public static CropAspectRatio Custom  = new CropAspectRatio( 0, 0,       "Custom" );
		public static CropAspectRatio Square  = new CropAspectRatio( 1, 1,       "Square (1:1)" );
		public static CropAspectRatio Ar3_2   = new CropAspectRatio( 3, 2,       "3:2" );
		public static CropAspectRatio Ar4_3   = new CropAspectRatio( 4, 3,       "4:3" );
		public static CropAspectRatio Ar16_9  = new CropAspectRatio( 16, 9,      "16:9" );
		public static CropAspectRatio Ar2_3   = new CropAspectRatio( 2, 3,       "2:3" );
		public static CropAspectRatio Ar3_4   = new CropAspectRatio( 3, 4,       "3:4" );
		public static CropAspectRatio Ar9_16  = new CropAspectRatio( 9, 16,      "9:16" );

		private readonly string caption;

		private CropAspectRatio( int width, int height, string caption ) {
			Width = width;
			Height = height;
			this.caption = caption;
		}

		public int Width { get; }
		public int Height { get; }

		/// <summary>
		/// Height per unit of width; for example, 16:9 gives 0.5625.
		/// </summary>
		public float Ratio {
			get { return (float)Height / Width ; }
		}

		public override string ToString() {
			return caption;
		}

	}

}
