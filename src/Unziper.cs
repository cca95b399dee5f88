using System;
using System.Diagnostics;
using System.IO;

namespace Installer
{
    /// <summary>
    /// 解压安装包
    /// </summary>
    public static class Unziper
    {
        /// <summary>
        /// Runs targetPath/7z.exe without a window to extract targetPath/PumpkinWindows.7z into
        /// targetPath, overwriting what is there, and waits until it ends. A failure is logged and
        /// thrown on.
        /// </summary>
        /// <param name="targetPath">CopyAllFile 写入压缩包和 7z.exe 的目录</param>
        public static void DecompressFileToDestDirectory(string targetPath)
        {
            try
            {
                var info = new ProcessStartInfo(Path.Combine(targetPath, "7z.exe"),
                    "x \"" + Path.Combine(targetPath, "PumpkinWindows.7z") + "\" -o\"" + targetPath + "\" -y")
                {
                    CreateNoWindow = true,
                    UseShellExecute = false
                };
                using (Process process = Process.Start(info))
                {
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        throw new Exception("7z.exe 退出码 " + process.ExitCode);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("解压缩失败" + ex.Message);
                throw;
            }
        }
    }
}
