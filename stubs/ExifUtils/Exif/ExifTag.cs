// Stand-in for the EXIF library's tag and type lists: the tags and value names this program
// writes, and the EXIF value types (their numbers are the ones in the file).
namespace ExifUtils.Exif
{
    public enum ExifTag : ushort
    {
        Orientation = 0x0112,
        XResolution = 0x011A,
        YResolution = 0x011B,
        ResolutionUnit = 0x0128,
        Software = 0x0131
    }

    /// <summary>
    /// Left at 0, the type is taken from the value when it is written.
    /// </summary>
    public enum ExifType : ushort
    {
        Byte = 1,
        Ascii = 2,
        Short = 3,
        Long = 4,
        Rational = 5,
        Undefined = 7,
        SLong = 9,
        SRational = 10
    }

    public static class TagValues
    {
        public enum ExifTagOrientation : ushort
        {
            Normal = 1
        }

        public enum ExifTagResolutionUnit : ushort
        {
            Inch = 2
        }
    }
}
