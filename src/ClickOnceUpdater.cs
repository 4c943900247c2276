using System.Diagnostics;
using System.IO;
using AutoUpdaterDotNET;

namespace SharpForth {
    class ClickOnceUpdater
    {
        internal static void VisitWebsite(string Url)
        {
            // Start the default Internet browser process
            // to access and display the specified URL.
            Process.Start(Url);
        }

        internal static void AutoUpdate()
        {

            var appCast = @"https://updates.example/SharpForth/SharpForthLatest.xml";
            // A fresh random folder on each call keeps this download apart from files left by
            // earlier runs.
            var downloadDir = Path.Combine(Path.GetTempPath(), "AutoUpdater_" + Path.GetRandomFileName());

            // Ensure the download dir exists.
            Directory.CreateDirectory(downloadDir);

            // Specify DownloadPath to ensure deterministic behavior.
            // https://github.com/ravibpatel/AutoUpdater.NET/issues/43
            AutoUpdater.DownloadPath = downloadDir;
            // Mandatory hides the skip and remind-later choices, so the user must update.
            AutoUpdater.Mandatory = true;
            AutoUpdater.Start(appCast, null);
        }
    }
}
