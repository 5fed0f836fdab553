using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Security;

namespace IxtaVan
{
    /// <summary>
    /// This class copies some files to the install info directory
    /// </summary>
    /// 
    //This class does all of the work for  Add/Remove/Modify programs
    public class ArpFileCopyList
    {
        /// <summary>
        /// Shared install state; the keys read here come from StateConstants and are expected to be
        /// filled before any method runs.
        /// </summary>
        private Hashtable props;

        //properties
        public string SETUPXMLFILE = "setup.xml";
        public string PREREQUISITEINI = "Prerequisites.ini";
        public string FORMLOADER = "formloader._ew";
        public string BITMAPPATH = "External\\Branding";

        /// <summary>
        /// Keys are lower-cased source paths, so the same file given with different casing is
        /// copied once.
        /// </summary>
        private Hashtable AllPaths = new Hashtable();


        /// <summary>
        /// The hashtable is kept by reference, so values other steps write into it later are seen
        /// here.
        /// </summary>
        public ArpFileCopyList(Hashtable _state)
        {
            props = _state;
        }

        #region CommonCalls
        //Remove duplicates file names from the list
        private void AddPath(string path)
        {
            // Hashtable.Add throws on a duplicate key, so this check is what lets the same path be
            // offered more than once; the key is lower case, the value the path as given.
            if (!AllPaths.ContainsKey(path.ToLower()))
            {
                AllPaths.Add(path.ToLower(), path);
            }
        }

        // Delete the files which has been copied
        [SecuritySafeCritical]
        public void DeleteCurrentFiles()
        {
            //If the user does not want to remove the data leave this whole method
            //default is to remove the path, so if it is not there just return
            if (!(props[StateConstants.OPTIONS] as CInstallOptions).Contains(CInstallOptions.Options.RemoveFilesAtUninstall))
            {
                return;
            }

            // The main product's own info folder is the one removed at uninstall.
            string guid = props[StateConstants.MAINPRODUCTGUID] as string;

            DeleteTheFiles(guid);
        }

        // Delete the files which has been copied
        [SecuritySafeCritical]
        public void DeleteTheFiles(string guid)
        {
            //If the user does not want to remove the data leave this whole method
            //default is to remove the path, so if it is not there just return
            if (!(props[StateConstants.OPTIONS] as CInstallOptions).Contains(CInstallOptions.Options.RemoveFilesAtUninstall))
            {
                return;
            }

            //If folder didn't exists, then just exit and do nothing.
            if (!IsFolderExists(guid))
            {
                return;
            }

            // The cleaner is copied to the temp folder and run from there so it can delete the
            // info folder it came from.
            string tempPath = Path.GetTempPath();

            string cleanerExe = "Cleaner.tmp";
            string temp = guid;
            // Prefixing the guid keeps one product's cleaner copy from overwriting another's, for
            // example "{guid}_Cleaner.tmp".
            temp = temp + "_" + cleanerExe;

            string installDir = (string)props[StateConstants.INSTALLINFODIR];
            string sourceCleaner = Path.Combine(installDir, "Cleaner.exe");

            string destFile = Path.Combine(tempPath.ToString(), temp);

            try
            {
                // Overwrite is allowed so a copy left by an earlier run does not stop this one.
                File.Copy(sourceCleaner, destFile, true);
                Trace.WriteLine("Copied " + sourceCleaner + " to " + destFile, TraceEventType.Information.ToString());
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unable to copy " + sourceCleaner + " to " + destFile
                    + " Exception: " + ex.Message
                    + " Stack trace is " + ex.StackTrace,
                    TraceEventType.Warning.ToString());
                // Without the copied cleaner there is nothing to launch, so the folder is left in
                // place.
                return;
            }

            //Splitting the install directory
            string[] strInstallPath = installDir.Split(new string[] { "Install" }, StringSplitOptions.RemoveEmptyEntries);

            bool silent = false;
            string silentValue = string.Empty;
            {
                if (props[StateConstants.SILENTINSTALL] != null)
                {
                    silent = (bool)props[StateConstants.SILENTINSTALL];
                }
            }
            if (silent)
            {
                silentValue = StateConstants.SILENT_INSTALL_TRUE;
            }
            else
            {
                silentValue = StateConstants.SILENT_INSTALL_FALSE;
            }

            //Setting isMainProduct value
            string isMainProduct = StateConstants.MAINPRODUCT_ID_FALSE;
            // Throws if MAINPRODUCTGUID is missing from the state.
            if (guid == props[StateConstants.MAINPRODUCTGUID].ToString())
            {
                isMainProduct = StateConstants.MAINPRODUCT_ID_TRUE;
            }

            string mainProductName = props[StateConstants.MAINPRODUCTNAME] as string;
            if (string.IsNullOrEmpty(mainProductName))
            {
                mainProductName = StateConstants.CLEANER;
            }

            StringBuilder args = new StringBuilder();

            // Build out the string
            args.Append('"');
            // Fields are separated by '>' and the whole argument is wrapped in quotes, so a name
            // containing '>' or '"' would shift the fields.
            args.Append(mainProductName); // Main product name
            args.Append(">");
            args.Append(silentValue); // Is this a silent install ?                                             
            args.Append(">");
            args.Append(isMainProduct); // is this a main product ?                                             
            args.Append(">");
            // The element is the text before "Install", which ends with the separator that the
            // next step drops.
            args.Append((string)strInstallPath[0]);
            // remove the unnecessary backslash in start
            args.Remove(args.Length - 1, 1);

            // Append the install directory in end
            args.Append(">Install > " + guid);
            args.Append('"');

            // UseShellExecute is false so the temp file starts directly even though it has the
            // .tmp extension.
            ProcessStartInfo startInput = new ProcessStartInfo(destFile, args.ToString());
            startInput.UseShellExecute = false;

            startInput.WorkingDirectory = tempPath;

            // Disposing the Process object releases only the handle; the cleaner keeps running and
            // is not waited for.
            using (Process proc = new Process())
            {
                proc.StartInfo = startInput;
                proc.Start();
            }
        }

        /// <summary>
        /// Check whether directory exists
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        private static bool IsFolderExists(string folderName)
        {
            bool result = false;
            // Checks under the common program files folder, not under INSTALLINFODIR from the
            // state.
            string windowsFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            string fullWorkbookPath = Path.Combine(windowsFolder, ReportErrors.InstallInfoDir);

            if (Directory.Exists(Path.Combine(fullWorkbookPath, folderName)))
            {
                Trace.WriteLine("Folder Exists: " + Path.Combine(fullWorkbookPath, folderName), TraceEventType.Information.ToString());
                result = true;
            }
            else
            {
                Trace.WriteLine("Folder doesn't Exists: " + Path.Combine(fullWorkbookPath, folderName), TraceEventType.Information.ToString());
            }

            return result;
        }

        #endregion

        #region ARPRemove
        //Copy the files
        public void CopyFiles(Hashtable compARPInfoFiles)
        {
            // Any failure here, including a missing copy list or image folder, is only traced and
            // never reaches the caller.
            try
            {
                Trace.WriteLine("Copying ARP Files", TraceEventType.Information.ToString());

                string path = (string)compARPInfoFiles[StateConstants.INSTALLINFODIR];

                // Creates the per-component info folder on first use.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // Reads the path set of the list stored in the hashtable, not this instance's own
                // set.
                ArpFileCopyList copyList = compARPInfoFiles[StateConstants.COPYFILES] as ArpFileCopyList;
                foreach (DictionaryEntry de in copyList.AllPaths)
                {
                    string path1 = de.Value.ToString();
                    string shortFileName = Path.GetFileName(path1);
                    // Only the file name is kept, so two sources with the same name in different
                    // folders overwrite each other and the last copy wins.
                    string newPath = Path.Combine(path, shortFileName);

                    string newSourcePath = de.Value.ToString();
                    System.Diagnostics.Trace.WriteLine("Copying " + newSourcePath + " to " + newPath, System.Diagnostics.TraceEventType.Information.ToString());

                    try
                    {
                        // A file that fails to copy is traced and skipped so the other files are
                        // still copied.
                        System.IO.File.Copy(newSourcePath, newPath, true);
                    }
                    catch (System.Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine("Unable to copy " + newSourcePath
                                                        + " Exception: " + ex.Message
                                                        + " Stack trace is " + ex.StackTrace,
                                                        System.Diagnostics.TraceEventType.Warning.ToString());
                    }
                }
                //Copy the Bitmaps
                CopyBitmaps(compARPInfoFiles);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unable to copy " 
                                + " Exception: " + ex.Message
                                + " Stack trace is " + ex.StackTrace,
                                TraceEventType.Warning.ToString());
            }
        }

        //Create the new object and return it
        public Hashtable GetComponentARPFilesInfo(string ComponentXMLFile)
        {
            // The result starts as a shallow copy of the shared state, so changes made here leave
            // props untouched while the objects it holds stay shared.
            Hashtable ht = new Hashtable();

            //Clone the hashtable parameters
            ht = (Hashtable)props.Clone();

            try
            {
                Trace.WriteLine("Fetching ARP copy files entries from following component xml file",
                                TraceEventType.Information.ToString());
                Trace.WriteLine(ComponentXMLFile, TraceEventType.Information.ToString());

                //Read the component xml file as XML document.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(ComponentXMLFile);

                //Go to Root node "MainProduct" 
                XmlNode Node = xmlDoc.SelectSingleNode("mainproduct");

                // If the root is not "mainproduct", the copy is returned without the XML document
                // or file keys.
                if (Node != null)
                {
                    //store the XMLdoc in the hashtable because you will need to write it back out when done
                    ht[StateConstants.XMLDOCUMENT] = xmlDoc;
                    ht[StateConstants.XMLFILE] = ComponentXMLFile;


                    // The install info directory is relative to the main product name
                    // But here we are dealing with component XML file specified in it
                    // So we need to iterate the component xml file to get the product id.
                    string installInfoDir = ht[StateConstants.INSTALLINFODIR].ToString();
                    // Swaps the last folder for the component id, for example
                    // "...\InstallInfo\{main}" becomes "...\InstallInfo\{component id}".
                    installInfoDir = Path.GetDirectoryName(installInfoDir);

                    // Get the ID
                    XmlAttributeCollection attrCollection = Node.Attributes;
                    if (attrCollection != null)
                    {
                        // Throws if the root has no "id" attribute; the catch then returns the
                        // table with the main product's values unchanged.
                        ht[StateConstants.MAINPRODUCTGUID] = attrCollection.GetNamedItem("id").Value.ToString();
                    }

                    installInfoDir = Path.Combine(installInfoDir,
                                                    ht[StateConstants.MAINPRODUCTGUID].ToString());

                    ht[StateConstants.INSTALLINFODIR] = installInfoDir;
                }
            }
            catch (Exception ex)
            {
                // On a load or parse failure the caller gets the cloned state with the main
                // product's folder and guid.
                Trace.WriteLine("Failed to retrieve the ARP entries.."
                                + "Exception- " + ex.Message
                                + " Stack trace is " + ex.StackTrace,
                                TraceEventType.Warning.ToString());
            }


            return ht;
        }

        #endregion

        #region CommonArpRemoveItem

        // Copy the files to the destination
        public void CopyTheFiles()
        {
            Trace.WriteLine("Copying ARP Files", TraceEventType.Information.ToString());
            string path = (string)props[StateConstants.INSTALLINFODIR];
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(path);
            foreach (DictionaryEntry de in AllPaths)
            {
                string path1 = de.Value.ToString();
                string shortFileName = Path.GetFileName(path1);
                string newPath = Path.Combine(path, shortFileName);

                string newSourcePath = de.Value.ToString();
                Trace.WriteLine("Copying " + newSourcePath + " to " + newPath, TraceEventType.Information.ToString());

                try
                {
                    System.IO.File.Copy(newSourcePath, newPath, true);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Unable to copy " + newSourcePath
                                    + " Exception: " + ex.Message
                                    + " Stack trace is " + ex.StackTrace,
                                    TraceEventType.Warning.ToString());
                }
            } 

            //preserve updated xml
            PreserveUpdatedXml();
        }

        //Copy the file to the installinfo directory
        public void PreserveUpdatedXml()
        {
            /* Preserve/replace the updated xml */
            //get the components folder path where the updated xmlfile exist
            string path = (string)props[StateConstants.INSTALLINFODIR];
            XmlDocument xmlDoc = props[StateConstants.XMLDOCUMENT] as XmlDocument;

            // FileMode.Create truncates an existing setup.xml before the document is saved.
            using (FileStream fs = new FileStream(Path.Combine(path, "setup.xml"), FileMode.Create, FileAccess.Write))
            {
                xmlDoc.Save(fs);
            }
        }

        //Call the Addpath as there is no actual File saying add files
        private void AddFilePath(string path)
        {
            AddPath(path);
        }

        /// <summary>
        /// From the components xml selection/deselection build the paths to be copied and saved into 
        /// to be used later
        /// </summary>
        /// <param name="compArpFileInfo"></param>
        public void BuildPathList(Hashtable compArpFileInfo)
        {
            XmlDocument xmlDoc = compArpFileInfo[StateConstants.XMLDOCUMENT] as XmlDocument;

            //Go to Root node "MainProduct" 
            XmlNode Node = xmlDoc.SelectSingleNode("mainproduct");

            string filetitle = compArpFileInfo[StateConstants.XMLFILE] as string;
            //Remove the ... setup.xml from the filename
            int idx = filetitle.LastIndexOf(Path.DirectorySeparatorChar);
            // Drops the file name and keeps its folder, for example "C:\src\comp\setup.xml" gives
            // "C:\src\comp". This throws if the path has no separator.
            filetitle = filetitle.Substring(0, idx);

            //Look for the forms names
            foreach (XmlNode childnode in Node.ChildNodes)
            {
                //Look for the File path in Normal form list.
                if (childnode.Name.ToLower() == "forms")
                {
                    XmlNodeList formsnodelist = childnode.ChildNodes;
                    //Look for every form node for the path.
                    foreach (XmlNode node in formsnodelist)
                    {
                        //Skip  if its a comment node
                        if ((node.NodeType == XmlNodeType.Comment))
                            continue;

                        XmlAttributeCollection nodeAttrColl = node.Attributes;
                        // Reading "id" throws if the attribute is missing, even though the value
                        // is not used.
                        string id = nodeAttrColl.GetNamedItem("id").Value.ToString();
                        string path = nodeAttrColl.GetNamedItem("assemblypath").Value.ToString();

                        // Component paths are relative to the folder holding the component's XML
                        // file.
                        string prodpath = Path.Combine(filetitle, path);
                        AddPath(prodpath);
                    }
                }

                // Look for the File path in form list
                if (childnode.Name.ToLower() == "arpfiles")
                {
                    XmlNodeList arpfilenodelist = childnode.ChildNodes;
                    //Look for every form node for the path.
                    foreach (XmlNode node in arpfilenodelist)
                    {
                        //Skip  if its a comment node
                        if ((node.NodeType == XmlNodeType.Comment))
                            continue;

                        XmlAttributeCollection nodeAttrColl = node.Attributes;
                        string path = nodeAttrColl.GetNamedItem("path").Value.ToString();

                        string prodpath = Path.Combine(filetitle, path);
                        AddPath(prodpath);
                    }
                }
            }

            //Now add the default files which are required the setup.xml, formloader._ew and 
            //Prerequisites.ini
            AddFilePath(Path.Combine(filetitle, SETUPXMLFILE));
            AddFilePath(Path.Combine(filetitle, FORMLOADER));
            AddFilePath(Path.Combine(filetitle, PREREQUISITEINI));            
        }

        /// <summary>
        /// Copies bitmaps - folder copy to the datafiles\bitmaps
        /// </summary>
        public void CopyBitmaps(Hashtable compArpFileInfo)
        {
            string filetitle = compArpFileInfo[StateConstants.XMLFILE] as string;
            //Remove the ... setup.xml from the filename
            int idx = filetitle.LastIndexOf(Path.DirectorySeparatorChar);
            // Same folder extraction as BuildPathList(Hashtable); the images come from a folder
            // next to the XML file.
            filetitle = filetitle.Substring(0, idx);

            //Source
            string srcimages = Path.Combine(filetitle, BITMAPPATH);
            //Destination
            string infodir = (string)compArpFileInfo[StateConstants.INSTALLINFODIR];

            // The images keep the same relative subfolder inside the info directory.
            string dstimages = Path.Combine(infodir, BITMAPPATH);

            //Copy the content of the directory to another directory
            CopyDirectory.Copy(srcimages, dstimages);
        }

        private void AddSetupFiles()
        {
            string setupXml = props[StateConstants.XMLFILENAME] as string;

            //Now add the default files which are required the setup.xml, formloader._ew and 
            //Prerequisites.ini
            AddFilePath(Path.Combine(setupXml, SETUPXMLFILE));
            AddFilePath(Path.Combine(setupXml, FORMLOADER));
            AddFilePath(Path.Combine(setupXml, PREREQUISITEINI));
            string localOrigFormsPath = Path.Combine(setupXml, BITMAPPATH);
        }

        /// <summary>
        /// Build a list of paths that I will be copying over to aid in remove
        /// </summary>
        public void BuildPathList()
        {
            XmlDocument xmlDoc = props[StateConstants.XMLDOCUMENT] as XmlDocument;

            //get the entry assembly
            string selfPath = Assembly.GetEntryAssembly().GetLoadedModules()[0].FullyQualifiedName;
            //always copy the main install loader
            AddPath(selfPath);

            //Go to Root node "MainProduct" 
            XmlNode Node = xmlDoc.SelectSingleNode("mainproduct");

            //Look for the forms names
            foreach (XmlNode childnode in Node.ChildNodes)
            {
                //Look for the File path in Normal form list.
                if (childnode.Name.ToLower() == "forms")
                {
                    XmlNodeList formsnodelist = childnode.ChildNodes;
                    //Look for every form node for the path.
                    foreach (XmlNode node in formsnodelist)
                    {
                        //Skip  if its a comment node
                        if ((node.NodeType == XmlNodeType.Comment))
                            continue;

                        XmlAttributeCollection nodeAttrColl = node.Attributes;
                        string id = nodeAttrColl.GetNamedItem("id").Value.ToString();
                        string path = nodeAttrColl.GetNamedItem("assemblypath").Value.ToString();

                        //this is already the fullpath ...no need to append anything
                        string prodpath = Path.GetFullPath(path);
                        AddPath(prodpath);
                    }
                }
                // Maintenance forms are only collected for the main product, not by the component
                // overload.
                if (childnode.Name.ToLower() == "maintenanceforms")
                {
                    XmlNodeList formsnodelist = childnode.ChildNodes;
                    //Look for every form node for the path.
                    foreach (XmlNode node in formsnodelist)
                    {
                        //Skip  if its a comment node
                        if ((node.NodeType == XmlNodeType.Comment))
                            continue;

                        XmlAttributeCollection nodeAttrColl = node.Attributes;
                        string id = nodeAttrColl.GetNamedItem("id").Value.ToString();
                        string path = nodeAttrColl.GetNamedItem("assemblypath").Value.ToString();

                        //this is already the fullpath ...no need to append anything
                        string prodpath = Path.GetFullPath(path);
                        AddPath(prodpath);
                    }
                }

                // Look for the File path in form list
                if (childnode.Name.ToLower() == "arpfiles")
                {
                    XmlNodeList arpfilenodelist = childnode.ChildNodes;
                    //Look for every form node for the path.
                    foreach (XmlNode node in arpfilenodelist)
                    {
                        //Skip  if its a comment node
                        if ((node.NodeType == XmlNodeType.Comment))
                            continue;

                        XmlAttributeCollection nodeAttrColl = node.Attributes;
                        string path = nodeAttrColl.GetNamedItem("path").Value.ToString();                        
                        
                        string prodpath = Path.GetFullPath(path);
                        AddPath(prodpath);
                    }
                }
            }
        }
        #endregion
    }
}
