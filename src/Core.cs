/*
 * Holds the static helpers an installer needs for one desktop application. They check for a Visual
 * C++ runtime through the registry or MSI and for a minimum .NET Framework release. They also
 * write, read, update and delete the application's Add/Remove Programs uninstall entry, unpack
 * embedded resources into the install folder, and create or remove shortcuts. State is shared
 * through static properties. CopyAllFile sets Version from the unpacked executable, and AddRegedit
 * and UpdateRegedit write that Version, so CopyAllFile has to run before them. GetRegedit fills
 * PreVersion, InstallPath and HasInstalled. Every registry method names the uninstall key as
 * Utils.ComputerGUID + AppName.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Win32;

namespace Installer
{
    public class Core
    {
        /// <summary>
        /// Icon file name inside the install folder; AddRegedit joins it to the setup path for
        /// DisplayIcon.
        /// </summary>
        public const string AppIco = "logo.ico";
        /// <summary>
        /// Suffix of the uninstall subkey name, after Utils.ComputerGUID, shared by all four
        /// uninstall-entry methods.
        /// </summary>
        public const string AppName = "PumpkinWindows";
        /// <summary>
        /// Start Menu folder and shortcut base name that DelMenuLnk looks for when removing
        /// shortcuts.
        /// </summary>
        public const string ControlPanelDisplayName = "南瓜电影";
        public const string Publisher = "示例软件公司";
        /// <summary>
        /// File name joined to the setup path for the UninstallString value.
        /// </summary>
        public const string UninstallExe = "Uninstaller.exe";
        /// <summary>
        /// 启动应用程序名称
        /// </summary>
        public const string StartExe = "PumpkinWindows.exe";
        /// <summary>
        /// 控制面板中显示的名称
        /// </summary>
        public const string DisplayName = "南瓜电影";
        #region VC++

        /// <summary>
        /// Probes the runtime key under WOW6432Node for version 14 or later and reports false on
        /// any exception. It never lets one escape.
        /// </summary>
        public static bool IsInstallVC1()
        {
            try
            {
                // Utils.Is64Sys picks both the registry view and the X64 or X86 subkey.
                if (Utils.Is64Sys)
                {
                    RegistryKey registryKey =
                        RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                            RegistryView.Registry64)
                            .OpenSubKey(
                                @"SOFTWARE\WOW6432Node\Microsoft\VisualStudio\14.0\VC\Runtimes\X64\");
                    if ((registryKey != null) && (registryKey.GetValue("Version") != null))
                    {
                        string version = registryKey.GetValue("Version").ToString();
                        if (string.IsNullOrWhiteSpace(version))
                        {
                            return false;
                        }
                        // Skips the first character and reads up to the first dot. For a value
                        // such as "v14.0.24215", IndexOf('.') is 3, so Substring(1, 2) gives "14"
                        // and the check passes. A value without a dot or with non-digits throws,
                        // and the catch turns that into false.
                        int i = Convert.ToInt32(version.Substring(1, version.IndexOf('.') - 1));
                        if (i >= 14) { registryKey.Close(); return true; }
                    }
                    // When the key is absent, registryKey is null here and Close throws. The catch
                    // block then returns false, so a missing key still ends as "not installed".
                    registryKey.Close();
                }
                else
                {
                    RegistryKey regKey =
                        RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                            RegistryView.Registry32)
                            .OpenSubKey(
                                @"SOFTWARE\WOW6432Node\Microsoft\VisualStudio\14.0\VC\Runtimes\X86\");
                    if ((regKey != null) && (regKey.GetValue("Version") != null))
                    {
                        string version = regKey.GetValue("Version").ToString();
                        if (string.IsNullOrWhiteSpace(version))
                        {
                            return false;
                        }
                        int i = Convert.ToInt32(version.Substring(1, version.IndexOf('.') - 1));
                        if (i >= 14) { regKey.Close(); return true; }
                    }
                    regKey.Close();
                }
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Install VC1 失败" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Same check as IsInstallVC1, but under the non-WOW6432Node path of the chosen view.
        /// Callers can try both to cover both registry layouts.
        /// </summary>
        public static bool IsInstallVC2()
        {
            try
            {
                if (Utils.Is64Sys)
                {
                    RegistryKey registryKey =
                        RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                            RegistryView.Registry64)
                            .OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\X64\");
                    if ((registryKey != null) && (registryKey.GetValue("Version") != null))
                    {
                        string version = registryKey.GetValue("Version").ToString();
                        if (string.IsNullOrWhiteSpace(version))
                        {
                            return false;
                        }
                        // Same parse as in IsInstallVC1: for "v14.0.24215" this reads "14".
                        int i = Convert.ToInt32(version.Substring(1, version.IndexOf('.') - 1));
                        if (i >= 14) { registryKey.Close(); return true; }
                    }
                    registryKey.Close();
                }
                else
                {
                    RegistryKey regKey =
                        RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                            RegistryView.Registry32)
                            .OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\X86\");
                    if ((regKey != null) && (regKey.GetValue("Version") != null))
                    {
                        string version = regKey.GetValue("Version").ToString();
                        if (string.IsNullOrWhiteSpace(version))
                        {
                            return false;
                        }
                        int i = Convert.ToInt32(version.Substring(1, version.IndexOf('.') - 1));
                        if (i >= 14) { regKey.Close(); return true; }
                    }
                    regKey.Close();
                }
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Install VC2 失败" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Asks MSI about two fixed product codes in turn and returns true as soon as one reports
        /// INSTALLSTATE_DEFAULT. Every other state, including unknown or absent, counts as not
        /// installed.
        /// </summary>
        public static bool IsInstallVcFromGUID()
        {
            if (
                Win32API.MsiQueryProductState("{13A4EE12-23EA-3371-91EE-EFB36DDFFF3E}") ==
                Win32API.INSTALLSTATE.INSTALLSTATE_DEFAULT)
            {
                return true;
            }
            if (
                Win32API.MsiQueryProductState("{F8CFEB22-A2E7-3971-9EDA-4B11EDEFC185}") ==
                Win32API.INSTALLSTATE.INSTALLSTATE_DEFAULT)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans the 32-bit uninstall list for any entry whose DisplayName starts with the keyword
        /// and returns true on the first match. Registry.LocalMachine opens the view that matches
        /// the running process.
        /// </summary>
        public static bool IsInstallVcFromRegistry()
        {
            string displayNameKeyWord = "Microsoft Visual C++ 2013 Redistributable (x86)";
            string uninstallRegistryKeyPath =
                "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
            using (RegistryKey uninstallRegistryKey = Registry.LocalMachine.OpenSubKey(uninstallRegistryKeyPath, false))
            {
                if (uninstallRegistryKey == null)
                {
                    return false;
                }
                // Empty subkey names are skipped, and so are subkeys that cannot be opened. Only a
                // prefix match on DisplayName counts.
                foreach (string subkeyName in uninstallRegistryKey.GetSubKeyNames())
                {
                    if (!string.IsNullOrEmpty(subkeyName))
                    {
                        using (RegistryKey productRegistryKey = uninstallRegistryKey.OpenSubKey(subkeyName, false))
                        {
                            if (productRegistryKey == null)
                            {
                                continue;
                            }
                            object value = productRegistryKey.GetValue("DisplayName");
                            if (null != value)
                            {
                                // StartsWith is a prefix test, so names that carry extra text
                                // after the keyword also match.
                                if (value.ToString().StartsWith(displayNameKeyWord))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// 比较已安装的.NetFramework运行环境版本号与指定版本号
        /// </summary>
        /// <param name="release"></param>
        /// <returns></returns>
        public static bool GetDotNetRelease(int release = 378389)
        {
            // Reads the Release value from the 32-bit view and returns true when it is at least
            // the requested number. A missing key or value gives false.
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine
                , RegistryView.Registry32).OpenSubKey(
                    @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                if (ndpKey != null && ndpKey.GetValue("Release") != null)
                {
                    // The direct cast expects a DWORD. A value of any other registry type throws
                    // InvalidCastException, and nothing here catches it.
                    int relNum = (int) ndpKey.GetValue("Release");
                    // Checking the release key, see https://msdn.microsoft.com/en-us/library/ee942965(v=vs.110).aspx for
                    // information on the release keys
                    return relNum >= release;
                }
                return false;
            }
        }

        /// <summary>
        /// //读取程序版本号
        /// </summary>
        public static string Version { get; private set; }

        /// <summary>
        /// 获取当前正确安装的程序的版本号
        /// </summary>
        public static string PreVersion { get; private set; }

        /// <summary>
        ///     获取当前程序的安装路径
        /// </summary>
        public static string InstallPath { get; private set; }

        /// <summary>
        ///     检测当前程序是否安装
        /// </summary>
        public static bool HasInstalled { get; private set; }

        /// <summary>
        /// 注册表写入用户卸载程序信息
        /// </summary>
        /// <param name="setupPath"></param>
        public static void AddRegedit(string setupPath)
        {
            try
            {
                // Starts from the 64-bit view and swaps in the 32-bit view on a 32-bit system. The
                // same pattern opens the root in every uninstall-entry method.
                RegistryKey currentCuLm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (!Utils.Is64Sys)
                {
                    currentCuLm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                }
                // Opening for writing under HKLM needs administrator rights. Without them
                // OpenSubKey throws, and the catch rethrows to the caller.
                RegistryKey rkLm =
                    currentCuLm.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", true);
                // An existing entry is deleted first, so values from an earlier install are not
                // carried over. DeleteSubKey throws if that entry has subkeys of its own.
                if (rkLm.OpenSubKey(Utils.ComputerGUID + AppName, true) != null)
                {
                    rkLm.DeleteSubKey(Utils.ComputerGUID + AppName);
                    rkLm.Close();
                }
                // Uninstall is opened again here because rkLm may have been closed in the branch
                // above.
                RegistryKey rk = currentCuLm.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
                    true).CreateSubKey(Utils.ComputerGUID + AppName);
                rk.SetValue("DisplayIcon", setupPath + "\\" + AppIco);
                rk.SetValue("DisplayName", DisplayName);
                // Version comes from CopyAllFile. If it is still null, SetValue throws
                // ArgumentNullException, so the file copy must come first.
                rk.SetValue("DisplayVersion", Version);
                rk.SetValue("Publisher", Publisher);
                rk.SetValue("InstallPath", setupPath);
                rk.SetValue("InstallSource", setupPath);
                rk.SetValue("UninstallString", setupPath + "\\" + UninstallExe);
                // A new GUID is written on every call, so reinstalling gives the entry a new
                // InstallGuid.
                rk.SetValue("InstallGuid", Guid.NewGuid().ToString());
                // DateTime.Now.ToString() uses the current culture's format, so the stored text
                // depends on the machine's settings.
                rk.SetValue("InstallDateTime", DateTime.Now.ToString());
                rk.Flush();
                rk.Close();
                rkLm.Close();
                currentCuLm.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 读取注册表用户卸载程序信息
        /// 如果已经安装则HasInstalled=true
        /// </summary>
        internal static void GetRegedit()
        {
            try
            {
                // Same view selection as AddRegedit, so the read finds the key AddRegedit wrote.
                RegistryKey currentCuLm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (!Utils.Is64Sys)
                {
                    currentCuLm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                }
                RegistryKey rkLm =
                    currentCuLm.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", true);
                // Opened writable although only read, so this also needs write access to HKLM. An
                // access failure sets HasInstalled to false and is rethrown.
                RegistryKey rk = rkLm.OpenSubKey(Utils.ComputerGUID + AppName, true);
                // No entry means not installed. PreVersion and InstallPath keep whatever values
                // they had before.
                if (rk == null)
                {
                    currentCuLm.Close();
                    HasInstalled = false;
                    return;
                }
                object preVersion = rk.GetValue("DisplayVersion");
                // If DisplayVersion or InstallPath is missing, ToString on null throws. The catch
                // then sets HasInstalled to false and rethrows.
                PreVersion = preVersion.ToString();
                object installPath = rk.GetValue("InstallPath");
                InstallPath = installPath.ToString();

                // An empty InstallPath value falls back to the process's current directory.
                if (string.IsNullOrWhiteSpace(InstallPath))
                {
                    InstallPath = Directory.GetCurrentDirectory();
                }
                rk.Close();
                rkLm.Close();
                currentCuLm.Close();

                HasInstalled = true;
            }
            catch (Exception)
            {
                HasInstalled = false;
                throw;
            }
        }

        /// <summary>
        /// 更新注册表信息 日期和版本号
        /// </summary>
        public static void UpdateRegedit()
        {
            // Rewrites only DisplayVersion and InstallDateTime on an existing entry. It needs
            // Version to be set, as AddRegedit does.
            try
            {
                RegistryKey currentCuLm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (!Utils.Is64Sys)
                {
                    currentCuLm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                }
                RegistryKey rkLm =
                    currentCuLm.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", true);
                RegistryKey rk = rkLm.OpenSubKey(Utils.ComputerGUID + AppName, true);
                // With no entry it returns quietly and creates nothing, so call AddRegedit for a
                // fresh install.
                if (rk == null)
                {
                    currentCuLm.Close();
                    return;
                }
                rk.SetValue("DisplayVersion", Version);
                rk.SetValue("InstallDateTime", DateTime.Now.ToString());
                rk.Close();
                rkLm.Close();
                currentCuLm.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 安装文件
        /// </summary>
        /// <param name="targetPath"></param>
        /// <param name="progress"></param>
        public static void CopyAllFile(string targetPath, Action<int, string> progress)
        {
            // The progress callback receives 40, 50 and 60 in this order, so it must be non-null.
            progress(40, "拷贝文件...");
            // Embedded resource names start with the default namespace and folder, then the
            // relative path with dots in place of separators. Only names containing this prefix
            // are unpacked.
            var strRoot = "Installer.Installexe";
            var assemblyNames = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            for (int i = 0; i < assemblyNames.Length; i++)
            {
                var s = assemblyNames[i];
                if (s.Contains(strRoot))
                {
                    // Removing the prefix and splitting on dots gives the pieces, for example
                    // "sub.a.dll" becomes ["sub","a","dll"]. AssemblyNameConvetPath rebuilds them
                    // from the last piece backwards.
                    string[] strings = s.Replace(strRoot + ".", "").Split('.');
                    string sourceFile = string.Empty;
                    if (AssemblyNameConvetPath(targetPath, strings, ref sourceFile, strings.Length - 1))
                    {
                        CopyEmbedFile(targetPath, sourceFile, s);
                    }
                }
            }
            progress(50, "正在解压缩文件...");
            // Unpacking runs only after every embedded file has been written, because it works on
            // the copied files in targetPath.
            Unziper.DecompressFileToDestDirectory(targetPath);
            // Reads the version from the unpacked StartExe. If that file is absent, GetVersionInfo
            // throws FileNotFoundException and the rest is skipped.
            Version = FileVersionInfo.GetVersionInfo(targetPath + "/" + StartExe).FileVersion;
            // The archive and its tool files are removed once they have been used. File.Delete
            // does not throw when a file is already gone.
            File.Delete(targetPath + "/PumpkinWindows.7z");
            File.Delete(targetPath + "/7z.dll");
            File.Delete(targetPath + "/7z.exe");
            progress(60, "清理文件...");
        }

        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="targetPath"></param>
        /// <param name="sourceFile"></param>
        /// <param name="assemblyName"></param>
        public static void CopyEmbedFile(string targetPath, string sourceFile ,string assemblyName)
        {
            Stream mystream = Assembly.GetExecutingAssembly().GetManifestResourceStream(assemblyName);
            // Path.GetDirectoryName gives "sub" for "sub/a.dll" and an empty string for "a.dll".
            // In the empty case dir is just targetPath plus a slash.
            string dir = targetPath + "/" + Path.GetDirectoryName(sourceFile);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // The whole resource is held in memory, and FileMode.Create overwrites an existing
            // file. Errors here are logged and thrown on, so a failed file stops the install. A
            // failure in CreateDirectory above is not caught.
            try
            {
                byte[] MyData = new byte[mystream.Length];
                // A single Read call fills the buffer, relying on a manifest resource stream
                // returning its full length at once.
                mystream.Read(MyData, 0, MyData.Length);
                mystream.Seek(0, SeekOrigin.Begin);
                using (FileStream fs = new FileStream(targetPath + "/" + sourceFile, FileMode.Create))
                using (BinaryWriter w = new BinaryWriter(fs))
                {
                    w.Write(MyData);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("CopyEmbedFile 失败" + ex.Message);
                throw;
            }
            finally
            {
                mystream.Dispose();
            }
        }

        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="targetPath"></param>
        /// <param name="sourceFile"></param>
        public static void CopyResourceFile(string targetPath, string sourceFile)
        {
            // Loads a WPF resource through a pack URI relative to this assembly's Resources
            // folder, so sourceFile is a path under that folder.
            Stream mystream =
                Application.GetResourceStream(new Uri("/Installer;component/Resources/" + sourceFile, UriKind.Relative))
                    .Stream;
            if (!Directory.Exists(targetPath + "/" + Path.GetDirectoryName(sourceFile)))
            {
                Directory.CreateDirectory(targetPath + "/" + Path.GetDirectoryName(sourceFile));
            }
            // Unlike CopyEmbedFile, write failures here are only logged and not rethrown, so the
            // caller cannot tell a missing file from success.
            try
            {
                byte[] MyData = new byte[mystream.Length];
                mystream.Read(MyData, 0, MyData.Length);
                mystream.Seek(0, SeekOrigin.Begin);
                FileStream fs = new FileStream(targetPath + "/" + sourceFile, FileMode.Create);
                BinaryWriter w = new BinaryWriter(fs);
                w.Write(MyData);
                w.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("CopyResourceFile 失败" + ex.Message);
            }
        }

        /// <summary>
        /// 迭代查找符合条件的资源名称
        /// </summary>
        /// <param name="targetPath"></param>
        /// <param name="str"></param>
        /// <param name="fileName"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private static bool AssemblyNameConvetPath(string targetPath, string[] str, ref string fileName, int index)
        {
            // Works from the last piece towards the first. At each step it either stops with a
            // path that has an extension, or glues the next earlier piece on with "/" or ".". A
            // plain file name needs at least three pieces before a "/" is used, and a name whose
            // extension contains "config" needs four.
            string path = "";
            if (index >= str.Length)
                return false;
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                path = targetPath + "/" + fileName;
            }
            try
            {
                // An empty path throws here on the first call, which sends control into the catch
                // block to seed fileName with the last piece.
                Path.GetFullPath(path);
                if (string.IsNullOrWhiteSpace(Path.GetExtension(path)))
                    throw new Exception();
                // Success needs both an extension and every piece used (index below zero). A file
                // in a folder must keep recursing until the folder name is attached.
                if (index >= 0)
                    throw new Exception();
                return true;
            }
            catch
            {
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    fileName = str[index];
                }
                else if (!(Path.GetExtension(fileName) != null && Path.GetExtension(fileName).Contains("config")) && index <= str.Length - 3 && str.Length >= 3)
                {
                    fileName = str[index] + "/" + fileName;
                }
                else if ((Path.GetExtension(fileName) != null && Path.GetExtension(fileName).Contains("config")) && index <= str.Length - 4 && str.Length >= 4)
                {
                    fileName = str[index] + "/" + fileName;
                }
                else
                {
                    // Dot branch: for ["PumpkinWindows","7z"], index 0 joins "PumpkinWindows" and
                    // "7z" into "PumpkinWindows.7z", which then succeeds at index -1.
                    fileName = str[index] + "." + fileName;
                }
                return AssemblyNameConvetPath(targetPath, str, ref fileName, index - 1);
            }
        }

        /// <summary>
        /// 在桌面创建程序快捷方式
        /// </summary>
        /// <param name="targetFile"></param>
        public static void CreateShortcut(string targetFile)
        {
            // Creates the desktop link through the WScript.Shell COM object with late binding.
            // Save overwrites an existing link of the same name.
            var desktopDir = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // DelDesktopLnk removes a link by this same name, so the two must stay in step.
            string shortcutPath = desktopDir + "\\" + "南瓜电影.lnk";
            dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
            dynamic shortcut = shell.CreateShortcut(shortcutPath);
            // No IconLocation is set here, so the link shows the target's own icon.
            shortcut.TargetPath = targetFile + "\\PumpkinWindows.exe";
            shortcut.WorkingDirectory = targetFile;
            shortcut.Save();
        }

        /// <summary>
        /// 在程序组目录创建快捷方式
        /// </summary>
        /// <param name="targetPath">文件目录</param>
        /// <param name="menuName">菜单名可为空</param>
        public static void CreateProgramsShortcut(string targetPath, string menuName)
        {
            // SpecialFolder.StartMenu is the per-user Start Menu root, and the optional menuName
            // adds a subfolder below it.
            string shortcutPath = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
            dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
            // DelMenuLnk only looks in a subfolder named ControlPanelDisplayName. Shortcuts made
            // with any other menuName, or with none, are not removed by it.
            if (!string.IsNullOrEmpty(menuName))
            {
                shortcutPath = shortcutPath + "\\" + menuName;
                if (!Directory.Exists(shortcutPath))
                {
                    Directory.CreateDirectory(shortcutPath);
                }
            }
            shortcutPath = shortcutPath + "\\" + "南瓜电影.lnk";
            dynamic shortcut = shell.CreateShortcut(shortcutPath);
            shortcut.TargetPath = targetPath + "\\PumpkinWindows.exe";
            shortcut.IconLocation = targetPath + "\\logo.ico";
            shortcut.WorkingDirectory = targetPath;
            shortcut.Save();
        }

        /// <summary>
        /// 在程序组目录创建卸载程序快捷方式
        /// </summary>
        /// <param name="targetPath">文件目录</param>
        /// <param name="menuName">菜单名可为空</param>
        public static void CreateProgramsUninstallShortcut(string targetPath, string menuName)
        {
            // Same placement rules as CreateProgramsShortcut. This link's name "卸载南瓜电影.lnk"
            // matches the second file DelMenuLnk deletes.
            string shortcutPath = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
            dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
            if (!string.IsNullOrEmpty(menuName))
            {
                shortcutPath = shortcutPath + "\\" + menuName;
                if (!Directory.Exists(shortcutPath))
                {
                    Directory.CreateDirectory(shortcutPath);
                }
            }
            shortcutPath = shortcutPath + "\\" + "卸载南瓜电影.lnk";
            dynamic shortcut = shell.CreateShortcut(shortcutPath);
            shortcut.TargetPath = targetPath + "\\" + "Uninstaller.exe";
            shortcut.WorkingDirectory = targetPath;
            shortcut.Save();
        }

        /// <summary>
        /// Removes the uninstall entry. Unlike AddRegedit and UpdateRegedit, errors here are logged
        /// and swallowed, so an uninstall carries on even if the key cannot be deleted.
        /// </summary>
        public static void DelRegedit()
        {
            try
            {
                RegistryKey currentCuLm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (!Utils.Is64Sys)
                {
                    currentCuLm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                }
                RegistryKey rkLm =
                    currentCuLm.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", true);
                RegistryKey rk = rkLm.OpenSubKey(Utils.ComputerGUID + AppName, true);
                if (rk == null)
                {
                    currentCuLm.Close();
                    return;
                }
                // Both branches delete the same subkey. They differ only in which handles are
                // closed afterwards.
                if (rk.ValueCount > 0)
                {
                    rkLm.DeleteSubKey(Utils.ComputerGUID + AppName);
                    rk.Close();
                    rkLm.Close();
                    currentCuLm.Close();
                }
                else
                {
                    rkLm.DeleteSubKey(Utils.ComputerGUID + AppName);
                    rkLm.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(@"删除注册表失败: " + ex.Message);
            }
        }

        /// <summary>
        /// Deletes only the desktop link name that CreateShortcut writes. A missing link is
        /// skipped.
        /// </summary>
        public static void DelDesktopLnk()
        {
            string desktopDir = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            if (File.Exists(desktopDir + "\\南瓜电影.lnk"))
            {
                File.Delete(desktopDir + "\\南瓜电影.lnk");
            }
        }

        /// <summary>
        /// Deletes both Start Menu links before the folder, because Directory.Delete without the
        /// recursive flag throws IOException on a non-empty folder. Any other file left in that
        /// folder makes this method throw.
        /// </summary>
        public static void DelMenuLnk()
        {
            string menuDir = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
            if (File.Exists(menuDir + "\\" + ControlPanelDisplayName + "\\" + ControlPanelDisplayName + ".lnk"))
            {
                File.Delete(menuDir + "\\" + ControlPanelDisplayName + "\\" + ControlPanelDisplayName + ".lnk");
            }
            if (File.Exists(menuDir + "\\" + ControlPanelDisplayName + "\\卸载" + ControlPanelDisplayName + ".lnk"))
            {
                File.Delete(menuDir + "\\" + ControlPanelDisplayName + "\\卸载" + ControlPanelDisplayName + ".lnk");
            }
            if (Directory.Exists(menuDir + "\\" + ControlPanelDisplayName))
            {
                Directory.Delete(menuDir + "\\" + ControlPanelDisplayName);
            }
        }
    }
}
