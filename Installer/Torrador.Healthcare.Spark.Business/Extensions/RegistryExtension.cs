namespace Torrador.Healthcare.Spark.Business.Extensions
{
    using Microsoft.Win32;

    /// <summary>
    /// Opens a registry hive in the 32-bit or the 64-bit view.
    /// </summary>
    public static class RegistryExtension
    {
        /// <summary>
        /// The registry views.
        /// </summary>
        public enum RegistryHiveType
        {
            X86,
            X64
        }

        /// <summary>
        /// Opens the hive's root key in the given view.
        /// </summary>
        public static RegistryKey OpenBaseKey(RegistryHive registryHive, RegistryHiveType registryType)
        {
            return RegistryKey.OpenBaseKey(registryHive, registryType == RegistryHiveType.X64 ? RegistryView.Registry64 : RegistryView.Registry32);
        }
    }
}
