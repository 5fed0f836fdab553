using System.IO;
using System.Reflection;

namespace Configurator
{
    /// <summary>
    /// Refreshes a registered plug-in file from the common bin folder, the Configurator's own folder: a copy
    /// there of the same name that is newer than the registered file replaces it.
    /// </summary>
    public class CheckForNewPlugin
    {
        public void UpdatePlugins(string location)
        {
            string commonBin = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            string newPlugin = Path.Combine(commonBin, Path.GetFileName(location));
            if (File.Exists(newPlugin) && Path.GetFullPath(newPlugin) != Path.GetFullPath(location)
                && File.GetLastWriteTimeUtc(newPlugin) > File.GetLastWriteTimeUtc(location))
            {
                System.Diagnostics.Trace.WriteLine("Copying newer plug-in " + newPlugin + " to " + location);
                File.Copy(newPlugin, location, true);
            }
        }
    }
}
