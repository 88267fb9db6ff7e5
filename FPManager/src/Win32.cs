using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32;
using FPManager.View;

namespace FPManager
{
    /// <summary>
    /// Windows calls that the views share: debug output, the third-party app the success page
    /// starts, and the check of the user's Windows password.
    /// </summary>
    public static class Win32
    {
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_PROVIDER_DEFAULT = 0;
        private const string tpAppRegValue = "TPApp";

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern void OutputDebugString(string message);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool LogonUser(string userName, string domain, string password,
            int logonType, int logonProvider, out IntPtr token);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// The path of the third-party app that takes the fingerprints on, from the program's
        /// registry key, or null when it is not installed.
        /// </summary>
        public static string TPApp_Check()
        {
            try
            {
                using (RegistryKey subkey = ValidityFMAWizard.baseRegistryKey.OpenSubKey(ValidityFMAWizard.fmaSubKey))
                {
                    string path = subkey == null ? null : subkey.GetValue(tpAppRegValue) as string;
                    if (!string.IsNullOrEmpty(path) && File.Exists(path))
                    {
                        return path;
                    }
                }
            }
            catch (Exception exp)
            {
                OutputDebugString("Exception Reading Registry: " + exp.Message);
            }
            return null;
        }

        /// <summary>
        /// Checks a password against the signed-in user's Windows account. Returns 0 when it is
        /// the account's password, else the Windows error of the sign-in (1326 for a wrong
        /// password; 1327 when the account has no password and so may not sign in with one).
        /// </summary>
        public static int CheckWindowsPassword(string password)
        {
            string[] account;
            using (WindowsIdentity user = WindowsIdentity.GetCurrent())
                account = user.Name.Split('\\');
            IntPtr token;
            if (LogonUser(account[1], account[0], password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, out token))
            {
                CloseHandle(token);
                return 0;
            }
            return Marshal.GetLastWin32Error();
        }
    }
}
