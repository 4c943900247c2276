/*
 * Checks command-line files, LOAD-FILE, LIST-FILES and LOAD-URL against files in a temporary
 * folder and a local HTTP listener. Each instance creates its own folder in the constructor and
 * deletes it with its contents in Dispose. The expected "Reading N characters" lines follow from
 * the text that the tests write.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace SharpForth.Tests
{
    public class LoadTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix keeps each test instance's folder apart from every other.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "SharpForthLoadTests_" + Guid.NewGuid().ToString("N"));

        public LoadTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Writes the text to the test folder and returns the full path, which goes into the Forth
        /// input or the arguments.
        /// </summary>
        private string Write(string name, string text)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void LoadsTheFilesNamedOnTheCommandLineInTheirOrder()
        {
            string first = Write("first.f", ": GREET 42 . ;\n");
            string second = Write("second.f", "GREET\n");

            // The paths are quoted so each argument stays whole. GREET, defined in the first file,
            // runs from the second, and its 42 is printed before the piped 7.
            Assert.Contains("42 7 ", SharpForthRun.Output("7 .\n", $"\"{first}\" \"{second}\""));
        }

        [Fact]
        public void LoadFileReadsAnyLineEndsAndQuotedPaths()
        {
            // Each CRLF line counts its two end characters: 16+2 and 14+2 make 34. TWICE gives 42,
            // and THRICE turns that into 126.
            string crlf = Write("crlf.f", ": TWICE 21 2 * ;\r\n: THRICE 3 * ;\r\n");
            string open = Write("open.f", "7 8 + .");
            // This path is never written, so loading it reports not found and leaves 0.
            string missing = Path.Combine(folder, "missing.f");

            // Each load leaves a flag that the following . prints: -1 on success, 0 on failure.
            // open.f has no final newline and is named once in double quotes and once in single
            // quotes.
            string output = SharpForthRun.Output($"LOAD-FILE {crlf} .\nTWICE THRICE .\nLOAD-FILE \"{open}\" .\nLOAD-FILE '{open}' .\nLOAD-FILE {missing} .\n");

            Assert.Contains("Reading 34 characters\n-1 ", output);
            Assert.Contains("126 ", output);
            Assert.Contains("Reading 7 characters\n-1 15 Reading 7 characters\n-1 15 ", output);
            Assert.Contains($"Error: File '{missing}' not found.\n0 ", output);
        }

        [Fact]
        public void ListFilesNamesTheFilesOfAFolder()
        {
            Write("a.f", "");
            Write("b.f", "");
            Write("c.txt", "");

            string output = SharpForthRun.Output($"LIST-FILES {folder} .\nLIST-FILES {folder}/none .\n");

            // The c.txt line shows that files of any extension are listed. The listing ends with a
            // blank line before the -1 flag.
            Assert.Contains("Listing 3 files\n", output);
            Assert.Contains(" a.f\n", output);
            Assert.Contains(" b.f\n", output);
            Assert.Contains(" c.txt\n", output);
            Assert.Contains("\n\n-1 ", output);
            Assert.Contains($"Error: Directory '{folder}/none' not found.\n0 ", output);
        }

        [Fact]
        public void LoadUrlReadsAPageFromAServer()
        {
            // Port 0 makes the system choose a free port. Its number is read, and the port is
            // released so that HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var server = new HttpListener();
            server.Prefixes.Add($"http://127.0.0.1:{port}/");
            server.Start();
            Task.Run(() =>
            {
                while (server.IsListening)
                {
                    var context = server.GetContext();
                    string path = context.Request.Url.AbsolutePath;
                    // wide.f holds a backslash comment of 50000 é characters. That is 50002
                    // characters but 100002 UTF-8 bytes, so the count shows that characters are
                    // reported.
                    byte[] page = Encoding.UTF8.GetBytes(path == "/wide.f" ? "\\" + new string('\u00e9', 50000) + "\n" : ": FROMWEB 99 . ;\n");
                    // Only /none.f answers 404; every other path, lib.f included, gets 200 and the
                    // FROMWEB page.
                    context.Response.StatusCode = path == "/none.f" ? 404 : 200;
                    context.Response.OutputStream.Write(page, 0, page.Length);
                    context.Response.Close();
                }
            });

            try
            {
                string output = SharpForthRun.Output($"LOAD-URL http://127.0.0.1:{port}/lib.f .\nFROMWEB LOAD-URL http://127.0.0.1:{port}/none.f . LOAD-URL not-a-url .\nLOAD-URL http://127.0.0.1:{port}/wide.f .\n");

                // The FROMWEB page is 17 characters long. Both the 404 response and the text that
                // is no URL are reported as not found and leave 0.
                Assert.Contains("200 OK\nReading 17 characters\n-1 ", output);
                Assert.Contains("99 \nError: Url 'http://127.0.0.1:", output);
                Assert.Contains("/none.f' not found.\n0 \nError: Url 'not-a-url' not found.\n0 ", output);
                Assert.Contains("Reading 50002 characters\n-1 ", output);
            }
            finally
            {
                // Closing in finally stops the listener even when an assertion fails.
                server.Close();
            }
        }
    }
}
