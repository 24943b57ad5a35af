/*
 * Lists the installed versions of one TWAIN data-source assembly by walking the global assembly
 * cache lazily, one entry per iteration.
 */
using System;
using System.Collections.Generic;
using Mars.Common;
using System.GAC;

namespace Mars.inPhoto.Core
{
    public class GacCheck
    {
        /// <summary>
        /// Returns the display names of the "Saraff.Twain.DS" assemblies installed in the GAC.
        /// </summary>
        public static IEnumerable<string> GetInstalledTwainAdapters()
        {
            IAssemblyEnum asmEnum = AssemblyCache.CreateGACEnum();
            while (true)
            {
                IAssemblyName asmName;
                // A nonzero return from GetNextAssembly ends the enumeration, whether it signals
                // the end of the cache or an error.
                if (asmEnum.GetNextAssembly(IntPtr.Zero, out asmName, 0) != 0)
                {
                    break;
                }

                // The display name is built for every entry, with version, public key and
                // processor architecture. Only entries whose simple name matches are yielded.
                string displayName = AssemblyCache.GetDisplayName(
                    asmName,
                    ASM_DISPLAY_FLAGS.VERSION
                  | ASM_DISPLAY_FLAGS.PUBLIC_KEY
                  | ASM_DISPLAY_FLAGS.PROCESSORARCHITECTURE
                  );

                if (AssemblyCache.GetName(asmName) == "Saraff.Twain.DS")
                {
                    yield return displayName;
                }
            }
        }
    }
}
