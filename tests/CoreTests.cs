/*
 * xUnit tests that run Core against a private Mono registry and temporary folders rather than the
 * machine's own state. The static constructor creates the registry in a new folder before any test
 * reads it. All tests share that registry and Core's static properties, so parallel runs are off.
 * Each test plants values with SetValue, calls Core and asserts what it returns or leaves behind;
 * Entry opens the uninstall key that Core writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;

// The tests share one registry and Core's static properties.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Installer.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// Random for each run. Entry builds the name of Core's uninstall key from this value and
        /// AppName.
        /// </summary>
        private static readonly string MachineGuid = Guid.NewGuid().ToString();

        static CoreTests()
        {
            // A fresh Mono registry before the first registry call, holding what every Windows
            // registry has: the Uninstall key and the MachineGuid.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewDir());
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall").Close();
            SetValue(@"SOFTWARE\Microsoft\Cryptography", "MachineGuid", MachineGuid);
        }

        private static string NewDir()
        {
            // Returns a new, uniquely named folder under the temp path on every call; nothing here
            // deletes it afterwards.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "installer-tests", Guid.NewGuid().ToString())).FullName;
        }

        private static void SetValue(string key, string name, object value)
        {
            // CreateSubKey opens the key if it exists and creates it otherwise, so a test can set
            // values whether or not an earlier test made the key.
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
            {
                k.SetValue(name, value);
            }
        }

        /// <summary>
        /// Opened writable so tests can plant and delete values in the entry; the tests expect it
        /// to exist when they call this.
        /// </summary>
        private static RegistryKey Entry()
        {
            return Registry.LocalMachine.OpenSubKey(
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + MachineGuid + Core.AppName, true);
        }

        [Fact]
        public void VcRuntimeKeysNeedMajorVersion14()
        {
            // Only major version 14 counts: "v14.0.24215" passes and "v12.0" fails. IsInstallVC1
            // reads only the WOW6432Node key and IsInstallVC2 reads only the native key.
            const string wow = @"SOFTWARE\WOW6432Node\Microsoft\VisualStudio\14.0\VC\Runtimes\X64\";
            const string native = @"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\X64\";
            Assert.False(Core.IsInstallVC1());
            Assert.False(Core.IsInstallVC2());

            SetValue(wow, "Version", "v14.0.24215");
            Assert.True(Core.IsInstallVC1());
            Assert.False(Core.IsInstallVC2());
            SetValue(wow, "Version", "v12.0");
            Assert.False(Core.IsInstallVC1());

            SetValue(native, "Version", "v14.0.24215");
            Assert.True(Core.IsInstallVC2());
            SetValue(native, "Version", "v12.0");
            Assert.False(Core.IsInstallVC2());
        }

        [Fact]
        public void VcRedistributableFoundByDisplayNamePrefix()
        {
            // A display name with the 2015 prefix alone leaves the check false. It turns true only
            // once a 2013 entry is also present under the same key.
            const string uninstall = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\";
            SetValue(uninstall + "{vc2015}", "DisplayName", "Microsoft Visual C++ 2015 Redistributable (x86) - 14.0.24215");
            Assert.False(Core.IsInstallVcFromRegistry());
            SetValue(uninstall + "{vc2013}", "DisplayName", "Microsoft Visual C++ 2013 Redistributable (x86) - 12.0.30501");
            Assert.True(Core.IsInstallVcFromRegistry());
        }

        [Fact]
        public void VcFoundByEitherMsiProductCode()
        {
            // MSI_PRODUCTS points at a product list file, and each write replaces its content. The
            // first code fails, while either of the two later codes passes on its own.
            string list = Path.Combine(NewDir(), "products");
            Environment.SetEnvironmentVariable("MSI_PRODUCTS", list);
            File.WriteAllText(list, "{00000000-0000-0000-0000-000000000000}\n");
            Assert.False(Core.IsInstallVcFromGUID());
            File.WriteAllText(list, "{13A4EE12-23EA-3371-91EE-EFB36DDFFF3E}\n");
            Assert.True(Core.IsInstallVcFromGUID());
            File.WriteAllText(list, "{F8CFEB22-A2E7-3971-9EDA-4B11EDEFC185}\n");
            Assert.True(Core.IsInstallVcFromGUID());
        }

        [Fact]
        public void DotNetReleaseAtLeastTheRequested()
        {
            // The first assertion needs Release to be absent. The values show the threshold:
            // 378388 fails, while 378389 and anything above, such as 461808, pass.
            const string ndp = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";
            Assert.False(Core.GetDotNetRelease());
            SetValue(ndp, "Release", 378389);
            Assert.True(Core.GetDotNetRelease());
            SetValue(ndp, "Release", 461808);
            Assert.True(Core.GetDotNetRelease());
            SetValue(ndp, "Release", 378388);
            Assert.False(Core.GetDotNetRelease());
        }

        [Fact]
        public void CopyAllFileUnpacksTheClient()
        {
            // A copy reports exactly the percents 40, 50 and 60. It leaves the start executable in
            // the folder, deletes the archive and extractor, and sets Version.
            string dir = NewDir();
            var steps = new List<int>();
            Core.CopyAllFile(dir, (percent, text) => steps.Add(percent));
            Assert.Equal(new[] { 40, 50, 60 }, steps);
            Assert.True(File.Exists(Path.Combine(dir, Core.StartExe)));
            Assert.Equal("1.0.3.7", Core.Version);
            Assert.False(File.Exists(Path.Combine(dir, "PumpkinWindows.7z")));
            Assert.False(File.Exists(Path.Combine(dir, "7z.exe")));
        }

        [Fact]
        public void UninstallEntryIsWrittenReadUpdatedAndDeleted()
        {
            // The second AddRegedit drops the planted Stale value, so AddRegedit replaces the
            // whole entry instead of adding to it. GetRegedit then reads back Version and dir.
            string dir = NewDir();
            Core.CopyAllFile(dir, (percent, text) => { });
            Core.AddRegedit(NewDir());
            Entry().SetValue("Stale", "from an earlier install");
            Core.AddRegedit(dir);
            Assert.Null(Entry().GetValue("Stale"));
            Core.GetRegedit();
            Assert.True(Core.HasInstalled);
            Assert.Equal(Core.Version, Core.PreVersion);
            Assert.Equal(dir, Core.InstallPath);

            // UpdateRegedit rewrites DisplayVersion from "0.9" back to Version and keeps the
            // recorded path.
            Entry().SetValue("DisplayVersion", "0.9");
            Core.UpdateRegedit();
            Core.GetRegedit();
            Assert.Equal(Core.Version, Core.PreVersion);
            Assert.Equal(dir, Core.InstallPath);

            // Once DisplayVersion is removed, GetRegedit throws NullReferenceException and
            // HasInstalled reads false.
            Entry().DeleteValue("DisplayVersion");
            Assert.Throws<NullReferenceException>(() => Core.GetRegedit());
            Assert.False(Core.HasInstalled);

            // After DelRegedit removes the entry, GetRegedit reports not installed and does not
            // throw.
            Core.AddRegedit(dir);
            Core.DelRegedit();
            Core.GetRegedit();
            Assert.False(Core.HasInstalled);
        }

        [Fact]
        public void DelDesktopLnkRemovesTheShortcut()
        {
            string desktop = NewDir();
            // The desktop is pointed at a new folder holding an empty shortcut file, and the test
            // passes only if DelDesktopLnk deletes that file by name.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            string shortcut = Path.Combine(desktop, "南瓜电影.lnk");
            File.WriteAllText(shortcut, "");
            Core.DelDesktopLnk();
            Assert.False(File.Exists(shortcut));
        }
    }
}
