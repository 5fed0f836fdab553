using System.IO;
using System.Xml;

namespace IWWPluginInterfaces
{
    /// <summary>
    /// Builds the XML message a plug-in or the Configurator traces with the category "log": it goes into the
    /// silent log and the Configurator's message list.
    /// </summary>
    public class CreateMessage
    {
        private readonly string product;
        private readonly string feature;

        public CreateMessage(string productName, string featureName)
        {
            product = productName;
            feature = featureName;
        }

        /// <summary>One &lt;Message&gt; element; time is "yyyyMMddHHmmss", type "Info", "Warning" or "Error".</summary>
        public string CreateXmlMessage(string user, string longMessage, string time, string shortMessage, string action, string type)
        {
            StringWriter sw = new StringWriter();
            using (XmlWriter w = XmlWriter.Create(sw, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                w.WriteStartElement("Message");
                w.WriteAttributeString("Type", type);
                w.WriteElementString("Time", time);
                w.WriteElementString("User", user);
                w.WriteElementString("Product", product);
                w.WriteElementString("Feature", feature);
                w.WriteElementString("Action", action);
                w.WriteElementString("ShortMessage", shortMessage);
                w.WriteElementString("LongMessage", longMessage);
                w.WriteEndElement();
            }
            return sw.ToString();
        }
    }
}
