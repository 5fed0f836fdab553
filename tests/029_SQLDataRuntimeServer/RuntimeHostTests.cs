using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.SQLDataRuntimePart
{
    /// <summary>
    /// The SQL data runtime object started in the stand-in runtime host as a user starts it: the host's settings file,
    /// then commands on standard input. SQL Server can't be had here: the object's server is this machine, where none
    /// listens, so its connection attempts fail.
    /// </summary>
    public class RuntimeHostTests : IDisposable
    {
        const string Settings =
            "tagname SQLData_001\n" +
            "me.ServerName String localhost\n" +
            "me.DatabaseName String Plant\n" +
            "me.TableName String dbo.Tanks\n" +
            "me.Columns String Id:Int:ReadOnly, Name:NVarChar:ReadWrite:Unique, Level:Real:ReadWrite, Batch:Int:ReadWrite, Running:Bit:ReadWrite, Changed:DateTime:ReadWrite\n" +
            "me.IdentityColumn String Id\n" +
            "me.LoginMode String SQL\n" +
            "me.DomainName String PLANT\n" +
            "me.UserName String plant\n" +
            "me.Password String plant\n" +
            "me.IsView Boolean false\n" +
            "me.ConnectionTimeout Integer 2\n";

        readonly string dir = Path.Combine(Path.GetTempPath(), "sqldata-runtime-" + Guid.NewGuid().ToString("N"));

        public RuntimeHostTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        static string HostFolder()
        {
            string build = TestPaths.Bin.Substring(Path.Combine(TestPaths.Root, "tests").Length).Trim('/');
            return Path.Combine(TestPaths.Root, "stubs", "RuntimeHost", build);
        }

        string RunHost(string settings, string commands, out string errors, string hostFolder = null)
        {
            File.WriteAllText(Path.Combine(dir, "settings.txt"), settings);
            string host = Path.Combine(hostFolder ?? HostFolder(), "RuntimeHost.exe");
            var info = new ProcessStartInfo("mono", "\"" + host + "\" \"" + Path.Combine(dir, "settings.txt") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["ADMIN_ACCOUNT_INFO"] = Path.Combine(dir, "admin-account");
            using (Process p = Process.Start(info))
            {
                var error = p.StandardError.ReadToEndAsync();
                p.StandardInput.Write(commands);
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(120000));
                errors = error.Result;
                Assert.Equal(0, p.ExitCode);
                Assert.Contains("started SQLData_001\n", output.Replace("\r", ""));
                Assert.EndsWith("shut down\n", output.Replace("\r", ""));
                return output.Replace("\r", "");
            }
        }

        // The line the host prints for the attribute: its value and type.
        static string Attribute(string output, string name)
        {
            MatchCollection lines = Regex.Matches(output, "^SQLData_001\\." + Regex.Escape(name) + " = (.*?) \\((\\w+), quality", RegexOptions.Multiline | RegexOptions.Singleline);
            Assert.NotEmpty(lines);
            Match last = lines[lines.Count - 1];
            return last.Groups[1].Value + " (" + last.Groups[2].Value + ")";
        }

        [Theory]
        [InlineData("SQL")]
        public void ObjectStartsConnectsAndShutsDownWithTheUnreachableServerInItsStatus(string loginMode)
        {
            string errors;
            string output = RunHost(Settings.Replace("LoginMode String SQL", "LoginMode String " + loginMode),
                "wait me.ConnectionStatus NoPooling\nscan\nprint\n", out errors);

            Assert.Contains("reached me.ConnectionStatus = NoPooling\n", output);
            Assert.NotEqual(" (String)", Attribute(output, "CommandError"));
            Assert.Matches("^(Error|Aborted) \\(String\\)$", Attribute(output, "QueryStatus"));
            Assert.Equal("0 (Integer)", Attribute(output, "RowCount"));
            Assert.Contains("Command Failure - ", errors);
            Assert.DoesNotContain("DllNotFoundException", errors);
        }

        [Fact]
        public void HostLoggingAtVerboseEndsWithExitZero()
        {
            // The connection manager's finalizers log while the process exits, after standard error is closed.
            string copy = Path.Combine(dir, "host");
            Directory.CreateDirectory(copy);
            foreach (string file in Directory.GetFiles(HostFolder()))
                File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
            string config = Path.Combine(copy, "RuntimeHost.exe.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("value=\"Warning\"", "value=\"Verbose\""));
            for (int run = 0; run < 6; run++)
            {
                string errors;
                RunHost(Settings, "scan\n", out errors, copy);
                Assert.Contains("EntryExit:", errors);
            }
        }

        [Theory]
        [InlineData("Windows")]
        [InlineData("Platform")]
        public void ObjectStartsAndShutsDownWithAWindowsLogin(string loginMode)
        {
            // The connection manager impersonates the Windows account, or the platform's account; under Mono its account
            // check can't load and the commands are dropped (part 017), so the connection stays in progress until the
            // object shuts down.
            File.WriteAllText(Path.Combine(dir, "admin-account"), "Domain=PLANT\nUser=svc_plant\nPassword=secret\n");
            string errors;
            string output = RunHost(Settings.Replace("LoginMode String SQL", "LoginMode String " + loginMode), "scan 5\nprint\n", out errors);

            Assert.Equal("InProgress (String)", Attribute(output, "ConnectionStatus"));
            Assert.Equal(" (String)", Attribute(output, "CommandError"));
        }

        [Fact]
        public void ColumnAttributesWrittenByTheUserAreTakenInTheColumnsTypeForAnAppend()
        {
            string errors;
            string output = RunHost(Settings,
                "wait me.ConnectionStatus NoPooling\n" +
                "write me.Level Integer 5\nwrite me.Batch Float 7\nwrite me.Running String true\nwrite me.Name Double 1.5\n" +
                "write me.Changed String 2024-05-01T10:00:00Z\nwrite me.Id Integer 9\nappend\nscan\nprint\n", out errors);

            Assert.Equal("5 (Float)", Attribute(output, "Level"));
            Assert.Equal("7 (Integer)", Attribute(output, "Batch"));
            Assert.Equal("True (Boolean)", Attribute(output, "Running"));
            Assert.Equal("1.5 (String)", Attribute(output, "Name"));
            Assert.Equal("2024-05-01T10:00:00.0000000Z (Time)", Attribute(output, "Changed"));
            Assert.Equal("192 (Integer)", Attribute(output, "Level.Quality"));
            // The read-only identity column is not taken from its attribute: the row has no identity yet.
            Assert.Equal(" (Empty)", Attribute(output, "Id"));
            Assert.DoesNotContain("MxCategoryNotInitialized", output);
            Assert.Contains("status 120[", output);
        }

        [Fact]
        public void AValueTheColumnTypeCannotHoldFailsTheRequest()
        {
            string errors;
            string output = RunHost(Settings, "write me.Level String abc\nupdate\nscan\nprint\n", out errors);

            Assert.Equal("Input string was not in a correct format. (String)", Attribute(output, "CommandError"));
            Assert.Equal("abc (String)", Attribute(output, "Level"));
        }

        [Fact]
        public void SelectAndAppendRequestsReachTheServerAndReportItUnreachable()
        {
            string errors;
            string output = RunHost(Settings,
                "wait me.ConnectionStatus NoPooling\nselect\nprint\nwait me.ConnectionStatus NoPooling\nprint\n" +
                "write me.Level Float 1\nappend\nprint\nwait me.ConnectionStatus NoPooling\nprint\n", out errors);

            string[] run = output.Split(new[] { "reached me.ConnectionStatus = NoPooling\n" }, StringSplitOptions.None);
            Assert.Equal(4, run.Length);
            // Each request opens a new connection, whose commands fail and close it again.
            Assert.NotEqual("NoPooling (String)", Attribute(run[1], "ConnectionStatus"));
            Assert.NotEqual(" (String)", Attribute(run[2], "CommandError"));
            Assert.NotEqual("NoPooling (String)", Attribute(run[2], "ConnectionStatus"));
            // The failed connection's error, or the queued command's when closing the connection drops it first.
            Assert.Matches("Snix_Connect|Invalid Command Response", Attribute(run[3], "CommandError"));
            Assert.Equal("Error (String)", Attribute(run[3], "CommandStatus"));
        }

        [Fact]
        public void UpdateAndDeleteNeedTheColumnTypesTheServerGives()
        {
            string errors;
            string output = RunHost(Settings,
                "wait me.ConnectionStatus NoPooling\nwrite me.Level Float 2\nupdate\nprint\nwrite me.Command String Truncate\nscan\nprint\ndelete\nprint\n", out errors);

            string[] run = output.Split(new[] { "SQLData_001.Batch = " }, StringSplitOptions.None);
            Assert.Equal("The given key 'Id' was not present in the dictionary. (String)", Attribute(run[1], "CommandError"));
            Assert.Equal("Unknown command 'Truncate' (String)", Attribute(run[2], "CommandError"));
            Assert.Equal("The given key 'Id' was not present in the dictionary. (String)", Attribute(run[3], "CommandError"));
        }

        [Fact]
        public void AnUnknownRequestIsReported()
        {
            string errors;
            string output = RunHost(Settings, "write me.Command String Truncate\nscan\nprint\n", out errors);

            Assert.Equal("Unknown command 'Truncate' (String)", Attribute(output, "CommandError"));
            Assert.Equal(" (String)", Attribute(output, "Command"));
        }
    }
}
