using System;
using System.Xml;

using QUAVIRA.MSI;

namespace IxtaVan
{
    /// <summary>
    /// Reads a program's product and component codes from the setup xml by its friendly name.
    /// </summary>
    class ProgramInXml
    {
        private XmlDocument SetupXml;
        private string FriendlyName;
        private string XmlProdCode;
        private string XmlCompCode;

        public ProgramInXml(XmlDocument _setup, string _friendlyname)
        {
            SetupXml = _setup;
            FriendlyName = _friendlyname;
        }
        /// <summary>
        /// Fills the cached codes; they stay null until ValidEntry has been read at least once and
        /// returned true.
        /// </summary>
        private bool GetEntry()
        {
            // The friendly name becomes an XPath element step, so it must be a valid element name
            // or SelectSingleNode throws.
            string fullname = "mainproduct/programs/" + FriendlyName;
            XmlNode ProductNode = SetupXml.SelectSingleNode(fullname);
            if (ProductNode == null)
                return false;

            // Both attributes are required once the node exists; a missing one throws instead of
            // returning false.
            string Prodcode = ProductNode.Attributes["productcode"].Value;
            string Compcode = ProductNode.Attributes["componentcode"].Value;

            XmlProdCode = Prodcode;
            XmlCompCode = Compcode;
            return true;

        }
        public bool ValidEntry
        {
            get
            {
                // Every read re-queries the xml and refreshes ComponentCode and ProductCode, so
                // read this before those properties.
                return GetEntry();
            }
        }
        public string ComponentCode
        {
            get
            {
                return XmlCompCode;
            }
        }
        public string ProductCode
        {
            get
            {
                return XmlProdCode;
            }
        }
    }
    /// <summary>
    /// This holds all the programs that are MSI AWARE, i.e that the QUAVIRA Burn can
    /// run
    /// These ones are registered with the  QUAVIRA MSI.
    /// This means that all the programs will be executed relative to their base 
    /// component.
    /// This is imparative, because if the user moves any of the QUAVIRA programs 
    /// around, 
    /// they will still run OK.
    /// </summary>
    public class MsiProgramToRun
    {
        /// <summary>
        /// Fields are set only by the constructor and never change afterwards.
        /// </summary>
        private string ProductCode;    //The Product guid of the msi
        private string ComponentCode;  //The Component guid of the program component
        private string CmdLine;         //The command line of what to run
        private bool WaitForFinish;    //Wait for the program to finish before we move on and install the next one.
        private bool ShowWaitMessage;  //don't show "please wait" unless we need to.
        private string ProgramtoRun;    //the friendly name of the application we're going to run

        private bool rebootrequired;   //do we need to set the reboot flag when we've finished with this lot.

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="_programname"></param> friendly name for human consumption
        /// <param name="_productcode"></param> The product GUID of the application to run
        /// <param name="_componentcode"></param>The component GUID of the application to run
        /// <param name="_cmdline"></param> the command line of the application to run
        /// <param name="_wait"></param>Wait for the application to finish before we continue.
        /// <param name="_ShowWait"></param>Show the please wait page or not.
        /// <param name="_rebootrequired"></param>The what's new program may require a reboot - we want to set the QUAVIRA flag if this has been run.
        public MsiProgramToRun(string _programname, string _productcode, string _componentcode, string _cmdline, bool _wait, bool _ShowWait, bool _rebootrequired)
        {
            ProgramtoRun = _programname;
            ProductCode = _productcode;
            ComponentCode = _componentcode;
            CmdLine = _cmdline;
            WaitForFinish = _wait;
            ShowWaitMessage = _ShowWait;
            rebootrequired = _rebootrequired;
        }
        /// <summary>
        /// return the friendly name.
        /// </summary>
        /// <returns></returns>
        public string Program()
        {
            return ProgramtoRun;
        }
        /// <summary>
        /// get the product guid and component guid - mostly used for debug at this stage.
        /// </summary>
        public string Guids
        {
            get
            {
                return "Prod " + ProductCode + " Comp " + ComponentCode;
            }
        }
        public string ComponentGuid
        {
            get
            {
                return ComponentCode;
            }
        }
        //Get the MSI Path from the QUAVIRA MSI
        private string MsiPath()
        {
            // The path is resolved from the installer registration at each call rather than
            // stored, so it follows the component wherever it is installed now.
            String rtn = QUAVIRA.MSI.Installer.GetComponentPath(ProductCode, ComponentCode);
            return rtn;
        }
        /// <summary>
        /// Get the program path and return it - EXE will use this, and don't forget it can be 
        /// URL referenced.
        /// </summary>
        public string ProgramPath
        {
            get
            {
                // Evaluates a fresh lookup on every read.
                return MsiPath();
            }
        }
        /// <summary>
        /// Do we need to show the Please wait message
        /// </summary>
        public bool ShowWait
        {
            get
            {
                return ShowWaitMessage;
            }
        }
        /// <summary>
        /// Gets the command line from the config
        /// </summary>
        public string CommandLine
        {
            get
            {
                return CmdLine;
            }
        }
        /// <summary>
        /// Set wait or not
        /// </summary>
        public bool WaitForIt
        {
            get
            {
                return WaitForFinish;
            }
        }
        /// <summary>
        /// Is a reboot required at the end of all this rubbish
        /// </summary>
        public bool IsRebootRequired
        {
            get
            {
                return rebootrequired;
            }
        }
        /// <summary>
        /// Get the product gui
        /// </summary>
        public string ProductGuid
        {
            get
            {
                return ProductCode;
            }
        }

    }

}
