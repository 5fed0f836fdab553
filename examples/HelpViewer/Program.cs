using System;
using ElleLix.HistClient.Util.Common;

namespace HelpViewerExample
{
    /// <summary>
    /// Example of part 024: opens a help topic as the historian client does.
    /// Usage: HelpViewer topicId productFolderName helpFolder [hostName [portNumber]]
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: HelpViewer topicId productFolderName helpFolder [hostName [portNumber]]");
                return 2;
            }
            try
            {
                new HelpViewer().ShowHelpDoc(args[0], args[1], args[2],
                    args.Length > 3 ? args[3] : HelpViewerConstants.HVHostName,
                    args.Length > 4 ? args[4] : HelpViewerConstants.HVPortNumber);
                Console.WriteLine("help link handed to the desktop");
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("the desktop could not open the help link: " + e.Message);
                return 1;
            }
        }
    }
}
