using System;

namespace IxtaVan
{
    /// <summary>
    /// One licence agreement of the setup: its file, the product that owns it and the features
    /// (or parent features) whose selection shows it.
    /// </summary>
    [Serializable]
    public class EULAInfo
    {
        public string OwnerGuid;
        public string Filename;
        public string DisplayName;
        public string FeatureList;
        public string FeatureParentList;
        public bool DefaultShowEULA;
    }
}
