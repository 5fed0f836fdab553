using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace IxtaVan
{
    /// <summary>
    /// Writes the response file for running another medium's setup in /mingui mode: the medium's
    /// response file (root "responsefile") with the features to install ("features", comma-separated)
    /// and their install folders ("installdirectories/directory@feature").
    /// </summary>
    public class SetupResponses
    {
        private string ResponseFile;
        public string tempreponsefile;

        public SetupResponses(string responseFile)
        {
            ResponseFile = responseFile;
        }

        /// <summary>Writes the file into the folder; returns the number of features written (0: none written).</summary>
        public int GenerateResponseFile(string folder, string features, PreInstallFeatureNode pfn, SortedList<string, string> featureDirs, bool multiDirectory)
        {
            if (string.IsNullOrEmpty(features) || string.IsNullOrEmpty(folder))
                return 0;
            XmlDocument doc = new XmlDocument();
            if (!string.IsNullOrEmpty(ResponseFile) && File.Exists(ResponseFile))
                doc.Load(ResponseFile);
            else
                doc.AppendChild(doc.CreateElement("responsefile"));
            XmlElement root = doc.DocumentElement;
            foreach (string name in new string[] { "features", "installdirectories" })
            {
                XmlNode old = root.SelectSingleNode(name);
                if (old != null)
                    root.RemoveChild(old);
            }
            List<string> list = new List<string>();
            XmlElement dirs = doc.CreateElement("installdirectories");
            foreach (string feature in features.Split(','))
            {
                if (feature.Length == 0 || list.Contains(feature))
                    continue;
                list.Add(feature);
                string dir;
                if (featureDirs != null && featureDirs.TryGetValue(feature, out dir) && (multiDirectory || dirs.ChildNodes.Count == 0))
                {
                    XmlElement d = doc.CreateElement("directory");
                    d.SetAttribute("feature", feature);
                    d.InnerText = dir;
                    dirs.AppendChild(d);
                }
            }
            XmlElement feats = doc.CreateElement("features");
            feats.InnerText = string.Join(",", list.ToArray());
            root.AppendChild(feats);
            root.AppendChild(dirs);
            tempreponsefile = Path.Combine(folder, (pfn.DVDname ?? "media") + "_response.xml");
            doc.Save(tempreponsefile);
            return list.Count;
        }

        public void RemoveTempResponseFile()
        {
            if (!string.IsNullOrEmpty(tempreponsefile) && File.Exists(tempreponsefile))
                File.Delete(tempreponsefile);
        }
    }
}
