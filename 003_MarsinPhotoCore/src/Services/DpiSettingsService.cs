using Mars.Common.Processing;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// The resolution the options set for saved images, for the processing plugins.
    /// </summary>
    public class DpiSettingsService : IDpiSettings
    {
        /// <summary>
        /// Null while "set image resolution" is off; read anew on each call, so changed options
        /// apply at once.
        /// </summary>
        public int? Dpi => Resolution.GetEffectiveDpi(null);
    }
}
