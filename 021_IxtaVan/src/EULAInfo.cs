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

    /// <summary>
    /// A group of quick picks (a product role) shown on the product group page.
    /// </summary>
    [Serializable]
    public class QPGroups
    {
        public string QPGroupName;
        public string QPGroupDescription;
        public System.Collections.ArrayList QPGroupList = new System.Collections.ArrayList();
    }

    /// <summary>
    /// A localized product: its product code and its languages (code to description).
    /// </summary>
    [Serializable]
    public class LocalizedLanguages
    {
        public string LocalizedProductID;
        public System.Collections.Generic.SortedDictionary<string, string> LangDictDesc = new System.Collections.Generic.SortedDictionary<string, string>();
    }
}
