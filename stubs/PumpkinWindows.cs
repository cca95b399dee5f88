// Stand-in for the client PumpkinWindows.exe that the installer installs: a tiny program whose only
// use here is its file version, which Core.CopyAllFile reads with FileVersionInfo.
using System.Reflection;

[assembly: AssemblyFileVersion("1.0.3.7")]

static class PumpkinWindows
{
    static void Main()
    {
        System.Console.WriteLine("南瓜电影 " + typeof(PumpkinWindows).Assembly.GetName().Version);
    }
}
