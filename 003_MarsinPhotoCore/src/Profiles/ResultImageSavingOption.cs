/*
 * Explicit numbers keep each choice's value fixed even if members are reordered: 0 is the original
 * only, 1 is annotated only, 2 is both.
 */
namespace Mars.inPhoto.Core.Profiles
{
    public enum ResultImageSavingOption
    {
        OriginalImageOnly = 0,
        ImageWithAnnotationsOnly = 1,
        SaveBoth = 2
    }
}
