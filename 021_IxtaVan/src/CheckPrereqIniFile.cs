using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using WW.MSI;

namespace IxtaVan
{
    /// <summary>
    /// Checks the prerequisites described in a prerequisites ini file. Each section is one
    /// prerequisite:
    ///   [Section]
    ///   Name=, Comment=, XtraInfo=, InfoURL=       what the page shows
    ///   ProductCode= / UpgradeCode=, MinVer=, MaxVer=   how it is found: an installed product (by its
    ///                                              code, or a related product by upgrade code) whose
    ///                                              version lies in MinVer..MaxVer
    ///   Type=0|1                                   0 must be present, 1 must be absent
    ///   MinRequired=0|1|2                          0 optional, 1 required, 2 recommended
    ///   InstallCmd=, SilentInstallCmd=, InstallMsi=, CommandMsi=, SilentCommandMsi=, InstallfromCD=,
    ///   InstallFileName=, CmdArgs=, ExeRelativePath=, CDVolumeLabel=, PreReqType=, ReferencedIniFiles=,
    ///   Reboot=0|1|2                               how it is installed
    /// A section whose name contains "Architecture" lists its subsections as its values.
    /// </summary>
    public class CheckPrereqIniFile
    {
        public struct PREREQINFO
        {
            public string Name;
            public string Section;
            public string Comment;
            public string XtraInfo;
            public string InfoURL;
            public string InstallCmd;
            public string SilentInstallCmd;
            public string InstallMsi;
            public string CommandMsi;
            public string SilentCommandMsi;
            public string InstallfromCD;
            public string InstallFileName;
            public string CmdArgs;
            public string ExeRelativePath;
            public string mRelPath;
            public string ReferencedIniFiles;
            public string MinVer;
            public string MaxVer;
            public string UpgradeCode;
            public string ProductCode;
            public string CDVolumeLabel;
            public string PreReqType;
            /// <summary>0 optional, 1 required, 2 recommended.</summary>
            public int MinRequired;
            /// <summary>1 when the installed version is above MaxVer.</summary>
            public int ExceedRequirement;
            /// <summary>0 must be present, 1 must be absent.</summary>
            public int Type;
            /// <summary>1 when the last check found it installed in range, else 0.</summary>
            public int MetLastRequirement;
            /// <summary>0 no reboot, 1 reboot after install, 2 reboot may be needed.</summary>
            public int REBOOTSTATUS;
        }

        private const string INIFILENAME = "prerequisites.ini";
        private string IniFile;
        private bool AllMet = true;
        private Hashtable SectionPrereq = new Hashtable();

        /// <summary>Checks against directory\prerequisites.ini; a change (modify) is checked the same way as an install.</summary>
        public CheckPrereqIniFile(string directory, bool modify)
        {
            IniFile = Path.Combine(directory ?? "", INIFILENAME);
        }

        /// <summary>True while every prerequisite checked so far is met.</summary>
        public bool MeetsAllPrereq
        {
            get { return AllMet; }
        }

        /// <summary>Makes this ini file the default one for the checks that name none.</summary>
        public void SetGuidFolder(string iniFilePath)
        {
            IniFile = iniFilePath;
        }

        /// <summary>Section name to PREREQINFO of every section checked.</summary>
        public Hashtable GetSectionPrereqMap()
        {
            return SectionPrereq;
        }

        public int CheckSection(string section)
        {
            return CheckSection(null, section, null);
        }

        public int CheckSection(string iniFile, string section, string relPath)
        {
            PREREQINFO info = new PREREQINFO();
            return CheckSection(iniFile, section, relPath, ref info);
        }

        /// <summary>
        /// Checks one section: -1 when the file or section is missing, else MetLastRequirement.
        /// </summary>
        public int CheckSection(string iniFile, string section, string relPath, ref PREREQINFO info)
        {
            string file = string.IsNullOrEmpty(iniFile) ? IniFile : iniFile;
            Dictionary<string, string> values = ReadSection(file, section);
            if (values == null)
            {
                Trace.WriteLine("Prerequisite section " + section + " not found in " + file, TraceEventType.Warning.ToString());
                return -1;
            }
            info.Section = section;
            info.mRelPath = relPath ?? "";
            info.Name = Value(values, "Name", section);
            info.Comment = Value(values, "Comment", "");
            info.XtraInfo = Value(values, "XtraInfo", "");
            info.InfoURL = Value(values, "InfoURL", "");
            info.InstallCmd = Value(values, "InstallCmd", "");
            info.SilentInstallCmd = Value(values, "SilentInstallCmd", "");
            info.InstallMsi = Value(values, "InstallMsi", "");
            info.CommandMsi = Value(values, "CommandMsi", "");
            info.SilentCommandMsi = Value(values, "SilentCommandMsi", "");
            info.InstallfromCD = Value(values, "InstallfromCD", "");
            info.InstallFileName = Value(values, "InstallFileName", "");
            info.CmdArgs = Value(values, "CmdArgs", "");
            info.ExeRelativePath = Value(values, "ExeRelativePath", "");
            info.ReferencedIniFiles = Value(values, "ReferencedIniFiles", "");
            info.MinVer = Value(values, "MinVer", "0.0.0");
            info.MaxVer = Value(values, "MaxVer", "9999.9999.9999");
            info.UpgradeCode = Value(values, "UpgradeCode", "");
            info.ProductCode = Value(values, "ProductCode", "");
            info.CDVolumeLabel = Value(values, "CDVolumeLabel", "");
            info.PreReqType = Value(values, "PreReqType", "");
            int.TryParse(Value(values, "MinRequired", "1"), out info.MinRequired);
            int.TryParse(Value(values, "Type", "0"), out info.Type);
            int.TryParse(Value(values, "Reboot", "0"), out info.REBOOTSTATUS);

            string version = InstalledVersion(info.ProductCode, info.UpgradeCode);
            info.ExceedRequirement = 0;
            info.MetLastRequirement = 0;
            if (version != null && new CompareVersionStrings(version, info.MinVer, 4).Comparison() >= 0)
            {
                if (new CompareVersionStrings(version, info.MaxVer, 4).Comparison() <= 0)
                    info.MetLastRequirement = 1;
                else
                    info.ExceedRequirement = 1;
            }
            Trace.WriteLine("Prerequisite " + info.Name + " installed version " + (version ?? "none") + " met " + info.MetLastRequirement.ToString(),
                TraceEventType.Information.ToString());

            bool met = (info.MetLastRequirement > 0 && info.Type == 0) || (info.MetLastRequirement <= 0 && info.Type == 1);
            if (!met && info.MinRequired == 1)
                AllMet = false;
            SectionPrereq[section] = info;
            return info.MetLastRequirement;
        }

        /// <summary>The subsections an "Architecture" section lists (its values).</summary>
        public List<string> GetAllSubSection(string section)
        {
            return GetAllSubSection(section, null);
        }

        public List<string> GetAllSubSection(string section, string iniFile)
        {
            List<string> list = new List<string>();
            Dictionary<string, string> values = ReadSection(string.IsNullOrEmpty(iniFile) ? IniFile : iniFile, section);
            if (values != null)
                list.AddRange(values.Values);
            return list;
        }

        /// <summary>The version of the installed product, or of a product related by the upgrade code; null if none.</summary>
        private static string InstalledVersion(string productCode, string upgradeCode)
        {
            int status = 0;
            if (!string.IsNullOrEmpty(productCode))
            {
                InstallState state = Installer.QueryProductState(productCode);
                if (state == InstallState.Default || state == InstallState.Local)
                    return Installer.GetProductInfo(productCode, "VersionString", ref status);
            }
            if (!string.IsNullOrEmpty(upgradeCode))
            {
                string related = QUAVIRA.MSI.Installer.EnumRelatedProducts(upgradeCode, 0);
                if (related != null)
                    return Installer.GetProductInfo(related, "VersionString", ref status);
            }
            return null;
        }

        private static string Value(Dictionary<string, string> values, string key, string dflt)
        {
            string v;
            return values.TryGetValue(key, out v) ? v : dflt;
        }

        /// <summary>The keys and values of one ini section; null when the file or section is missing.</summary>
        private static Dictionary<string, string> ReadSection(string file, string section)
        {
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return null;
            Dictionary<string, string> values = null;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    if (values != null)
                        break;
                    if (string.Compare(line.Substring(1, line.Length - 2), section, StringComparison.OrdinalIgnoreCase) == 0)
                        values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                }
                else if (values != null && line.IndexOf('=') > 0 && !line.StartsWith(";"))
                {
                    int eq = line.IndexOf('=');
                    values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
            return values;
        }
    }
}
