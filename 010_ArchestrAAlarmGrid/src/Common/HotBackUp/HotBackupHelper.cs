/*
 * Looks up a named hot backup pair in Provacc.ini under the InTouch application path and returns
 * it as a HotBackupItem holding the pair name and its Primary and Alt01 query names. GetHotBackup
 * applies its checks in order: the file must exist; both a HotBackupPairs section and a section
 * named after the pair must exist; HotBackupPairs must have a Count above zero and list the name
 * among its values. Only after all of these pass are the pair's Primary and Alt01 keys read. Any
 * failed check returns null, which CheckHotBackupExist turns into false.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using ArchestrA.AlarmGrid.Common.Localization;


namespace ArchestrA.AlarmGrid.Common.HotBackUp
{
    class HotBackupHelper
    {
        /// <summary>
        /// Chech the hot backup name is exist
        /// </summary>
        /// <param name="backname">hot backup name</param>
        /// <returns>true:exist; false:not exist</returns>
        public bool CheckHotBackupExist(string backname)
        {
            // Delegates the whole lookup to GetHotBackup, so a pair whose section lacks Primary or
            // Alt01 counts as not existing even if it is listed in HotBackupPairs.
            if (GetHotBackup(backname) == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Get Hot Backup item by  backname
        /// </summary>
        /// <param name="backname">hot backup name</param>
        /// <returns>HotBackupItem</returns>
        public HotBackupItem GetHotBackup(string backname)
        {
            // A missing file is logged through MessageUtil and returns null; it does not throw.
            if (File.Exists(GetHotBackupFilePath))
            {
                IniHelper inihelper = new IniHelper(GetHotBackupFilePath);
                string[] sections = inihelper.GetSectionNames();
                // Section names match regardless of case and surrounding spaces, so a section
                // written " hb1 " satisfies a lookup for "HB1".
                if (CheckSectionExist(sections, "HotBackupPairs") && CheckSectionExist(sections, backname))
                {
                    // The default of -1 covers a missing Count key, so a missing Count and a Count
                    // of 0 both return null.
                    if (inihelper.GetInt32("HotBackupPairs", "Count", -1) > 0)
                    {
                        // The pair must appear as a value, not a key, somewhere in HotBackupPairs.
                        // Example: [HotBackupPairs] Count=1 with any key set to HB1, and [HB1]
                        // with Primary=Q1 and Alt01=Q2, yields HotBackupItem("HB1", "Q1", "Q2").
                        if (GetKeyValuePairByValue("HotBackupPairs", backname) == null)
                        {
                            return null;
                        }
                        else
                        {
                            // Passes the caller's spelling of the name, so the returned
                            // HotBackupName keeps the argument's case and spaces rather than the
                            // file's.
                            return GetHotBackupItem(backname);
                        }
                    }
                    else
                    {
                        return null;
                    }

                }
                else
                    return null;
            }
            else
            {
                MessageUtil.LogTraceMessage("Not find this path:"+GetHotBackupFilePath);
                return null;
            }

        }
        private string GetHotBackupFilePath
        {
            get
            {
                // Recomputed on every access, so a change to InTouchAppPath takes effect on the
                // next lookup.
                return Path.Combine(AlmCmtLocalization.InTouchAppPath, "Provacc.ini");
            }
        }
        private bool CheckSectionExist(string[] sections, string sectionname)
        {
            foreach (string section in sections)
            {
                // Comparison uses Trim and culture-sensitive ToLower; the same rule is used in all
                // three helpers.
                if (section.Trim().ToLower() == sectionname.Trim().ToLower())
                    return true;

            }

            return false;

        }
        private KeyValueItem GetKeyValuePairByValue(string section, string value)
        {
            // Builds its own IniHelper on the same path instead of sharing the one in
            // GetHotBackup.
            IniHelper inihelper = new IniHelper(GetHotBackupFilePath);
            List<KeyValueItem> sectionvalues = inihelper.GetSectionValuesAsList(section);
            foreach (KeyValueItem item in sectionvalues)
            {
                // Returns the first item whose value matches; later duplicates are never looked
                // at.
                if (item.Value.Trim().ToLower() == value.Trim().ToLower())
                {
                    return item;
                }
            }
            return null;

        }
        private HotBackupItem GetHotBackupItem(string section)
        {
            IniHelper inihelper = new IniHelper(GetHotBackupFilePath);
            List<KeyValueItem> sectionvalues = inihelper.GetSectionValuesAsList(section);
            KeyValueItem primaryquery = GetKeyValuePairByKey(sectionvalues, "Primary");
            KeyValueItem altquery = GetKeyValuePairByKey(sectionvalues, "Alt01");
            // Both keys are required; if either is missing the pair is treated as absent rather
            // than half filled.
            if (primaryquery == null || altquery == null)
                return null;
            else
            {
                return new HotBackupItem(section, primaryquery.Value, altquery.Value);
            }
        }
        private KeyValueItem GetKeyValuePairByKey(List<KeyValueItem> sectionvalus, string key)
        {
            foreach (KeyValueItem item in sectionvalus)
            {
                if (item.Key.Trim().ToLower() == key.Trim().ToLower())
                    return item;
            }
            return null;
        }
    }

    /// <summary>
    /// Plain holder of the three strings produced by GetHotBackupItem; the setters do no checking.
    /// </summary>
    class HotBackupItem
    {
        /// <summary>
        /// HotBackupItem name
        /// </summary>
        public string HotBackupName
        {
            get { return m_HotBackupName; }
            set { m_HotBackupName = value; }
        }
        /// <summary>
        /// Primary query name
        /// </summary>
        public string PrimaryQuery
        {
            get { return m_PrimaryQuery; }
            set { m_PrimaryQuery = value; }
        }
        /// <summary>
        /// Alt query name
        /// </summary>
        public string AltQuery
        {
            get { return m_AltQuery; }
            set { m_AltQuery = value; }
        }

        public HotBackupItem(string hotbackupname, string primaryquery, string altquery)
        {
            m_HotBackupName = hotbackupname;
            m_PrimaryQuery = primaryquery;
            m_AltQuery = altquery;

        }

        #region Private members
        /// <summary>
        /// Defaults are empty strings, but the constructor always overwrites them with whatever it
        /// is given, null included.
        /// </summary>
        string m_HotBackupName = "";
        string m_PrimaryQuery = "";
        string m_AltQuery = "";
        #endregion
    }
}
