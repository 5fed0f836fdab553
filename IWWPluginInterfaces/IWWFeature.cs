namespace IWWPluginInterfaces
{
    /// <summary>
    /// A feature plug-in: one class per registered product feature, loaded and driven by the Configurator.
    /// </summary>
    public interface IWWFeature
    {
        /// <summary>The Configurator's services, set before any other call.</summary>
        IWWFeatureHost Host { set; }

        /// <summary>"featurename" gives the display name, "status" one of the feature status names.</summary>
        string GetAttribute(string name);

        void LoadFeature();

        void Initialize();

        bool ConfigurationAllowed { get; }

        void Configure();

        void UnConfigure();
    }

    /// <summary>
    /// What a plug-in may ask its host ("featurestatus", "silent", "remove", "setconfigurebuttonenabled",
    /// "upgrading", "installaction").
    /// </summary>
    public interface IWWFeatureHost
    {
        string GetHostInfo(string request, string data1, string data2);
    }
}
