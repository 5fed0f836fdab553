// Stands in for the feature plug-ins that other products install for the Configurator: the features of a
// made-up product, "SampleProduct", each of which is configured by writing its settings file and
// unconfigured by removing it.
using System;
using System.Diagnostics;
using System.IO;
using IWWPluginInterfaces;

namespace SampleProduct
{
    /// <summary>
    /// A feature whose configuration is one settings file, SampleProduct/&lt;file&gt; under the user's local
    /// application data: "configured" while the file is there, "notconfigured" while it is not.
    /// </summary>
    public abstract class SettingsFileFeature : IWWFeature
    {
        private readonly string displayName;
        private readonly string fileName;
        protected IWWFeatureHost host;

        protected SettingsFileFeature(string displayName, string fileName)
        {
            this.displayName = displayName;
            this.fileName = fileName;
        }

        /// <summary>The settings file this feature writes.</summary>
        protected string SettingsPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "SampleProduct", fileName);
            }
        }

        /// <summary>The lines of the settings file.</summary>
        protected abstract string Settings { get; }

        IWWFeatureHost IWWFeature.Host
        {
            set { host = value; }
        }

        string IWWFeature.GetAttribute(string name)
        {
            switch (name)
            {
                case "featurename":
                    return displayName;
                case "status":
                    return File.Exists(SettingsPath) ? "configured" : "notconfigured";
            }
            return null;
        }

        void IWWFeature.LoadFeature()
        {
            Log("Info", "LoadFeature", "Loaded", "Settings file " + SettingsPath);
        }

        void IWWFeature.Initialize()
        {
            Log("Info", "Initialize", File.Exists(SettingsPath) ? "Configured" : "Not configured",
                "Silent: " + host.GetHostInfo("silent", null, null) + ", remove: " + host.GetHostInfo("remove", null, null));
        }

        bool IWWFeature.ConfigurationAllowed
        {
            get { return true; }
        }

        void IWWFeature.Configure()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
            File.WriteAllText(SettingsPath, Settings);
            Log("Info", "Configure", "Settings written", SettingsPath + ":\n" + Settings);
        }

        void IWWFeature.UnConfigure()
        {
            if (File.Exists(SettingsPath))
            {
                File.Delete(SettingsPath);
                Log("Info", "UnConfigure", "Settings removed", SettingsPath);
            }
            else
                Log("Warning", "UnConfigure", "No settings to remove", SettingsPath);
        }

        private void Log(string type, string action, string shortMessage, string longMessage)
        {
            CreateMessage message = new CreateMessage("SampleProduct", displayName);
            Trace.WriteLine(message.CreateXmlMessage(Environment.UserName, longMessage, DateTime.Now.ToString("yyyyMMddHHmmss"),
                shortMessage, action, type), "log");
        }
    }

    /// <summary>
    /// The server feature: writes the server name; a response file may set ServerName and call EnableTracing.
    /// </summary>
    [pluginFeatureOrder(1)]
    public class ServerFeature : SettingsFileFeature
    {
        private bool tracing;

        public ServerFeature() : base("Sample server", "server.cfg")
        {
            ServerName = "localhost";
        }

        public string ServerName { get; set; }

        public void EnableTracing()
        {
            tracing = true;
        }

        protected override string Settings
        {
            get { return "ServerName=" + ServerName + "\nTracing=" + (tracing ? "on" : "off") + "\n"; }
        }
    }

    /// <summary>
    /// The client feature: writes the server it connects to, which it asks of the server feature's file.
    /// </summary>
    [pluginFeatureOrder(2)]
    public class ClientFeature : SettingsFileFeature
    {
        public ClientFeature() : base("Sample client", "client.cfg")
        {
        }

        protected override string Settings
        {
            get
            {
                string server = Path.Combine(Path.GetDirectoryName(SettingsPath), "server.cfg");
                return "Connect=" + (File.Exists(server) ? File.ReadAllLines(server)[0].Substring("ServerName=".Length) : "") + "\n";
            }
        }
    }
}
