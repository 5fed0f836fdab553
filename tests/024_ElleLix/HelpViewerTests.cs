using System.Diagnostics;
using System.IO;
using ElleLix.HistClient.Util.Common;
using Microsoft.Win32;
using Xunit;

namespace Tests.HelpViewerPart
{
    public class HelpViewerTests
    {
        /// <summary>
        /// Runs the example program, which calls ShowHelpDoc, and returns the link that Process.Start
        /// was asked to open, read from Mono's process log.
        /// </summary>
        static string OpenedLink(string args)
        {
            TestPaths.IsolateRegistry();
            var info = new ProcessStartInfo("mono", Path.Combine(TestPaths.Bin, "HelpViewer.exe") + " " + args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["MONO_LOG_LEVEL"] = "debug";
            info.EnvironmentVariables["MONO_LOG_MASK"] = "io-layer";
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                const string marker = "Couldn't find executable ";
                foreach (string line in output.Split('\n'))
                    if (line.Contains(marker))
                        return line.Substring(line.IndexOf(marker) + marker.Length).Trim();
                return output;
            }
        }

        [Fact]
        public void ShowHelpDocOpensTheLinkBuiltFromItsArguments()
        {
            Assert.Equal("https://localhost:5000/Docs/topic1/10/11", OpenedLink("topic1 NoSuchProduct /Docs/"));
        }

        [Fact]
        public void ShowHelpDocTakesHostPortAndFolderFromTheProductKey()
        {
            TestPaths.IsolateRegistry();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(HelpViewerConstants.HVRegistry + "SampleHistorian"))
            {
                key.SetValue(HelpViewerConstants.subKeyHostName, "helphost");
                key.SetValue(HelpViewerConstants.subKeyHelpPortNumber, "8080");
            }
            Assert.Equal("https://helphost:8080/Folder/t2/10/11", OpenedLink("t2 SampleHistorian /Folder/ ignored 1"));
        }
    }
}
