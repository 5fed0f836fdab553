using System;
using System.Diagnostics;
using Microsoft.Win32;


namespace ElleLix.HistClient.Util.Common
{
    public class HelpViewer
    {
        /// <summary>
        /// For connect to host name for help viewer
        /// </summary>
        private string hostName;
        /// <summary>
        /// For connect to port number for help viewer
        /// </summary>
        private string portNumber;
        /// <summary>
        /// For connect to help viewer overview files
        /// </summary>
        private string helpFolder;
        /// <summary>
        /// Default constructor
        /// </summary>
        public HelpViewer()
        {

        }
        public string HostName
        {
            get { return hostName; }
            set { hostName = value; }

        }

        public string PortNumber
        {
            get { return portNumber; }
            set { portNumber = value; }
        }

        public string HelpFolder
        {
            get { return helpFolder; }
            set { helpFolder = value; }
        }

        /// <summary>
        /// Method to show help documents for each pages
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="productFolderName"></param>
        /// <param name="helpFolder"></param>
        /// <param name="hostName"></param>
        /// <param name="portNumber"></param>
        public void ShowHelpDoc(String topicId, String productFolderName, String helpFolder, String hostName = "localhost", String portNumber = "5000")
        {
            string productRegistryKeyPath = HelpViewerConstants.HVRegistry + productFolderName;
            // Registry values, when present, override the passed-in arguments.
            hostName = GetRegistry(productRegistryKeyPath, HelpViewerConstants.subKeyHostName, hostName);
            portNumber = GetRegistry(productRegistryKeyPath, HelpViewerConstants.subKeyHelpPortNumber, portNumber);
            helpFolder = GetRegistry(productRegistryKeyPath, HelpViewerConstants.subKeyHelpFolder, helpFolder);
            string HelpDocumentLink = HelpViewerConstants.urlProtocol + hostName + ":" + portNumber + helpFolder + topicId + GetLocaleId();
            // On .NET Framework the URL goes through the shell, which opens the default browser.
            Process.Start(new ProcessStartInfo
            {
                WindowStyle = ProcessWindowStyle.Normal,
                FileName = HelpDocumentLink,
            });
        }


        public static string GetRegistry(string key, String subKey, String defaultValue)
        {
            string strGetReg = string.Empty;
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(key, false);
            if (regKey != null)
            {
                // A missing value yields the default; a value stored as a non-string type makes
                // this cast throw.
                strGetReg = (string)regKey.GetValue(subKey, defaultValue);
                return strGetReg;
            }
            // Key absent under HKLM, so the caller's default is used.
            return defaultValue;
        }

        /// <summary>
        /// Fuction to get the language id
        /// </summary>
        /// <returns>String</returns>
        public static string GetLocaleId()
        {
            // The same suffix on every call, appended right after the topic id.
            string localeId = "/10/11";

            return localeId;
        }
    }
}
