using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace IxtaVan
{
    /// <summary>
    /// Public fields and the parameterless constructor are what XmlSerializer needs to round-trip
    /// this type.
    /// </summary>
    public class OneFeatureSize
    {
        public string FeatureName;
        public string ProductGuid;
        public long FeatureSize;

        public OneFeatureSize()
        {
        }
        public OneFeatureSize(string Guid, string Feat, long sz)
        {
            ProductGuid = Guid; ;
            FeatureName = Feat;
            FeatureSize = sz;
        }
    }
    /// <summary>
    /// Returns the correct feature size given a sku, product and feature
    /// </summary>
    public class FeatureSizeCollection
    {
        //This is an all encompassing contianer for all the different feature sizes.
        public List<OneFeatureSize> AllSizes = new List<OneFeatureSize>();

        /// <summary>
        /// empty constructor required for serialization.
        /// </summary>
        public FeatureSizeCollection()
        {
        }
        /// <summary>
        /// Adds a feature size - built up using column 4 of the absentcue.ini
        /// </summary>
        /// <param name="ProductGuid"></param> the product guid
        /// <param name="FeatureName"></param> the feature name
        /// <param name="size"></param> and the size
        public void AddFeatureSize(string ProductGuid, string FeatureName, long size)
        {
            // No duplicate check: adding the same product and feature twice keeps both, and
            // lookups return the first one.
            OneFeatureSize feature = new OneFeatureSize(ProductGuid, FeatureName, size);
            AllSizes.Add(feature);
        }

        /// <summary>
        /// Given a product guid and the feature name, return the cost.
        /// </summary>
        /// <param name="ProductGuid"></param> the product guid
        /// <param name="FeatureName"></param> the feature name
        /// <returns></returns> the feature size in kilobytes.
        public long GetFeatureSize(string ProductGuid, string FeatureName)
        {
            // Linear scan with case-sensitive, exact string matches on both guid and name.
            foreach (OneFeatureSize fsc in AllSizes)
            {
                if (fsc.ProductGuid == ProductGuid && fsc.FeatureName == FeatureName)
                    return fsc.FeatureSize;
            }
            // Zero means no entry was found, and is indistinguishable from a stored size of zero.
            return 0;
        }

        /// <summary>
        /// Serialize into a named file.
        /// </summary>
        /// <param name="fsc"></param>
        /// <param name="FilePath"></param>
        public static void SerializeData(FeatureSizeCollection fsc, String FilePath)
        {
            XmlSerializer serializer = new XmlSerializer(fsc.GetType());
            // StreamWriter overwrites any existing file; the writer is closed even when
            // serialisation throws.
            using (StreamWriter sw = new StreamWriter(FilePath))
            {
                serializer.Serialize(sw, fsc);
            }
        }

        /// <summary>
        /// Get all feature sizes, returns a FeatureSizesCollection
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        public static FeatureSizeCollection GetSizes(String FilePath)
        {
            XmlSerializer xs = new XmlSerializer(typeof(FeatureSizeCollection));
            using (StreamReader sw = new StreamReader(FilePath))
            {
                Object ret = xs.Deserialize(sw);
                // Returns null if the file root is not a FeatureSizeCollection; a missing file or
                // malformed xml throws instead.
                FeatureSizeCollection fec = (ret as FeatureSizeCollection);
                return fec;
            }
        }
    }
}
