// Stand-in for the ProcessPrivileges library, which no package registry serves. Only the members the
// installer calls: Process.GetPrivileges() and the Privilege/PrivilegeState values it reads. The
// privileges come from the process token through advapi32 (Windows only; elsewhere the call throws).
namespace ProcessPrivileges
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Token privileges the installer looks for, named as in "Se{Name}Privilege".
    /// </summary>
    public enum Privilege
    {
        Backup,
        Debug,
        Security
    }

    /// <summary>
    /// State of a privilege held by a token.
    /// </summary>
    public enum PrivilegeState
    {
        Disabled,
        Enabled,
        Removed
    }

    /// <summary>
    /// One privilege of a token and its state.
    /// </summary>
    public class PrivilegeAndAttributes
    {
        internal PrivilegeAndAttributes(Privilege privilege, PrivilegeState privilegeState)
        {
            this.Privilege = privilege;
            this.PrivilegeState = privilegeState;
        }

        /// <summary>
        /// Gets the privilege.
        /// </summary>
        public Privilege Privilege { get; private set; }

        /// <summary>
        /// Gets the privilege's state in the token.
        /// </summary>
        public PrivilegeState PrivilegeState { get; private set; }
    }

    /// <summary>
    /// Reads the privileges of a process's access token.
    /// </summary>
    public static class ProcessExtensions
    {
        private const uint TokenQuery = 0x0008;
        private const int TokenPrivilegesClass = 3;
        private const uint SePrivilegeEnabled = 0x00000002;
        private const uint SePrivilegeRemoved = 0x00000004;

        /// <summary>
        /// Lists the privileges held by the process's token that this library names; others are
        /// left out.
        /// </summary>
        public static IEnumerable<PrivilegeAndAttributes> GetPrivileges(this Process process)
        {
            IntPtr token;
            if (!OpenProcessToken(process.Handle, TokenQuery, out token))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            try
            {
                int length;
                GetTokenInformation(token, TokenPrivilegesClass, IntPtr.Zero, 0, out length);
                IntPtr buffer = Marshal.AllocHGlobal(length);
                try
                {
                    if (!GetTokenInformation(token, TokenPrivilegesClass, buffer, length, out length))
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }

                    // TOKEN_PRIVILEGES: a count, then LUID_AND_ATTRIBUTES entries (8-byte LUID, 4-byte attributes).
                    int count = Marshal.ReadInt32(buffer);
                    var result = new List<PrivilegeAndAttributes>();
                    for (int i = 0; i < count; i++)
                    {
                        IntPtr entry = IntPtr.Add(buffer, 4 + (i * 12));
                        long luid = Marshal.ReadInt64(entry);
                        uint attributes = (uint)Marshal.ReadInt32(entry, 8);
                        var name = new StringBuilder(64);
                        int nameLength = name.Capacity;
                        if (!LookupPrivilegeName(null, ref luid, name, ref nameLength))
                        {
                            continue;
                        }

                        // "SeBackupPrivilege" gives "Backup".
                        string shortName = name.ToString().Replace("Privilege", string.Empty).Substring(2);
                        Privilege privilege;
                        if (Enum.TryParse(shortName, out privilege))
                        {
                            PrivilegeState state = (attributes & SePrivilegeRemoved) != 0 ? PrivilegeState.Removed
                                : (attributes & SePrivilegeEnabled) != 0 ? PrivilegeState.Enabled : PrivilegeState.Disabled;
                            result.Add(new PrivilegeAndAttributes(privilege, state));
                        }
                    }

                    return result;
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
            finally
            {
                CloseHandle(token);
            }
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool GetTokenInformation(IntPtr tokenHandle, int tokenInformationClass, IntPtr tokenInformation, int tokenInformationLength, out int returnLength);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LookupPrivilegeName(string systemName, ref long luid, StringBuilder name, ref int nameLength);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);
    }
}
