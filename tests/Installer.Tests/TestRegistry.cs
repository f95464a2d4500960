using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Installer.Tests
{
    using System;
    using System.IO;
    using Microsoft.Win32;

    /// <summary>
    /// Points Mono's machine registry (HKLM) at a fresh folder of this test run before any test
    /// reads it, and writes the keys a test needs there.
    /// </summary>
    internal static class TestRegistry
    {
        static TestRegistry()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "installer-tests-registry-" + Guid.NewGuid().ToString("N")));
        }

        public static void SetValue(string keyPath, string name, object value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyPath))
            {
                key.SetValue(name, value);
            }
        }

        public static void DeleteKey(string keyPath)
        {
            Registry.LocalMachine.DeleteSubKeyTree(keyPath, false);
        }
    }
}
