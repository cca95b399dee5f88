// Stand-in for the 7-Zip console 7z.exe in the installer's payload: hands its arguments on to 7zz
// from Debian's 7zip package and returns its exit code.
using System.Diagnostics;
using System.Linq;

static class SevenZip
{
    static int Main(string[] args)
    {
        var info = new ProcessStartInfo("7zz", string.Join(" ", args.Select(a => "\"" + a + "\"")))
        {
            UseShellExecute = false
        };
        using (Process process = Process.Start(info))
        {
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
