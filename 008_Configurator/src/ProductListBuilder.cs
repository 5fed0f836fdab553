/*
 * Scans a directory for plugin DLLs and builds a list of Product objects, each with the Feature
 * objects found in it. The first pass loads every *.dll, names it from its AssemblyTitle, skips
 * assemblies that export no classes, and records those exporting a type that implements
 * IWWFeature.IWWFeature, keeping each product's file path in AssemblyPathList. The second pass
 * reloads each recorded path and adds one Feature per exported class that implements that
 * interface.
 */
using System;
using System.Collections;
using System.Reflection;
using System.IO;
using System.Collections.Specialized;

namespace Configurator
{
    public class ProductListBuilder
    {
        StringDictionary m_assemblyPathList;
        string m_assemblyRootPath;
        public StringDictionary AssemblyPathList
        {
            get { return m_assemblyPathList; }
        }

        public ProductListBuilder(String assemblyRootPath)
        {
            m_assemblyRootPath = assemblyRootPath;
            m_assemblyPathList = new StringDictionary();
        }
        
        public ArrayList Build()
        {
            ArrayList productList = new ArrayList();

            // Not recursive: only DLLs directly in the root path are considered.
            string[] assemblyFiles = Directory.GetFiles(m_assemblyRootPath, "*.dll");
            foreach (string assemblyFilePath in assemblyFiles)
            {
                // Naming rule: with no AssemblyTitle the name stays "default"; an empty title
                // falls back to the assembly's simple name; otherwise the title is used, e.g.
                // Title "WIS" gives product "WIS".
                String productName = "default";                
                Assembly configClient = Assembly.LoadFrom(assemblyFilePath);

                object[] productNameAttributes = configClient.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (productNameAttributes.Length > 0)
                {
                    AssemblyTitleAttribute attribute = (AssemblyTitleAttribute)productNameAttributes[0];
                    if (attribute.Title != "")
                        productName = attribute.Title;
                    else
                        productName = configClient.GetName().Name;
                }
                      
                //Else if empty assembly list Or assemblies with only interfaces skip them
                if (IsInterfaceOnly(configClient))
                    continue;
                else if (ImplementsIWWFeature(configClient))
                {
                    productList.Add(new Product(productName));
                    // StringDictionary.Add throws on a key already present and treats keys
                    // case-insensitively, so two plugin DLLs resolving to the same product name
                    // (e.g. both untitled, or titled "WIS" and "wis") make Build throw.
                    m_assemblyPathList.Add(productName, assemblyFilePath);
                }
                
            }

            foreach (Product product in productList)
            {
                // The path recorded in the first pass is loaded again by name lookup, so the
                // product name here must match the key added above.
                Assembly configClient = Assembly.LoadFrom(m_assemblyPathList[product.ProductName]);
                Type[] types = configClient.GetExportedTypes();
                foreach (Type type in types)
                {
                    if (type.IsClass && ImplementsIWWFeature(type))
                    {                        
                        // Features are named by the class's simple type name, not its
                        // namespace-qualified name.
                        product.Features.Add(new Feature(type.Name));                        
                    }
                }              
            }
            return productList;
        }

        private bool ImplementsIWWFeature(Type type)
        {
            TypeFilter myFilter = new TypeFilter(InterfaceFilter);
            // Matching is by full type name string, so any interface whose full name is exactly
            // IWWFeature.IWWFeature counts, whichever assembly defines it.
            string mystr = "IWWFeature.IWWFeature";
            // FindInterfaces checks every interface the type implements or inherits and returns
            // only those the filter accepts.
            Type[] myIntfs = type.FindInterfaces(myFilter, mystr);
           
            if (myIntfs.Length > 0)
                return true;
            else
                return false;
        }

        private bool ImplementsIWWFeature(Assembly configClient)
        {
            Type[] types = configClient.GetExportedTypes();
            foreach (Type type in types)
            {
                if (ImplementsIWWFeature(type))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool InterfaceFilter(Type typeObj, Object criteriaObj)
        {
            // Type.ToString gives the namespace-qualified name, which is compared against the
            // criteria string exactly and case-sensitively.
            if (typeObj.ToString() == criteriaObj.ToString())            
                return true;            
            else            
                return false;
        }               

        /// <summary>
        /// Returns true when no exported type is a class, which also covers an assembly that
        /// exports no types at all; the caller then skips that DLL.
        /// </summary>
        private bool IsInterfaceOnly(Assembly configClient)
        {
            Type[] types = configClient.GetExportedTypes();
            foreach (Type type in types)
            {
                if (type.IsClass)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
