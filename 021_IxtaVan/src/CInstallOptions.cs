using System;

namespace IxtaVan
{
    /// <summary>
    /// This class is for storing any customizable install criteria in one place
    /// </summary>

    [Serializable]
    public class CInstallOptions
    {
    // This enumeration is defined for a set of bit values that can be turned on and off
    // it's just a way to keep from making a boatload of bools for each option.
        [Flags]
        public enum Options
        {
            RemoveFilesAtUninstall = 1,
            InstallGuideButton = 2,
            InstallGuideName = 4,
            SingleMsiTransaction = 8,
            ArpIcon = 16,
            InstallMsiHiddenFeatures = 32,
            /// <summary>
            /// All has the same value as RemoveFilesAtUninstall, so setting or testing All touches
            /// only bit 1.
            /// </summary>
            All = 1
        };

        private Options TheOptions;

        private string NameOfInstallGuide;
        public string GuideName
        {
            get
            {
                return NameOfInstallGuide;
            }
        }

        private string ArpIconProgramName;
        public string ArpIconProgram
        {
            get
            {
                return ArpIconProgramName;
            }
        }

        public void SetStringOption(Options optname, string optvalue)
        {

            // Setting a string option also turns on its flag; options other than the two below
            // only have their bit set.
            TheOptions |= optname;
            switch (optname)
            {
                case Options.InstallGuideName:
                    NameOfInstallGuide = optvalue;
                    break;
                case Options.ArpIcon:
                    ArpIconProgramName = optvalue;
                    break;
            }
        }

        // This turns an option ON or OFF, either in use or not in use.

        public void SetOption(Options name, bool val)
        {
            if (val == true)
            {
                // Or : ex option |= val, same as option = option | val
                TheOptions |= name;
            }
            else
            {
                // AND, ex:	option &= ~val, same as option = option & ~val;
                TheOptions &= ~name;
            }
        }

        // Check whether this option is (one of) turned on

        public bool Contains(Options what)
        {
            // If "what" is one of the options turned on, bits that are turned on in TheOptions should show up in the result
            Options result = what & TheOptions;
            // If all bits of "what" are contained in TheOptions, the result will match what, so we'll just check for it.
            if (result == what)
            {
                return true;
            }
            return false;
        }

    }
}
