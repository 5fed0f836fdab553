/*
 * Reads four Property-table values (ProductCode, ProductName, ProductVersion and UpgradeCode) from
 * the MSI package that matches a given setup executable, through P/Invoke calls into msi.dll. All
 * the work happens in the constructor. It derives the .msi path, opens the database read-only,
 * runs one single-value SQL query per property, copies each result into a field and closes the
 * handles. The CD* properties then return those fields, which keep "Unknown" for any value that
 * could not be read, so callers never see null.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using System.Security;

namespace IxtaVan
{
    class CDMSIReader
    {
        const int MSIDBOPEN_READONLY = 0;
        /// <summary>
        /// Each query selects only the Value column of one Property row, so the fetched record
        /// carries its text in field 1.
        /// </summary>
        const string qProductCode = "SELECT `Value` FROM `Property` WHERE `Property`='ProductCode'";
        const string qProductName = "SELECT `Value` FROM `Property` WHERE `Property`='ProductName'";
        const string qVersion = "SELECT `Value` FROM `Property` WHERE `Property`='ProductVersion'";
        const string qUpgradeCode = "SELECT `Value` FROM `Property` WHERE `Property`='UpgradeCode'";

        [DllImport("msi.dll", EntryPoint = "MsiOpenDatabase", SetLastError = true)]
        public static extern int MsiOpenDatabase(string dbPath, int persist, ref IntPtr dbHandle);

        [DllImport("msi.dll", EntryPoint = "MsiDatabaseOpenView", SetLastError = true)]
        public static extern int MsiDatabaseOpenView(IntPtr database, string query, out IntPtr view);

        [DllImport("msi.dll", EntryPoint = "MsiViewExecute", SetLastError = true)]
        public static extern int MsiViewExecute(IntPtr view, int record);

        [DllImport("msi.dll", EntryPoint = "MsiViewFetch", SetLastError = true)]
        public static extern int MsiViewFetch(IntPtr view, out IntPtr record);

        [DllImport("msi.dll", EntryPoint = "MsiRecordGetString", SetLastError = true)]
        public static extern int MsiRecordGetString(IntPtr record, uint field, StringBuilder valueBuf, ref uint valueBufSize);

        [DllImport("msi.dll", EntryPoint = "MsiGetLastErrorRecord", SetLastError = true)]
        public static extern int MsiGetLastErrorRecord();

        [DllImport("msi.dll", EntryPoint = "MsiCloseHandle", CharSet = CharSet.Auto)]
        static extern uint MsiCloseHandle(IntPtr handle);

        /// <summary>
        /// "Unknown" is what the getters return when the file is missing, cannot be opened or a
        /// read fails.
        /// </summary>
        String ProductCode = "Unknown";
        String ProductName = "Unknown";
        String ProductVersion = "Unknown";
        String UpgradeCode = "Unknown";
        String MSIFile = "";

        [SecuritySafeCritical]
        public CDMSIReader(String MSIFileName)
        {
            MSIFile = MSIFileName;
            readMsi(MSIFile);
        }

        [SecuritySafeCritical]
        private void readMsi(String fileName)
        {
            // String.Replace swaps every occurrence of exe, so D:\setup.exe becomes D:\setup.msi.
            String msiPath = fileName.Replace("exe", "msi");
            // A path that begins with a backslash has its double backslashes collapsed to single
            // ones before escaping.
            if (msiPath.StartsWith("\\"))
            {
                msiPath = msiPath.Replace("\\\\", "\\");
            }
            // Every backslash is doubled here, so C:\a\b.msi becomes C:\\a\\b.msi. The existence
            // check and MsiOpenDatabase receive this escaped form, not msiPath.
            String escapedPath = msiPath.Replace("\\", "\\\\");

            Trace.WriteLine("In readMsi, msi file path is " + fileName, TraceEventType.Information.ToString());

            // Returning here leaves all four values as Unknown and opens no handle.
            if (!File.Exists(escapedPath))
            {
                Trace.WriteLine("CDMsiReader file" + escapedPath + " not available", TraceEventType.Information.ToString());
                return;
            }

            IntPtr database = IntPtr.Zero;
            // Zero is the success code. On any other result nothing was opened, so the method
            // returns without closing anything.
            int openResult = MsiOpenDatabase(escapedPath, MSIDBOPEN_READONLY, ref database);
            if (openResult != 0)
            {
                Trace.WriteLine("CDMSIReader Opening " + escapedPath + " returned error " + openResult.ToString(), TraceEventType.Information.ToString());
                return;
            }

            IntPtr codeView, nameView, versionView, upgradeView;
            int codeResult = MsiDatabaseOpenView(database, qProductCode, out codeView);
            int nameResult = MsiDatabaseOpenView(database, qProductName, out nameView);
            int versionResult = MsiDatabaseOpenView(database, qVersion, out versionView);
            int upgradeResult = MsiDatabaseOpenView(database, qUpgradeCode, out upgradeView);

            // Values are read only if all four views open. One failure leaves every value as
            // Unknown, though the database handle is still closed at the end.
            if (codeResult == 0 && nameResult == 0 && versionResult == 0 && upgradeResult == 0)
            {
                // Passing zero as the record handle runs the queries without parameters, which
                // fits because none of them contains a ? marker.
                codeResult = MsiViewExecute(codeView, 0);
                nameResult = MsiViewExecute(nameView, 0);
                versionResult = MsiViewExecute(versionView, 0);
                upgradeResult = MsiViewExecute(upgradeView, 0);

                if (codeResult == 0 && nameResult == 0 && versionResult == 0 && upgradeResult == 0)
                {
                    IntPtr codeRecord;
                    // Fetch results are not checked, so whether a value is kept depends only on
                    // the MsiRecordGetString results below.
                    MsiViewFetch(codeView, out codeRecord);
                    IntPtr nameRecord;
                    MsiViewFetch(nameView, out nameRecord);
                    IntPtr versionRecord;
                    MsiViewFetch(versionView, out versionRecord);
                    IntPtr upgradeRecord;
                    MsiViewFetch(upgradeView, out upgradeRecord);

                    // Each buffer holds at most 2048 characters, and the matching size variable
                    // tells the API that capacity. The size is passed by ref because the call
                    // writes back the length it produced.
                    StringBuilder codeBuffer = new StringBuilder(2048, 2048);
                    StringBuilder nameBuffer = new StringBuilder(2048, 2048);
                    StringBuilder versionBuffer = new StringBuilder(2048, 2048);
                    StringBuilder upgradeBuffer = new StringBuilder(2048, 2048);
                    uint codeSize = 2048;
                    uint nameSize = 2048;
                    uint versionSize = 2048;
                    uint upgradeSize = 2048;

                    // Field 1 is the only column, Value, in each fetched record.
                    codeResult = MsiRecordGetString(codeRecord, 1, codeBuffer, ref codeSize);
                    nameResult = MsiRecordGetString(nameRecord, 1, nameBuffer, ref nameSize);
                    versionResult = MsiRecordGetString(versionRecord, 1, versionBuffer, ref versionSize);
                    upgradeResult = MsiRecordGetString(upgradeRecord, 1, upgradeBuffer, ref upgradeSize);

                    // Each result is checked on its own, so one failed read leaves only that
                    // property as Unknown while the others take the package values.
                    if (codeResult == 0)
                        ProductCode = codeBuffer.ToString();
                    if (nameResult == 0)
                        ProductName = nameBuffer.ToString();
                    if (versionResult == 0)
                        ProductVersion = versionBuffer.ToString();
                    if (upgradeResult == 0)
                        UpgradeCode = upgradeBuffer.ToString();

                    // Views and records are released only on this path, where all opens and
                    // executes succeeded.
                    MsiCloseHandle(codeView);
                    MsiCloseHandle(nameView);
                    MsiCloseHandle(versionView);
                    MsiCloseHandle(upgradeView);
                    MsiCloseHandle(codeRecord);
                    MsiCloseHandle(nameRecord);
                    MsiCloseHandle(versionRecord);
                    MsiCloseHandle(upgradeRecord);
                }
            }
            // Runs whenever the database open succeeded, whether or not the views worked.
            MsiCloseHandle(database);
        }

        /// <summary>
        /// These getters only return what the constructor stored and never read the package again.
        /// </summary>
        public String CDProductCode
        {
            get { return ProductCode; }
        }

        public String CDProductName
        {
            get { return ProductName; }
        }

        public String CDVersion
        {
            get { return ProductVersion; }
        }

        public String CDUpgradeCode
        {
            get { return UpgradeCode; }
        }
    }
}
