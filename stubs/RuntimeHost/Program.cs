// Stand-in for the runtime platform's engine: hosts one SQL data runtime object (029) in a site that holds
// its attributes, starts it, runs its scans and shuts it down, with commands read from standard input.
using System;
using System.Diagnostics;
using System.Threading;
using SQLDataRuntimeServer;

namespace RuntimeHost
{
    static class Program
    {
        const int ScanPeriod = 100;
        const string Usage = "commands: scan [count] | wait reference text [seconds] | write reference type value | select | update | append | delete | print | quit";

        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: RuntimeHost settings-file");
                return 2;
            }
            Site site = new Site();
            site.Load(args[0]);
            SQLDataRuntime runtimeObject = new SQLDataRuntime();
            runtimeObject.Startup(site);
            Console.WriteLine("started " + site.Tagname);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string[] word = line.Trim().Split(new char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    switch (word.Length == 0 ? "" : word[0])
                    {
                        case "":
                            break;
                        case "scan":
                            for (int i = word.Length > 1 ? int.Parse(word[1]) : 1; i > 0; i--)
                            {
                                runtimeObject.Execute();
                                Thread.Sleep(ScanPeriod);
                            }
                            break;
                        case "wait":
                            // Scans until the attribute reads the text given.
                            Stopwatch watch = Stopwatch.StartNew();
                            int seconds = word.Length > 3 ? int.Parse(word[3]) : 60;
                            runtimeObject.Execute();
                            while (site.Read(word[1]) != word[2] && watch.Elapsed.TotalSeconds < seconds)
                            {
                                Thread.Sleep(ScanPeriod);
                                runtimeObject.Execute();
                            }
                            Console.WriteLine(site.Read(word[1]) == word[2] ? "reached " + word[1] + " = " + word[2] : "timed out waiting for " + word[1] + " = " + word[2]);
                            break;
                        case "write":
                            site.Write(word[1], word[2], word.Length > 3 ? word[3] : "");
                            break;
                        case "select":
                        case "update":
                        case "append":
                        case "delete":
                            site.Write("me.Command", "String", char.ToUpper(word[0][0]) + word[0].Substring(1));
                            runtimeObject.Execute();
                            break;
                        case "print":
                            site.Print(Console.Out);
                            break;
                        default:
                            Console.WriteLine(Usage);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
            }
            runtimeObject.Shutdown();
            Console.WriteLine("shut down");
            return 0;
        }
    }
}
