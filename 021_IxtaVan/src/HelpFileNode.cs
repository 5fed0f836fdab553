using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace IxtaVan
{
    /// <summary>
    /// This class defines node in help file section.
    /// </summary>
    public class HelpFileNode
    {
        /// <summary>
        /// FileName property, ex ASP_Install_Guide.chm
        /// </summary>
        public string FileName { get; set;}

        /// <summary>
        /// FilePath property, ex ..\\... 
        /// </summary>
        public string FilePath { get; set;}

        /// <summary>
        /// Key property, ex ASPInstallGuide, ReadMe
        /// </summary>
        public string Key { get; set;}

      	public static string KEY = "Key"; //held in config_default.xml
	public static string FILENAME = "FileName"; //held in config_default.xml
	public static string FILEPATH = "FilePath"; //held in config_default.xml

	public static string HELPFILENODENAME = "helpfiles"; //held in config_default.xml
        public static Dictionary<string,HelpFileNode> m_helpFileNode = null; 

        /// <summary>
        /// Process the helpfiles node in our xml setup file.
        /// Populate the hashtable of help file nodes.
        /// This is called when we load the setup xml file.
        /// </summary>
        /// <param name="helpFileNodeList">The help file node list.</param>
        public static void ProcessHelpFileSection(XmlNode helpFileNodeList)
        {
            // Rebuilds nothing: entries already in the map are kept, so a repeated call only adds
            // keys not seen before, and the first entry for a key wins over later duplicates.
            foreach (XmlNode childNode in helpFileNodeList)
            {
                // Comment nodes carry no attributes, so they are skipped before attribute lookups
                // that would otherwise throw.
                if (childNode.NodeType != System.Xml.XmlNodeType.Comment)
                {
                    // Created lazily on the first non-comment child, so an empty or comment-only
                    // section leaves the map null and lookups return null.
                    if (m_helpFileNode == null)
                    {
                        m_helpFileNode = new Dictionary<string, HelpFileNode>();
                    }
                
                    XmlAttributeCollection attrib = childNode.Attributes;
                    // Key and FileName are required: a child missing either attribute throws a
                    // NullReferenceException here or below, aborting the rest of the section.
                    if (!m_helpFileNode.ContainsKey(attrib.GetNamedItem(KEY).Value))
                    {
                        HelpFileNode node = new HelpFileNode();
                        node.Key = attrib.GetNamedItem(KEY).Value;
                        node.FileName = attrib.GetNamedItem(FILENAME).Value;
                      
                        // FilePath is optional; when absent it stays null and DeriveFilePath falls
                        // back to the base path alone.
                        XmlNode filePathNode = attrib.GetNamedItem(FILEPATH);
                        if (filePathNode != null)
                        {
                            node.FilePath = attrib.GetNamedItem(FILEPATH).Value;
                        }

                        m_helpFileNode.Add(node.Key, node);
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets the help file node by key name.
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <returns></returns>
        public static HelpFileNode GetHelpFileNodeByKey(string keyName)
        {
            // Null until a helpfiles section with at least one real entry has been processed.
            if (m_helpFileNode == null)
            {
                return null;
            }

            if (m_helpFileNode.ContainsKey(keyName))
            {
                return m_helpFileNode[keyName];
            }
            
            return null;
        }
                
        /// <summary>
        /// Presence of MAINTMODE, or modify, or repair, or uninstall is considered maintenance mode.
        /// </summary>
        /// <param name="props"></param>
        /// <returns></returns>
        private static bool IsMaintenanceMode(System.Collections.Hashtable props)
        {
            bool bRet = false;
            // Throws if MAINTMODE is absent from props, since the indexer returns null and
            // ToString is then called on it.
            if (props[StateConstants.MAINTMODE].ToString().ToLower() == "yes" ||
                Helper.DoingModify(props) || Helper.DoingRepair(props) || Helper.DoingUnInstall(props))
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Displays the install guide.
        /// </summary>
        /// <param name="basePath">The base path.</param>
        /// <param name="MyOpts">My opts.</param>
        /// <param name="props">The props.</param>
        public static void DisplayInstallGuide(string basePath, CInstallOptions MyOpts, System.Collections.Hashtable props)
        {
            string filePath = null;

            try
            {
                System.Text.StringBuilder filename = new System.Text.StringBuilder();
                HelpFileNode helpFileNode = GetHelpFileNodeByKey("ASPInstallGuide");

                // A guide name supplied in the options overrides the default file name.
                if (MyOpts.Contains(CInstallOptions.Options.InstallGuideName))
                {
                    filename.Append(MyOpts.GuideName);
                }
                else
                {
                    filename.Append("ASP_Install_Guide.chm");
                }
                // If filename is not the same as the filename from setup.xml, use filename from
                // command line and ignore setup.xml
                // If the filenames match up, go a bit further
                // Handle uninstall case, since at the uninstall case, user may be starting install guide
                // from control panel
                if (helpFileNode != null)
                {
                    // Case-insensitive match; a differing name means the caller asked for another
                    // guide, so it is taken from the base path and the configured FilePath is
                    // ignored.
                    if (helpFileNode.FileName.ToLower() != filename.ToString().ToLower())
                    {
                        filePath = System.IO.Path.Combine(basePath, filename.ToString());
                    }
                    else if (IsMaintenanceMode(props))
                    {
                        filePath = System.IO.Path.Combine(basePath, helpFileNode.FileName);
                    }
                    else
                    {
                        filePath = DeriveFilePath(basePath, helpFileNode);
                    }
                }
                else
                {
                    // GetFullPath collapses any ".." segments in the supplied name; an invalid
                    // path throws and is caught below.
                    filePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, filename.ToString()));
                }
                
                StartProcess(filePath);
            }
            catch (Exception e)
            {
                // Failures are only traced, never rethrown, so a missing guide never stops setup.
                System.Diagnostics.Trace.WriteLine("Exception showing install guide " + filePath + " " + e.Message, TraceEventType.Warning.ToString());
            }
        }

        /// <summary>
        /// Derives the file path.
        /// </summary>
        /// <param name="basePath">The base path.</param>
        /// <param name="helpFileNode">The help file node.</param>
        /// <returns></returns>
        private static string DeriveFilePath(string basePath, HelpFileNode helpFileNode)
        {
            string filePath = null;
            if (!string.IsNullOrEmpty(helpFileNode.FilePath))
            {
                filePath = System.IO.Path.Combine(helpFileNode.FilePath, helpFileNode.FileName);
                // Only paths beginning with ".." are normalised; for example base C:\a\b with
                // "..\Docs\x.chm" gives C:\a\Docs\x.chm. Other relative paths are kept under the
                // base path as is.
                if (filePath.StartsWith(".."))
                {
                    filePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, filePath));
                }
                else
                {
                    // If FilePath is rooted, Path.Combine returns it unchanged and the base path
                    // is dropped.
                    filePath = System.IO.Path.Combine(basePath, filePath);
                }
            }
            else
            {
                filePath = System.IO.Path.Combine(basePath, helpFileNode.FileName);
            }

            return filePath;
        }

        /// <summary>
        /// Displays the read me.
        /// </summary>
        /// <param name="basePath">The base path.</param>
        public static void DisplayReadMe(string basePath)
        {
            // Look at readme helpfile node from setup xml
            try
            {
                HelpFileNode helpFileNode = GetHelpFileNodeByKey("ReadMe");
                string filePath = null;
                if (helpFileNode != null)
                {
                    filePath = DeriveFilePath(basePath, helpFileNode);
                }
                else
                {
                    //Look for the readme one directory above the base path first
                    filePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, "..\\Readme.html"));
                    //If it does not exist there, revert back to the readme in the base path
                    if (!File.Exists(filePath))
                    {
                        // Used even if this file is also absent; the resulting start failure is
                        // caught and traced.
                        filePath = System.IO.Path.Combine(basePath, "Readme.html");
                    }

                }
                StartProcess(filePath);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("HelpFileNode: Error opening readme " + e.Message, TraceEventType.Warning.ToString());
            }
        }

        /// <summary>
        /// Starts the process.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        private static void StartProcess(string filePath)
        {
            // Disposing only releases the Process handle; the launched viewer keeps running.
            using (System.Diagnostics.Process myprocess = new System.Diagnostics.Process())
            {
                ProcessStartInfo myProcessStartInfo =
                    new ProcessStartInfo(filePath);
                myProcessStartInfo.Verb = "open";
                // Shell execution lets the "open" verb start whatever application is associated
                // with the file type, such as the help viewer or browser.
                myProcessStartInfo.UseShellExecute = true;
                myprocess.StartInfo = myProcessStartInfo;
                myprocess.Start();
            }
        }
   }
}
