using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics;

using QUAVIRA.MSI;

namespace IxtaVan
{
    /// <summary>
    /// Contains information about the current state of the feature
    /// This includes the following states:
    /// FeatureStates
    /// </summary>
    [Serializable]
    public class FeatureNode : ICloneable
    {
        /// <summary>
        /// All possible current and desired feature installation states.
        /// This includes states such as:
        /// - RequiredByUser,
        ///   RequiredByProduct,
        ///   RequiredByFeature
        ///   MsiRequired
        ///   MsiInstalled,
        ///   MsiNotInstalled,
        ///   etc.
        /// Some states are mutually exclusive and cannot be combined
        /// into a single Feature State.
        /// </summary>
        [FlagsAttribute]
        public enum FeatureStates : byte
        {
            /// <summary>
            /// Bit flags in a byte; at most eight values fit, and seven are in use.
            /// </summary>
            None = 0,
            MsiRequiredForInstall = 0x01,    // 00000001 feature must be installed because it's required by MSI already
            UserRequiredForInstall = 0x02,    // 00000010 feature must be installed because it was user selected ( on right side of UI tree )
            MsiRequiredForUpgrade = 0x04,    // 00000100 feature must be installed because it was included in a previous install and the current installation has been flagged as an upgrade
            UserRequiredForUpgrade = 0x08,    // 00001000 become dependent causes grey out and hides customization. feature is required by user during upgrade ( on left side of UI tree )
            DisallowedPrereq = 0x10,    // 00010000 cannot be installed the system does not meet the prerequisite requirements
            RequiredByAnotherFeature = 0x20,    // 00100000 feature must be installed because it was required by some other feature
            HiddenInUI = 0x40    // 01000000 feature should be hidden in the UI -- it is either installed already, not available to the user, or used only with other installation info
        }

        public enum SelectedStates
        {
            GreyChecked, // System prereq. default must check, user cannot uncheck. Was previously NotAvailableForInstall
            NotCheckedForInstall,
            CheckedForInstall,
            NotSet,
            InstalledPreviously,
            SuggestCheckForInstall, // checked by the setup's recommendation, user may uncheck
            ImplicitlyCheckedForInstall, // checked because a checked feature needs it
            Install = CheckedForInstall,
            Unselected = NotCheckedForInstall,
        }

        /// <summary>
        /// Available options for defaults check state
        /// </summary>
        public enum DefaultCheckState
        {
            /// <summary>
            /// Check the setup author's check or uncheck recommendation
            /// </summary>
            CheckedByDefault,

            /// <summary>
            /// Do not check the installed methods
            /// </summary>
            NotCheckedByDefault,

            /// <summary>
            /// Let IxtaVan.net default check state based on (i)current upgrades attribute, (ii)MSI cutom action defined state
            /// or (iii) author's designated kind of upsell combination of features at bundle level
            /// </summary>
            UnSpecified
        }

        /// <summary>
        /// Contains the name of the feature.
        /// </summary>
        private string featurename;

        /// <summary>
        /// Config parent property.
        /// </summary>
        private string configparent;           //parent column from the config file.

        /// <summary>
        /// Stores the owner guid string of the feature.
        /// </summary>
        public string OwnerGuid;

        /// <summary>
        /// Stores the parent guid string of the feature.
        /// </summary>
        public string QPParent;

        /// <summary>
        /// Contains the parent of the feature.
        /// </summary>
        public string FeatureParent;

        /// <summary>
        /// Contains the pre requisites of the feature.
        /// </summary>
        public string Prerequisite;

        /// <summary>
        /// Contains the msi production guid string.
        /// </summary>
        public string MSIProdGuid;

        /// <summary>
        /// Contains the comment of the feature.
        /// </summary>
        public string FeatureComment;

        /// <summary>
        /// Contains the title of the feature.
        /// </summary>
        public string FeatureTitle;

        /// <summary>
        /// Contains true if the msi requires is added.
        /// </summary>
        public bool MsiRequires = false;

        /// <summary>
        /// Contains true if the upgrade requires is added.
        /// </summary>
        public bool UpgradeRequires = false;

        /// <summary>
        /// Contains the pre requisites of the disallowed reason.
        /// </summary>
        private string DisallowReason;  //prereq disallowed.



        /// <summary>
        /// Contains other install features that follows this node.
        /// </summary>
        public Hashtable InstallFeaturesThatFollowThisOne = new Hashtable();

        /// <summary>
        /// Contains the preinstall features strings of the main product.
        /// </summary>
        public string preinstallfeatures;       //act as a pre install action.


        /// <summary>
        /// No code here reads or writes these two fields.
        /// </summary>
        public string IniFilePath;
        public string RelativePath;

        /// <summary>
        /// Contains true if the product feature node.
        /// </summary>
        public bool ProductFeatureNode;

        /// <summary>
        /// If true, this feature is added during a multiple install.
        /// For example, if 2 ASPComponent_1 and ASPComponent_2 features exist 
        /// referencing XmlDataCom and DIBAccess, respectively. The four features 
        /// below will be created: ASPComponent_1, ASPComponent_2, XmlDataCom:ASPComponent_1, 
        /// DIBAccess:ASPComponent_2
        /// </summary>
        public bool IsMultipleInstall;

        /// <summary>
        /// If true, this feature is a MSI override feature to temporarily remove the ... 
        /// </summary>
        public bool IsOverrideMultipleInstall;

        /// <summary>
        /// If true, the user will not be allowed to customize the local install path for this feature.        
        /// </summary>
        public bool IsCustomPathDisabled;
        
        /// <summary>
        /// This indicates the predefined path for the custom path setting. Assuming that the user 
        /// will not have the rights to custom path to anything other programfiles directory.
        /// </summary>       
        public string CustomLocalDirectory;

        /// <summary>
        /// Contains the local directory of the feature
        /// </summary>
        public string LocalDirectory;

        /// <summary>
        /// The current feature state, doesn't matter what state its asking for, like grey or not available
        /// if this is not set, then its probably not supported or you're trying to check for a default
        /// state before it's set.
        /// </summary>
        private FeatureStates currentfeaturestate = FeatureStates.None;
       
        /// <summary>
        /// Question of the day. What is the overall selected state of the feature node based on feature states.
        /// </summary>
        public SelectedStates SelectedState = SelectedStates.NotSet;
        

        /// <summary>
        /// Contains the feature check default state
        /// </summary>
        private DefaultCheckState featurecheckdefaultstate;

        /// <summary>
        /// Contains the cost
        /// </summary>
        public long Cost;

        /// <summary>
        /// Gets the current feature state.
        /// </summary>
        /// <value>The state of the current feature.</value>
        public FeatureStates CurrentFeatureState
        {
            get
            {
                return currentfeaturestate;
            }
        }        

        /// <summary>
        /// Gets or sets a value indicating whether this instance is product qp.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is product qp; otherwise, <c>false</c>.
        /// </value>
        public bool IsProductQP
        {
            get
            {
                return ProductFeatureNode;
            }

            set
            {
                ProductFeatureNode = value;
            }
        }

        /// <summary>
        /// Gets or sets the feature default check state.
        /// </summary>
        /// <value>The state of the feature default check.</value>
        public DefaultCheckState FeatureDefaultCheckState
        {
            get
            {
                return featurecheckdefaultstate;
            }

            set
            {
                featurecheckdefaultstate = value;
            }
        }

        /// <summary>
        /// Contains feature state
        /// </summary>
        /// <param name="tst">The TST.</param>
        /// <returns></returns>
        public bool ContainsFeatureState(FeatureStates tst)
        {
            // True only when every bit of tst is set; passing None always returns true.
            if ((currentfeaturestate & tst) == tst)
                return true;
            return false;
        }
       

        public string FeatureName
        {
            get
            {
                //returns the feature name, in the case of more than 1 instances, then it the root
                return featurename;               
            }
        }

        public string ConfigParent
        {
            get
            {
                //In the setup.xml config Features section, we allow a Parent node for the feature, upon loading
                //we turn this parent into the feature parent.
                return configparent;
            }
        }

        /// <summary>
        /// Resets the feature state back to None 
        /// </summary>
        /// <returns></returns>
        public FeatureStates RemoveFeatureState()
        {
            currentfeaturestate = FeatureStates.None;
            return currentfeaturestate;
        }

        /// <summary>
        /// Removes the feature state.
        /// </summary>
        /// <param name="val">The val.</param>
        /// <returns></returns>
        public FeatureStates RemoveFeatureState(FeatureStates val)
        {
            Trace.WriteLine("Removing feature state " + featurename + " in " + MSIProdGuid + " to " + val.ToString(), TraceEventType.Information.ToString());
            // XOR toggles the bits: removing a flag that is not set turns it on instead. Check
            // with ContainsFeatureState first.
            currentfeaturestate = (FeatureStates)((byte)currentfeaturestate ^ (byte)val);
            return currentfeaturestate;
        }
        
        /// <summary>
        /// Updates a feature state value to a feature state flag
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public FeatureStates AddFeatureState(FeatureStates val)
        {
            Trace.WriteLine("Updating feature " + featurename + " in " + MSIProdGuid + " to " + val.ToString(), TraceEventType.Information.ToString());
            // OR only adds bits, so adding a flag already present leaves the state unchanged.
            currentfeaturestate = (FeatureStates)((byte)currentfeaturestate | (byte)val);
            return currentfeaturestate;
        }

        /// <summary>
        /// Gets the feature disallow reason.
        /// </summary>
        /// <value>The feature disallow reason.</value>
        public string FeatureDisallowReason
        {
            get
            {
                return DisallowReason;
            }
            set
            {
                DisallowReason = value;
            }
        }

        /// <summary>
        /// Implements ICloneable
        /// </summary>
        /// <returns>object</returns>
        object ICloneable.Clone()
        {
            // MemberwiseClone shares the same Hashtable, so the clone is given its own table and
            // the loop below copies the entries into it.
            FeatureNode retVal = (this.MemberwiseClone() as FeatureNode);
            // clone installfeaturesthatfollow... hashtable
            if (this.InstallFeaturesThatFollowThisOne != null)
            {
                retVal.InstallFeaturesThatFollowThisOne = new Hashtable();
                foreach (DictionaryEntry de in InstallFeaturesThatFollowThisOne)
                {
                    if (!retVal.InstallFeaturesThatFollowThisOne.ContainsKey(de.Key))
                    {
                        retVal.InstallFeaturesThatFollowThisOne.Add(de.Key, de.Value);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Adds the dependent install features.
        /// </summary>
        /// <param name="requires">The requires string.</param>
        public void AddDependentInstallFeatures(string requires)
        {
            if (requires != null)
            {
                // Items are not trimmed, so "A, B" stores " B" with its leading space.
                string[] features = requires.Split(',');
                foreach (string feature in features)
                {
                    // Hashtable.Add throws on a duplicate name, whether repeated within requires
                    // or across calls.
                    InstallFeaturesThatFollowThisOne.Add(feature, feature);
                }
            }  
        }

        /// <summary>
        /// Featurenode creation helper function, call this for each feature. 
        /// This is called inside the BuildFeature_Node method.
        /// </summary>
        /// <param name="_name">The name string of the node.</param>
        /// <param name="_parent">The parent string of the feature node.</param>
        /// <param name="_prereq">The pre requisite of the feature node.</param>
        /// <param name="_msiguid">The msi guid of the feature node.</param>
        /// <param name="_description">The description string of the feature node.</param>
        /// <param name="_configparent">The configparent string of the feature noe.</param>
        public FeatureNode(string _name, 
                            string _parent, 
                            string _prereq, 
                            string _msiguid, 
                            string _description, 
                            string _configparent, 
                            bool _ismultipleinstall = false,
                            bool _isoverridemutlipleinstall = false,
                            string _customlocaldirectory = null)
        {
            featurename = _name;
            // The title starts as the feature name and can be replaced through the public field.
            FeatureTitle = _name;
            FeatureParent = _parent;
            Prerequisite = _prereq;
            MSIProdGuid = _msiguid;
            FeatureComment = _description;
            configparent = _configparent;
            IsMultipleInstall = _ismultipleinstall;
            IsOverrideMultipleInstall = _isoverridemutlipleinstall;
            CustomLocalDirectory = _customlocaldirectory;
        }
    }

    /// <summary>
    /// Contains the equality comparer for the dictionary class.
    /// </summary>
    internal class FeatureNodeComparer : IEqualityComparer<FeatureNode>
    {
        /// <summary>
        /// Equals the specified feature node1.
        /// </summary>
        /// <param name="fnode1">The feature node1.</param>
        /// <param name="fnode2">The feature node2.</param>
        /// <returns></returns>
        public bool Equals(FeatureNode fnode1, FeatureNode fnode2)
        {
            // Comparison ignores case, and GetHashCode below ignores case as well.
            return fnode1.FeatureName.Equals(fnode2.FeatureName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns></returns>
        public int GetHashCode(FeatureNode obj)
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.FeatureName);
        }
    }
}
