using System;
using Microsoft.Win32;

namespace Installer
{
    /// <summary>
    /// 系统信息
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// 操作系统是否为64位, chooses the registry view for the VC++ checks and the Uninstall entry.
        /// </summary>
        public static bool Is64Sys
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        /// <summary>
        /// 本机标识: the MachineGuid under HKLM\SOFTWARE\Microsoft\Cryptography in the 64-bit view,
        /// the same on every run. Core prefixes the Uninstall key name with it.
        /// </summary>
        public static string ComputerGUID
        {
            get
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                    .OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                {
                    return key.GetValue("MachineGuid").ToString();
                }
            }
        }
    }
}
