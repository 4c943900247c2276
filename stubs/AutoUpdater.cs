// Stand-in for AutoUpdater.NET (namespace AutoUpdaterDotNET), which the package registry does not serve.
// It holds only the members that src/ClickOnceUpdater.cs calls, makes no network call and offers no update.
using System.Reflection;

namespace AutoUpdaterDotNET
{
    public static class AutoUpdater
    {
        public static string DownloadPath { get; set; }

        public static bool Mandatory { get; set; }

        public static void Start(string appCast, Assembly myAssembly = null)
        {
        }
    }
}
