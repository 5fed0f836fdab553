using System;

namespace IxtaVan
{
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
