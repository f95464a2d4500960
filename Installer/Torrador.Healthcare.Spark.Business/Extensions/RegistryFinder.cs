/*
 * Opens the local machine registry hive in a 32-bit or 64-bit view chosen by whether the operating
 * system is 64-bit.
 */
using Microsoft.Win32;

namespace Torrador.Healthcare.Spark.Business.Extensions
{
    public class RegistryFinder
    {
        public static RegistryKey OpenRegistryBaseKey()
        {
            return RegistryExtension.OpenBaseKey(RegistryHive.LocalMachine, GetRegistryViewType());
        }

        /// <summary>
        /// Determine if we are on x32 or x64 OS.
        /// </summary>
        private static RegistryExtension.RegistryHiveType GetRegistryViewType()
        {
            // Only a non-64-bit OS gets the X86 view; every other case falls through to X64.
            if (ProcessorFinder.Is64BitOS() == false)
            {
                return RegistryExtension.RegistryHiveType.X86;
            }
            return RegistryExtension.RegistryHiveType.X64;
        }
    }
}
