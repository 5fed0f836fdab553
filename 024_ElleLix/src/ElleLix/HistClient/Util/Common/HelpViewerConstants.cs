namespace ElleLix.HistClient.Util.Common
{
    /// <summary>
    /// Constants utilized throughout the historian help viewing
    /// </summary>
    public static class HelpViewerConstants
    {
        /// <summary>
        /// Host and port are concatenated directly after this scheme.
        /// </summary>
        public const string urlProtocol = "https://";

        /// <summary>
        /// portNumber, this is the port number for help viewer
        /// </summary>
        public const string HVPortNumber = "5000";

        /// <summary>
        /// helpHistorianClientFolder
        /// </summary>
        public const string HVHistorianClient = "/Historian Client Docs/#/home/";

        /// <summary>
        /// registryPath
        /// </summary>
        public const string HVRegistry = "SOFTWARE\\WOW6432Node\\Galleto\\";

        /// <summary>
        /// hostName
        /// </summary>
        public const string HVHostName = "localhost";

        /// <summary>
        /// Where the field 'helpFolder' can be found
        /// </summary>
        public const string HistorianClientRegFolderName = "ActiveFactory";

        /// <summary>
        /// For connect to host name for help viewer
        /// </summary>
        public const string subKeyHostName = "HelpHostName";

        /// <summary>
        /// For connect to port number for help viewer
        /// </summary>
        public const string subKeyHelpPortNumber = "HelpPortNumber";

        /// <summary>
        /// For connect to help viewer overview files
        /// </summary>
        public const string subKeyHelpFolder = "HelpFolder";
    }
}
