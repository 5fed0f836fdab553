using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Configurator
{
    /// <summary>
    /// The registered feature plug-ins, read from the manifest file PluginManifest.xml beside the Configurator:
    /// <code>
    /// &lt;PluginManifest&gt;
    ///   &lt;Product name="Product" productcode="{PRODUCT-CODE}"&gt;
    ///     &lt;Feature name="MsiFeature" class="ClassName" location="/path/Plugin.dll" type="eForm"
    ///              threadingmodel="1" dependencies="Product.OtherFeature" /&gt;
    ///   &lt;/Product&gt;
    /// &lt;/PluginManifest&gt;
    /// </code>
    /// </summary>
    public class AssemblyCollection : IEnumerable
    {
        public const string ManifestFileName = "PluginManifest.xml";

        private List<AssemblyData> m_Assemblies = new List<AssemblyData>();

        /// <summary>Every registered product.</summary>
        public AssemblyCollection(bool all)
        {
            if (all)
                Read(null);
        }

        /// <summary>The registered products of this name (any case).</summary>
        public AssemblyCollection(string productName)
        {
            Read(productName);
        }

        public AssemblyData[] Assemblies
        {
            get { return m_Assemblies.ToArray(); }
        }

        public IEnumerator GetEnumerator()
        {
            return m_Assemblies.GetEnumerator();
        }

        private void Read(string productName)
        {
            string manifest = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), ManifestFileName);
            if (!File.Exists(manifest))
                return;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(manifest);
            foreach (XmlElement product in doc.SelectNodes("/PluginManifest/Product"))
            {
                string name = product.GetAttribute("name");
                if (productName != null && !string.Equals(name, productName, StringComparison.OrdinalIgnoreCase))
                    continue;
                AssemblyData data = new AssemblyData(name);
                foreach (XmlElement feature in product.SelectNodes("Feature"))
                {
                    data.Add(new RegisteredFeature(new FeatureParams(
                        feature.GetAttribute("class"),
                        feature.GetAttribute("name"),
                        feature.GetAttribute("location"),
                        feature.GetAttribute("type") == "ePropertyGrid" ? AssemblyType.ePropertyGrid : AssemblyType.eForm,
                        feature.GetAttribute("threadingmodel") == "" ? 0 : int.Parse(feature.GetAttribute("threadingmodel")),
                        product.GetAttribute("productcode"),
                        feature.HasAttribute("dependencies") ? feature.GetAttribute("dependencies") : null)));
                }
                m_Assemblies.Add(data);
            }
        }
    }

    /// <summary>
    /// One registered product and its registered features.
    /// </summary>
    public class AssemblyData : IEnumerable
    {
        public string m_szProductname;
        private List<RegisteredFeature> m_Features = new List<RegisteredFeature>();

        public AssemblyData(string productName)
        {
            m_szProductname = productName;
        }

        public int Count
        {
            get { return m_Features.Count; }
        }

        public RegisteredFeature this[int index]
        {
            get { return m_Features[index]; }
        }

        internal void Add(RegisteredFeature rf)
        {
            m_Features.Add(rf);
        }

        public IEnumerator GetEnumerator()
        {
            return m_Features.GetEnumerator();
        }
    }
}
