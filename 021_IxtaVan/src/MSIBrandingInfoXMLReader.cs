using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;
namespace IxtaVan
{
    /// <summary>
    /// Class stores the table name, coloumn details to change and value changed here  
    /// </summary>
    public class MsiTableData
    {
        /// <summary>
        /// Holds table name
        /// </summary>
        public string TableName;

        /// <summary>
        /// Holds identifier Column name
        /// </summary>
        public string IdentifierColumn;

        /// <summary>
        /// Holds identifier Column value 
        /// </summary>
        public string IdentifierColumnVal;

        /// <summary>
        /// Holds the change column name
        /// </summary>
        public string ChangeColumn;

        /// <summary>
        /// Holds the old value came from the xml and it is replaced with NEWVAL 
        /// </summary>
        public string OldValue;

        /// <summary>
        /// Holds the new value came from the XML and it will change OLDVal 
        /// </summary>
        public string NewValue;
        /// <summary>
        /// holds the product Guid of which the table belongs
        /// </summary>
        public string ProductGuid;

        /// <summary>
        /// Set the type of the query to be differentiated here. There are two types of
        /// query a update query and sequencek query    
        /// </summary>
        public string QueryType;

    }
    /// <summary>
    /// This class will be loaded in the MSI file 
    /// sets the TransformationFile property
    /// </summary>
    public class MsiProductInfo
    {
        /// <summary>
        /// holds the MSI name
        /// </summary>
        public string ProductName;

        /// <summary>
        ///Holds the MSI productGuid 
        /// </summary>
        public string ProductGuid;

        /// <summary>
        /// Holds the file name of the MSI
        /// </summary>
        public string MsiFileName;

        /// <summary>
        /// Holds the full path for the MST file
        /// </summary>
        public string TransformName;
    }
    /// <summary>
    /// class parses the branding file and stores it into the field MsiTableData.The class reads branding.xml file use XmlReader to 
    /// read XML data one node at a time. It read the entire file but never retains any of the values while reading. The current node tells about the node type. 
    /// The readfunction tell XmlReader to read the next child node.If node is at EndElement there is no text value to read. If element contain text value the value 
    /// property will store the text in that and returns. 
    /// </summary>
    public class BrandXMLReader
    {
        /// <summary>
        /// Holds the brandXML file name
        /// </summary>
        string strXmlSetupFile;

        /// <summary>
        /// holds the MsiTable details in a list
        /// </summary>
        List<MsiTableData> m_msiTableElementsList = new List<MsiTableData>();

        /// <summary>
        /// holds the MsiProductInfo in a list.
        /// </summary>
        List<MsiProductInfo> m_msiProductList = new List<MsiProductInfo>();

      
        /// <summary>
        /// constructor
        /// Sets the xml file to the member variable 
        /// </summary>
        /// <param name="strXmlSetupFile"></param>
        public BrandXMLReader(string strXmlSetupFile)
        {
            // Nothing is read until ParseXML is called, and a missing file leaves both lists empty
            // without logging anything.
            this.strXmlSetupFile = strXmlSetupFile;
        }

        /// <summary>
        /// Gets the List MsiTableData
        /// </summary>
        public List<MsiTableData> GetMsiTableData()
        {
            return m_msiTableElementsList;
        }

        /// <summary>
        /// method called from outside, checks whether a particular product with productGuid is persent in brand Information or not
        /// </summary>
        /// <param name="msiProductGuid"></param>
        public MsiProductInfo GetMsiProductInfo(string msiProductGuid)
        {
            // Returns the first product whose GUID matches by ordinal, case-sensitive comparison,
            // or null when none matches.
            MsiProductInfo info = null;
            foreach (MsiProductInfo productInfo in m_msiProductList)
            {
                if (productInfo.ProductGuid == msiProductGuid)
                {
                    info = productInfo;
                    break;
                }
            }
            return info;
        }

        /// <summary>
        /// Implements XML reader to read Xml and adds the msi product eg: xmltra.exe , xmlInst.msi
        ///And the table details that needs to be changed into the MsiTableData field The class reads branding.xml file use XmlReader to 
        ///read XML data one node at a time. It read the entire file but never retains any of the values while reading. The current node tells about the node type. 
        ///The readfunction tell XmlReader to read the next child node.If node is at EndElement there is no text value to read. If element contain text value the value 
        ///property will store the text in that and returns.  
        /// </summary>
        public void ParseXML()
        {
            if (File.Exists(strXmlSetupFile))
            {

                using (FileStream xmlReaderSetupFile = new FileStream(strXmlSetupFile, FileMode.Open, FileAccess.Read))
                {
                    // Setting the resolver to null stops external entities from being fetched
                    // during Load.
                    XmlReader reader = new XmlTextReader(xmlReaderSetupFile) { XmlResolver = null };
                    XmlDocument brandDocument = new XmlDocument();

                    try
                    {
                        /*Load the Xml Document and search for the documentElement
                         *  Iterate through the Parent nodes of this document
                         * Iterate through each parent eg <MSI> get the child nodes eg <modifiedTable>
                         *Get all the MSI information attribute and add the details into the class MsiProductInfo
                         */
                        brandDocument.Load(reader);
                        //get root node
                        XmlNode msi = brandDocument.DocumentElement;
                        //loop through Product nodes.
                        XmlNodeList msiNodes = msi.ChildNodes;
                        // The root is taken as the document element, whether or not an XML
                        // declaration comes before it.
                        foreach (XmlNode msiNode in msiNodes)
                        {
                            // Only comments are skipped. Any other non-element child has null
                            // Attributes, which throws and ends parsing through the catch below.
                            if (msiNode.NodeType != XmlNodeType.Comment)
                            {
                                XmlAttributeCollection msiNodeAttributes = msiNode.Attributes;
                                MsiProductInfo msiInfo = new MsiProductInfo();
                                // Attributes are read by position, not by name: name, GUID, MSI
                                // file, transform. Reordering them in the file silently swaps the
                                // fields.
                                msiInfo.ProductName = msiNodeAttributes[0].Value;
                                msiInfo.ProductGuid = msiNodeAttributes[1].Value;
                                msiInfo.MsiFileName = msiNodeAttributes[2].Value;
                                string strBrandMSTFile = msiNodeAttributes[3].Value;

                                // The transform is expected in the temp folder. For example, temp
                                // C:\Temp\ and "b.mst" give C:\Temp\b.mst. A rooted attribute
                                // value replaces the temp folder entirely.
                                string strTempMstFileName = Path.GetTempPath();
                                strTempMstFileName = Path.Combine(strTempMstFileName, strBrandMSTFile);
                                msiInfo.TransformName = strTempMstFileName;
                               /*Add to existing product list*/ 
                                m_msiProductList.Add(msiInfo);

                                /*
                                 * Loop through the modifiedTable Node get the node attributes and add it to the msiTableData class
                                 */
                                XmlNode msiNodeChild = msiNode;
                                //loop through modifiedtable and its child nodes
                                foreach (XmlNode modifiedTableNode in msiNodeChild.ChildNodes)
                                {
                                    //loop through the specific row nodes and collect their attributes
                                    foreach (XmlNode modifiedRowNode in modifiedTableNode.ChildNodes)
                                    {
                                        // The table name comes from the row node's first
                                        // attribute. Each child of the row node then becomes one
                                        // change entry.
                                        if (modifiedRowNode.NodeType != XmlNodeType.Element)
                                            continue;
                                        string strTableName = modifiedRowNode.Attributes[0].Value;
                                        foreach (XmlNode node in modifiedRowNode.ChildNodes)
                                        {
                                            MsiTableData msiTableData = new MsiTableData();
                                            // By position: identifier column, identifier value,
                                            // change column, old value, new value.
                                            msiTableData.IdentifierColumn = node.Attributes[0].Value;
                                            msiTableData.IdentifierColumnVal = node.Attributes[1].Value;
                                            msiTableData.ChangeColumn = node.Attributes[2].Value;
                                            msiTableData.OldValue = node.Attributes[3].Value;
                                            msiTableData.NewValue = node.Attributes[4].Value;
                                            // The sixth attribute is optional. Without it,
                                            // QueryType stays null.
                                            if (node.Attributes.Count > 5)
                                                msiTableData.QueryType = node.Attributes[5].Value;
                                            msiTableData.TableName = strTableName;
                                            msiTableData.ProductGuid = msiInfo.ProductGuid;
                                            m_msiTableElementsList.Add(msiTableData);

                                        }
                                    }
                                }
                            }


                        }
                    }
                    catch (Exception e)
                    {
                        // A failure partway through keeps the products and rows added before it.
                        Trace.WriteLine("BrandXMLReader Failed to parseXML file: " + strXmlSetupFile + " error occurred " + e.Message + e.StackTrace, TraceEventType.Warning.ToString());
                    }
                    finally
                    {
                        if (reader != null)
                            reader.Close();
                        if (xmlReaderSetupFile != null)
                            xmlReaderSetupFile.Close();
                    }
                }
            }
        }
    }
    /// <summary>
    /// class parses the branding file and returns the image file path with respect to  ID,Name and location
    /// </summary>
    public class BrandInfo
    {
        #region Members

        /// <summary>
        ///holds the branding XML of MSI 
        /// </summary>
        private string xmlFileName = @"\External\Branding\BrandInfo.xml";

        /// <summary>
        /// holds the brand details read from the xml file 
        /// </summary>
        private Dictionary<string, string> m_BrandDetails = new Dictionary<string, string>();

        /// <summary>
        /// holds the brand details read from the xml file 
        /// </summary>
        public Dictionary<string, string> m_BrandingMapDetails = new Dictionary<string, string>();

        #endregion
        #region Constructor

        /// <summary>
        /// Constructor
        /// sets the xml filepath to the member variable
        /// </summary>
        /// <param name="setupXmlFile"></param>
        public BrandInfo(string setupXmlFile)
        {
            // This is plain concatenation, and the field starts with a backslash. For example,
            // "C:\setup" becomes C:\setup\External\Branding\BrandInfo.xml.
            xmlFileName = setupXmlFile + xmlFileName;
        }

        #endregion

        #region Public Methods

        ///<summary>
        /// This is used to parse the XML file.
        ///</summary>
        public void ParseXML()
        {
            if (File.Exists(xmlFileName))
            {

                using (FileStream xmlReaderSetupFile = new FileStream(xmlFileName, FileMode.Open, FileAccess.Read))
                {
                    XmlReader reader = new XmlTextReader(xmlReaderSetupFile) { XmlResolver = null };
                    XmlDocument brandDocument = new XmlDocument();

                    try
                    {
                        brandDocument.Load(reader);
                        //get root node

                        XmlNode brande_info = brandDocument.ChildNodes[1];


                        foreach (XmlNode node in brande_info.ChildNodes)
                        {
                            XmlAttributeCollection attributes = node.Attributes;

                            // For each element name, the value of its first non-empty attribute is
                            // kept. A repeated name keeps its first value.
                            if ((attributes != null) && (attributes.Count > 0) && (attributes[0] != null) && (!String.IsNullOrEmpty(attributes[0].Value)) && (!m_BrandDetails.ContainsKey(node.Name)))
                            {
                                m_BrandDetails.Add(node.Name, attributes[0].Value);
                            }
                        }

                        // ProcessBandingInfoTags expects a root named Branding_info. Otherwise it
                        // throws, the catch logs it, and the remaining sections are skipped.
                        ProcessBandingInfoTags(brandDocument, "bitmaps");
                        ProcessBandingInfoTags(brandDocument, "licensefiles");
                        ProcessBandingInfoTags(brandDocument, "msibrandings");
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine("BrandInfo Failed to parseXML file: " + xmlFileName + "error occurred " + e.Message + e.StackTrace, TraceEventType.Warning.ToString());
                    }
                    finally
                    {
                        if (reader != null)
                            reader.Close();
                        if (xmlReaderSetupFile != null)
                            xmlReaderSetupFile.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the string vakue 
        /// </summary>
        /// <param name="value"></param>
        public string NewBrandInfo(string value)
        {
            string brand_info_value = string.Empty;
            if (m_BrandDetails.ContainsKey(value))
            {
                brand_info_value = m_BrandDetails[value];
            }

            if (string.IsNullOrEmpty(brand_info_value))
            {
                Trace.WriteLine("The brand details for - " + value + "are empty", TraceEventType.Error.ToString());
            }
            return brand_info_value;
        }
        #endregion

        public string GetBrandNeutralInfo(string brandInfo)
        {
            // The file is re-read on every call. The ContainsKey guards make repeated parsing
            // leave earlier values in place instead of throwing.
            Initialize();
            Trace.WriteLine("Brand File name  ===== " + xmlFileName);
            Trace.WriteLine("Retrieving Brand information for .... " + brandInfo);


            // The marker check ignores case. For example, "$var.Logo" looks up "Logo" and returns
            // an empty string if that key is missing. A value with no dot throws
            // IndexOutOfRangeException.
            if (brandInfo.ToLower().ToString().Contains("$var"))
            {
                string[] brandDetails = brandInfo.Split('.');
                brandInfo = NewBrandInfo(brandDetails[1]);
            }


            return brandInfo;
        }

        /// <summary>
        /// calling this to parse xml after intialiazing the class values, parsing may be 
        /// happen at early point so that we have the brand info
        /// </summary>
        public void Initialize()
        {
            ParseXML();
        }

        /// <summary>
        /// iterate thru the xml to collect the brand info
        /// </summary>
        /// <param name="xdoc"> Brand xml document</param>
        /// <param name="selectingNode">string bit mapped or license files</param>
        public void ProcessBandingInfoTags(XmlDocument xdoc, string selectingNode)
        {
            XmlNode brand_info = xdoc.SelectSingleNode("Branding_info");
            XmlNode brand_tag = brand_info.SelectSingleNode(selectingNode);
            if (brand_tag != null)
            {
                XmlNodeList tagChildNodes = brand_tag.ChildNodes;
                string filepath = string.Empty;

                foreach (XmlNode bmpTag in tagChildNodes)
                {
                    if (bmpTag.NodeType == XmlNodeType.Element) //type
                    {
                        XmlAttributeCollection attribs = bmpTag.Attributes;
                        XmlNode idNode = attribs.GetNamedItem("id");
                        XmlNode locationNode = attribs.GetNamedItem("location");
                        XmlNode nameNode = attribs.GetNamedItem("name");

                        string name = string.Empty;
                        string location = string.Empty;
                        string id = string.Empty;
                        if (idNode != null)
                            id = idNode.Value;
                        if (nameNode != null)
                            name = nameNode.Value;
                        if (locationNode != null)
                            location = locationNode.Value;

                        if (!string.IsNullOrEmpty(id)
                            && !string.IsNullOrEmpty(name)
                            && !string.IsNullOrEmpty(location))
                        {
                            // For example, location "Images" and name "logo.bmp" give
                            // Images\logo.bmp. A relative result stays relative, and the trace
                            // shows it resolved against the current directory.
                            filepath = Path.Combine(location, name);
                            // The first entry for an id wins across all three sections.
                            if (!m_BrandingMapDetails.ContainsKey(id))
                            {
                                Trace.WriteLine("Branding details added in the map with id " + id + "with image file path " + Path.GetFullPath(filepath));
                                m_BrandingMapDetails.Add(id, filepath);
                            }
                        }
                    }
                }
            }
            else
            {
                Trace.WriteLine(selectingNode + " tag in brandinfo xml is null");
            }
        }
    }
}
