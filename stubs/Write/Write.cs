// Stands in for Windows' write.exe, which the setup's licence page starts as `write.exe /p "<file>"` to print
// the licence. There is no printer here: the file is handed to a spool folder, $HOME/.print-spool, as a new job.
using System;
using System.IO;

namespace Write
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 || args[0].ToLowerInvariant() != "/p")
            {
                Console.Error.WriteLine("usage: write.exe /p file");
                return 2;
            }
            string spool = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? "", ".print-spool");
            Directory.CreateDirectory(spool);
            string job = Path.Combine(spool, (Directory.GetFiles(spool).Length + 1) + "-" + Path.GetFileName(args[1]));
            File.Copy(args[1], job);
            Console.WriteLine("Printed " + args[1] + " to " + job);
            return 0;
        }
    }
}
