// Stand-in for the Emgu CV image library: the enumeration values the program passes in.
namespace Emgu.CV.CvEnum
{
    /// <summary>Interpolation used when resizing.</summary>
    public enum Inter
    {
        Linear = 1
    }

    /// <summary>Which contours FindContours retrieves.</summary>
    public enum RetrType
    {
        List = 1
    }

    /// <summary>How FindContours stores the points of a contour.</summary>
    public enum ChainApproxMethod
    {
        ChainApproxSimple = 2
    }
}
