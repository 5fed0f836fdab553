using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;

namespace IxtaVan
{
    /// <summary>
    /// Reads IFW Wizard run time state properties and prepares the MSIBrandingInfo.xml for execution
    /// </summary>
    public class MSIBrandingInfo
    {
        /// <summary>
        /// holds the SIConsts.props (sharedstate) data
        /// </summary>
        private Hashtable props;
        /// <summary>
        /// holds the branding table data
        /// </summary>
        private List<MsiTableData> msiTableData;

        /// <summary>
        /// constructor
        /// hold the runtime state properties in the props class
        /// </summary> 
        /// <param name="_props"></param>
        public MSIBrandingInfo(Hashtable _props)
        {
            props = _props;
        }
        /// <summary>
        /// Reads the Branding information from the singleMSI File
        /// Reads the  branding xml file(external\branding\MSIBrandingInfo.xml).Prepares an object msiTableData
        /// sets the branding information  name to the Hashtable props[SIConstants.LISTMSIBRANDINFO
        /// </summary>
        public void ReadMSIBrandInfo(MsiCollection MSIList)
        {
            // This is an unboxing cast, so it throws if INSTALLACTION is missing or is not a boxed
            // int.
            int actionToBePerformed = (int)props[StateConstants.INSTALLACTION];
            string xmlPath = Path.GetDirectoryName(props[StateConstants.XMLFILE] as string);
            // GetBrandingMSIPath falls back to the default relative path when the configured file
            // is absent.
            string brandXMLPath = Path.Combine(xmlPath, GetBrandingMSIPath());

            if (!File.Exists(brandXMLPath))
            {
                Trace.WriteLine("MSIBrandingInfo: Branding XML file doesn't exists: " + brandXMLPath, TraceEventType.Error.ToString());
                return;
            }
            /*For SingleMsi build, the brand xml file is parsed with the main product's customization
            */
            if (props[StateConstants.ISCORESW] != null && props[StateConstants.ISCORESW].ToString().ToLower() != "no")
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With a null resolver, external entities and DTDs are not fetched.
                xmlDoc.XmlResolver = null;
                try
                {
                    xmlDoc.Load(brandXMLPath);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("MSIBrandingInfo: Failed to open XmlDocument " + brandXMLPath + " " + ex.Message, TraceEventType.Warning.ToString());
                    return;
                }
                XmlNode productRefBranding = xmlDoc.SelectSingleNode("Products");
                if (productRefBranding != null)
                {
                    XmlNodeList brandInfoNodes = productRefBranding.ChildNodes;
                    string oldBrandXMFilePath = "";
                    foreach (XmlNode node in brandInfoNodes)
                    {
                        string baseFilePath = xmlPath;
                        // Children that are not productref keep the path from the previous
                        // iteration. The duplicate check below then skips them, but a first child
                        // of that kind reads the top-level file.
                        if (node.Name.ToLower() == "productref")
                        {
                            // branding file path should regenerated for every product bundled
                            XmlNode location = null;
                            // On repair, the lookup goes up one folder and uses ownerguid as the
                            // subfolder. For example, xmlPath C:\a\b with ownerguid G gives
                            // C:\a\G\External\Branding\MSIBrandingInfo.xml. Other actions use
                            // location under xmlPath.
                            if (actionToBePerformed == (int)NorlaTecConstants.InstallAction.repair)
                            {
                                baseFilePath = Path.GetDirectoryName(baseFilePath);
                                location = node.Attributes.GetNamedItem("ownerguid");
                            }
                            else
                                location = node.Attributes.GetNamedItem("location");
                            if (location != null)
                                baseFilePath = Path.Combine(baseFilePath, location.Value);

                            brandXMLPath = Path.Combine(baseFilePath, GetBrandingMSIPath());
                        }
                        // Only the immediately previous path is compared. A repeat that is not
                        // adjacent is read again, and its rows are appended a second time.
                        if (oldBrandXMFilePath == brandXMLPath)
                            continue;
                        List<MsiTableData> msiTableData1 = ReadBrandXML(brandXMLPath, MSIList);
                        oldBrandXMFilePath = brandXMLPath;
                        //Collate result into the existing msiTableData
                        if (msiTableData == null)
                            msiTableData = msiTableData1;
                        else
                        {
                            foreach (MsiTableData tableData in msiTableData1)
                                msiTableData.Add(tableData);
                        }
                    }
                }
                else
                {
                    Trace.WriteLine("Incorrect branding XML file " + Path.GetFileName(brandXMLPath) + " is supplied ", TraceEventType.Warning.ToString());
                }
            }
            else
            {
                msiTableData = ReadBrandXML(brandXMLPath, MSIList);
            }
            // The list is stored in props only when at least one file was read.
            if (msiTableData != null && msiTableData != null)
                props[StateConstants.LISTMSIBRANDINFO] = msiTableData;
        }

        /// <summary>
        /// This method reads particular MSI branding XML file populate MSIList product guids and return all the MSI table elements
        /// </summary>
        /// <param name="brandXMLPath"></param>
        /// <param name="MSIList"></param>
        /// <returns></returns>
        private List<MsiTableData> ReadBrandXML(string brandXMLPath, MsiCollection MSIList)
        {
            BrandXMLReader branding = new BrandXMLReader(brandXMLPath);
            branding.ParseXML();
            /*
             *Populate the MSI Transformfile(branding file) for each msiForInstall object
            */
            foreach (MsiForInstall installer in MSIList)
            {
                // Installers with no entry keep their current transform. A later file overwrites a
                // transform set by an earlier file for the same GUID.
                MsiProductInfo brandingMsiProductInfo = branding.GetMsiProductInfo(installer.MSIProductGuid);
                if (brandingMsiProductInfo != null)
                {
                    if (installer.MSIProductGuid == brandingMsiProductInfo.ProductGuid)
                        installer.msiTransformName = brandingMsiProductInfo.TransformName;
                }
            }
            return branding.GetMsiTableData();
        }

        /// <summary>
        /// returns the path of Wizard generated BrandingMSIInfo.xml.If this file is not generated then it returns the default file path provided by the build team.
        /// External\Branding\MSIBrandingInfo.xml
        /// </summary>
        private string  GetBrandingMSIPath()
        {
            string brandMSIPath = string.Empty;

            brandMSIPath = props[StateConstants.MSIBRANDING_PATH] as string;
            string xmlPath = Path.GetDirectoryName(props[StateConstants.XMLFILE] as string);

            // MSIBRANDING_PATH is relative to the setup XML folder and is used only if that file
            // exists.
            if (!string.IsNullOrEmpty(brandMSIPath) && File.Exists(Path.Combine(xmlPath, brandMSIPath)))
            {
                Trace.WriteLine("branding MSI Path is " + brandMSIPath, TraceEventType.Information.ToString());
                return brandMSIPath;
            }
            Trace.WriteLine("branding MSI Path is External\\Branding\\MSIBrandingInfo.xml", TraceEventType.Information.ToString());
            return brandMSIPath = @"External\Branding\MSIBrandingInfo.xml";
        }
    }
    
}
