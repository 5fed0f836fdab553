using System;
using System.Collections;
using System.Collections.Generic;

namespace IxtaVan
{
    /// <summary>
    /// The feature nodes of the setup (all features, quick picks, or a selection), in the order added.
    /// </summary>
    [Serializable]
    public class FeatureCollection : IEnumerable
    {
        private List<FeatureNode> Nodes = new List<FeatureNode>();

        public FeatureCollection()
        {
        }

        public int Count
        {
            get { return Nodes.Count; }
        }

        public void AddFeature(FeatureNode fn)
        {
            Nodes.Add(fn);
        }

        /// <summary>
        /// The first node with this feature name and, when a product code is given, that product; null if none.
        /// </summary>
        public FeatureNode GetFeatureNode(string FeatureName, string MSIProdGuid)
        {
            foreach (FeatureNode fn in Nodes)
            {
                if (fn.FeatureName == FeatureName && (MSIProdGuid == null || fn.MSIProdGuid == MSIProdGuid))
                    return fn;
            }
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return Nodes.GetEnumerator();
        }
    }
}
