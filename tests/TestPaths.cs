using System;
using System.IO;
using Xunit;

// Windows Forms under Mono is not safe to drive from several test threads at once: the tests run one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Where the repository lies, and the Mono registry kept in a folder of the test run.</summary>
    public static class TestPaths
    {
        public static string Root
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Parts.sln")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        /// <summary>The folder of the test assembly, where the referenced programs are copied.</summary>
        public static string Bin
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        static string registry;

        /// <summary>Points HKLM (MONO_REGISTRY_PATH) at a new folder, once per test run, before any registry use.</summary>
        public static void IsolateRegistry()
        {
            if (registry != null)
                return;
            registry = Path.Combine(Path.GetTempPath(), "parts-tests-registry-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(registry);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
        }
    }
}
