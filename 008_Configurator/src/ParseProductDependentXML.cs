/*
 * Builds a map from product name to its dependent-plugins string by reading every conf_*.xml file
 * beside the running executable. The constructor loads all files immediately; each child of the
 * first Products element adds or replaces one map entry. GetDependentPlugins then looks a product
 * up and returns null when it is absent.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.Reflection;

namespace Configurator
{
    public class ParseProductDependentXML
    {
        string[] Prod_Dep_Xml;
        public Hashtable dependentlist = null;

        public ParseProductDependentXML()
        {
            dependentlist = new Hashtable();
            CollectConfigXMLs();
        }
        //collecting config xmls
        private void CollectConfigXMLs()
        {
            // The directory of the entry assembly's first loaded module, which is where the
            // configuration files are looked for.
            string pathOfEntryAssembly = Path.GetDirectoryName(
                                    Assembly.GetEntryAssembly().GetLoadedModules()[0].FullyQualifiedName);
            // Only the top directory is searched. With no matching files, the map simply stays
            // empty.
            Prod_Dep_Xml = Directory.GetFiles(pathOfEntryAssembly, "conf_*.xml");    

            foreach (string xml in Prod_Dep_Xml)            
                ParseXML(xml);
            
        }
        // xml parsing
        private void ParseXML(string prod_xml)
        {
            

            XmlDocument Config = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            Config.XmlResolver = null;
            Config.Load(prod_xml);

            // "//Products" takes the first Products element anywhere in the document; any further
            // Products elements are ignored.
            XmlNode Products = Config.SelectSingleNode("//Products");
            if (Products != null)
            {
                XmlNodeList ProductList = Products.ChildNodes;
                foreach (XmlNode Product in ProductList)
                {
                    XmlAttributeCollection ProdAttributes = Product.Attributes;
                    // Each child node must carry both a name and a DependentPlugins attribute,
                    // otherwise GetNamedItem returns null and reading Value throws.
                    String strProduct = ProdAttributes.GetNamedItem("name").Value.ToString();
                    String strdependentplugins = ProdAttributes.GetNamedItem("DependentPlugins").Value.ToString();

                    // The indexer assignment overwrites, so a product named again later, in the
                    // same file or in a later file, keeps only the last value read.
                    dependentlist[strProduct] = strdependentplugins;
                    
                }                
            }

        }

        public String GetDependentPlugins(String productname)
        {
            if (dependentlist[productname] != null)
                return dependentlist[productname].ToString();
            else
                return null;
        }
    }

}
