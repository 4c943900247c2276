using System;
using System.Diagnostics;
using System.IO;

namespace SharpForth.Tests
{
    /// <summary>
    /// Starts the built SharpForth.exe under mono as a user does, pipes Forth to it and returns what it prints.
    /// </summary>
    internal static class SharpForthRun
    {
        /// <summary>
        /// What the program prints after its welcome, " · Loaded: N Words." and the first prompt, with no carriage returns.
        /// </summary>
        internal static string Output(string input, string arguments = "")
        {
            string output = Run(input, arguments, out _);
            // Skips past the first prompt, which is 5 characters, and drops carriage returns so
            // tests can match \n.
            return output.Substring(output.IndexOf("#4th>") + 5).Replace("\r", "");
        }

        internal static string Run(string input, string arguments, out int exitCode)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SharpForth.exe");
            // Only the exe path is quoted here. Arguments go in as given, so callers quote their
            // own paths.
            var info = new ProcessStartInfo("mono", $"\"{exe}\" {arguments}")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(info))
            {
                // Reading starts before the input is written, so a full output pipe cannot stall
                // the child.
                var output = process.StandardOutput.ReadToEndAsync();
                process.StandardInput.Write(input);
                // Closing input gives the end of input that makes SharpForth shut down.
                process.StandardInput.Close();
                // After a minute the process is killed, and the second wait lets ExitCode be read.
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                    process.WaitForExit();
                }

                exitCode = process.ExitCode;
                return output.Result;
            }
        }
    }
}
