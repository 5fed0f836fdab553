// The setup program's start (the "FormLoader" host the pages and the page engine name): it reads
// setup.xml beside it into the state table, picks install, upgrade or maintenance, and runs the
// page engine; its exit code is the engine's ReturnValue (3010: reboot needed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using FormLib;

namespace IxtaVan
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            // One setup at a time: a lock on a file in the temp folder, held until this process ends.
            FileStream running = new FileStream(Path.Combine(Path.GetTempPath(), "setup.running"),
                FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                running.Lock(0, 1);
            }
            catch (IOException)
            {
                using (AlreadyInProgress aip = new AlreadyInProgress())
                {
                    aip.ShowDialog();
                }
                return 1618; // ERROR_INSTALL_ALREADY_RUNNING
            }

            // Command line: /mingui "<response file>" or /silent "<response file>".
            bool mingui = false;
            bool silent = false;
            string responseFile = null;
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i].ToLower();
                if ((a == "/mingui" || a == "/silent") && i + 1 < args.Length)
                {
                    mingui |= a == "/mingui";
                    silent = true;
                    responseFile = Path.GetFullPath(args[++i]);
                }
            }

            // The media folder: setup.exe, the page assemblies, setup.xml and the packages. Paths in
            // setup.xml and the pages' relative paths resolve against it.
            string setupDir = AppDomain.CurrentDomain.BaseDirectory;
            Directory.SetCurrentDirectory(setupDir);
            string xmlFile = Path.Combine(setupDir, StateConstants.XMLFILENAME);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // From a stream: a path read as a URI turns the '\' of the install information folder's name into '/'.
            using (FileStream fs = File.OpenRead(xmlFile))
                xmlDoc.Load(fs);
            XmlElement root = xmlDoc.DocumentElement;

            Hashtable state = new Hashtable();
            state[StateConstants.XMLFILE] = xmlFile;
            state[StateConstants.XMLFILENAME] = setupDir;
            state[StateConstants.XMLDOCUMENT] = xmlDoc;
            state[StateConstants.MAINPRODUCTGUID] = root.GetAttribute(StateConstants.ID);
            state[StateConstants.MAINPRODUCTNAME] = root.GetAttribute(StateConstants.NAME);
            state[StateConstants.DISPLAYVERSION] = root.GetAttribute(StateConstants.DISPLAY_VERSION);
            state[StateConstants.BUILDVERSION] = root.GetAttribute("buildversion");
            if (root.HasAttribute("licensefile"))
                state[StateConstants.LICENSEFILE_PATH] = root.GetAttribute("licensefile");
            state[StateConstants.SILENTINSTALL] = silent;
            state[StateConstants.MINGUI] = mingui;

            LocalizedStrings lss = new LocalizedStrings();
            lss.CreateLocalizedProductInstallString(root.GetAttribute(StateConstants.NAME));
            state[StateConstants.LOCALIZECLASS] = lss;

            ManageInstallProperties mip = new ManageInstallProperties(state);
            mip.StoreInstallProperty("Install.CurrentXmlFolder", CommonUtil.EnsureQuoted(setupDir.TrimEnd(Path.DirectorySeparatorChar)));
            state[StateConstants.INSTALLPROPERTYMANAGER] = mip;
            state[StateConstants.INSTALLPROPERTYINTERFACE] = mip;
            ManageUserProperties mup = new ManageUserProperties(state);
            state[StateConstants.USERPROPERTYMANAGER] = mup;
            state[StateConstants.USERPROPERTYINTERFACE] = mup;

            // Response file: <responsefile> with one element per value, named "<Page>.<Property>"
            // for page properties and "Install.<Name>" for install properties.
            Hashtable responses = new Hashtable();
            string responseFeatures = null;
            if (responseFile != null)
            {
                XmlDocument resp = new XmlDocument();
                resp.XmlResolver = null;
                resp.Load(responseFile);
                foreach (XmlNode n in resp.DocumentElement.ChildNodes)
                {
                    // "features": the features to install, comma-separated (written for /mingui runs).
                    if (n.Name == "features")
                        responseFeatures = n.InnerText;
                    if (n.NodeType != XmlNodeType.Element || n.Name.IndexOf('.') < 0)
                        continue;
                    responses[n.Name] = n.InnerText;
                    if (n.Name.StartsWith("Install."))
                        mip.StoreInstallProperty(n.Name, n.InnerText);
                }
            }
            state[StateConstants.RESPONSE_FILE_PROPERTIES] = responses;

            MinGuiForm minGuiForm = null;
            if (mingui)
            {
                minGuiForm = new MinGuiForm(lss.LocalizedFormTitle);
            }
            state[StateConstants.MINGUIINSTANCE] = minGuiForm;
            ReportErrors re = new ReportErrors(state);
            re.AddTraceErr(minGuiForm);
            state[StateConstants.REPORTERRORS] = re;

            ReadSetupXml(root, state, lss, setupDir);
            // The setup program, its pages and the files setup.xml lists go to the product's install
            // information folder, where the prerequisite check and later maintenance runs find them.
            ArpFileCopyList copyList = new ArpFileCopyList(state);
            copyList.BuildPathList();
            copyList.CopyTheFiles();
            state[StateConstants.COPYFILES] = copyList;
            if (responseFeatures != null)
            {
                FeatureCollection features = (FeatureCollection)state[StateConstants.LISTFEATURENODES];
                foreach (string name in responseFeatures.Split(','))
                {
                    FeatureNode fn = features.GetFeatureNode(name.Trim(), null);
                    if (fn != null)
                        fn.SelectedState = FeatureNode.SelectedStates.CheckedForInstall;
                }
            }

            // Install, upgrade or maintenance.
            CheckInstalledProducts cip = new CheckInstalledProducts(state);
            string sequence;
            if (cip.CheckForInstalledProducts())
            {
                state[StateConstants.INSTALLACTION] = StateConstants.InstallActions.DoingModify;
                state[StateConstants.MAINTMODE] = "yes";
                sequence = silent ? "silentmaintforms" : "maintenanceforms";
            }
            else if (cip.CheckForUpgrades() != CheckInstalledProducts.UpgradeType.None)
            {
                state[StateConstants.INSTALLACTION] = StateConstants.InstallActions.DoingUpgrade;
                mip.StoreInstallProperty("Install.Upgrading", "true");
                sequence = silent ? "silentupgradeforms" : "upgradeforms";
            }
            else
            {
                state[StateConstants.INSTALLACTION] = StateConstants.InstallActions.DoingInstall;
                sequence = silent ? "silentforms" : "forms";
            }
            if (state[StateConstants.MAINTMODE] == null)
                state[StateConstants.MAINTMODE] = "no";
            else
            {
                // A maintenance run changes the features a response file names that are not installed yet.
                FeatureCollection added = new FeatureCollection();
                if (responseFeatures != null)
                    foreach (FeatureNode fn in (FeatureCollection)state[StateConstants.LISTFEATURENODES])
                        if (fn.SelectedState == FeatureNode.SelectedStates.CheckedForInstall
                            && MsiForInstall.IsFeatureInstalled(fn.MSIProdGuid, fn.FeatureName) != WW.MSI.InstallState.Local)
                            added.AddFeature(fn);
                state[StateConstants.FEATURENODESADDED] = added;
                state[StateConstants.FEATURENODESREMOVED] = new FeatureCollection();
            }
            state[StateConstants.FORM_SEQUENCE_TO_FOLLOW] = sequence;

            // Resume after a reboot: the state the engine saved before each page, and the page it
            // recorded.
            string stateFile = Path.Combine((string)state[StateConstants.INSTALLINFODIR], "SetupState.xml");
            state[StateConstants.XML_SERIALIZESTATE] = new XMLHashSerialization(stateFile);
            int formIx = 0;
            using (RegistryKey resume = Registry.LocalMachine.OpenSubKey(@"Software\Galleto\Installs\" + state[StateConstants.MAINPRODUCTGUID]))
            {
                if (!mingui && resume != null && "True".Equals(resume.GetValue("RestartOnReboot")))
                {
                    RestoreState(stateFile, state);
                    formIx = (int)resume.GetValue("JumpTo", 0);
                    state[StateConstants.RESTARTEDONREBOOT] = true;
                    sequence = (string)state[StateConstants.FORM_SEQUENCE_TO_FOLLOW];
                }
            }
            state[StateConstants.FORM_Ix] = formIx;
            state[StateConstants.FEATUREDATACOLLECTOR] = new CollectFeatureData((MsiCollection)state[StateConstants.LISTMSIS], Helper.DoingModify(state));

            List<Type> forms = new List<Type>();
            List<KeyValuePair<string, string>> customForms = new List<KeyValuePair<string, string>>();
            XmlNode list = root.SelectSingleNode(sequence);
            if (list != null)
            {
                foreach (XmlNode n in list.ChildNodes)
                {
                    if (n.NodeType != XmlNodeType.Element)
                        continue;
                    Assembly asm = Assembly.LoadFrom(Path.GetFullPath(n.Attributes["assemblypath"].Value));
                    Type t = asm.GetType(n.Attributes["id"].Value, true);
                    forms.Add(t);
                    // A custom form is shown only when a feature of one of these products is chosen.
                    if (n.Attributes["productguids"] != null)
                        customForms.Add(new KeyValuePair<string, string>(t.Name + ":" + t.Assembly.ManifestModule.Name, n.Attributes["productguids"].Value));
                }
            }
            state[StateConstants.FORM_TO_CALL] = forms;
            state[StateConstants.CUSTOM_FORM_GUID] = customForms;

            FormExecution fe = new FormExecution(ref state);
            if (mingui)
            {
                // The progress window runs here while the pages run on the engine's thread; the
                // engine closes it at the end.
                fe.ExecuteFormThread();
                Application.Run(minGuiForm);
            }
            else
            {
                fe.ExecuteForm();
            }
            running.Close();
            return fe.ReturnValue;
        }

        /// <summary>
        /// The product's lists in setup.xml that the pages take from the state table.
        /// </summary>
        static void ReadSetupXml(XmlElement root, Hashtable state, LocalizedStrings lss, string setupDir)
        {
            string mainGuid = root.GetAttribute(StateConstants.ID);

            CInstallOptions opts = new CInstallOptions();
            foreach (XmlElement o in root.SelectNodes("options/option"))
            {
                CInstallOptions.Options name = (CInstallOptions.Options)Enum.Parse(typeof(CInstallOptions.Options), o.GetAttribute("name"));
                if (o.HasAttribute("value"))
                    opts.SetStringOption(name, o.GetAttribute("value"));
                else
                    opts.SetOption(name, true);
            }
            state[StateConstants.OPTIONS] = opts;

            // products/product: one package each.
            MsiCollection msis = new MsiCollection();
            List<string> productGuids = new List<string>();
            int order = 0;
            foreach (XmlElement p in root.SelectNodes("products/product"))
            {
                string guid = p.GetAttribute("guid");
                MsiForInstall mfi = new MsiForInstall(guid, p.GetAttribute("path"), p.GetAttribute("installdir"),
                    p.GetAttribute("localdirectory"), p.GetAttribute("msicmd"), order++, p.GetAttribute("path"),
                    p.GetAttribute("auxiliary") == "true", p.GetAttribute("primaryinstalldir"), p.GetAttribute("upgradelocator") == "true");
                msis.AddOne(mfi);
                productGuids.Add(guid);
            }
            state[StateConstants.LISTMSIS] = msis;
            state[StateConstants.LISTMSIPRODUCTGUIDS] = productGuids;

            // features/feature: the features the pages offer, each in its package.
            FeatureCollection features = new FeatureCollection();
            foreach (XmlElement f in root.SelectNodes("features/feature"))
            {
                FeatureNode fn = new FeatureNode(f.GetAttribute("name"), NullIfEmpty(f.GetAttribute("parent")),
                    NullIfEmpty(f.GetAttribute("prerequisite")), f.GetAttribute("productguid"), f.GetAttribute("description"), null);
                if (f.HasAttribute("title"))
                    fn.FeatureTitle = f.GetAttribute("title");
                fn.OwnerGuid = mainGuid;
                features.AddFeature(fn);
            }
            state[StateConstants.LISTFEATURENODES] = features;

            // quickpicks/qp: a pick and the features it selects.
            FeatureCollection picks = new FeatureCollection();
            XmlElement qps = root.SelectSingleNode("quickpicks") as XmlElement;
            if (qps != null && qps.HasAttribute("selectmode"))
                state[StateConstants.QPSELECTMODE] = qps.GetAttribute("selectmode");
            foreach (XmlElement qp in root.SelectNodes("quickpicks/qp"))
            {
                picks.AddFeature(new FeatureNode(qp.GetAttribute("name"), null, null, null, qp.GetAttribute("description"), null));
                foreach (XmlElement f in qp.SelectNodes("feature"))
                {
                    FeatureNode member = new FeatureNode(f.GetAttribute("name"), NullIfEmpty(f.GetAttribute("parent")), null, f.GetAttribute("productguid"), null, null);
                    member.QPParent = qp.GetAttribute("name");
                    picks.AddFeature(member);
                }
            }
            state[StateConstants.LISTQUICKPICKNODES] = picks;

            // qpgroups/group: product groups of picks; their page is shown for a user selection.
            List<QPGroups> groups = new List<QPGroups>();
            foreach (XmlElement g in root.SelectNodes("qpgroups/group"))
            {
                ArrayList members = new ArrayList();
                foreach (XmlElement qp in g.SelectNodes("qp"))
                    members.Add(qp.GetAttribute("name"));
                groups.Add(new QPGroups { QPGroupName = g.GetAttribute("name"), QPGroupDescription = g.GetAttribute("description"), QPGroupList = members });
            }
            state[StateConstants.QPGROUPS] = groups;
            // productselectiontype="UserSelection": the product groups page instead of the quick picks page.
            if (root.HasAttribute("productselectiontype"))
                state[StateConstants.PRODUCTSELECTIONTYPE] = lss.GetLocalizedTextFor(root.GetAttribute("productselectiontype"));

            // programs/<name>: programs run after the install.
            List<MsiProgramToRun> programs = new List<MsiProgramToRun>();
            XmlNode progs = root.SelectSingleNode("programs");
            if (progs != null)
            {
                foreach (XmlNode n in progs.ChildNodes)
                {
                    XmlElement p = n as XmlElement;
                    if (p == null)
                        continue;
                    programs.Add(new MsiProgramToRun(p.Name, p.GetAttribute("productcode"), p.GetAttribute("componentcode"),
                        p.GetAttribute("cmdline"), p.GetAttribute("wait") == "true", p.GetAttribute("showwait") == "true", p.GetAttribute("reboot") == "true"));
                }
            }
            state[StateConstants.LISTMSIPROGRAMSTORUN] = programs;

            // prerequisitesmap/<prerequisite>/<language>: the Prerequisites.ini section that checks it.
            List<PrerequisitesMap> prereqs = new List<PrerequisitesMap>();
            XmlNode map = root.SelectSingleNode("prerequisitesmap");
            if (map != null)
            {
                foreach (XmlNode prereq in map.ChildNodes)
                {
                    if (prereq.NodeType != XmlNodeType.Element)
                        continue;
                    foreach (XmlNode lang in prereq.ChildNodes)
                    {
                        XmlElement l = lang as XmlElement;
                        if (l == null)
                            continue;
                        string location = l.GetAttribute(StateConstants.LOCATION);
                        prereqs.Add(new PrerequisitesMap(prereq.Name, l.GetAttribute("section"), mainGuid, location,
                            Path.Combine(Path.Combine(setupDir, location), "Prerequisites.ini"), l.Name != StateConstants.ENGLISH));
                    }
                }
            }
            state[StateConstants.PREREQUISITESMAP] = prereqs;

            XmlNode help = root.SelectSingleNode(HelpFileNode.HELPFILENODENAME);
            if (help != null)
                HelpFileNode.ProcessHelpFileSection(help);

            state[StateConstants.CANCELFORM] = new CancelSetupForm(lss.LocalizedFormTitle);
        }

        /// <summary>
        /// Puts the plain entries XMLHashSerialization saved (strings, numbers, bools, enums, string
        /// lists) back into the state.
        /// </summary>
        static void RestoreState(string stateFile, Hashtable state)
        {
            if (!File.Exists(stateFile))
                return;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (FileStream fs = File.OpenRead(stateFile))
                doc.Load(fs);
            foreach (XmlElement e in doc.SelectNodes("state/entry"))
            {
                string typeName = e.GetAttribute("type");
                Type t = Type.GetType(typeName) ?? typeof(StateConstants).Assembly.GetType(typeName);
                if (typeName.StartsWith("System.Collections.Generic.List`1"))
                {
                    List<string> items = new List<string>();
                    foreach (XmlNode item in e.SelectNodes("item"))
                        items.Add(item.InnerText);
                    state[e.GetAttribute("key")] = items;
                }
                else if (t != null && t.IsEnum)
                    state[e.GetAttribute("key")] = Enum.Parse(t, e.GetAttribute("value"));
                else if (t != null)
                    state[e.GetAttribute("key")] = Convert.ChangeType(e.GetAttribute("value"), t, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        static string NullIfEmpty(string s)
        {
            return s.Length == 0 ? null : s;
        }
    }

    /// <summary>
    /// The question every page's Cancel button asks: Yes answers Cancel (setup stops), No keeps the page.
    /// </summary>
    class CancelSetupForm : Form
    {
        public CancelSetupForm(string title)
        {
            Text = title;
            ClientSize = new System.Drawing.Size(300, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Controls.Add(new Label { Text = "Do you want to cancel setup?", Location = new System.Drawing.Point(12, 20), Size = new System.Drawing.Size(276, 20) });
            Button yes = new Button { Text = "&Yes", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(132, 65), TabIndex = 1 };
            Button no = new Button { Text = "&No", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(213, 65), TabIndex = 0 };
            Controls.Add(yes);
            Controls.Add(no);
            AcceptButton = no;
        }
    }
}
