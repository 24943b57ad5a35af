/*
 * Holds process-wide licensing state in static properties; DemoMode starts as true until a caller
 * sets it.
 */
namespace Mars.inPhoto.Core.Protection
{
    public static class ProtectionStatus
    {
        static ProtectionStatus()
        {
            DemoMode = true;
        }

        public static byte AppCode { get; set; }
        public static bool DemoMode { get; set; }
        public static IGuardantLicense GuardantKey { get; set; }
    }
}
