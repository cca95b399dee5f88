/*
 * Drives Core from the command line the way a setup program and an uninstaller would. Main picks
 * install or uninstall from the arguments, and every Core call goes through Run, so a call that
 * throws is reported and the sequence goes on. Install prints the environment checks and then
 * calls GetRegedit, whose result fills HasInstalled, PreVersion and InstallPath. It then either
 * updates the recorded install or copies into the given folder and registers it. Both actions call
 * GetRegedit again at the end to report the state they left behind.
 */
using System;
using Installer;

namespace Example
{
    /// <summary>
    /// 安装程序示例: calls Core as an installer and an uninstaller do.
    /// Example.exe install DIR | Example.exe uninstall
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Any other argument shape returns 1, for example "install" with no folder or "uninstall
        /// x". Both actions return 0 even when steps inside them fail, because Run catches their
        /// exceptions.
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "install")
            {
                Install(args[1]);
            }
            else if (args.Length == 1 && args[0] == "uninstall")
            {
                Uninstall();
            }
            else
            {
                Console.WriteLine("用法: Example.exe install DIR | Example.exe uninstall");
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 检测运行环境, 安装或更新文件, 写入注册表, 创建快捷方式
        /// </summary>
        private static void Install(string dir)
        {
            Print("IsInstallVC1", Core.IsInstallVC1);
            Print("IsInstallVC2", Core.IsInstallVC2);
            Print("IsInstallVcFromGUID", Core.IsInstallVcFromGUID);
            Print("IsInstallVcFromRegistry", Core.IsInstallVcFromRegistry);
            Print("GetDotNetRelease", () => Core.GetDotNetRelease());
            // Shared by both copy calls below, so each progress report prints as a line such as
            // "40% text".
            Action<int, string> progress = (percent, text) => Console.WriteLine(percent + "% " + text);
            // HasInstalled, PreVersion and InstallPath are read right after this call, so it must
            // run before the branch.
            Run("GetRegedit", Core.GetRegedit);
            if (Core.HasInstalled)
            {
                Console.WriteLine("更新 " + Core.PreVersion + ": " + Core.InstallPath);
                // An update ignores dir and copies into the recorded InstallPath. The registry is
                // updated only when the copy did not throw.
                if (Run("CopyAllFile", () => Core.CopyAllFile(Core.InstallPath, progress)))
                {
                    Run("UpdateRegedit", Core.UpdateRegedit);
                }
            }
            else if (Run("CopyAllFile", () => Core.CopyAllFile(dir, progress)))
            {
                Run("AddRegedit", () => Core.AddRegedit(dir));
                Run("CreateShortcut", () => Core.CreateShortcut(dir));
                Run("CreateProgramsShortcut", () => Core.CreateProgramsShortcut(dir, Core.ControlPanelDisplayName));
                Run("CreateProgramsUninstallShortcut",
                    () => Core.CreateProgramsUninstallShortcut(dir, Core.ControlPanelDisplayName));
            }
            Run("GetRegedit", Core.GetRegedit);
            Console.WriteLine(Core.HasInstalled ? "已安装 " + Core.PreVersion + ": " + Core.InstallPath : "未安装");
        }

        /// <summary>
        /// 删除注册表和快捷方式
        /// </summary>
        private static void Uninstall()
        {
            // Only the registry entry and the shortcuts are removed here; the copied files stay in
            // place.
            Run("DelRegedit", Core.DelRegedit);
            Run("DelDesktopLnk", Core.DelDesktopLnk);
            Run("DelMenuLnk", Core.DelMenuLnk);
            Run("GetRegedit", Core.GetRegedit);
            Console.WriteLine(Core.HasInstalled ? "仍已安装 " + Core.InstallPath : "已卸载");
        }

        /// <summary>
        /// Because the check is invoked inside Run, a check that throws prints as a failure instead
        /// of ending Install.
        /// </summary>
        private static void Print(string name, Func<bool> check)
        {
            Run(name, () => Console.WriteLine(name + ": " + check()));
        }

        /// <summary>
        /// Catches every exception, prints the step name with the message and returns false.
        /// Callers use the result to run dependent steps only after success.
        /// </summary>
        private static bool Run(string name, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(name + " 失败" + ex.Message);
                return false;
            }
        }
    }
}
