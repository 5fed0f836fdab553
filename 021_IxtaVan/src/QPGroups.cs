using System;

namespace IxtaVan
{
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
}
