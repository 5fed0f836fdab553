using System;
using System.Collections.Generic;

namespace IxtaVan
{
    /// <summary>
    /// A component that must be installed before this setup from another medium (DVD): its
    /// features, which of them are already installed, and the medium's setup to run.
    /// </summary>
    [Serializable]
    public class PreInstallFeatureNode
    {
        public string name;
        public string productId;
        public string featList;
        public string DVDname;
        public string responseFilePath;
        public string DVDDescription;
        public string mainproductid;
        public string DVDVersion;

        private string dvdFeatures;
        private Dictionary<string, bool> featureStatus = new Dictionary<string, bool>();

        /// <summary>Features gathered from every component on the same medium, comma-separated.</summary>
        public string DVDFeatures
        {
            get { return dvdFeatures; }
            set { dvdFeatures = value; }
        }

        /// <summary>Records whether one feature of featList is installed.</summary>
        public void setFeatureStatus(string feature, bool installed)
        {
            featureStatus[feature] = installed;
        }

        /// <summary>The features of featList not known to be installed, comma-separated; null when none.</summary>
        public string GetFeatureList()
        {
            if (featList == null)
                return null;
            List<string> missing = new List<string>();
            foreach (string feature in featList.Split(','))
            {
                bool installed;
                if (feature.Length > 0 && !(featureStatus.TryGetValue(feature, out installed) && installed))
                    missing.Add(feature);
            }
            return missing.Count == 0 ? null : string.Join(",", missing.ToArray());
        }

        /// <summary>Adds features to the medium's list.</summary>
        public void SetDVDFeatures(string features)
        {
            dvdFeatures = string.IsNullOrEmpty(dvdFeatures) ? features : dvdFeatures + "," + features;
        }
    }
}
